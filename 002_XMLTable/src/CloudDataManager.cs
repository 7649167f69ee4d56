using UnityEngine;

public class CloudDataManager : Singleton<CloudDataManager>
{
    public static bool settingPopupFlag;

    public void TryCloudSave()
    {
    }

    public void SetCloudAllData(string data)
    {
    }
}
