/*
 * Connects the app to the IGAWorks Android plugin to run an Adpopcorn offerwall, deliver its
 * rewards and, if a settings flag allows, show LiveOps popups. InitOfferwall must be called first:
 * it starts the session, sets the user id and registers two callbacks. Closing the offerwall
 * requests pending rewards, and each reward comes back through mOnGetRewardInfo. Pausing or
 * quitting the app ends the session, and resuming starts it again.
 */
using UnityEngine;

using IgaworksUnityAOS;

public class AdpopcornHandler : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////
	// Instance variables
	/////////////////////////////////////////////////////////////////////////	

	// To prevent multiple processing.
	private string oldRewardKey;
	
	///////////////////////////////////////////////////////////////////////////
	// Public methods 
	/////////////////////////////////////////////////////////////////////////	
	
	public void InitOfferwall(string userId)
	{
		IgaworksUnityPluginAOS.InitPlugin();
		IgaworksUnityPluginAOS.Common.startApplication();
		IgaworksUnityPluginAOS.Common.startSession();
		IgaworksUnityPluginAOS.Common.setUserId(userId);

		IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(false);
		// Closing the offerwall page starts the pending-reward fetch, which leads to
		// mOnGetRewardInfo.
		IgaworksUnityPluginAOS.OnClosedOfferwallPage = mOnClosedOfferwallPage;

		IgaworksUnityPluginAOS.Adpopcorn.setClientRewardEventListener();
		IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
		IgaworksUnityPluginAOS.OnGetRewardInfo = mOnGetRewardInfo;

		// OnApplicationPause checks the same flag before resuming LiveOps.
		if (BecomeSettings.Instance.OfferwallAdpopcornLiveOps) {
			IgaworksUnityPluginAOS.LiveOps.initialize();
			IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
			IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle("push_icon_small", "push_icon_large", "ffffffff");
		}
	}

	public void ShowPopup(string popupKey)
	{
		IgaworksUnityPluginAOS.LiveOps.showPopUp(popupKey);
	}
	
	public void ShowOfferwall()
	{
		IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Unity events 
	/////////////////////////////////////////////////////////////////////////

	public virtual void OnApplicationQuit()
	{
		IgaworksUnityPluginAOS.Common.endSession();
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			IgaworksUnityPluginAOS.Common.endSession();
		}
		else
		{
			IgaworksUnityPluginAOS.Common.startSession();
			if (BecomeSettings.Instance.OfferwallAdpopcornLiveOps) {
				IgaworksUnityPluginAOS.LiveOps.resume();
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Callback methods by native 
	/////////////////////////////////////////////////////////////////////////
	private void mOnClosedOfferwallPage()
	{
		IgaworksUnityPluginAOS.Adpopcorn.getClientPendingRewardItems();
	}

	private void mOnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
	{
		// A quantity that is not a number makes int.Parse throw before the duplicate check runs.
		int quantityInt = int.Parse(quantity);
		
		// Only the last key is kept, so the keys A, then B, then A again credit A twice.
		if (rewardkey.Equals(oldRewardKey))
		{
			return;
		}

		// Save the old value.
		oldRewardKey = rewardkey;

		// The reward is confirmed to the plugin only if the quantity is positive and
		// GivePointForUser returns true.
		if (quantityInt > 0 && BecomeOfferwallAds.Instance.GivePointForUser(quantityInt))
		{
			IgaworksUnityPluginAOS.Adpopcorn.didGiveRewardItem(cv, rewardkey);
		}
	}
}
