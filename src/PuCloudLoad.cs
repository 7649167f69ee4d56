/*
 * Popup handlers for a cloud save string that is handed in through SetStringData and dropped on
 * disable. Loading applies the string through CloudDataManager, sets LoginFlag to 1, and then
 * either replaces the scene with main or just closes popup layer 1. The overwrite handler uploads
 * local data instead.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;

public class PuCloudLoad : MonoBehaviour
{
    private string stringData;

    void OnDisable()
    {
        stringData = null;
    }

    public void SetStringData(string stringData)
    {
        this.stringData = stringData;
    }

    public void GoNewGame()
    {
        PDataBase.LoginFlag = 1;
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.main);
    }

    public void CloudLoadData()
    {
        // Null means no data was supplied since the popup was last enabled, so a notice with login
        // string 15 is shown and the scene does not change.
        if (stringData == null)
        {
            GameObject popup = UIManager.OpenPu("prefab/Panel_puCloudOk", null, 1).transform.GetChild(0).gameObject;
            popup.transform.GetChild(1).GetChild(1).GetComponent<UILabel>().text = StringTable.GetMent(Enums.StringTableType.login, 15);
            return;
        }

        Singleton<CloudDataManager>.Instance.SetCloudAllData(stringData);
        PDataBase.LoginFlag = 1;
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.main);
    }

    public void LaterCloudLoadData()
    {
        Singleton<CloudDataManager>.Instance.SetCloudAllData(stringData);
        PDataBase.LoginFlag = 1;
        UIManager.ClosePu(1);
    }

    public void LaterCloudOverwriteData()
    {
        Singleton<CloudDataManager>.Instance.TryCloudSave();
        PDataBase.LoginFlag = 1;
        UIManager.ClosePu(1);
    }

    public void CloseThisPopup()
    {
        UIManager.ClosePu(1);
    }
}
