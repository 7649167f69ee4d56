/*
 * Runs one story episode as a DialogManager subclass: it picks the cover art and labels from
 * storyType, typeIdx and chrIdx, then plays the table line by line through SetDialog. For each
 * line, _SetDialog runs the base scene setup, then the pre-line effects in DialogAni, then shows
 * the speaking character, then the entrance effects in DialogAniAfter. Choice buttons add favor,
 * mark the episode read and may unlock later episodes. favor builds up over the whole scene and
 * decides the ending path in EndStory, which may open a favor popup or an illustration before
 * _EndStory leaves the scene. Except for the prologue, dialog starts only after the closeCover
 * click runs CloseCover.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using FenbeNia;

public class Scene_story : DialogManager {

	private State state;

	private int _idx;
	/// <summary>
	/// Favor points earned in this scene, starting at 0. When positive it blocks further choice
	/// clicks, shows the amount in ChoiceAni and makes EndStory open the favor popup.
	/// </summary>
	private int favor;
	/// <summary>
	/// Index 0 to 2 of the choice whose LineDetail is "10", or -1 when no choice has that value.
	/// SetChoiceBtn uses it to highlight the answer.
	/// </summary>
	private int answer = -1;
	/// <summary>
	/// Parsed from the name of the clicked closeItem button. In a normal date, 0 leads through
	/// EndNDate to the illustration; any other value goes straight to CheckDateFavor.
	/// </summary>
	private int dateChoiceIdx;
	/// <summary>
	/// Static, so it carries over between scene loads. When true, the next ending, normal date or
	/// marked chapter skips setting Scene_storyList.midAd, and the flag is then cleared.
	/// </summary>
	public static bool startAlbumFlag;

	public UI_Player player;
	public UI_Boy boy;
	public UI_Cat cat;
	/// <summary>
	/// Index 0 shows an extra character's body sprite and index 1 shows the face overlay placed on
	/// top of it.
	/// </summary>
	public UI2DSprite[] sp2dExtra;

	public Animator aniChoice;
	/// <summary>
	/// Elements 0 to 3 are switched by SetInappPu and CatAni to move the purchase popup from its
	/// offer state to the cat reaction.
	/// </summary>
	public GameObject[] IABPu_go;
	public AnimationCurve ac4AppearAni;

	/// <summary>
	/// Element 0 is shown when EndNDate starts and element 1 two seconds later.
	/// </summary>
	public GameObject[] illustMini_go;

	/// <summary>
	/// Active only while boy "0" speaks with face "4"; any other boy line turns it off.
	/// </summary>
	public GameObject particleWolf;

	/// <summary>
	/// Init must run first so the player parts and boy are set before the cover is built.
	/// </summary>
	void Start () {
		Init();
		InitUI();
	}

	void Update () {

	}

	void Init () {
		ResetPlayer();

		boy.SetBoy((int)chrIdx);
	}

	/// <summary>
	/// The prologue hides the skip button and the cover and starts dialog at once; its return skips
	/// all cover setup, including CheckFavorBuff. Other story types keep the cover until closeCover
	/// is clicked.
	/// </summary>
	void InitUI () {
		switch (storyType) {
		    case Enums.StoryType.none:
			    break;
		    case Enums.StoryType.prolog:
                GameObject.Find("skip").SetActive(false);

				GameObject.Find("Panel_cover").SetActive(false);
				StartDialog(SetDialog);
				return;
		    case Enums.StoryType.normal:
		    case Enums.StoryType.dateN:
		    case Enums.StoryType.dateS:
				if (Prisalin.IsDebugBuild())
					break;
				// Skip stays visible only if this episode was already read or the boy's ending is
				// cleared. Debug builds always keep it.
				if (PDataBase.storyState[(int)chrIdx, typeIdx] != (int)Enums.StoryState.read && !PData.boy[(int)chrIdx].isClearEnding)
					GameObject.Find("skip").SetActive(false);
				break;
		    case Enums.StoryType.ending:
				if (Prisalin.IsDebugBuild())
					break;
				if (BCSceneManager.Instance.IsContainsScene("storyList"))
                    GameObject.Find("skip").SetActive(false);
				break;
		}
		// typeIdx 3 and 11 are normal dates, 7 is the special date and 15 or more are endings;
		// everything else is a chapter episode.
		if (typeIdx == 3 || typeIdx == 11) {
			GameObject.Find("sp2dCover").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_date");
			GameObject.Find("lblTitle").GetComponent<UILabel>().text = "DATE\n" + Localization.Get(chrIdx.ToString());
			GameObject.Find("sp2dRibbon").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_ribbon2");
			// Takes the typeIdx-th row among the string table rows of type storyTitle0 + chrIdx.
			// ElementAt throws if this character has fewer rows than that.
			GameObject.Find("lblSubtitle").GetComponent<UILabel>().text = XMLTableManager.stringTable.Where(t => t.type == (int)Enums.StringTableType.storyTitle0 + (int)chrIdx).ElementAt(typeIdx).ment;
		} else if (typeIdx == 7) {
			GameObject.Find("sp2dCover").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_special");
			GameObject.Find("lblTitle").GetComponent<UILabel>().text = "S.DATE\n" + Localization.Get(chrIdx.ToString());
			GameObject.Find("sp2dRibbon").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_ribbon2");
			GameObject.Find("lblSubtitle").GetComponent<UILabel>().text = XMLTableManager.stringTable.Where(t => t.type == (int)Enums.StringTableType.storyTitle0 + (int)chrIdx).ElementAt(typeIdx).ment;
		} else if (typeIdx >= 15) {
				GameObject.Find("sp2dCover").GetComponent<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "bg_p8_ending_c" + ((int)chrIdx + 1), true, "boy" + (int)chrIdx);
			GameObject.Find("lblTitle").GetComponent<UILabel>().text = string.Empty;
			GameObject.Find("sp2dRibbon").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_ribbon2");
			// chrIdx 0 and 1 use the text16 format, and all other characters use text17.
			string key = ((int)chrIdx < 2) ? "text16" : "text17";
			GameObject.Find("lblSubtitle").GetComponent<UILabel>().text = string.Format(Localization.Get(key), Localization.Get(chrIdx.ToString()));
		} else {
			// Worked example: typeIdx 6 gives chapter 6 / 4 + 1 = 2, cover bg_p8_chaper2 and
			// subtitle episodeSubTitle[6 % 4], which is text14.
			string[] episodeSubTitle = new string[] { Localization.Get("text12"), Localization.Get("text13"), Localization.Get("text14"), Localization.Get("text15") };
			GameObject.Find("sp2dCover").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_chaper" + (typeIdx / 4 + 1));
			GameObject.Find("lblTitle").GetComponent<UILabel>().text = string.Format(Localization.Get("text11"), typeIdx / 4 + 1, episodeSubTitle[typeIdx % 4]);
			GameObject.Find("sp2dRibbon").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/bg_p8_ribbon1");
			GameObject.Find("lblSubtitle").GetComponent<UILabel>().text = XMLTableManager.stringTable.Where(t => t.type == (int)Enums.StringTableType.storyTitle0 + (int)chrIdx).ElementAt(typeIdx).ment;
		}
		UIManager.CheckFavorBuff((int)chrIdx);
	}

	/// <summary>
	/// Fades out, waits 2 seconds so the cover is hidden behind the fade, then fades back in and
	/// starts the dialog.
	/// </summary>
	IEnumerator CloseCover () {
		PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(false, -1);
		yield return new WaitForSeconds(2);
		GameObject.Find("Panel_cover").SetActive(false);
		PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(true);
		StartDialog(SetDialog);
	}

	/// <summary>
	/// Dresses the player. In a date, if the current potion's style matches this boy, parts -2 are
	/// used; otherwise the style picked in the story list is used. Endings use chrIdx * 4 + 3 at
	/// level 3. Chapters use chrIdx * 4 + chapter, with level (typeIdx % 4) + 1 capped at 3. For
	/// example, chrIdx 1 with typeIdx 4 gives (5, 1), and with typeIdx 6 gives (5, 3). girlBeauty
	/// calls this again to undo girlBasic.
	/// </summary>
	void ResetPlayer () {
		if (storyType == Enums.StoryType.dateN || storyType == Enums.StoryType.dateS) {
			if (PData.CurPotionData != null && PData.CurPotionData.tbl.style == (int)chrIdx)
				player.SetParts(-2);
			else
			    player.SetParts(Scene_storyList.curStylePotionIdx4Date, Scene_storyList.curStylePotionLv4Date);
		} else if (storyType == Enums.StoryType.ending) {
			player.SetParts((int)chrIdx * 4 + 3, 3);
		} else {
			player.SetParts((int)chrIdx * 4 + typeIdx / 4, Math.Min((typeIdx % 4) + 1, 3));
		}
	}

	/// <summary>
	/// Overridden with an empty body, so this scene does nothing at this base-class step.
	/// </summary>
	protected override void NextStory() {
	}



	/// <summary>
	/// Callback handed to StartDialog; the argument is ignored and the work runs as a coroutine.
	/// </summary>
	public void SetDialog (object o) {
		StartCoroutine(_SetDialog());
	}

	IEnumerator _SetDialog () {
		// SetScene is stepped by hand and each of its yields is passed on, so it finishes inside
		// this coroutine before the line's effects run.
		IEnumerator setScene = SetScene(true);
		while (setScene.MoveNext())
			yield return setScene.Current;

		// Camera input is off while the pre-line effects run, so a click cannot advance the dialog
		// part-way through setup.
		UIManager.CameraInput(false);
		yield return StartCoroutine(DialogAni());
		UIManager.CameraInput(true);

		SetNameAndLine();

		// Animation code 7 blanks the name and line right after SetNameAndLine fills them.
		if (curTable.ani[0] == 7) {
			lblLine.text = string.Empty;
			lblName.text = string.Empty;
		}

		// No character is shown for an empty or "-" speaker, or when either animation slot holds
		// an illustration.
		if (curTable.chr == "-" || curTable.chr == string.Empty || curTable.ani[0] == (int)Enums.StoryAniType.illust0 || curTable.ani[1] == (int)Enums.StoryAniType.illust0 || curTable.ani[0] == (int)Enums.StoryAniType.illust1 || curTable.ani[1] == (int)Enums.StoryAniType.illust1) {
			goChr.SetActive(false);
		} else {
			switch (curTable.chr) {
			    case "player" :
				    player.SetFace(int.Parse(curTable.face));
				    // goChr always points at the character object on screen. Switching speakers
				    // hides the old object before the reference moves, so only one character is
				    // visible.
				    if (goChr != player.gameObject) {
					    goChr.SetActive(false);
					    goChr = player.gameObject;
				    }
				    break;
			    case "0" :
                case "1" :
			    case "2" :
			    case "3" :
				    boy.SetBoy(int.Parse(curTable.chr));
				    boy.SetFace(int.Parse(curTable.face));
				    if (goChr != boy.gameObject) {
					    goChr.SetActive(false);
					    goChr = boy.gameObject;
				    }
				    if (curTable.chr == "0" && curTable.face == "4") {
					    particleWolf.SetActive(true);
				    } else {
					    particleWolf.SetActive(false);
				    }
				    break;
				case "cat" :
					cat.SetFace(curTable.face);
					if (goChr != cat.gameObject) {
						goChr.SetActive(false);
						goChr = cat.gameObject;
					}
					break;
			    default :
				    // The extra's body sprite is reloaded only on the first line or when the
				    // speaker changes from the previous row.
				    if (curDialogIdx == 0 || curTable.chr != table[curDialogIdx - 1].chr) {
						sp2dExtra[0].sprite2D = UIManager.LoadAsset<Sprite>("image/char/extra/", curTable.chr);
					    sp2dExtra[0].MakePixelPerfect();
				    }
				    if (curTable.chr != "silhouet") {
					    string[] extraPartsTable = new string[] { "g5_owner", "g6_KangBitna", "b5_JungTaehee", "b6_Kimjungu" };
					    // The row in Constants.extraPartsPosTable is the speaker's position in
					    // this four-name list, and the face field names the overlay sprite.
					    int idx = Array.IndexOf(extraPartsTable, curTable.chr);
					    sp2dExtra[1].transform.localPosition = new Vector2(Constants.extraPartsPosTable[idx, 0], Constants.extraPartsPosTable[idx, 1]);
						sp2dExtra[1].sprite2D = UIManager.LoadAsset<Sprite>("image/char/extra/", curTable.face);
					    sp2dExtra[1].MakePixelPerfect();
				    }
				    if (goChr != sp2dExtra[0].gameObject) {
					    goChr.SetActive(false);
					    goChr = sp2dExtra[0].gameObject;
				    }
				    break;
			}
			goChr.SetActive(true);
		}

		// Pos 0, 1 and 2 put the character's parent at x -150, 0 and 150, keeping its y. appear
		// effects may then move it again.
		int[] arPos = {-150, 0, 150};
		goChr.transform.parent.localPosition = new Vector2(arPos[curTable.Pos], goChr.transform.parent.localPosition.y);

		PlaySound();

		// Input stays off until the entrance effects end, including any wait for a cut image to
		// fade.
		UIManager.CameraInput(false);
		yield return StartCoroutine(DialogAniAfter());
		UIManager.CameraInput(true);

		yield return null;
	}



	/// <summary>
	/// First clears the overlays left by the previous line: flashback, booster, the cut image (kept
	/// when this line is an illustration) and the boy's accessory. Then it applies the two
	/// animation slots in order.
	/// </summary>
	IEnumerator DialogAni () {
		if (Prisalin.IsDebugBuild())
			UnityEngine.MonoBehaviour.print("DialogAni() - curDialogIdx : " + curDialogIdx);
		if (GameObject.Find("flashback").transform.GetChild(0).gameObject.activeSelf) {
			GameObject.Find("flashback").transform.GetChild(0).gameObject.SetActive(false);
		}
		if (GameObject.Find("goBooster").transform.GetChild(0).gameObject.activeSelf) {
			GameObject.Find("goBooster").transform.GetChild(0).gameObject.SetActive(false);
		}
		if (curTable.ani[0] != (int)Enums.StoryAniType.illust0 && curTable.ani[1] != (int)Enums.StoryAniType.illust0
			&& curTable.ani[0] != (int)Enums.StoryAniType.illust1 && curTable.ani[1] != (int)Enums.StoryAniType.illust1) {
			if (GameObject.Find("bgCut").transform.GetChild(0).gameObject.activeSelf) {
				GameObject.Find("bgCut").transform.GetChild(0).gameObject.SetActive(false);
			}
		}
		if (boy.sp2d[6].gameObject.activeSelf)
			boy.SetAcc(false);

		for (int i = 0; i < 2; i++) {
			if (curTable.ani[i] == (int)Enums.StoryAniType.none)
				continue;
			Enums.StoryAniType ani = (Enums.StoryAniType)curTable.ani[i];
			switch (ani) {
				case Enums.StoryAniType.question:
					aniChoice.Play("storyQuestionAnimation");
					SetChoice();
					answer = -1;
					// The choice worth "10" is the answer. For example, LineDetail {"3","10","5"}
					// gives answer 1.
					for (int j = 0; j < 3; j++) {
						if (curTable.LineDetail[j] == "10") {
							answer = j;
							break;
						}
					}
					// If the hint is already bought, the answer is highlighted as soon as the
					// question appears.
					if (PData.boy[(int)chrIdx].hint) {
                        SetChoiceBtn();
                    }
					break;
				case Enums.StoryAniType.illust0 :
					SetIllust0();
					break;
				case Enums.StoryAniType.illust1 :
					SetIllust1();
					break;
				case Enums.StoryAniType.inapp :
					SetInappPu();
					break;
				case Enums.StoryAniType.shake :
					UIManager.CameraShake("Main Camera");
					break;
				case Enums.StoryAniType.flashback :
					GameObject.Find("flashback").transform.GetChild(0).gameObject.SetActive(true);
					break;
				case Enums.StoryAniType.boosterFloating :
					GameObject.Find("goBooster").transform.GetChild(0).gameObject.SetActive(true);

					break;
				case Enums.StoryAniType.bracelet :
				case Enums.StoryAniType.rabbit :
					boy.SetAcc(true);
					break;
				case Enums.StoryAniType.camera :
					GameObject.Find("camera").transform.GetChild(0).gameObject.SetActive(true);
					break;
				case Enums.StoryAniType.girlBasic :
					// girlBasic swaps in parts -1; a later girlBeauty line restores the outfit
					// through ResetPlayer.
					player.SetParts(-1, 0);
					break;
				case Enums.StoryAniType.sign :
					GameObject.Find("bgCut").transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
					break;
				case Enums.StoryAniType.illust0end :
					GameObject.Find("bgIllustMini").transform.GetChild(0).gameObject.SetActive(false);
					// Closes the popup that SetIllust0 opened.
					UIManager.ClosePu();
					break;
				case Enums.StoryAniType.illust1end :
					GameObject.Find("bgIllustFull").transform.GetChild(0).gameObject.SetActive(false);
					break;
				case Enums.StoryAniType.girlBeauty :
					ResetPlayer();
					break;
			}
		}

		yield return null;
	}

	/// <summary>
	/// Entrance effects run after the character is chosen and placed. appearL and appearR slide the
	/// parent in over 1 second from x -600 or 600 to -150 or 150. appearC centres it and scales it
	/// from 0.9 to 1.
	/// </summary>
	IEnumerator DialogAniAfter () {
		UnityEngine.MonoBehaviour.print("DialogAni() - curDialogIdx : " + curDialogIdx);
		for (int i = 0; i < 2; i++) {
			if (curTable.ani[i] == (int)Enums.StoryAniType.none)
				continue;
			Enums.StoryAniType ani = (Enums.StoryAniType)curTable.ani[i];
			switch (ani) {
			    case Enums.StoryAniType.appearL:
				    var trL = goChr.transform.parent;
				    trL.localPosition = new Vector2(-600, trL.localPosition.y);
				    var tpL = TweenPosition.Begin(trL.gameObject, 1, new Vector2(-150, trL.localPosition.y));
				    tpL.from = trL.localPosition;
				    tpL.animationCurve = ac4AppearAni;
				    break;
			    case Enums.StoryAniType.appearR:
				    var trR = goChr.transform.parent;
					trR.localPosition = new Vector2(600, trR.localPosition.y);
				    var tpR = TweenPosition.Begin(trR.gameObject, 1, new Vector2(150, trR.localPosition.y));
				    tpR.from = trR.localPosition;
				    tpR.animationCurve = ac4AppearAni;
				    break;
				case Enums.StoryAniType.appearC:
					var trC = goChr.transform.parent;
					trC.localPosition = new Vector2(0, trC.localPosition.y);
					var ts = TweenScale.Begin(trC.gameObject, 1, new Vector2(1f, 1f));
					ts.from = new Vector2(0.9f, 0.9f);
					ts.animationCurve = ac4AppearAni;
					break;
				case Enums.StoryAniType.insertcut:
					GameObject goInserCut = GameObject.Find("bgCut").transform.GetChild(0).gameObject;
					goInserCut.SetActive(true);
					goInserCut.GetComponent<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/story/cut/", curTable.img);
					goInserCut.GetComponent<UI2DSprite>().MakePixelPerfect();
					// Waits for the cut's TweenAlpha duration, so the caller keeps input locked
					// until the fade is done.
					yield return new WaitForSeconds(goInserCut.GetComponent<TweenAlpha>().duration);
					break;
				case Enums.StoryAniType.minicut:
					GameObject goMiniCut = GameObject.Find("bgCut").transform.GetChild(0).gameObject;
					goMiniCut.SetActive(true);
					goMiniCut.GetComponent<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/story/cut/", curTable.img);
					goMiniCut.GetComponent<UI2DSprite>().MakePixelPerfect();
					yield return new WaitForSeconds(goMiniCut.GetComponent<TweenAlpha>().duration);
					break;
			}
		}
	}



	/// <summary>
	/// Mini illustration number is chrIdx * 2 + 1 for typeIdx 3, or + 2 otherwise. For example,
	/// chrIdx 2 with typeIdx 11 loads illust_mini_6.
	/// </summary>
	void SetIllust0 () {
		GameObject.Find("bgIllustMini").transform.GetChild(0).gameObject.SetActive(true);
		var goIllustMini = UIManager.OpenPu("Panel_illustMini", "-");
		var illustMini = goIllustMini.transform.GetChild(0).Find("illustMini").GetComponent<UI2DSprite>();
		illustMini.sprite2D = UIManager.LoadAsset<Sprite>("image/story/illust&mini/", "illust_mini_" + (((int)chrIdx * 2) + (typeIdx == 3 ? 1 : 2)));
		UnityEngine.MonoBehaviour.print((((int)chrIdx * 2) + (typeIdx == 3 ? 1 : 2)));
		UnityEngine.MonoBehaviour.print(goIllustMini.transform.GetChild(0).Find("illustMini").GetComponent<UI2DSprite>().sprite2D);
	}

	void SetIllust1 () {
		GameObject goIllust = GameObject.Find("bgIllustFull").transform.GetChild(0).gameObject;
		goIllust.SetActive(true);
		goIllust.GetComponent<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/story/illust&mini/", curTable.img);
	}

	/// <summary>
	/// Fills the item purchase popup from the current row. Line[0] is the cat's speech, name is the
	/// item sprite, Line[1] and Line[2] are the labels, and LineDetail[0] and LineDetail[1] are the
	/// two button texts.
	/// </summary>
	void SetInappPu () {
		var go = UIManager.OpenPu("Panel_IAB");
		go.GetComponentInChildren<UI_Cat>().SetMent(curTable.Line[0]);
		GameObject.Find("puIAB_sp2dItem").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/story/item/" + curTable.name);
		GameObject.Find("puIAB_lblItem").GetComponent<UILabel>().text = curTable.Line[1];
		GameObject.Find("puIAB_lblMent").GetComponent<UILabel>().text = curTable.Line[2];
		GameObject.Find("puIAB_lblC0").GetComponent<UILabel>().text = curTable.LineDetail[0];
		GameObject.Find("puIAB_lblC1").GetComponent<UILabel>().text = curTable.LineDetail[1];
		if (GameObject.Find("puIAB_price")) {
			// The share flag index is (0 for typeIdx 3, else 1) + chrIdx * 2, for example 3 for
			// chrIdx 1 with typeIdx 11. A set flag means the item was already bought, so the price
			// is hidden.
			if (PDataBase.isSNSShare[(typeIdx == 3 ? 0 : 1) + (int)chrIdx * 2, 0, 0])
				GameObject.Find("puIAB_price").SetActive(false);
		}
		IABPu_go[1].SetActive(false);
	}

	/// <summary>
	/// Hides the hint purchase button, then gives the answer sprite btn_p9_2 at full alpha and the
	/// other choices btn_p9_1 at 0.8. With answer -1, no choice is highlighted.
	/// </summary>
	void SetChoiceBtn () {
		GameObject.Find("pageBuyHint").SetActive(false);
		for (int i = 0; i < 3; i++) {
			if (answer == i) {
				lblChoice[i].GetComponentInParent<UIButton>().normalSprite = "btn_p9_2";
				lblChoice[i].GetComponentInParent<AnimatedAlpha>().alpha = 1;
			}
			else {
				lblChoice[i].GetComponentInParent<UIButton>().normalSprite = "btn_p9_1";
				lblChoice[i].GetComponentInParent<AnimatedAlpha>().alpha = 0.8f;
			}
		}
	}

	IEnumerator ChoiceAni () {
		int idx = lastChoiceIdx;
		// favor is positive here only after a choice on an unread episode. The label is moved down
		// 100 px per choice index.
		if (favor > 0) {
			var tr = GameObject.Find("ContainerChoiceFavor").transform;
			tr.localPosition = new Vector2(270, tr.localPosition.y - 100 * idx);
			tr.GetChild(0).gameObject.SetActive(true);
			// When the buff is active, the label shows favor minus the buff value, and the buff
			// icon is shown afterwards.
			tr.GetChild(0).GetChild(0).GetComponent<UILabel>().text = (GameObject.Find("favorBuff").transform.GetChild(0).gameObject.activeSelf ? favor - XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpBuff].Value : favor).ToString();
			yield return new WaitForSeconds(0.8f);
			if (GameObject.Find("favorBuff").transform.GetChild(0).gameObject.activeSelf) {
				tr = GameObject.Find("ContainerChoiceBuff").transform;
				tr.localPosition = new Vector2(250, tr.localPosition.y - 100 * idx);
				tr.GetChild(0).GetComponent<UISprite>().spriteName = "buff_p9_c" + ((int)chrIdx + 1);
				tr.GetChild(0).gameObject.SetActive(true);
				yield return new WaitForSeconds(0.5f);
			}
		}
		// The reverse question animation closes the choices, whether or not favor was shown.
		aniChoice.Play("storyQuestionAnimation-1");
	}

	/// <summary>
	/// Clears the dialog text and shows IABPu_go[3] for 6 seconds. It then restores [2], hides [0],
	/// shows [1] and sets the cat's speech.
	/// </summary>
	IEnumerator CatAni () {
		lblLine.text = string.Empty;
		lblName.text = string.Empty;
		IABPu_go[2].SetActive(false);
		IABPu_go[3].SetActive(true);
		yield return new WaitForSeconds(6);
		IABPu_go[2].SetActive(true);
		IABPu_go[3].SetActive(false);
		IABPu_go[0].SetActive(false);
		IABPu_go[1].SetActive(true);
		// Uses LineDetail[2] of the current row when at least two rows follow it; otherwise it
		// uses the row before.
		IABPu_go[2].GetComponentInChildren<UI_Cat>().SetMent(table[curDialogIdx - (curDialogIdx + 2 < table.Length ? 0 : 1)].LineDetail[2]);
		UIManager.AudioPlay(Constants.mainSFXPu);
	}



	/// <summary>
	/// Reached when the dialog table is finished. An ending does not return after its block; it
	/// also falls through to the favor popup or _EndStory below.
	/// </summary>
	protected override void EndStory () {
		if (storyType == Enums.StoryType.ending) {
            var id = chrIdx.ToString();
			BecomeOfferwallAds.Instance.SendRetention("Ending " + Localization.Get(id));
			if (!startAlbumFlag)
				Scene_storyList.midAd = true;
			startAlbumFlag = false;
		}
		if (storyType == Enums.StoryType.dateN) {
            var id = chrIdx.ToString();
			int chapterIdx = typeIdx / 4;
			if (chapterIdx == 0 || chapterIdx == 1)
				BecomeOfferwallAds.Instance.SendRetention("Nromal Date" + (chapterIdx) + " " + Localization.Get(id));
			// With dateChoiceIdx 0, the illustration shows first and its closeIllust click calls
			// CheckDateFavor. Any other value gives the reward at once.
			if (dateChoiceIdx == 0)
				StartCoroutine(EndNDate());
			else
				CheckDateFavor();
			if (!startAlbumFlag)
				Scene_storyList.midAd = true;
			startAlbumFlag = false;
		} else if (storyType == Enums.StoryType.dateS) {
			StartCoroutine(OpenIllustFull());
            var id = chrIdx.ToString();
			BecomeOfferwallAds.Instance.SendRetention("Special Date " + Localization.Get(id));
		} else if (favor > 0) {
			OpenFavorPu();
		} else {
			StartCoroutine(_EndStory());
		}
	}

	/// <summary>
	/// Uses the first row whose img contains illust_full_, or an empty name if no row does. The
	/// banner stays hidden until the closeIllust click.
	/// </summary>
	IEnumerator OpenIllustFull () {
		string img = string.Empty;
		foreach (var t in table) {
			if (t.img.Contains("illust_full_")) {
				img = t.img;
				break;
			}
		}
		var go = UIManager.OpenPu("Panel_illustFull");
		go.GetComponentInChildren<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/story/illust&mini/", img);
		PrinoToSingletonGameObject<UIFramework>.Instance.SetActiveBanner(false);
		PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(true, 2.1f);
		yield return new WaitForSeconds(2);

		switch (storyType) {
			case Enums.StoryType.dateS :
				// Share entries run from nDate_0_0: normal dates at chrIdx * 2 + 0 or 1, special
				// dates at 8 + chrIdx, endings at 12 + chrIdx * 2 + (0 for typeIdx 16, else 1).
				UIManager.snsShareInfo = new SNSShareInfo(Enums.SNSShareList.sDate_0 + (int)chrIdx, UIManager.LoadAsset<Texture2D>(string.Empty, XMLTable.StoryFilePathTable.GetTable(chrIdx, typeIdx).SNSimg), XMLTable.StoryFilePathTable.GetTable(chrIdx, typeIdx).SNSment);
				break;
			case Enums.StoryType.ending :
				UIManager.snsShareInfo = new SNSShareInfo(Enums.SNSShareList.ending_0_0 + (int)chrIdx * 2 + (typeIdx == 16 ? 0 : 1), UIManager.LoadAsset<Texture2D>(string.Empty, XMLTable.StoryFilePathTable.GetTable(chrIdx, typeIdx).SNSimg), XMLTable.StoryFilePathTable.GetTable(chrIdx, typeIdx).SNSment);
				break;
		}
	}

	/// <summary>
	/// Opens the mini illustration through SetIllust0 but hides its bgIllustMini backdrop, then
	/// shows illustMini_go[0], and [1] two seconds after the fade.
	/// </summary>
	IEnumerator EndNDate () {
		yield return StartCoroutine(EndDialogAni());
		GameObject.Find("bot").SetActive(false);
		SetIllust0();
		GameObject.Find("bgIllustMini").transform.GetChild(0).gameObject.SetActive(false);
		illustMini_go[0].SetActive(true);
		PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(true, 2.1f);
		yield return new WaitForSeconds(2);
		illustMini_go[1].SetActive(true);
		UIManager.snsShareInfo = new SNSShareInfo(Enums.SNSShareList.nDate_0_0 + (int)chrIdx * 2 + (typeIdx == 3 ? 0 : 1), UIManager.LoadAsset<Texture2D>(string.Empty, XMLTable.StoryFilePathTable.GetTable(chrIdx, typeIdx).SNSimg), XMLTable.StoryFilePathTable.GetTable(chrIdx, typeIdx).SNSment);
	}

	void OpenFavorPu () {
		var pu = UIManager.OpenPu("Panel_puFavor");
		pu.GetComponentInChildren<UI_Mask4Boy>().SetBoy((int)chrIdx);
		GameObject.Find("puFavor_lbl0").GetComponent<UILabel>().text = string.Format(Localization.Get("text10"), favor);
		GameObject.Find("puFavor_lbl1").GetComponent<UILabel>().text = "+" + favor;
	}

	/// <summary>
	/// Saves to the cloud first, then chooses where to go by story type.
	/// </summary>
	IEnumerator _EndStory () {
		CloudDataManager.Instance.TryCloudSave();
		switch (storyType) {
		    case Enums.StoryType.none :
			    break;
		    case Enums.StoryType.prolog :
			    UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
			    break;
		    case Enums.StoryType.normal :
			    // Chapter and episode are 1-based. For example, typeIdx 6 is 2-3, which sets midAd
			    // together with 3-2 (typeIdx 9) and 4-2 (typeIdx 13).
			    int chapterNum = typeIdx / 4 + 1;
			    int chapterIndex = typeIdx % 4 + 1;
			    if (chapterNum == 2 && chapterIndex == 3 || chapterNum == 3 && chapterIndex == 2 || chapterNum == 4 && chapterIndex == 2) {
					if (!startAlbumFlag)
					    Scene_storyList.midAd = true;
					startAlbumFlag = false;
				}

				if (typeIdx == 0 || typeIdx == 1 || typeIdx == 2) {
                    var id = chrIdx.ToString();
					BecomeOfferwallAds.Instance.SendRetention("story " + Localization.Get(id) + chapterNum + "-" + chapterIndex);
				}
                // typeIdx 2, 6 and 10 replace this scene with the story list when the list is not
                // already on the stack; all other cases pop.
                if ((typeIdx == 2 || typeIdx == 6 || typeIdx == 10) && !BCSceneManager.Instance.IsContainsScene(UIManager.Scene.storyList.ToString())) {
					UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.storyList);
				} else {
					UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
				}
				if (typeIdx == 5 || typeIdx == 9 || typeIdx == 13)
					Scene_storyList.episodeEnd = true;
				if (typeIdx == 1 && !PDataBase.IsClearReview)
					Scene_storyList.review = true;
				break;
			case Enums.StoryType.dateN :
				if (typeIdx == 0 || typeIdx == 1) {
                    var id = chrIdx.ToString();
					BecomeOfferwallAds.Instance.SendRetention("NoramlDate " + Localization.Get(id) + " " + (typeIdx));
				}
				UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
				break;
			case Enums.StoryType.dateS :
				UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
				break;
			case Enums.StoryType.ending :
				// Endings at typeIdx 16 and above show the full illustration, and the closeIllust
				// click handles navigation. typeIdx 15 returns to main at once.
				if (typeIdx >= 16) {
					yield return StartCoroutine(EndDialogAni());
					StartCoroutine(OpenIllustFull());
				} else {
					EndEnding();
				}
				break;
		}
	}
	/// <summary>
	/// The optional object lets this method also serve as a popup button callback.
	/// </summary>
	static void EndEnding (object o = null) {
		UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POPFORNAME, UIManager.Scene.main);
	}

	/// <summary>
	/// Normal date reward. A first read adds fpDateNormal, marks the episode read and opens the
	/// popup. On a replay, the popup opens only when the item bonus is still unclaimed; otherwise
	/// the scene pops.
	/// </summary>
	void CheckDateFavor () {
		if (PDataBase.storyState[(int)chrIdx, typeIdx] != (int)Enums.StoryState.read) {
			// The date reward is added only on a first read. The item bonus (fpDateNormalbuyItem)
			// is granted once per date through getDateItemFp, including on a replay.
			favor += XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpDateNormal].Value;
			if (dateChoiceIdx == 0) {
				if (PDataBase.isSNSShare[(typeIdx == 3 ? 0 : 1) + (int)chrIdx * 2, 0, 0]
				   && !PData.boy[(int)chrIdx].getDateItemFp[typeIdx == 3 ? 0 : 1]) {
					favor += XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpDateNormalbuyItem].Value;
					// When the item bonus applies, the whole favor total goes to SetDateItemFp
					// instead of AddFavor.
					PData.boy[(int)chrIdx].SetDateItemFp((typeIdx == 3 ? 0 : 1), favor);
				} else {
					PData.boy[(int)chrIdx].AddFavor(favor);
				}
			} else {
				PData.boy[(int)chrIdx].AddFavor(favor);
			}
			PDataBase.UpdateStoryState(chrIdx, typeIdx, Enums.StoryState.read);
			OpenFavorPu();
		} else {
			if (dateChoiceIdx == 0 && PDataBase.isSNSShare[(typeIdx == 3 ? 0 : 1) + (int)chrIdx * 2, 0, 0]
			   && !PData.boy[(int)chrIdx].getDateItemFp[typeIdx == 3 ? 0 : 1]) {
				favor += XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpDateNormalbuyItem].Value;
				PData.boy[(int)chrIdx].SetDateItemFp((typeIdx == 3 ? 0 : 1), favor);
				OpenFavorPu();
			} else {
				UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
			}
		}
	}

	/// <summary>
	/// Before the prologue is cleared, back goes straight to main without asking. An ending
	/// confirms with EndEnding, and every other story type confirms with StoryStop.
	/// </summary>
	public void OpenStoryStopPu () {
	    if (!PDataBase.IsClearProlog) {
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POPFORNAME, UIManager.Scene.main);
            return;
        }

        if (storyType == Enums.StoryType.ending)
            PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.storyStopPu, 0), Localization.Get("text182"), UIFramework.ButtonType.two, EndEnding);
        else
	        PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.storyStopPu, 1), Localization.Get("text182"), UIFramework.ButtonType.two, StoryStop);
	}

	void StoryStop (object o) {
		UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
	}


	/// <summary>
	/// Buttons are dispatched by name. Exact names are tested before the substring tests for choice
	/// and closeItem.
	/// </summary>
	public void OnClick (GameObject gui) {
		if (gui.name == string.Empty) { }

		else if (gui.name == "back") {
			OpenStoryStopPu();
		}

		else if (gui.name == "closeCover") {
			StartCoroutine(CloseCover());
		}

		else if (gui.name == "next") {
			// next is ignored while a question is showing, so only a choice button can move past
			// it.
			if (curTable.ani[0] == (int)Enums.StoryAniType.question || curTable.ani[1] == (int)Enums.StoryAniType.question)
				return;
			Next();

		}
		else if (gui.name == "pageBuyHint") {
			var go = UIManager.OpenPu("Panel_buyHint");
			go.GetComponentInChildren<UI_Boy>().SetBoy((int)chrIdx);
			go.GetComponentInChildren<SetString>().type = (Enums.StringTableType.hint0 + (int)chrIdx);
			PDataBase.UpdateWealthInfo();
		}

		else if (gui.name == "buyHint") {
			// The cash cost is the value of constantsTable entry 7. On success the hint is bought,
			// the popup closes and the answer is highlighted at once.
			var cTable = XMLTableManager.constantsTable[7];
			if (WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, cTable.Value), true) == Enums.ErrorCode.S_OK) {
				PData.boy[(int)chrIdx].BuyHint();
				UIManager.ClosePu();
				SetChoiceBtn();
				UIManager.AudioPlay("choice_answer");
				CloudDataManager.Instance.TryCloudSave();
			} else {
				PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two,
				                                                       UIManager.OpenChargePu);
			}
		}

		else if (gui.name == "closePuFavor") {
			UIManager.ClosePu();
			StartCoroutine(_EndStory());
		}

		else if (gui.name == "buyItem") {
			// The purchase is recorded as the share flag with state show, the same flag SetInappPu
			// and CheckDateFavor read. An item bought earlier skips the charge and only plays
			// CatAni.
			if (!PDataBase.isSNSShare[(typeIdx == 3 ? 0 : 1) + (int)chrIdx * 2, 0, 0]) {
				if (WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, Enums.ConstantsTableType.priceStoryItem), true) == Enums.ErrorCode.S_OK) {
					PDataBase.ShareSNS(Enums.SNSShareList.nDate_0_0 + (typeIdx == 3 ? 0 : 1) + (int)chrIdx * 2, Enums.SNSType.twitter, Enums.SNSShareState.show);
					StartCoroutine(CatAni());
					BecomeOfferwallAds.Instance.SendRetention((chrIdx) + " 노멀데이트" + (typeIdx == 3 ? 1 : 2) + " 과금");
					CloudDataManager.Instance.TryCloudSave();
				} else {
					PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.two,
						UIManager.OpenChargePu);
				}
			} else {
				StartCoroutine(CatAni());
			}
		}

		else if (gui.name == "closeIllust") {
			switch (storyType) {
				case Enums.StoryType.dateN :
					CheckDateFavor();
					break;
				case Enums.StoryType.dateS :
					PDataBase.ShareSNS(Enums.SNSShareList.sDate_0 + (int)chrIdx, Enums.SNSType.twitter, Enums.SNSShareState.show);
					// Uses the fixed index 7 of the special date. The first read adds
					// fpDateSpecial and marks it read.
					if (PDataBase.storyState[(int)chrIdx, 7] != (int)Enums.StoryState.read) {
						favor += XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpDateSpecial].Value;
						PData.boy[(int)chrIdx].AddFavor(favor);
						PDataBase.UpdateStoryState(chrIdx, 7, Enums.StoryState.read);
						OpenFavorPu();
					} else {
						UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
					}
					PrinoToSingletonGameObject<UIFramework>.Instance.SetActiveBanner(true);
					break;
				case Enums.StoryType.ending :
					if (BCSceneManager.Instance.IsContainsScene("storyList")) {
						EndEnding();
					} else {
						UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
					}
					PrinoToSingletonGameObject<UIFramework>.Instance.SetActiveBanner(true);
					break;
			}
		}

		else if (gui.name == "skip") {
			Skip();
		}

		else if (gui.name.Contains("choice")) {
			// Clicks are ignored until the question animation has finished its first pass, and
			// once favor is positive, so a first-read choice cannot add favor twice.
			if (aniChoice.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 || favor > 0) {
				return;
			}
			lastChoiceIdx = gui.name.StringRemove0UptoWord("choice");
			if (PDataBase.storyState[(int)chrIdx, typeIdx] != (int)Enums.StoryState.read) {
				// The chosen option's LineDetail value is the favor gain, plus fpBuff when the
				// favor buff object is active.
				favor += int.Parse(curTable.LineDetail[lastChoiceIdx]);
				if (GameObject.Find("favorBuff").transform.GetChild(0).gameObject.activeSelf)
					favor += XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpBuff].Value;
				PData.boy[(int)chrIdx].AddFavor(favor);
				PDataBase.UpdateStoryState(chrIdx, typeIdx, Enums.StoryState.read);

                var potionIdx = PData.PotionParse((int) chrIdx, typeIdx);
				// && binds before ||, so this runs when typeIdx is 13 or less and the next episode
				// is closed, or when the next one is 7.
				if (typeIdx <= 13 && PDataBase.storyState[(int)chrIdx, typeIdx + 1] == (int)Enums.StoryState.closed || typeIdx + 1 == 7) {
					// The next episode opens if it is not a date and potion[potionIdx].Lv is above
					// its position (typeIdx + 1) % 4, or if the ending is cleared. For example,
					// typeIdx 5 opens 6 when Lv is above 2.
					if (typeIdx + 1 != 3 && typeIdx + 1 != 7 && typeIdx + 1 != 11 && (PData.potion[potionIdx].Lv > (typeIdx + 1) % 4 || PData.boy[(int)chrIdx].isClearEnding)) {
						PDataBase.UpdateStoryState(chrIdx, typeIdx + 1, Enums.StoryState.opened);
						PData.boy[(int)chrIdx].nextEpisode += 1;
					} else if ((typeIdx + 1 == 3 || typeIdx + 1 == 7 || typeIdx + 1 == 11) && PData.potion[potionIdx + 1].Lv > (typeIdx + 2) % 4 || PData.boy[(int)chrIdx].isClearEnding) {
						PDataBase.UpdateStoryState(chrIdx, typeIdx + 2, Enums.StoryState.opened);
						PData.boy[(int)chrIdx].nextEpisode += 1;
					}
				}
			}
			StartCoroutine(ChoiceAni());
			Next(-1);
			UIManager.AudioPlay("choice_answer");
			CloudDataManager.Instance.TryCloudSave();
		}

		else if (gui.name.Contains("closeItem")) {
			UIManager.ClosePu();
			dateChoiceIdx = gui.name.StringRemove0UptoWord("closeItem");
			// When at least two rows follow, choice 0 restarts dialog with LineDetail[0] of row
			// curDialogIdx + 2. Other choices move curTable to the next row and show its purchase
			// popup. Near the end, row curDialogIdx + 1 is used.
			if (curDialogIdx + 2 < table.Length) {
				if (dateChoiceIdx == 0) {
					StartDialog(SetDialog, table[curDialogIdx + 2].LineDetail[dateChoiceIdx]);
				} else {
					curTable = table[++curDialogIdx];
					SetInappPu();
				}
			} else {
				StartDialog(SetDialog, table[curDialogIdx + 1].LineDetail[dateChoiceIdx]);
			}
		}
	}

	void OnDragOver (GameObject gui) {
		Debug.Log("gui.name : " + gui.name);
	}
}
