using UnityEngine;

/// <summary>
/// Copies the screen into a new texture of screen size for sharing.
/// </summary>
public class screenShot : MonoBehaviour
{
    public Texture2D takeScreenShotTexture()
    {
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        return tex;
    }
}
