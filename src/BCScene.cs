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
    /// The back key ends the newest layer still open; false when none is, so the screen itself pops.
    /// A layer closed without EndLayer (UIManager.ClosePu only hides it) is dropped here and joins
    /// again from its OnEnable.
    /// </summary>
    public bool OnBackKey()
    {
        layers.RemoveAll(l => l == null || !l.gameObject.activeInHierarchy);
        if (layers.Count == 0) return false;
        BCLayer top = layers[layers.Count - 1];
        if (top.backKeyEnable) top.EndLayer();
        return true;
    }
}
