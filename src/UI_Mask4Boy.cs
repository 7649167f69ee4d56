/*
 * Shows a boy portrait with a speech label. `SetBoy` loads the portrait sprite for a zero-based
 * index and passes the same index to the child `UI_Boy`, while `SetMent` writes the first child
 * label.
 */
using UnityEngine;

public class UI_Mask4Boy : MonoBehaviour
{
	private static UI_Mask4Boy instance;
	private enum State
	{
		None = 0,
	}
	private State state;
		
	private int _idx;

	public GameObject go;
	
	public static UI_Mask4Boy Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (UI_Mask4Boy)) as UI_Mask4Boy;
				
				if (instance != null)
				{
					Debug.Log(instance.name + "(GameObject) instance found.");
				}
				else
				{
					Debug.LogError(typeof(UI_Mask4Boy) + "(GameObject) instance not found.");
				}
			}
			
			return instance;
		}
	}
	
	void Start()
	{
		Init();
		InitUI();
	}
		
	void Init()
	{
	}
	
	void InitUI()
	{
	}
	public void SetBoy(int idx)
	{
		// The asset name is one-based and the bundle path zero-based: index 0 loads
		// "popup_p0_1_character1" from "boy0".
		GetComponent<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "popup_p0_1_character"+(idx+1), true, abPath:"boy" + idx);
		GetComponentInChildren<UI_Boy>().SetBoy(idx, false);
	}
	
	public void SetMent(string s)
	{
		// Writes to the first `UILabel` found on this object or its children.
		GetComponentInChildren<UILabel>().text = s;
	}
	
	/********************** UI EVENT ************************/
	private void OnClick(GameObject gui)
	{
		if (gui.name == string.Empty) return;
		
		if (gui.name == string.Empty)
		{
		}
		else if (gui.name.Contains("asdf"))
		{
		}
	}
	
	// UI start
	private void StartRequest_Name()
	{
	}
}
