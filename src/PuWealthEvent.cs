/*
 * Sets up the social-channel reward panel. When enabled, it hides channel entries according to the
 * system language, lays out their grid again and marks entries whose reward flag in
 * PDataBase.isClearWealthEvent is set. UpdateUI runs again when the app resumes, so flags earned
 * outside the app show once the player returns. It only ever hides objects and never shows them
 * again.
 */
using UnityEngine;

public class PuWealthEvent : MonoBehaviour
{
    /// <summary>
    /// Needs at least five entries, all children of one parent carrying a UIGrid, since OnEnable
    /// indexes up to items[4] and repositions the parent of items[0].
    /// </summary>
    public GameObject[] items;//0:유튜브,1:트위터,2:인스타,3:페이스북,4:텀블러
    public GameObject goClearEvent;

    private void OnEnable()
    {
        // Japanese and Simplified Chinese hide all entries; Korean, English and any unlisted
        // language hide only slot 2; Chinese and Traditional Chinese hide slots 1 and 4.
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
            case SystemLanguage.ChineseSimplified:
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].SetActive(false);
                }
                break;
            case SystemLanguage.Korean:
            case SystemLanguage.English:
                items[2].SetActive(false);
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                items[1].SetActive(false);
                items[4].SetActive(false);
                break;
            default:
                items[2].SetActive(false);
                break;
        }

        // Called after the visibility changes so the grid lays out the remaining entries again.
        items[0].transform.parent.GetComponent<UIGrid>().Reposition();

        UpdateUI();
    }

    private void OnApplicationPause(bool pause)
    {
        if(!pause)
        {
            UpdateUI();
        }
    }

    public void UpdateUI()
    {
        // GetHashCode on these int-backed enum members returns their value, so rec_twitter reads
        // slot 3 of the flag array.
        if(PDataBase.isClearWealthEvent[Enums.WealthEvent.rec_twitter.GetHashCode()])
        {
            goClearEvent.SetActive(true);
            // Hides child 1 of the parent of goClearEvent, so goClearEvent itself must sit at a
            // different child index.
            goClearEvent.transform.parent.GetChild(1).gameObject.SetActive(false);

        }
        if(PDataBase.isClearWealthEvent[Enums.WealthEvent.sub_youtube.GetHashCode()])
        {
            // Once a flag is set, child 1 of child 1 of that entry is hidden; items 0 to 4 pair
            // with sub_youtube, sub_twitter, sub_instagram, sub_facebook and sub_tumblr in that
            // order.
            items[0].transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
        if(PDataBase.isClearWealthEvent[Enums.WealthEvent.sub_twitter.GetHashCode()])
        {
            items[1].transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
        if(PDataBase.isClearWealthEvent[Enums.WealthEvent.sub_instagram.GetHashCode()])
        {
            items[2].transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
        if(PDataBase.isClearWealthEvent[Enums.WealthEvent.sub_facebook.GetHashCode()])
        {
            items[3].transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
        if(PDataBase.isClearWealthEvent[Enums.WealthEvent.sub_tumblr.GetHashCode()])
        {
            items[4].transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
    }
}
