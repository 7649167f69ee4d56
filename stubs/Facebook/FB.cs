// Stand-in for the Facebook SDK for Unity: FB.Init starts at once and reports back through its callback.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            UnityEngine.Debug.Log("Facebook: SDK initialized");
            if (onInitComplete != null)
                onInitComplete();
        }
    }
}
