// Stand-in for Stan's Assets Android Twitter: sign-in and posting, which cannot reach Twitter here.
using UnityEngine;

public class AndroidTwitterManager
{
    static readonly AndroidTwitterManager instance = new AndroidTwitterManager();

    public static AndroidTwitterManager Instance
    {
        get { return instance; }
    }

    public void AuthenticateUser()
    {
        Debug.Log("Twitter: sign-in page could not be reached");
    }

    public void Post(string status)
    {
        Debug.Log("Twitter: not signed in, tweet not sent: " + status);
    }

    public void Post(string status, Texture2D texture)
    {
        Debug.Log("Twitter: not signed in, tweet with image not sent: " + status);
    }
}

public class TWResult
{
    public bool IsSucceeded { get; private set; }
}
