using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of one screen in BCSceneManager's stack; keeps the screen's open layers, newest last.
/// </summary>
public class BCScene : MonoBehaviour
{
    private List<BCLayer> layers = new List<BCLayer>();

    public void AddLayer(BCLayer layer)
    {
        if (layers.Contains(layer)) return;
        layers.Add(layer);
        layer.parentScene = this;
        layer.StartLayer();
    }

    public void RemoveLayer(BCLayer layer)
    {
        layers.Remove(layer);
    }

    /// <summary>
    /// The back key ends the newest layer; false when no layer is open, so the screen itself pops.
    /// </summary>
    public bool OnBackKey()
    {
        layers.RemoveAll(l => l == null);
        if (layers.Count == 0) return false;
        BCLayer top = layers[layers.Count - 1];
        if (top.backKeyEnable) top.EndLayer();
        return true;
    }
}
