// Stand-in for the cloud save sign-in: signs in offline and keeps the cloud copy in a local file.
using System.IO;
using UnityEngine;

public class CloudSaveManager : MonoBehaviour
{
    const string LoginKey = "StandIn.CloudSave.Login";

    static string CopyPath { get { return Path.Combine(Application.persistentDataPath, "cloud_save.txt"); } }

    public void Login()
    {
        if (!IsLogin())
        {
            PlayerPrefs.SetInt(LoginKey, 1);
            PlayerPrefs.Save();
        }
        Debug.Log("[Cloud] signed in");
    }

    public void Logout()
    {
        PlayerPrefs.DeleteKey(LoginKey);
        PlayerPrefs.Save();
        Debug.Log("[Cloud] signed out");
    }

    public bool IsLogin()
    {
        return PlayerPrefs.GetInt(LoginKey, 0) == 1;
    }

    public void Upload(string data)
    {
        if (!IsLogin())
        {
            Debug.Log("[Cloud] upload refused: not signed in");
            return;
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(CopyPath, data ?? "");
    }

    public string Download()
    {
        return IsLogin() && File.Exists(CopyPath) ? File.ReadAllText(CopyPath) : null;
    }
}
