/*
 * Drives a cat display built from two mesh renderers in `ball` and a set of UISprites for paw
 * items, face and face overlays. `Start` runs `Init`, which picks sorting layers, rotation and a
 * fixed look from the GameObject's name, and then `InitUI`. `OnEnable` refreshes the BP fill and
 * item sprites. Note that Unity calls `OnEnable` before `Start`. The material float `_Progress` on
 * `ball[1]` is the state these methods share: `InitBP` sets it, `UpdateBP` only raises it, and the
 * `ResetBP` coroutine lowers it step by step.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using FenbeNia;

public class UI_Cat : MonoBehaviour
{
	/// <summary>
	/// Cached by `Instance` on first access. If no object is found it stays null, so the next
	/// access searches again.
	/// </summary>
	private static UI_Cat instance;
	private enum State
	{
		None = 0,
	}
	private State state;
	
	private int idx;
	/// <summary>
	/// Last face name applied. It starts null, so the first `SetFace` call always applies.
	/// </summary>
	private string face;
	
	public GameObject go;
	public GameObject ment;
	/// <summary>
	/// `ball[1]`'s material holds the `_Progress` fill and the `_MainTex2`/`_MainTex3` accessory
	/// textures.
	/// </summary>
	public MeshRenderer[] ball;
	public UISprite[] spItem;
	/// <summary>
	/// `tex0` and `tex1` are indexed by accessory level minus one; the download variant uses index
	/// 6.
	/// </summary>
	public Texture[] tex0;
	public Texture[] tex1;
	
	public static UI_Cat Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (UI_Cat)) as UI_Cat;
				
				if (instance != null)
				{
					Debug.Log(instance.name + "(GameObject) instance found.");
				}
				else
				{
					Debug.LogError(typeof(UI_Cat) + "(GameObject) instance not found.");
				}
			}
			
			return instance;
		}
	}
	
	void OnEnable()
	{
		// Nothing is refreshed while `UIManager` reports the download scene at its last index.
		if (UIManager.IsSceneAtLastIdx(UIManager.Scene.download)) return;
		InitBP();
		UpdateItem();
	}
	
	void Start()
	{
		Init();
		InitUI();
	}
		
	void Init()
	{
		// The branch is chosen by exact GameObject name; any other name falls to the last branch.
		if (name == "cat4Pu_R")
		{
			ball[0].transform.parent.transform.localRotation = new Quaternion(0, 180, 0, 0);
			ball[0].sortingLayerName = "top";
			ball[1].sortingLayerName = "top";
			spItem[3].GetComponent<UIEventTrigger>().enabled = false;
		}
		else if(name == "cat4Ingame")
		{
			spItem[3].transform.parent.GetComponent<UIPanel>().sortingLayerName = "Default";
		}
		else if (name == "cat4Story")
		{
			ball[0].transform.parent.transform.localRotation = new Quaternion(0, 180, 0, 0);
			spItem[3].transform.parent.GetComponent<UIPanel>().sortingLayerName = "Default";
		}
		else if(name == "cat4Download")
		{
			// Fixed look: for subtypes 1 to 4 it takes the seventh matching table row and drops
			// the first two characters of its image name. `ElementAt` throws if a subtype has
			// fewer than seven rows.
			for(int i = 0; i < 4; i++)
				spItem[i].spriteName = PData.cat.catPawTable.Where(t=>t.subType == i+1).ElementAt(6).nameImg.Remove(0,2);
			spItem[3].GetComponent<UIButton>().normalSprite = spItem[3].spriteName;
			ball[1].material.SetTexture("_MainTex2", tex0[6]);
			ball[1].material.SetTexture("_MainTex3", tex1[6]);
			ball[0].sortingLayerName = "cat_mesh";
			ball[1].sortingLayerName = "cat_mesh";
		}
		else
		{
			ball[0].sortingLayerName = "cat_mesh";
			ball[1].sortingLayerName = "cat_mesh";
		}
		
		// Every branch ends with both renderers at sorting order 1.
		ball[0].sortingOrder = 1;
		ball[1].sortingOrder = 1;
	}
	
	void InitUI()
	{
		if(name == "cat4Ingame") SetActiveQuest();
		SetFace("cat_face0");
	}
		
	public void InitBP()
	{
		// Fill is `BallBP` over `MaxBP`, capped at 1. For example, 30/120 gives 0.25, and 150/120
		// gives 1.25, which is capped to 1.
		ball[1].material.SetFloat("_Progress", Math.Min((float)PData.BallBP / PData.cat.MaxBP, 1));
	}
	public void UpdateBP()
	{
		// Only raises the fill; a drop below the current value is left to `ResetBP`.
		if(ball[1].material.GetFloat("_Progress") > (float)PData.BallBP / PData.cat.MaxBP) return;
		InitBP();
	}
	public IEnumerator ResetBP()
	{
		// Lowers the fill by 0.01 per wait until it reaches the ratio, and it can end up to 0.01
		// below it. Going from 0.5 to 0.2 takes 30 steps. It must be run with `StartCoroutine`.
		while(ball[1].material.GetFloat("_Progress") > (float)PData.BallBP / PData.cat.MaxBP)	
		{
			yield return new WaitForSeconds(0.01f);
			ball[1].material.SetFloat("_Progress", ball[1].material.GetFloat("_Progress")-0.01f);
		}
	}
	
	public void SetMent(string s)
	{
		ment.SetActive(true);
		ment.GetComponentInChildren<UILabel>().text = s;
	}	
	public void UpdateItem()
	{
		// cat body
		for(int i = 0; i < 4; i++ )
		{
			// Paw levels are read at indices 1 to 4 for sprites 0 to 3. A level of 0 or less shows
			// the "null" sprite.
			if(PData.cat.catPawLv[i+1] <= 0)
			{
				spItem[i].spriteName = "null";
				continue;
			}

			// Level n picks the row at position n among rows of subtype i+1, so level 1 is the
			// second row.
			spItem[i].spriteName = PData.cat.catPawTable.Where(t=>t.subType == i+1).ElementAt(PData.cat.catPawLv[i+1]).nameImg.Remove(0,2);
		}
		
		// accessory
		if(PData.cat.catPawLv[4] <= 0)
		{
			// The accessory is `spItem[3]` with level `catPawLv[4]`. With no level the button
			// shows a placeholder and the material textures keep their previous values.
			spItem[3].GetComponent<UIButton>().normalSprite = "cat_acc";
		}
		else
		{
			spItem[3].GetComponent<UIButton>().normalSprite = spItem[3].spriteName;
			// Level 1 maps to texture index 0, and level 7 to index 6, the same one the download
			// variant uses.
			int texIdx = PData.cat.catPawLv[4] - 1;
			ball[1].material.SetTexture("_MainTex2", tex0[texIdx]);
			ball[1].material.SetTexture("_MainTex3", tex1[texIdx]);
		}
	}
	
	public void SetFace(string s)
	{
		if(face == s) return;
		spItem[4].spriteName = face = s;
		
		// `cat_face1` shows overlay 5 only, `cat_face2` shows overlays 5 and 6, and any other face
		// hides both.
		switch(face)
		{
			case "cat_face1":
				spItem[5].gameObject.SetActive(true);
				spItem[5].spriteName = "cat_face1_2";
				spItem[6].gameObject.SetActive(false);
				break;
			case "cat_face2":
				spItem[5].gameObject.SetActive(true);
				spItem[5].spriteName = "cat_face2_2";
				spItem[6].gameObject.SetActive(true);
				break;
			default:
				spItem[5].gameObject.SetActive(false);
				spItem[6].gameObject.SetActive(false);
				break;
		}
	}
	
	public void SetActiveQuest()
	{
		// The child named "quest" is shown only when `QuestIdx` is a valid index into
		// `questTable`. `Find` needs that child to exist.
		transform.Find("quest").gameObject.SetActive(PData.QuestIdx >= 0 && PData.QuestIdx < XMLTableManager.questTable.Length);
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
