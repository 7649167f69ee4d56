using UnityEngine;
using System;
using System.Linq;
using FenbeNia;

/// <summary>
/// Keeps the cloud copy of the whole save: every Easy Save key named in PDataBase.DataKey. It sits
/// in the first scene, so a sign-in from the logo or the settings finds it listening.
/// </summary>
public class CloudDataManager : Singleton<CloudDataManager>
{
    /// <summary>
    /// true: the sign-in came from the settings popup (load or overwrite). false: from the logo
    /// (new game or load). Used by the next sign-in only.
    /// </summary>
    public static bool settingPopupFlag;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Singleton<CloudSaveManager>.Instance.OnLogin = OnLogin;
    }

    /// <summary>
    /// The entry on the main screen signs in again without asking, once a choice was made
    /// (LoginFlag 1).
    /// </summary>
    void OnLogin(string data)
    {
        if (settingPopupFlag || PDataBase.LoginFlag != 1)
        {
            GameObject pu = UIManager.OpenPu(settingPopupFlag ? "prefab/Panel_puCloudLoadLater" : "prefab/Panel_puCloudLoad", null, 1);
            pu.GetComponentInChildren<PuCloudLoad>().SetStringData(data);
        }
        settingPopupFlag = false;
    }

    static string[] Keys()
    {
        return typeof(PDataBase.DataKey).GetFields().Select(f => (string)f.GetValue(null)).ToArray();
    }

    public void TryCloudSave()
    {
        if (!Singleton<CloudSaveManager>.Instance.IsLogin())
        {
            return;
        }

        // One line per saved key: "key:base64 of the saved bytes".
        string data = string.Join("\n", Keys().Where(ES2.Exists).Select(k => k + ":" + Convert.ToBase64String(ES2.LoadRaw(k))).ToArray());
        Singleton<CloudSaveManager>.Instance.Upload(data);
    }

    /// <summary>
    /// Writes the copy's keys over the local save and reads PDataBase and PData again; keys the
    /// copy lacks keep their local value.
    /// </summary>
    public void SetCloudAllData(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        foreach (string line in data.Split('\n'))
        {
            int colon = line.IndexOf(':');
            if (colon > 0 && Keys().Contains(line.Substring(0, colon)))
            {
                ES2.SaveRaw(Convert.FromBase64String(line.Substring(colon + 1)), line.Substring(0, colon));
            }
        }

        PDataBase.Init();
        PData.Init();
        foreach (WealthInfo wi in PDataBase.wealth)
        {
            wi.SetValue(new WealthInfo(wi.type).Value);
        }
    }
}
