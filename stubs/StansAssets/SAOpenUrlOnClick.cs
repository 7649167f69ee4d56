// Stand-in for Stan's Assets SAOpenUrlOnClick: a click on its object opens its url.
using UnityEngine;

public class SAOpenUrlOnClick : MonoBehaviour
{
    public string url;

    void OnClick()
    {
        Application.OpenURL(url);
    }
}
