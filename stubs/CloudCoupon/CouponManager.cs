// Stand-in for the coupon service: redeems its own few codes, each once per user, and answers rewards or an error.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CouponServerData
{
    public class Reward
    {
        public int compIdx;
        public int compCnt;

        public Reward(int compIdx, int compCnt)
        {
            this.compIdx = compIdx;
            this.compCnt = compCnt;
        }
    }
}

public class CouponManager : MonoBehaviour
{
    static readonly Dictionary<string, CouponServerData.Reward[]> codes = new Dictionary<string, CouponServerData.Reward[]>
    {
        { "GEMS-1000-GIFT", new[] { new CouponServerData.Reward(0, 1000) } },
        { "PREO-RDER-GIFT", new[] { new CouponServerData.Reward(1, 1) } },
        { "WITC-HPAC-K", new[] { new CouponServerData.Reward(2, 1), new CouponServerData.Reward(0, 300) } },
    };

    public Action<CouponServerData.Reward[]> OnReward;
    public Action<string, string> OnFailed;

    public void CouponCheck(string code)
    {
        CouponServerData.Reward[] rewards;
        string usedKey = "StandIn.Coupon.Used." + code;
        if (!codes.TryGetValue(code, out rewards))
        {
            Answer("E01", "The coupon code " + code + " does not exist.");
        }
        else if (PlayerPrefs.GetInt(usedKey, 0) == 1)
        {
            Answer("E02", "The coupon code " + code + " has already been used.");
        }
        else
        {
            PlayerPrefs.SetInt(usedKey, 1);
            PlayerPrefs.Save();
            Debug.Log("[Coupon] " + code + " redeemed");
            if (OnReward != null)
            {
                OnReward(rewards);
            }
        }
    }

    void Answer(string errorCode, string message)
    {
        Debug.Log("[Coupon] " + message);
        if (OnFailed != null)
        {
            OnFailed(errorCode, message);
        }
    }
}
