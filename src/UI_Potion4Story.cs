/*
 * Sets up one story entry button for the current boy. `Init` reads the entry index from the
 * parent's name, then `InitUI` styles it as locked or open, picks its thumbnail and chooses its
 * title.
 */
using UnityEngine;
using FenbeNia;

public class UI_Potion4Story : MonoBehaviour 
{
	private static UI_Potion4Story instance;
	private enum State
	{
		None = 0,
	}
	private State state;
	
	private int idx;
	
	public UISprite[] sp;
	public UILabel lbl;
	
	public static UI_Potion4Story Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (UI_Potion4Story)) as UI_Potion4Story;
				
				if (instance != null)
				{
					Debug.Log(instance.name + "(GameObject) instance found.");
				}
				else
				{
					Debug.LogError(typeof(UI_Potion4Story) + "(GameObject) instance not found.");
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
		// The parent's name must be an integer string; `int.Parse` throws otherwise.
		idx = int.Parse(transform.parent.name);
	}
	
	void InitUI()
	{
		int potionIdx = PData.PotionParse(PData.curBoyIdx, idx);
		if(PDataBase.storyState[PData.curBoyIdx, idx] == (int)Enums.StoryState.closed)
		{
			sp[0].GetComponent<UIButton>().normalSprite = "btn_p7_5_lock";
			sp[2].applyGradient = true;
			sp[2].alpha = 0.7f;
			sp[3].gameObject.SetActive(true);
			sp[4].gameObject.SetActive(true);
			sp[4].spriteName = "btn_p7_5_lock_"+(PData.curBoyIdx+1);
			
			// The collider is disabled only for a closed entry whose prerequisite is unread, so
			// other closed entries stay clickable. Entry 4 needs entries 3 and 2 read, while entry
			// 8 skips the first test and needs entry 6 read.
			if((idx > 0 && idx-1 != 7 && PDataBase.storyState[PData.curBoyIdx, idx-1] != (int)Enums.StoryState.read)		// 본인 제외 이전에 스토리를 클리어 못했다 or
				||((idx-1 == 3 || idx-1 == 11) && PDataBase.storyState[PData.curBoyIdx, idx-2] != (int)Enums.StoryState.read)		// 시리우스 첫 등장 이후 클리어 못했다 or
				|| (idx-1 == 7 && PDataBase.storyState[PData.curBoyIdx, 6] != (int)Enums.StoryState.read))		// 필름 첫 등장 이후 클리어 못했다
				GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			sp[0].GetComponent<UIButton>().normalSprite = "btn_p7_"+(PData.curBoyIdx+1);
			sp[2].applyGradient = false;
			sp[2].alpha = 1.0f;
			sp[3].gameObject.SetActive(false);
		}
		// Entry 5 gives the style name followed by "2_2": the group is `idx/4+1` and the position
		// is `idx%4+1`.
		sp[2].spriteName = ((Enums.StyleType)PData.curBoyIdx).ToString()+(idx/4+1)+"_"+(idx%4+1);

		lbl.text = XMLTableManager.potionTable[potionIdx].name;
		// A read entry shows marker 5, and its potion name is replaced by the story title for this
		// boy.
		if(PDataBase.storyState[PData.curBoyIdx, idx] == (int)Enums.StoryState.read)
		{
			sp[5].gameObject.SetActive(true);
			lbl.text = XMLTable.StringTable.GetMent(Enums.StringTableType.storyTitle0 + PData.curBoyIdx, idx);
		}
	}
	
	// UI start
	private void StartRequest_Name()
	{
	}
}
