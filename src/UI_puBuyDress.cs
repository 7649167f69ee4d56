/*
 * Dress purchase popup for a boy. `SetInfo` stores the boy index and fills the labels and preview
 * from `boyTable`. `BuyDress` later buys for that stored index, so `SetInfo` must be called first.
 */
using UnityEngine;
using FenbeNia;

public class UI_puBuyDress : MonoBehaviour
{
	private static UI_puBuyDress instance;
	private enum State
	{
		None = 0,
	}
	private State state;
	
	private int boyIdx;
	
	public UILabel[] lblInfo;
	public UI2DSprite sp2d;
	
	public static UI_puBuyDress Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (UI_puBuyDress)) as UI_puBuyDress;
				
				if (instance != null)
				{
					Debug.Log(instance.name + "(GameObject) instance found.");
				}
				else
				{
					Debug.LogError(typeof(UI_puBuyDress) + "(GameObject) instance not found.");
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
	
	public void SetInfo(int idx)
	{
		boyIdx = idx;
		XMLTable.BoyTable table = XMLTableManager.boyTable[idx];
		lblInfo[0].text = table.dressName;
		lblInfo[1].text = table.dressPrice;
		// The localized format string receives the boy's name.
		lblInfo[2].text = string.Format(Localization.Get("text2"),table.name);
		// The preview file name is one-based: index 0 loads "s_b1".
		sp2d.sprite2D = Resources.Load<Sprite>("image/char/boy/s_b"+(idx+1));
	}
	
	public bool BuyDress()
	{
		XMLTable.BoyTable table = XMLTableManager.boyTable[boyIdx];
		// Buys, closes the popup and returns true only when the wealth check returns `S_OK`;
		// otherwise the popup stays open and false is returned.
		if(WealthInfo.CheckWealth(table.DressPriceInfo, true, null) == Enums.ErrorCode.S_OK)
		{
			PData.boy[boyIdx].BuyDress();
			UIManager.ClosePu();
			return true;
		}
		return false;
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
