// Stand-in for the publisher's ad library (Day7ADLib): shows no ads, prints the ad a user would have seen.
using System.Globalization;
using UnityEngine;

public class Day7ADLib
{
    public enum Brand { _ALSAVIO }
    public enum Orientation { Portrait }
    public enum AniType { none, scale }

    static Day7ADLib instance;
    public static Day7ADLib Instance { get { return instance ?? (instance = new Day7ADLib()); } }

    bool iconShown;

    public bool isInitSuccess { get; private set; }

    public void Init(Brand brand, Orientation orientation, Vector2 screenSize, SystemLanguage language)
    {
        isInitSuccess = true;
        Debug.Log("[Day7ADLib] ready: " + brand + ", " + orientation + ", language " + GetLanguageCode(language));
    }

    public bool isUseDay7Ad()
    {
        return isInitSuccess && PlayerPrefs.GetInt("StandIn.AdFree") != 1;
    }

    public void ShowADFront(AniType aniType)
    {
        Show("front", aniType);
    }

    public void ShowADMid(AniType aniType)
    {
        Show("mid", aniType);
    }

    void Show(string kind, AniType aniType)
    {
        if (isUseDay7Ad())
        {
            Debug.Log("[Day7ADLib] " + kind + " ad shown (" + aniType + ")");
        }
    }

    public void ShowADMainIcon()
    {
        if (isUseDay7Ad() && !iconShown)
        {
            iconShown = true;
            Debug.Log("[Day7ADLib] main ad icon shown");
        }
    }

    public void HideADMainIcon()
    {
        if (iconShown)
        {
            iconShown = false;
            Debug.Log("[Day7ADLib] main ad icon hidden");
        }
    }

    public void SetAdFree()
    {
        HideADMainIcon();
        PlayerPrefs.SetInt("StandIn.AdFree", 1);
    }

    public string GetLanguageCode(SystemLanguage language)
    {
        string name = language.ToString();
        if (name.StartsWith("Chinese"))
        {
            name = "Chinese";
        }
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
        {
            if (culture.EnglishName == name && culture.TwoLetterISOLanguageName.Length == 2)
            {
                return culture.TwoLetterISOLanguageName;
            }
        }
        return "en";
    }
}
