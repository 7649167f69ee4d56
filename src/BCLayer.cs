/*
 * Base component for a layer owned by a BCScene; EndLayer removes it from that scene and clears
 * the link, and does nothing when there is no scene.
 */
using UnityEngine;

public class BCLayer : MonoBehaviour
{
    public int groupId;

    public BCScene parentScene { get { return _parentScene; } set { _parentScene = value; } }
	private BCScene _parentScene;

	public bool backKeyEnable = true;

	public virtual void StartLayer()
	{
	}
	
	public virtual void EndLayer()
	{
		if(parentScene != null)
		{
			parentScene.RemoveLayer(this);
			parentScene = null;
		}
	}

}
