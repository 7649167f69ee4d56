/*
 * On click, calls BecomeOfferwallAds ShowOfferwall2 and sets UIManager.isClickBtn.
 */
using UnityEngine;

public class UI_FreeCharge : MonoBehaviour
{
    public void OnClickFreeCharge()
    {
        BecomeOfferwallAds.Instance.ShowOfferwall2();
        UIManager.isClickBtn = true;
    }
}
