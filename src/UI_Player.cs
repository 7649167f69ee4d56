/*
 * Builds the player character from layers: hair `UI2DSprite`s, face-part `UISprite`s sharing one
 * atlas, body, accessories and wing. `SetParts` fixes `curPotionIdx` and `curPotionLv`, which
 * `tblParts`, `tblPotion`, `SetFaceDef` and `SetFace` all read, so it must run before them.
 * `OnEnable` starts a blink coroutine that briefly swaps the eye sprite. `Start` applies parts,
 * dress, accessories and wing in turn.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using FenbeNia;

public class UI_Player : MonoBehaviour
{
	private static UI_Player instance;
	private enum State
	{
		None = 0,
	}
	private State state;
	private int _idx;
	private int idxFace;
	private int curPotionIdx;
	private int curPotionLv;
	/// <summary>
	/// Parts row for the current potion; `tblPotion` gives that potion's style and grade.
	/// </summary>
	XMLTable.GirlPartsTable tblParts { get { return XMLTableManager.girlPartsTable[curPotionIdx]; } }
	XMLTable.PotionTable tblPotion { get { return PData.potion[curPotionIdx].tbl; } }
	/// <summary>
	/// True while the basic look is applied; `Blink` reads it.
	/// </summary>
	bool deafult;
	
	/// <summary>
	/// By index: 0 eyebrow, 1 eye, 2 nose, 3 mouth, 4 blusher, 5 accessory, 6 tear, 7 face.
	/// </summary>
	public UISprite[] sp;
	public UI2DSprite[] sp2d;
	public UI2DSprite[] sp2dAcc;
	public UI2DSprite sp2dBody;			// 의상
	public GameObject sp2dWing;			// 의상
	public GameObject ment;
	
	public static UI_Player Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (UI_Player)) as UI_Player;
				
				if (instance != null)
				{
					Debug.Log(instance.name + "(GameObject) instance found.");
				}
				else
				{
					Debug.LogError(typeof(UI_Player) + "(GameObject) instance not found.");
				}
			}
			
			return instance;
		}
	}
	
	void OnEnable()
	{
		StartCoroutine(Blink());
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
		// The story variant skips `SetParts` here, so its face parts stay as set in the scene
		// until `SetParts` is called.
		if(name != "player4Story")	SetParts();
		UpdateDress();
		SetAccessory();
		SetWing();
	}
	/// <summary>
	/// `potionIdx` -2 uses the saved potion and level, -1 forces the basic look, and 0 or more uses
	/// that potion at `potionLv`.
	/// </summary>
	public void SetParts(int potionIdx = -2, int potionLv = 0)
	{
		// With no potion saved (-1) the tables are read at row 0, as for the basic look.
		if (potionIdx == -2) 	curPotionIdx = PData.CurPotion == -1 ? 0 : PData.CurPotion;
		else if (potionIdx == -1) curPotionIdx = 0;
		else 								curPotionIdx = potionIdx;

		// Basic look: level 1 and row 0 of the parts table, with hair loaded from `Resources`.
		// Sprites 0, 2, 3, 5 and 7 keep their previous names.
		if (potionIdx == -1 || (potionIdx == -2 && PData.CurPotion == -1))
		{
			deafult = true;
			curPotionLv = 1;
			XMLTable.GirlPartsTable parts = XMLTableManager.girlPartsTable[0];
			sp2dBody.sprite2D = UIManager.LoadAsset<Sprite>("image/char/player/", "basic_body");
			for(int i=0; i<2; i++)
			{
				sp2d[i].sprite2D = Resources.Load<Sprite>("image/char/player/basic/"+ parts.Hair[0, i]);
				sp2d[i].MakePixelPerfect();
			}
			foreach(var v in sp) v.atlas = Resources.Load<UIAtlas>("image/char/player/basic/basicAtlas");
			sp[1].spriteName = parts.Eye[0];
			sp[4].spriteName = parts.Blusher[0];
			sp[6].spriteName = "none";
		}
		else
		{
			deafult = false;
			// The level must be at least 1, because rows are read at level minus one; level 3
			// reads row 2.
			curPotionLv = potionIdx != -2 ? potionLv : PData.CurPotionLv;
			for(int i = 0; i < 2; i++)
			{
				sp2d[i].sprite2D = UIManager.LoadAsset<Sprite>("image/char/player/", tblParts.Hair[curPotionLv-1, i], true, abPath:"player"+tblPotion.style);
				sp2d[i].MakePixelPerfect();
			}
			// The atlas path joins the numeric style folder with the style enum name plus "Atlas".
			foreach(var v in sp) v.atlas = Resources.Load<UIAtlas>("image/char/player/"+tblPotion.style+"/"+(Enums.StyleType)tblPotion.style+"Atlas");
			sp[1].spriteName = tblParts.Eye[curPotionLv-1];
			sp[4].spriteName = tblParts.Blusher[curPotionLv-1];
			sp[5].spriteName = tblParts.Acc[curPotionLv-1];
			sp[0].spriteName = tblParts.eyebrow;
			sp[2].spriteName = tblParts.nose;
			sp[3].spriteName = tblParts.mouth;
			sp[6].spriteName = "none";
			sp[7].spriteName = tblParts.face;
		}
	}
	public void UpdateDress()
	{
		// A negative `CurDress` shows the basic body; dress n loads "body"+n from the `playerBody`
		// bundle.
		if(PData.CurDress < 0)	sp2dBody.sprite2D = UIManager.LoadAsset<Sprite>("image/char/player/", "basic_body");
		else					sp2dBody.sprite2D = UIManager.LoadAsset<Sprite>("image/char/player/", "body"+PData.CurDress, true, abPath:"playerBody");
	}
	
	/// <summary>
	/// Resets face parts to the current potion and level and clears the tear. The accessory and
	/// face sprites are left alone.
	/// </summary>
	public void SetFaceDef()
	{
		sp[0].spriteName = tblParts.eyebrow;
		sp[1].spriteName = tblParts.Eye[curPotionLv-1];
		sp[2].spriteName = tblParts.nose;
		sp[3].spriteName = tblParts.mouth;
		sp[4].spriteName = tblParts.Blusher[curPotionLv-1];
		sp[6].spriteName = "none";
	}
	
	/// <summary>
	/// Face 0 keeps the defaults. Other rows override only the parts whose value is not "def", and
	/// the nose is taken from the column for the potion's grade.
	/// </summary>
	public void SetFace(int idx)
	{
		idxFace = idx;
		SetFaceDef();
		if(idxFace == 0) return;
		
		XMLTable.GirlFaceTable parts = XMLTableManager.girlFaceTable[idx];
		if(parts.eyebrow != "def")	sp[0].spriteName = parts.eyebrow;
		if(parts.eye != "def")		sp[1].spriteName = parts.eye;
		if(parts.Nose[tblPotion.grade] != "def")	sp[2].spriteName = parts.Nose[tblPotion.grade];
		if(parts.mouth != "def") 	sp[3].spriteName = parts.mouth;
		if(parts.blusher != "def") 	sp[4].spriteName = parts.blusher;
		if(parts.tear != "def") 	sp[6].spriteName = parts.tear;
	}
	
	IEnumerator Blink()
	{
		while(true)
		{
			// Waits a whole number of seconds from 1 to 10, because the int overload excludes the
			// upper bound. It then shows the closed eye for 0.05 s and restores the eye it saved.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1,11));
			if(sp[1].spriteName == "all_eye_smile") continue;	// smile
			if(deafult && sp[1].spriteName == "all_eye_face6") continue;   // scared
			string lastEye = sp[1].spriteName;
			sp[1].spriteName = "all_eye_off";
			yield return new WaitForSeconds(0.05f);
			sp[1].spriteName = lastEye;
		}
	}
	
	public void SetMent()
	{
		int type = UnityEngine.Random.Range(0,5);
		var candidate = XMLTableManager.stringTable.Where(t => t.type == type);
		// Uses a random type 0 to 4 and takes the row at the booster level's position among rows
		// of that type, with level 10 clamped to 9. It writes to the found `Instance`, not
		// necessarily this object.
		Instance.ment.GetComponentInChildren<UILabel>().text = candidate.ElementAt(PData.BoosterLv[type] == 10 ? 9 : PData.BoosterLv[type]).ment;
		Instance.ment.SetActive(true);
	}
	public void SetAccessory()
	{
		// Indices cross over: flag and level 1 give the tiara in slot 0, and flag and level 0 give
		// the staff in slot 1. Off clears the sprite.
		sp2dAcc[0].sprite2D = (PData.accOn[1]) ? UIManager.LoadAsset<Sprite>("image/char/player/accessory/", "tiara_"+PData.AccLv[1]) : null;
		sp2dAcc[1].sprite2D = (PData.accOn[0]) ? UIManager.LoadAsset<Sprite>("image/char/player/accessory/", "staff_"+PData.AccLv[0]) : null;
	}
	
	public void SetWing()
	{
		// The wing object is optional. The story variant always hides it, and other objects show
		// it only while it is worn.
		if(sp2dWing)
		{
			if(name == "player4Story") { sp2dWing.SetActive(false); return;}
			sp2dWing.SetActive(PData.WingState == Enums.ItemState.wearing);
		}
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
