// Stand-in for the cloud save sign-in: signs in offline, keeps the cloud copy in a local file and reports it at sign-in.
using System;
using System.IO;
using UnityEngine;

public class CloudSaveManager : MonoBehaviour
{
    const string LoginKey = "StandIn.CloudSave.Login";

    static string folder;

    // Stand-in only: the cloud's own folder, outside the device's save folder: GAME_CLOUD_PATH, else GameCloud
    // beside the default save folder.
    public static string Folder
    {
        get
        {
            string path = folder ?? Environment.GetEnvironmentVariable("GAME_CLOUD_PATH");
            return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameCloud") : path;
        }
        set { folder = value; }
    }

    static string CopyPath { get { return Path.Combine(Folder, "cloud_save.txt"); } }

    // Called after each sign-in with the cloud copy found for the account, or null when there is none.
    public Action<string> OnLogin;

    public void Login()
    {
        if (!IsLogin())
        {
            PlayerPrefs.SetInt(LoginKey, 1);
            PlayerPrefs.Save();
        }
        Debug.Log("[Cloud] signed in");
        if (OnLogin != null)
        {
            OnLogin(Download());
        }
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
        Directory.CreateDirectory(Folder);
        File.WriteAllText(CopyPath, data ?? "");
    }

    public string Download()
    {
        return IsLogin() && File.Exists(CopyPath) ? File.ReadAllText(CopyPath) : null;
    }
}
