/*
 * Runs the lobby dress screen: the player's style dresses (four levels per style), the boys'
 * dresses, a special dress, package offers, the favor popup and scene navigation. Start fills
 * every tab from PData and the XML tables, then runs a timed intro that ends in either the daily
 * package popup or a highlight of the boy held in the static directIdx. Clicks reach OnClick,
 * which dispatches on the clicked GameObject's name. The button names themselves hold state: the
 * update methods rename buttons to the action they now perform, and a button's parent name holds
 * its style or boy index.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenbeNia;
using XMLTable;
using static Enums;

public class Scene_lobby : MonoBehaviour
{
	enum State
	{
		IDLE,
	}

	State state;
	/// <summary>
	/// Style or boy index of the last clicked row, parsed from the button's parent name; popups
	/// such as the style-up and gift flows read it later, so it must be set before they open.
	/// </summary>
	int lastBtnIdx;

	public UI_Player	playerMain;
	public UI_Player	playerSNS;
	public UI_Boy		boySNS;

	/// <summary>
	/// Besides showing the dress name, each label's GameObject name stores the level (1 to 4)
	/// currently shown for that style, as a string that UpdateTab0Item parses.
	/// </summary>
	public UILabel[]		tab0_lblName;
	public UILabel[]		tab0_lblSP;
	public UILabel[]		tab0_lblPrice;
	public UILabel[]		tab0_lblBtn;
	public UI2DSprite[]		tab0_spDress;

	public UILabel[]		tab1_lblName;
	public UILabel[]		tab1_lblDressName;
	public UILabel[]		tab1_lblPrice;

	public UILabel[]	puStyleUp_lblNext;
	public UI2DSprite[] puStyleUp_spNext;
	public UILabel[]	puStyleUp_lblLast;
	public UI2DSprite[] puStyleUp_spLast;
	public UILabel[]	puStyleUp_lblTip;

	public GameObject goShareTW;

	public UISlider[]	sliderSp;
	public UISlider[]	sliderFavor;
	public UILabel[]	lblFavor;

	public UI2DSprite sp2dDirect;
	public GameObject[] directParticle;

	public GameObject particleDress;
	public GameObject goSDressBtn;

	/// <summary>
	/// Static, so it survives reloading this scene; -1 means no boy is highlighted, otherwise it
	/// indexes boys, directParticle and DressLv alike.
	/// </summary>
	public static int directIdx = -1;

	public Transform	trLagPos;

	public GameObject	goWing;

	public GameObject	blockObj;

	void Start()
	{
		Init();
		InitUI();
	}

	void Init()
	{
		PDataBase.UpdateWealthInfo();
		UIManager.AudioPlayMusic("closetpage");
	}

	private void InitUI()
	{
		StartCoroutine(DelayBlockEnable());

		InitTab0();
		InitTab1();
		InitSDress();
		UIManager.CheckFavorBuff(-1);
		UpdateSlider();
		StartCoroutine(StartAni());

		// Hides the all-packages button once no entry in buyPkg is still false.
		if(!PDataBase.buyPkg.Contains(false))
			GameObject.Find("puPkgAll").SetActive(false);

		if(!PDataBase.isClearTutorial[(int)Tutorial.main])
			NGUITools.AddChild(gameObject, Resources.Load<GameObject>("prefab/Panel_Tutorial"));

		UIManager.SetActiveOfferwallBtn();
	}

	IEnumerator DelayBlockEnable()
	{
		// Three seconds matches the three one-second waits in StartAni, so blockObj stays up for
		// the whole intro.
		yield return new WaitForSeconds(3.0f);
		blockObj.SetActive(false);
	}

	public void DeactPkgWing()
	{
		if (PData.WingState != ItemState.buyable)
		{
			goWing.SetActive(false);
			// Repositioning the parent UITable closes the gap left by the hidden wing entry.
			goWing.transform.parent.GetComponent<UITable>().Reposition();
		}
	}

	public void InitTab0()
	{
		for (int i = 0; i < (int)StyleType.MAX; i++)
		{
			// Shows the next level to buy, capped at 4: DressLv 0 shows 1, DressLv 2 shows 3,
			// DressLv 4 stays at 4.
			tab0_lblName[i].name = (PData.DressLv[i] < 4 ? PData.DressLv[i] + 1 : 4).ToString();
		}
		UpdateAllTab0Item();
	}

	void UpdateAllTab0Item()
	{
		for (int i = 0; i < (int)StyleType.MAX; i++)
		{
			UpdateTab0Item(i);
		}
	}

	void UpdateTab0Item(int style)
	{
		int level = int.Parse(tab0_lblName[style].name);

		// Takes the style's rows in table order, so the table must list each style's four levels
		// in ascending order; level 3 picks the third row.
		DressTable tableDress = XMLTableManager.dressTable.Where(t => t.style == style).ElementAt(level - 1);
		tab0_lblName[style].text = tableDress.name;
		tab0_lblSP[style].text = "+" + tableDress.sp;
		tab0_lblPrice[style].text = tableDress.price;
		tab0_spDress[style].sprite2D = Resources.Load<Sprite>("image/char/player/s_g" + (style+1) + "_" + (StyleType)style + "_" + level);

		// Owned levels hide the price and become a wear or take-off button. CurDress is style*4 +
		// level-1, so style 2 level 3 is worn when CurDress is 10.
		if (level <= PData.DressLv[style])
		{
			Transform tr = tab0_lblPrice[style].transform.parent;
			tr.gameObject.SetActive(false);
			if (PData.CurDress == style * 4 + level - 1)
			{
				tr.parent.name = "off";
				SetBtn(tr.parent.gameObject, true);
			}
			else
			{
				tr.parent.name = "on";
				SetBtn(tr.parent.gameObject, false);
			}
		}
		else
		{
			// Only a button that was last drawn as owned (price hidden) is turned back into a
			// STYLE UP button; a row already showing its price is left as it is.
			if (!tab0_lblPrice[style].transform.parent.gameObject.activeSelf)
			{
				Transform tr = tab0_lblPrice[style].transform.parent;
				tr.parent.name = "puStyleUp";
				tr.parent.GetComponent<UIButton>().normalSprite = "btn_p0_1";
				tr.parent.GetComponentInChildren<UILabel>().text = "STYLE UP!";
				tr.parent.GetComponentInChildren<UILabel>().color = "6a2038".HexToColor();
				tr.parent.GetComponentInChildren<UILabel>().transform.localPosition = new Vector2(0, 18);
				tr.gameObject.SetActive(true);
			}
		}
	}

	public void InitTab1()
	{
		for (int i = 0; i < Enum.GetValues(typeof(ChrList)).Length; i++)
		{
			UpdateTab1Item(i);
		}
	}

	void UpdateTab1Item(int idx)
	{
		BoyTable tableBoy = XMLTableManager.boyTable[idx];
		tab1_lblName[idx].text = tableBoy.name;
		tab1_lblDressName[idx].text = tableBoy.dressName;
		tab1_lblPrice[idx].text = tableBoy.dressPrice;

		// A dressState above zero means the boy's dress is owned; the wearing state renames the
		// button to take it off, any other owned state to put it on.
		if (PData.boy[idx].dressState > 0)
		{
			Transform tr = tab1_lblPrice[idx].transform.parent;
			tr.gameObject.SetActive(false);
			if (PData.boy[idx].dressState == (int)ItemState.wearing)
			{
				tr.parent.name = "offBoy";
				SetBtn(tr.parent.gameObject, true);
			}
			else
			{
				tr.parent.name = "onBoy";
				SetBtn(tr.parent.gameObject, false);
			}
		}
	}

	void InitSDress()
	{
		if (PData.SDress)
		{
			goSDressBtn.transform.GetChild(0).gameObject.SetActive(false);
			// CurDress 16 is the special dress. No style level maps to 16 (0 to 15 only), so
			// redrawing tab 0 turns every owned style button into "on".
			if (PData.CurDress == 16)
			{
				goSDressBtn.name = "sDress0";
				SetBtn(goSDressBtn, true);
				UpdateAllTab0Item();
			}
			else
			{
				goSDressBtn.name = "sDress1";
				SetBtn(goSDressBtn, false);
			}
		}
	}

	void UpdateSDress(bool on)
	{
		if (!PData.SDress)
			return;

		goSDressBtn.transform.GetChild(0).gameObject.SetActive(false);
		if (on)
		{
			PData.CurDress = 16;
			goSDressBtn.name = "sDress0";
			SetBtn(goSDressBtn, true);
			UpdateAllTab0Item();
		}
		else
		{
			// -1 means no dress is worn. Callers that wear a style dress call this first and then
			// overwrite CurDress.
			PData.CurDress = -1; 
			goSDressBtn.name = "sDress1";
			SetBtn(goSDressBtn, false);
		}

		playerMain.UpdateDress();
	}

	/// <summary>
	/// Draws a dress button: wearing gives the grey take-off look, otherwise the brown wear look;
	/// the caller must already have renamed the button to match.
	/// </summary>
	static void SetBtn(GameObject go, bool wearing)
	{
		if (wearing)
		{
			go.GetComponent<UIButton>().normalSprite = "btn_p0_4";
			go.GetComponentInChildren<UILabel>().text = Localization.Get("text21");
			go.GetComponentInChildren<UILabel>().color = "7a7a7a".HexToColor();
			go.GetComponentInChildren<UILabel>().transform.localPosition = new Vector2(0, 5);
		}
		else
		{
			go.GetComponent<UIButton>().normalSprite = "btn_p0_2";
			go.GetComponentInChildren<UILabel>().text = Localization.Get("text20");
			go.GetComponentInChildren<UILabel>().color = "6d4d28".HexToColor();
			go.GetComponentInChildren<UILabel>().transform.localPosition = new Vector2(0, 5);
		}

	}

	void SetPuStyleUp()
	{
		IEnumerable<DressTable> listDressTable = XMLTableManager.dressTable.Where(t => t.style == lastBtnIdx);
		// DressLv used as a zero-based index is the next level: DressLv 1 picks the level 2 row.
		puStyleUp_lblNext[0].text = listDressTable.ElementAt(PData.DressLv[lastBtnIdx]).name;
		puStyleUp_lblNext[1].text = "+" + listDressTable.ElementAt(PData.DressLv[lastBtnIdx]).sp;
		puStyleUp_lblNext[2].text = listDressTable.ElementAt(PData.DressLv[lastBtnIdx]).price;

		Sprite spDress = Resources.Load<Sprite>("image/char/player/s_g" + (lastBtnIdx+1) + "_" + (StyleType)lastBtnIdx + "_" + (PData.DressLv[lastBtnIdx] + 1));
		puStyleUp_spNext[0].sprite2D = puStyleUp_spNext[1].sprite2D = spDress;

		int totalSp = 0;
		// Sums SP from the next level to level 4. With DressLv 1 this adds rows 1, 2 and 3, which
		// are levels 2 to 4.
		for (int i = PData.DressLv[lastBtnIdx]; i < 4; i++)
		{
			totalSp += listDressTable.ElementAt(i).SP;
		}
		puStyleUp_lblLast[0].text = listDressTable.ElementAt(3).name;
		puStyleUp_lblLast[1].text = "+" + totalSp;
		puStyleUp_lblLast[2].text = listDressTable.ElementAt(PData.DressLv[lastBtnIdx]).bundlePrice;
		puStyleUp_lblLast[3].text = listDressTable.ElementAt(PData.DressLv[lastBtnIdx]).salePrice;
		spDress = Resources.Load<Sprite>("image/char/player/s_g" + (lastBtnIdx + 1) + "_" + (StyleType)lastBtnIdx + "_" + 4);
		puStyleUp_spLast[0].sprite2D = puStyleUp_spLast[1].sprite2D = spDress;
	}

	void OpenSnsShare(bool player)
	{
		UIManager.OpenPu("Panel_snsShare", "change_look");

		GameObject.Find("snsShareMent").GetComponent<UILabel>().text = Localization.Get("text5");

		if (player)
		{
			playerSNS.UpdateDress();
			goShareTW.SetActive(true);
		}
		else
		{
			// Panels and sharing assume boy index lastBtnIdx lines up with the SNSShareList
			// entries starting at bDress_0.
			boySNS.SetBoy(lastBtnIdx, false);
            
            // If this boy's dress share is already flagged, the Twitter button is hidden and a
            // different message is shown; otherwise snsShareInfo is loaded for the share.
            if (PDataBase.isSNSShare[(int)SNSShareList.bDress_0 + lastBtnIdx, 0, 0])
			{
				goShareTW.SetActive(false);
                GameObject.Find("snsShareMent").GetComponent<UILabel>().text = Localization.Get("text18");
			}
			else
			{
				goShareTW.SetActive(true);
                UIManager.snsShareInfo.idx = SNSShareList.bDress_0 + lastBtnIdx;
                string name = Localization.Get(((ChrList)lastBtnIdx).ToString());
                UIManager.snsShareInfo.ment = string.Format(StringTable.GetMent(StringTableType.snsBDress), name, PData.boy[lastBtnIdx].tbl.dressName);
			}
		}

		playerSNS.gameObject.SetActive(player);
		boySNS.gameObject.SetActive(!player);
	}

	void UpdateSlider(int idx = -1)
	{
		// -1 refreshes every style through recursion; otherwise SP is read as a percentage, so SP
		// 50 gives a slider value of 0.5.
		if (idx == -1)
		{
			for (int i = 0; i < (int)StyleType.MAX; i++)
			{
				UpdateSlider(i);
			}
		}
		else
		{
			sliderSp[idx].value = PData.SP[idx] / 100f;
		}
	}

	public bool ClosePuFavor()
	{
		Animator ani = GameObject.Find("Panel_puFavor").transform.GetChild(0).GetComponent<Animator>();
		// Refuses to close while the opening animation has not yet finished its first pass, and
		// returns false so the caller knows nothing happened.
		if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f)
			return false;

		StartCoroutine(_CloseFavorPu(ani));
		return true;
	}

	IEnumerator _CloseFavorPu(Animator ani)
	{
		ani.Play("puFavorAnimation-1");
		// Waits for the length that the animator state reports, then hides the popup and resets
		// trLagPos, which the puFavor click also zeroes.
		yield return new WaitForSeconds(ani.GetCurrentAnimatorStateInfo(0).length);

		ani.gameObject.SetActive(false);
		trLagPos.localPosition = Vector2.zero;
	}

	IEnumerator StartAni()
	{
		yield return new WaitForSeconds(1.0f);
		GameObject.Find("bot").GetComponent<TweenPosition>().enabled = true;
		yield return new WaitForSeconds(1.0f);
		GameObject.Find("Panel_3D").GetComponent<Animator>().enabled = true;

		yield return new WaitForSeconds(1.0f);
		// After the three-second intro, the daily package popup takes precedence; the boy
		// highlight only runs when it is skipped, or later through closeToday.
		if (PDataBase.activeDailyPackage && PDataBase.isClearTutorial[0])
		{
			UIManager.OpenPu("Panel_puPkgAll");
			DeactPkgWing();
		}
		else
		{
			SetDirectIdx();
		}
	}

	public void SetDirectIdx()
	{
		if (directIdx >= 0)
		{
			sp2dDirect.gameObject.SetActive(true);
			sp2dDirect.sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "bg_p8_ending_c" + (directIdx + 1), true, "boy" + directIdx);

			// Integer division groups episodes in threes. For nextEpisode 7, 7/3 = 2; with DressLv
			// 2, 1 < 2, so the particle shows and the toast is formatted with 3.
			if (PData.DressLv[directIdx] - 1 < PData.boy[directIdx].nextEpisode / 3)
			{
				directParticle[directIdx].SetActive(true);
				UIFramework.Instance.SetToast(string.Format(Localization.Get("text31"), PData.boy[directIdx].nextEpisode / 3 + 1));
			}
		}
	}

	public void BuyPkg(int idx)
	{
		// Closes whichever package popup is open before applying the purchase.
		if (UIManager.IsPuName("Panel_puPkgAll") || UIManager.IsPuName("Panel_puPkg0"))
			UIManager.ClosePu();

		switch (idx)
		{
			// 90 grants the special dress: wear it, refresh the sliders and open sharing, then
			// overwrite the share data that OpenSnsShare left. 91 and 92 change nothing here
			// beyond the wing check.
			case 90:
				UpdateSDress(true);
				UpdateSlider();
				OpenSnsShare(true);
				UIManager.snsShareInfo.idx = SNSShareList.pDress_special;
				UIManager.snsShareInfo.ment = StringTable.GetMent(StringTableType.snsSDress);
				break;

			case 91:
				break;

			case 92:
				break;
		}

		DeactPkgWing();
	}

	void OnClick(GameObject gui)
	{
		// Every click passes through the tutorial filter first; rejected names do nothing.
		if (!UIManager.IsTutorialBtn(gui.name))
			return;

		if (gui.name == "back")
		{
			UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
		}
		else if (gui.name == "puStyleUp")
		{
			// The parent's name is the style index.
			lastBtnIdx = int.Parse(gui.transform.parent.name);

			IEnumerable<DressTable> listDressTable = XMLTableManager.dressTable.Where(t => t.style == lastBtnIdx);
			puStyleUp_lblTip[0].text = listDressTable.ElementAt(PData.DressLv[lastBtnIdx]).puMent;
			puStyleUp_lblTip[1].text = listDressTable.ElementAt(3).puMent;

			SetPuStyleUp();
			// Below level 3 more than one level remains, so the full style-up popup opens; at
			// level 3 only the last level is left and the single-offer panel opens.
			if (PData.DressLv[lastBtnIdx] < 3)
				UIManager.OpenPu("Panel_puStyleup");
			else
				UIManager.OpenPu("Panel_puStyleUpT0");

			CloudDataManager.Instance.TryCloudSave();
		}
		else if (gui.name == "buyItem")
		{
			// Flat row index: four rows per style, then DressLv as the next level. Style 1 with
			// DressLv 2 gives row 6, which is style 1 level 3.
			DressTable dressTable = XMLTableManager.dressTable[lastBtnIdx * 4 + PData.DressLv[lastBtnIdx]];
			if (WealthInfo.CheckWealth(dressTable.PriceInfo, true) == ErrorCode.S_OK)
			{
				PData.BuyDress(lastBtnIdx);
				UpdateSDress(false);
				// Wears the newly bought level, computed from DressLv as it stands after BuyDress;
				// UpdateSDress(false) above has already cleared the special dress.
				PData.CurDress = lastBtnIdx * 4 + PData.DressLv[lastBtnIdx]-1;
				playerMain.UpdateDress();

				tab0_lblName[lastBtnIdx].name = (PData.DressLv[lastBtnIdx] < 4 ? PData.DressLv[lastBtnIdx] + 1 : 4).ToString();

				UpdateAllTab0Item();

				UIManager.ClosePu();

				OpenSnsShare(true);
				// Share slots run pDress_0_0 onward, four per style, in the same order as
				// CurDress.
				UIManager.snsShareInfo.idx = SNSShareList.pDress_0_0 + (lastBtnIdx * 4 + dressTable.lv - 1);
				// Share slot and message come from the bought row's own style and level.
				string name = Localization.Get(((StyleTypeKor)dressTable.style).ToString());
				UIManager.snsShareInfo.ment = string.Format(StringTable.GetMent(StringTableType.snsPDress), name, dressTable.lv, dressTable.SP);


				UpdateSlider(lastBtnIdx);

				if (directIdx != -1)
					directParticle[directIdx].SetActive(false);

				CloudDataManager.Instance.TryCloudSave();
			}
			else
			{
				UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two, UIManager.OpenChargePu);
			}
		}
		else if (gui.name == "buyPkg")
		{
			IEnumerable<DressTable> listDressTable = XMLTableManager.dressTable.Where(t => t.style == lastBtnIdx);
			DressTable dressTable = listDressTable.ElementAt(PData.DressLv[lastBtnIdx]);
			DressTable dressTableMax = listDressTable.ElementAt(3);

			int totalSp = 0;
			// Adds SP only for levels above those already owned: DressLv 1 counts levels 2, 3 and
			// 4.
			foreach (DressTable table in listDressTable)
			{
				if (table.lv <= PData.DressLv[lastBtnIdx])
					continue;

				totalSp += table.SP;
			}

			// The bundle is charged at the sale price of the next level's row.
			if (WealthInfo.CheckWealth(dressTable.SalePriceInfo, true) == ErrorCode.S_OK)
			{
				PData.BuyAllDress(lastBtnIdx);
				UpdateSDress(false);
				// The bundle always ends at level 4, so style 2 gets CurDress 11.
				PData.CurDress = lastBtnIdx * 4 + 3;
				playerMain.UpdateDress();

				tab0_lblName[lastBtnIdx].name = "4";

				UpdateAllTab0Item();

				UIManager.ClosePu();

				OpenSnsShare(true);
				UIManager.snsShareInfo.idx = SNSShareList.pDress_0_0 + (lastBtnIdx * 4 + dressTableMax.lv - 1);
				string name = Localization.Get(((StyleTypeKor)lastBtnIdx).ToString());
				UIManager.snsShareInfo.ment = string.Format(StringTable.GetMent(StringTableType.snsPDress), name, dressTableMax.lv, totalSp);

				UpdateSlider(lastBtnIdx);

				if (directIdx != -1)
					directParticle[directIdx].SetActive(false);

				CloudDataManager.Instance.TryCloudSave();
			}
			else
			{
				UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two, UIManager.OpenChargePu);
			}
		}
		else if (gui.name == "off")
		{
			// Only the clicked style is redrawn, since only its button was in the wearing state.
			lastBtnIdx = int.Parse(gui.transform.parent.name);
			PData.CurDress = -1;
			playerMain.UpdateDress();
			UpdateTab0Item(lastBtnIdx);
			UIManager.PlayDressSoundParticle(particleDress);
		}
		else if (gui.name == "on")
		{
			UpdateSDress(false);
			lastBtnIdx = int.Parse(gui.transform.parent.name);
			// Wears the level currently shown on that row. All rows are redrawn afterwards,
			// because the previously worn dress may belong to another style whose button must go
			// back to "on".
			PData.CurDress = lastBtnIdx * 4 + (int.Parse(tab0_lblName[lastBtnIdx].name) - 1);
			playerMain.UpdateDress();
			UpdateAllTab0Item();

			UIManager.PlayDressSoundParticle(particleDress);
		}
		else if (gui.name == "offBoy")
		{
			lastBtnIdx = int.Parse(gui.transform.parent.name);
			PData.boy[lastBtnIdx].SetDress(false);
			UpdateTab1Item(lastBtnIdx);
		}
		else if (gui.name == "onBoy")
		{
			lastBtnIdx = int.Parse(gui.transform.parent.name);
			PData.boy[lastBtnIdx].SetDress(true);
			UpdateTab1Item(lastBtnIdx);
			OpenSnsShare(false);
		}
		else if (gui.name == "nextDress")
		{
			lastBtnIdx = int.Parse(gui.transform.parent.name);
			// The upper bound is DressLv+1 (owned levels plus the next to buy), or DressLv once
			// all four are owned; DressLv 2 gives a bound of 3.
			tab0_lblName[lastBtnIdx].name =
				Prisalin.GetCircularIdx(int.Parse(tab0_lblName[lastBtnIdx].name), true, 1, PData.DressLv[lastBtnIdx] + (PData.DressLv[lastBtnIdx] > 3 ? 0 : 1)).ToString();
			UpdateTab0Item(lastBtnIdx);
		}
		else if (gui.name == "puGift")
		{
			lastBtnIdx = int.Parse(gui.transform.parent.name);
			UIManager.OpenPu("Panel_puBuyDress").GetComponent<UI_puBuyDress>().SetInfo(lastBtnIdx);
		}
		else if (gui.name == "gift")
		{
			// BuyDress returns false when the purchase fails, which leads to the recharge prompt.
			if (gui.GetComponentInParent<UI_puBuyDress>().BuyDress())
			{
				InitTab1();
				OpenSnsShare(false);

                PDataBase.ShareSNS(SNSShareList.bDress_0 + lastBtnIdx, SNSType.twitter, SNSShareState.show);
			}
			else
			{
				UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two, UIManager.OpenChargePu);
			}
		}
		else if (gui.name == "puFavor")
		{
			trLagPos.localPosition = Vector2.zero;

			GameObject go = UIManager.OpenPu("Panel_puFavor", "popup_glass");
			for (int i = 0; i < (int)StyleType.MAX; i++)
			{
				// Favor is shown as a fraction of the third ending threshold in
				// Constants.endingPoint.
				sliderFavor[i].value = PData.boy[i].Favor / float.Parse(Constants.endingPoint[2]);

				UIManager.SetEndingLabel(i, lblFavor[i]);
			}
		}
		else if (gui.name == "closePuFavor")
		{
			ClosePuFavor();
		}

		else if (gui.name == "choice")
		{
			// With no boy highlighted, the player picks a boy; otherwise that boy is selected and
			// the highlight is cleared so it is used only once.
			if (directIdx == -1)
			{
				UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.choiceBoy);
			}
			else
			{
				PData.curBoyIdx = directIdx;
				UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.storyList);
				directIdx = -1;
			}
		}
		else if (gui.name == "ingame")
		{
			UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.ingame);
		}
		else if (gui.name == "album")
		{
			UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.album);
		}

		else if (gui.name == "puPkgAll")
		{
			UIManager.OpenPu("Panel_puPkgAll");

			if (!PDataBase.activeDailyPackage)
			{
				// Child 0 of closeToday is shown as its checked state when the daily package is
				// already switched off.
				GameObject.Find("closeToday").transform.GetChild(0).gameObject.SetActive(true);
			}
		}
		else if (gui.name == "puPkg0")
		{
			UIManager.OpenPu("Panel_puPkg0");
		}
		
		else if (gui.name == "closeToday")
		{
			PDataBase.SetDailyPackage();
			gui.transform.GetChild(0).gameObject.SetActive(true);
			UIManager.ClosePu();
			// Does what StartAni would have done had the package popup not opened.
			SetDirectIdx();
		}
		else if (gui.name.Contains("puStyleUpT"))
		{
			DressTable dressTable = XMLTableManager.dressTable[lastBtnIdx * 4 + PData.DressLv[lastBtnIdx]];

			if (gui.name.Contains("T0"))
			{
				// T0 checks the single-level price and T1 the sale price of the same next-level
				// row; on success the panel named after the button opens.
				if (WealthInfo.CheckWealth(dressTable.PriceInfo, false) == ErrorCode.S_OK)
				{
					UIManager.ClosePu();
					UIManager.OpenPu("Panel_" + gui.name);
				}
				else
				{
					UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two, OKpuStyleUpT);
				}
			}
			else if (gui.name.Contains("T1"))
			{
				if (WealthInfo.CheckWealth(dressTable.SalePriceInfo, false) == ErrorCode.S_OK)
				{
					UIManager.ClosePu();
					UIManager.OpenPu("Panel_" + gui.name);
				}
				else
				{
					UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two, OKpuStyleUpT);
				}
			}
		}
		
		else if (gui.name.Contains("tab"))
		{
			// The number after "tab" picks the tip text, counting from lobby0.
			int idx = Prisalin.StringRemove0UptoWord(gui.name, "tab");
			SetString setString = GameObject.Find("lblTip").GetComponent<SetString>();
			setString.type = StringTableType.lobby0 + idx;
			setString.UpdateString();
		}

		else if (gui.name.Contains("sDress"))
		{
			// "sDress0" takes the special dress off, "sDress1" wears it: UpdateSDress names the
			// button for its action, as the other dress buttons are.
			int idx = Prisalin.StringRemove0UptoWord(gui.name, "sDress");
			UpdateSDress(idx == 1 ? true : false);
			UIManager.PlayDressSoundParticle(particleDress);
		}
	}

	/// <summary>
	/// Callback for the insufficient-funds popup: closes the current popup and opens the charge
	/// popup.
	/// </summary>
	void OKpuStyleUpT(object o)
	{
		UIManager.ClosePu();
		UIManager.OpenChargePu(null);
	}

	void OnDragOver(GameObject gui)
	{
		// Logs only the name of the dragged-over object.
		Debug.Log("gui.name : " + gui.name);
	}
}
