/*
 * Registers with the current scene on enable; on ending it asks the lobby first, stays open when
 * ClosePuFavor returns false, and destroys itself if destroy is set.
 */
using UnityEngine;

public class Layer_puFavor : BCLayer
{
    public bool destroy;

    public void OnEnable()
    {
        BCSceneManager.Instance.AddLayerForCurrentScene(this);
    }

    public override void EndLayer()
    {
        Scene_lobby lobby = Object.FindObjectOfType<Scene_lobby>();
        if (lobby && !lobby.ClosePuFavor()) return;

        base.EndLayer();
        if (destroy)
            Object.Destroy(gameObject);
    }
}
