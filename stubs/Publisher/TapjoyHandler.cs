// Stand-in for the Tapjoy offerwall handler: opens the offerwall and reports only the points a test hands in.
using UnityEngine;

public class TapjoyHandler : MonoBehaviour
{
    string userId;
    int earned;

    public void InitOfferwall(string userId)
    {
        this.userId = userId;
    }

    // The user looks at the offers and comes back; points earned meanwhile go to the offerwall owner above.
    public void ShowOfferwall()
    {
        Debug.Log("[Tapjoy] offerwall opened for user " + userId + ": " + earned + " points earned");
        if (earned > 0)
        {
            transform.parent.SendMessage("GivePointForUser", earned);
            earned = 0;
        }
    }

    // Stand-in only: the user completed offers worth points on the wall.
    public void StandInEarn(int points)
    {
        earned += points;
    }
}
