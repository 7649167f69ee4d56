// Stand-in for the publisher's Twitter poster: posts when the device is online and reports the result.
using System;
using UnityEngine;

public class TwitterManager
{
    static TwitterManager instance;
    public static TwitterManager Instance { get { return instance ?? (instance = new TwitterManager()); } }

    public event Action<bool> OnTwitterPostSuccess;

    public void TwitterPostSend(string message, Texture2D image)
    {
        bool online = Application.internetReachability != NetworkReachability.NotReachable;
        Debug.Log(online ? "[Twitter] posted: " + message + (image != null ? " [image " + image.name + "]" : "") : "[Twitter] post failed: no network");
        if (OnTwitterPostSuccess != null)
        {
            OnTwitterPostSuccess(online);
        }
    }
}
