/*
 * Fills one item cell in a purchase popup: banner visibility, icon sprite and label text all come
 * in through `SetInfo`.
 */
using UnityEngine;

public class UI_PuBuyItem : MonoBehaviour 
{
	private static UI_PuBuyItem instance;
	private enum State
	{
		None = 0,
	}
	private State state;
	
	private int idx;
	
	public UISprite[] sp;
	public UILabel lbl;
	
	public static UI_PuBuyItem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (UI_PuBuyItem)) as UI_PuBuyItem;
				
				if (instance != null)
				{
					Debug.Log(instance.name + "(GameObject) instance found.");
				}
				else
				{
					Debug.LogError(typeof(UI_PuBuyItem) + "(GameObject) instance not found.");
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
	
	public void SetInfo(string spriteName, string labelText, bool banner)
	{
		// `sp[0]` is the banner. `MakePixelPerfect` comes after the name change, so the icon is
		// sized to the new sprite.
		sp[0].gameObject.SetActive(banner);
		sp[1].spriteName = spriteName;
		sp[1].MakePixelPerfect();
		lbl.text = labelText;
	}
	
	// UI start
	private void StartRequest_Name()
	{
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
}
