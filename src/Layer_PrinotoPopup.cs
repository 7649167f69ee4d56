/*
 * Registers this popup layer with the current scene whenever it is enabled, and ending the layer
 * also closes the framework popup.
 */
using FenbeNia;
using UnityEngine;

public class Layer_PrinotoPopup : BCLayer
{
   
    public void OnEnable()
    {
        BCSceneManager.Instance.AddLayerForCurrentScene(this);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public override void EndLayer()
    {
        base.EndLayer();
        
        UIFramework.Instance.ClosePopup();
    }
}
