// Stand-in for the Tapjoy offerwall handler: opens an empty offerwall and reports no points.
using UnityEngine;

public class TapjoyHandler : MonoBehaviour
{
    string userId;

    public void InitOfferwall(string userId)
    {
        this.userId = userId;
    }

    public void ShowOfferwall()
    {
        Debug.Log("[Tapjoy] offerwall opened for user " + userId + ": no offers");
    }
}
