// Stand-in for the IGAWorks Android plugin (Adpopcorn offerwall, LiveOps, Adbrix): logs the calls and hands out pending offerwall rewards.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IgaworksUnityAOS
{
    public class IgaworksUnityPluginAOS
    {
        public static Action OnClosedOfferwallPage;
        public static Action<string, string, string, string, string> OnGetRewardInfo;

        public static void InitPlugin()
        {
            Debug.Log("IGAWorks: plugin initialized");
        }

        public static class Common
        {
            public static void startApplication()
            {
                Debug.Log("IGAWorks: application started");
            }

            public static void startSession()
            {
                Debug.Log("IGAWorks: session started");
            }

            public static void endSession()
            {
                Debug.Log("IGAWorks: session ended");
            }

            public static void setUserId(string userId)
            {
                Debug.Log("IGAWorks: user id " + userId);
            }
        }

        public static class Adpopcorn
        {
            static readonly List<string[]> pending = new List<string[]>();
            static bool rewardListener;
            static bool offerwallListener;

            public static void setSensorLandscapeEnable(bool enable)
            {
            }

            public static void setClientRewardEventListener()
            {
                rewardListener = true;
            }

            public static void setAdpopcornOfferwallEventListener()
            {
                offerwallListener = true;
            }

            // The user looks at the offerwall and closes it.
            public static void openOfferwall()
            {
                Debug.Log("Adpopcorn: offerwall opened and closed");
                if (offerwallListener && OnClosedOfferwallPage != null)
                    OnClosedOfferwallPage();
            }

            public static void getClientPendingRewardItems()
            {
                if (!rewardListener || OnGetRewardInfo == null)
                    return;
                foreach (string[] r in pending.ToArray())
                    OnGetRewardInfo(r[0], r[1], r[2], r[3], r[4]);
            }

            public static void didGiveRewardItem(string cv, string rewardKey)
            {
                pending.RemoveAll(r => r[3] == cv && r[4] == rewardKey);
            }

            // Stand-in only: an offer the user completed; the reward waits until the game asks for it.
            public static void StandInAddPendingReward(string campaignKey, string campaignName, int quantity, string cv, string rewardKey)
            {
                pending.Add(new[] { campaignKey, campaignName, quantity.ToString(), cv, rewardKey });
            }
        }

        public static class LiveOps
        {
            public static void initialize()
            {
                Debug.Log("LiveOps: initialized");
            }

            public static void requestPopupResource()
            {
            }

            public static void setNotificationIconStyle(string smallIcon, string largeIcon, string color)
            {
            }

            public static void showPopUp(string popupKey)
            {
                Debug.Log("LiveOps: popup " + popupKey + " has no content offline");
            }

            public static void resume()
            {
            }
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string name, string param = null)
            {
                Debug.Log("Adbrix: first time experience " + name + (param == null ? "" : " " + param));
            }

            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
            {
                Debug.Log("Adbrix: purchase " + orderId + " " + productId + " (" + productName + ") " + price + " x" + quantity);
            }

            public static void buy(string name, string param = null)
            {
                Debug.Log("Adbrix: buy " + name + (param == null ? "" : " " + param));
            }

            public static void retention(string name, string param = null)
            {
                Debug.Log("Adbrix: retention " + name + (param == null ? "" : " " + param));
            }
        }
    }
}
