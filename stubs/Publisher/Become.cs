// Stand-in for the publisher's ad plugin start-up and settings (BecomeAdPlugin, BecomeSettings).
using UnityEngine;

public class BecomeAdPlugin : MonoBehaviour
{
    public static readonly string DOMAIN_7DAY = "publisher";

    public void initAd(string domain, SystemLanguage language)
    {
        Debug.Log("[BecomeAdPlugin] ads started for " + domain + " in " + language);
    }
}

public class BecomeSettings
{
    static BecomeSettings instance;
    public static BecomeSettings Instance { get { return instance ?? (instance = new BecomeSettings()); } }

    public bool OfferwallAdpopcornLiveOps;
}
