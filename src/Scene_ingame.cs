/*
 * Runs the in-game scene. Start calls Init, which builds the four special-item timers from saved
 * seconds and starts the looping coroutines: player lines, the two buff timers, and the automatic
 * cat paw income once the main tutorial is cleared. InitUI then lays out boosters, BP labels, tabs
 * and toggles. OnClick routes every button by GameObject name: touches add BP to the ball, the
 * ball resets it, upgrade buttons spend wealth, and other names open popups, buy items or switch
 * tabs. Fields such as curTabMain, curPotion and eventTimer carry state between these handlers,
 * and most purchases end with a cloud save.
 */
using static BCSceneManager;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenbeNia;
using XMLTable;

public class Scene_ingame : MonoBehaviour {
	
	enum State
	{
	   Wait,
	   Play
	}
	State state;

	/// <summary>
	/// lastTabMain only records main tabs 0 to 3, so the special tab (4) can return to it.
	/// curTabMain can also be 4. curTabShelves and idxLastShelves hold the shelf style shown.
	/// idxSpecialItem carries the chosen special item from the puBuyItem click to the buyItem
	/// click.
	/// </summary>
	int lastTabMain=0, curTabMain=0, curTabShelves=0, idxSpecialItem=0, idxLastShelves=0;
	/// <summary>
	/// Counts touches made while no fever or Aphrodite event is active; OnClick tests it with
	/// modulo to trigger events, ads and buff popups.
	/// </summary>
	int touchCnt=0;
	/// <summary>
	/// Shared by FeverAni and AphroditeAni, so starting one event replaces the other's timer.
	/// </summary>
	Timer eventTimer;
	/// <summary>
	/// Index 0 doubles cat paw BP in GetCatpawBP and index 1 doubles touch BP in OnClick; indexes 2
	/// and 3 only drive the locked buttons shown while 0 and 1 run.
	/// </summary>
	Timer[] specialItemTimer;
	/// <summary>
	/// lastBallBP is the ball value captured just before a reset so ResetBallBP can animate it
	/// down; curPotion and curPotionLv are set by UpgradePotion or the puPotion click and committed
	/// by the drink click.
	/// </summary>
	int lastBallBP, curPotion=0, curPotionLv=0;
	/// <summary>
	/// Set by CheckQuest when the current quest goal is reached; the okQuest click pays the reward
	/// and clears it.
	/// </summary>
	bool questComplete=false;
	/// <summary>
	/// Defers the potion popup while the quest popup is open; the okQuest click opens it
	/// afterwards.
	/// </summary>
	bool openPuPotion=false;
	/// <summary>
	/// Reset to false in Init; OpenPuStory picks text23 when it is true and text24 otherwise.
	/// </summary>
	public static bool nonReadPrevStory=false;

	public GameObject go;
	public UI_Player player;
	public UI_Player playerSNS;
	public UI_Cat cat;

	public UILabel lblBallBP;
	public GameObject particleTouch;
	public GameObject particleDrink;
	public GameObject particleBall;
	public GameObject particleDress;
	public GameObject puToast;
	public GameObject[] goBooster0, goBooster1, goBooster2, goBooster3, goBooster4;
	/// <summary>
	/// Built in Init from the five public arrays and indexed by booster subtype, so
	/// UpdateBgBooster(idx) reaches group idx.
	/// </summary>
	GameObject[][] goBooster;
	/// <summary>
	/// lblTimer and spTimer are parallel to specialItemTimer: entry i shows timer i.
	/// </summary>
	public UILabel[] lblTimer;
	public UISprite[] spTimer;
	public UILabel[] lblGetBP0;
	public UILabel[] lblGetBP1;
	public UIToggle[] tgTabMain;
	public GameObject[] goAccToggle;
	public GameObject goMenu, goFeverBanner, goFeverBg;
	public UILabel lblFeverTime;
	public GameObject goAphrodite;
	public AnimationCurve acAphrodite;
	public Transform trAphroditeEndPos;
	public GameObject catpawParent;
	public GameObject[] potionParent;
	

	public UILabel[] specialTabName, specialTabDesc, specialTabPrice, specialTabPriceSale;
	public UILabel specialTabTip;
	public UILabel[] specialTablblBtn;
	public GameObject specialTabGoWing, specialTabGoGridFree;
	public GameObject puPotion_goLv, puPotion_goUp;
	public UISprite puPotion_goSign;
	public UIButton[] puShelves_btn;
	public GameObject[] puShelves_spLock;
	public UILabel[] puShelves_lblName;

	public UILabel[] puQuest_lblInfo;
	public Sprite[] puQuest_sp;
	public UI2DSprite puQuest_sp2d;
	public UILabel puStory_lbl;
	public GameObject goExclamation;
	/// <summary>
	/// Holds five price animations per shop tab: tab 0 uses entries 0 to 4 and tab 1 uses entries 5
	/// to 9; CheckPriceBtnAni relies on this layout.
	/// </summary>
	public GameObject[] goBtnAni;
	public Transform trCriParent;
	public GameObject criCat;

	public UIScrollView[] sv;
	public UI_Package[] pkg;
	/// <summary>
	/// The first intent-buff popup sets secondBuffPu so the next threshold comes from buffPuCnt[1].
	/// The second popup, or any running secondary buff timer, sets disBuffPu and stops further
	/// popups.
	/// </summary>
	bool secondBuffPu=false;
	bool disBuffPu=false;

	/// <summary>
	/// Init must run first because it builds goBooster, which InitUI reaches through InitBgBooster
	/// and UpdateBgBooster.
	/// </summary>
	void Start () {
		Init ();
		InitUI();
	}
	
	void Update () {
		
	}

	void Init(){
		PDataBase.UpdateWealthInfo();
		// The Timer ids and positions match the saved slots 0 to 3; the coroutines below read them
		// by index.
		specialItemTimer = new Timer[]{
			new Timer(0, PData.SpecialItemTimer[0]), new Timer(1, PData.SpecialItemTimer[1]),
			new Timer(2, PData.SpecialItemTimer[2]), new Timer(3, PData.SpecialItemTimer[3])
		};
		
		StartCoroutine (PlayerMent ());
		StartCoroutine (SpecialItemTimer1 ());
		StartCoroutine (SpecialItemTimer2 ());

		// Started by name so BuyPkg can stop and restart it with StopCoroutine("GetCatpawBP");
		// during the tutorial, step 28 in SetTutorialUI starts it instead.
		if (PDataBase.isClearTutorial[(int)Enums.Tutorial.main])
			StartCoroutine("GetCatpawBP");

		goBooster	 	= new GameObject[][]{goBooster0, goBooster1, goBooster2, goBooster3, goBooster4};
		nonReadPrevStory = false;
		
		// While the main tutorial is unfinished, the tutorial table is loaded and scrolling and
		// the showhide collider are disabled so the tutorial controls input.
		if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main]) {
			XMLTableManager.tutorialTable = XMLTableManager.Load<TutorialTable>();
			foreach (UIScrollView scrollView in sv) 
				scrollView.enabled = false;
			GameObject.Find("showhide").GetComponent<BoxCollider>().enabled = false;
		}
		UIManagerBase<UIManager>.AudioPlayMusic(Constants.ingameBGM);
	}

	/// <summary>
	/// One cycle per TimeSecAuto seconds: add the cat's BP, replay one paw sprite per paw and one
	/// per owned special item, then wait. The loop never ends by itself.
	/// </summary>
	IEnumerator GetCatpawBP(){
		int cnt=0;
		while (true) {
			cnt++;
			string[] catSounds = new string[]{"cat_angry","cat_curious","cat_gloomy","cat_soft"};
			// Plays a cat sound on cycles 1, 6, 11 and so on, every fifth cycle.
			if (cnt%5 == 1)
				UIManagerBase<UIManager>.AudioPlay(catSounds[Random.Range(0,4)]);

			int getBP = PData.cat.GetBP;
			// The buff and the critical roll do not stack: while buff 0 runs the BP is doubled and
			// no critical roll is made. For example, a GetBP of 8 gives 16 either way.
			if (!specialItemTimer[0].IsTimeOver())
				getBP *= 2;
			else if(Prisalin.IsRndTrue(PData.cat.CriProb)){
				getBP *= 2; 
				criCat.GetComponent<ResetToBeginningComponents>().Reset();
			}

			AddBallBP(getBP);

			// PawCnt can be fractional, so a count of 2.5 runs i = 0, 1 and 2 and replays three
			// paw children.
			for (int i=0; i<PData.cat.PawCnt; i++) {
				UIManagerBase<UIManager>.AudioPlay("touch_catfoot");
				catpawParent.transform.GetChild(i).gameObject.SetActive(false);
				catpawParent.transform.GetChild(i).gameObject.SetActive(true);
				yield return new WaitForSeconds(0.05f);
			}

			// The rounded-up paw count is the first child after the regular paws; for 2.5 that is
			// child 3.
			int pawCnt = (int)System.Math.Ceiling(PData.cat.PawCnt);
			string[] color = new string[]{"3a8eff","ffcc04","ff3232"};
			// j only advances for owned items, so their paws sit next to each other after the
			// regular ones, while the colour comes from the item index i into three entries. The
			// 0.05 s wait runs for every item, owned or not.
			for (int i=0, j=0; i<PData.cat.specialItem.Length; i++) {
				if (PData.cat.specialItem[i]) {
					UIManagerBase<UIManager>.AudioPlay("touch_catfoot");
					catpawParent.transform.GetChild(j+pawCnt).gameObject.SetActive(false);
					catpawParent.transform.GetChild(j+pawCnt).gameObject.SetActive(true);
					catpawParent.transform.GetChild(j+pawCnt).GetComponent<UISprite>().color = Prisalin.HexToColor(color[i]);
					j++;
				}	
				yield return new WaitForSeconds(0.05f);
			}

			yield return new WaitForSeconds(PData.cat.TimeSecAuto);
		}
	}

	/// <summary>
	/// Repeats every 12 s: 7 s of silence, a new player line, then 5 s more.
	/// </summary>
	IEnumerator PlayerMent(){
		while (true) {
			yield return new WaitForSeconds (7);
			player.SetMent ();
			yield return new WaitForSeconds (5);
		}
	}

	/// <summary>
	/// Upgrade shoptabble item button.
	/// </summary>
	void UpgradeShopItem(UI_ShopUpgradeItem sui){
		// Continues only when CheckWealth returns S_OK; ToastNoBP is passed to it as the callback.
		if(WealthInfo.CheckWealth(sui.tbl.PriceInfo, true, ToastNoBP) == Enums.ErrorCode.S_OK){
			// The item's GameObject name is its subtype index within its main type, so names must
			// stay numeric.
			int idx = int.Parse(sui.name);
			SetToast(sui.tbl.puMent.Replace("$value", sui.tbl.value));

			// Booster, catPaw and, otherwise, accessory upgrades each refresh only the UI their
			// subtype affects; the shared steps after the branches run for all three.
			if(sui.mainType == Enums.UpgradeMainType.booster){
				PData.UpgradeBooster(idx);
					
				switch (idx) {
				case (int)Enums.BoosterSubType.getBP:
					UpdateLblGetBP();
					break;
				case (int)Enums.BoosterSubType.criProb:
					UIManager.NextTutorial();
					break;
				}
				// Every booster upgrade redraws its group, because the sprite depends on the new
				// level.
				UpdateBgBooster(idx);
			}else if(sui.mainType == Enums.UpgradeMainType.catPaw){
				PData.cat.UpgradeCatPaw(idx);
				cat.UpdateItem();

				switch (idx) {
				case (int)Enums.CatPawSubType.pawCnt:
					UpdateLblGetBP();
					SetCatpawSprite();
					break;
				case (int)Enums.CatPawSubType.timeSecAuto:
				case (int)Enums.CatPawSubType.pawBP:
					UpdateLblGetBP();
					break;
				// Raising maxBP changes the ball's "current / max" label and full-ball particle,
				// so UpdateBallBP must run.
				case (int)Enums.CatPawSubType.maxBP:
					UpdateBallBP();
					UIManager.NextTutorial();
					break;
				}
			}else{
				PData.UpgradeAccessory(idx);
				
				switch (idx) {
				case (int)Enums.AccessorySubType.getBP:
					UpdateLblGetBP();
					player.SetAccessory();
					// Updating the toggle makes it appear once the accessory level is above zero.
					UpdateAccToggle(0);
					break;
				case (int)Enums.AccessorySubType.pawBP:
					UpdateLblGetBP();
					player.SetAccessory();
					UpdateAccToggle(1);
					break;
				case (int)Enums.AccessorySubType.maxBP:
					UpdateBallBP();
					// The cat shelf sprite is named after the maxBP accessory level, so it changes
					// with this upgrade.
					UpdateCatShelf();
					break;
				}
			}
			// The item UI, the price animations and the cloud save run after any successful
			// upgrade, whatever its type.
			sui.UpdateUpgradeItem ();
			UIManagerBase<UIManager>.AudioPlay("popup_mint");
			CheckPriceBtnAni();
			CloudDataManager.Instance.TryCloudSave();
		}
	}

    /// <summary>
    /// Sets the catpaw sprite.
    /// </summary>
	void SetCatpawSprite(){
		// The remainder of a floating value is taken against 1, so 2.5 % 1 gives 0.5 and marks a
		// half paw.
		if (PData.cat.PawCnt%1 == 0.5) {
			catpawParent.transform.GetChild((int)System.Math.Ceiling(PData.cat.PawCnt)-1).GetComponent<UISprite>().color = Prisalin.HexToColor("ff78b4");
			catpawParent.transform.GetChild((int)System.Math.Ceiling(PData.cat.PawCnt)-1).localScale = new Vector2(0.7f,0.7f);
		}else{
			catpawParent.transform.GetChild((int)System.Math.Ceiling(PData.cat.PawCnt)-1).GetComponent<UISprite>().color = Prisalin.HexToColor("ff78b4",0);
			catpawParent.transform.GetChild((int)System.Math.Ceiling(PData.cat.PawCnt)-1).localScale = new Vector2(1,1);
		}
	}

    /// <summary>
    /// Updates the lbl getBP.
    /// </summary>
	void UpdateLblGetBP(){
		foreach (UILabel lbl in lblGetBP0)
			lbl.text = string.Format(Localization.Get("text27"), PData.cat.TimeSecAuto, PData.cat.GetBP);
		foreach (UILabel lbl in lblGetBP1)
			lbl.text = string.Format(Localization.Get("text28"), PData.GetBP);
	}

    /// <summary>
    /// Inits the Boosters of this scene
    /// </summary>
	void InitBgBooster(){
		for (int i=0; i<6; i++) 
			goBooster0[i].transform.localPosition = PData.boosterTable.Where(t=>t.subType==0).ElementAt(0).Coord[i];
		for (int i=0; i<6; i++) 
			goBooster1[i].transform.localPosition = PData.boosterTable.Where(t=>t.subType==1).ElementAt(0).Coord[i];
		for (int i=0; i<6; i++) 
			goBooster2[i].transform.localPosition = PData.boosterTable.Where(t=>t.subType==2).ElementAt(0).Coord[i];
		for (int i=0; i<6; i++) 
			goBooster3[i].transform.localPosition = PData.boosterTable.Where(t=>t.subType==3).ElementAt(0).Coord[i];
		for (int i=0; i<6; i++) 
			goBooster4[i].transform.localPosition = PData.boosterTable.Where(t=>t.subType==4).ElementAt(0).Coord[i];

		for (int i = 0; i < 5; i++) {
			if (PData.BoosterLv[i] < 1)
				continue;
			UpdateBgBooster(i);
		}
	}

    /// <summary>
    /// Updates the booster image.
    /// </summary>
    /// <param name="idx">Index.</param>
	void UpdateBgBooster(int idx){
		foreach (GameObject booster in goBooster[idx]){
			booster.SetActive(true);
			booster.GetComponentInChildren<UISprite>().spriteName = PData.boosterTable.Where(t=>t.subType==idx).ElementAt(PData.BoosterLv[idx]).nameImg;
			booster.GetComponentInChildren<TweenPosition>().delay = idx*0.2f;
		}
	}

	/// <summary>
    /// Inits all assets
    /// </summary>
	void InitUI(){
		InitBgBooster();
		UpdateBallBP ();
		UpdateCatShelf();
		SetCatpawSprite();
		UpdateLblGetBP ();
		
		InitSpecialTab ();
		SetPuShelvesName(0);
		SetWingBtnLbl();
		
		StartCoroutine (StartAni ());

		if(!PDataBase.isClearTutorial[(int)Enums.Tutorial.main])
			NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>("prefab/Panel_Tutorial"));

		DeactPkgAllBtn();
		UpdateAccToggle(0);
		UpdateAccToggle(1);
	}

    /// <summary>
    /// Sets the wing Button's label was OFF or ON
    /// </summary>
	void SetWingBtnLbl(){
		string s = string.Empty;
		switch (PData.WingState) {
		case Enums.ItemState.buyable:
			s = string.Empty;
			break;
		case Enums.ItemState.wearable:
			s = "ON";
			break;
		case Enums.ItemState.wearing:
			s = "OFF";
			break;
		}

		GameObject.Find("btnWing").GetComponentInChildren<UILabel>().text = s;
		DeactSpecialTabWing();
	}

	/// <summary>
	/// Once the wing is owned, its special-tab entry is hidden and the parent UITable is
	/// repositioned so the remaining entries close the gap.
	/// </summary>
	void DeactSpecialTabWing(){
		if (PData.WingState != Enums.ItemState.buyable) {
			specialTabGoWing.SetActive(false);
			specialTabGoWing.transform.parent.GetComponent<UITable>().Reposition();
		}
	}

	/// <summary>
    /// Inits all asset in SpecialTable
    /// </summary>
	void InitSpecialTab(){
		specialTabTip.text = XMLTableManager.stringTable.Single(t=>t.type==(int)Enums.StringTableType.specialItem0).ment;
		for (int i=0; i<specialTabName.Length; i++)
			specialTabName[i].text = XMLTableManager.specialItemTable[i+1].name;
		for (int i=0; i<specialTabDesc.Length; i++)
			specialTabDesc[i].text = XMLTableManager.specialItemTable[i+1].desc;
		for (int i=0; i<specialTabPrice.Length; i++) {
			if(XMLTableManager.specialItemTable[i].type.Equals(0)||
				XMLTableManager.specialItemTable[i].type.Equals(3))
				specialTabPrice[i].text = (XMLTableManager.specialItemTable[i].price != "0")? XMLTableManager.specialItemTable[i].price : Localization.Get("text25");
			else 
				specialTabPrice[i].text = (XMLTableManager.specialItemTable[i].price != "0")? string.Format("{0}", XMLTableManager.specialItemTable[i].price) : Localization.Get("text25");
			
			// This assignment decides the shown price: type 2 rows get the text249 prefix, other
			// rows the raw price, and a price of "0" shows text25.
			if(XMLTableManager.specialItemTable[i].type.Equals(2))	
				specialTabPrice[i].text = (XMLTableManager.specialItemTable[i].price != "0")? string.Format("{0} {1}", Localization.Get("text249"), XMLTableManager.specialItemTable[i].price) : Localization.Get("text25");
			else
				specialTabPrice[i].text = (XMLTableManager.specialItemTable[i].price != "0")? string.Format("{0}", XMLTableManager.specialItemTable[i].price) : Localization.Get("text25");
		}
		// Only row 0 has a sale price label.
		specialTabPriceSale[0].text = string.Format("{0}", XMLTableManager.specialItemTable[0].salePrice);

		UpdateSpecialTab0();
	}

    /// <summary>
    /// Updates the cat shelf's image
    /// </summary>
	void UpdateCatShelf(){
		GameObject.Find("spCatShelf").GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("image/catshelf/prop_"+PData.AccLv[(int)Enums.AccessorySubType.maxBP]);
	}

	/// <summary>
	/// Enables the bottom panel tween after 1 s, then runs the menu Animator for about one second
	/// before disabling it again.
	/// </summary>
	IEnumerator StartAni(){
		yield return new WaitForSeconds(1f);
		GameObject.Find("bot").GetComponent<TweenPosition>().enabled = true;
		yield return new WaitForSeconds(1f);
		GameObject.Find("menuParent").GetComponent<Animator>().enabled = true;
		yield return new WaitForSeconds(1f);
		GameObject.Find("menuParent").GetComponent<Animator>().enabled = false;
	}

    /// <summary>
    /// Adds the ball BP(BeadsPoint).
    /// </summary>
    /// <param name="getBP">Get BP.</param>
	void AddBallBP(int getBP){
		PData.AddBallBP (getBP);
		UpdateBallBP ();
		CheckPriceBtnAni ();
	}

    /// <summary>
    /// Updates the ball BP.
    /// </summary>
	public void UpdateBallBP(){
		lblBallBP.text = PData.BallBP + " / " +PData.cat.MaxBP;
		cat.UpdateBP ();
		particleBall.SetActive( PData.BallBP>=PData.cat.MaxBP );
	}

	/// <summary>
	/// Steps cat.ResetBP by hand so the label can follow the ball's _Progress value. For example,
	/// lastBallBP 200 at progress 0.25 shows 50. Yielding e.Current keeps the inner waits.
	/// lastBallBP must be captured before this starts, which the ball click does.
	/// </summary>
	public IEnumerator ResetBallBP(){
		IEnumerator e = cat.ResetBP ();
		while (e.MoveNext ()) {
			lblBallBP.text = (int)(lastBallBP * cat.ball [1].material.GetFloat ("_Progress")) + " / "+PData.cat.MaxBP;
			yield return e.Current;
		}
		UpdateBallBP ();
	}

	/// <summary>
	/// For tabs 0 and 1, each button animates when its item exists, its button sprite is not
	/// btn_p4_7, and its price is within wallet BP plus ball BP. Unspent ball BP therefore counts
	/// towards affordability. Tab 2 asks each potion item to check itself; other tabs change
	/// nothing.
	/// </summary>
	void CheckPriceBtnAni(){

		if(lastTabMain<2){
			for (int i=lastTabMain*5; i<5+lastTabMain*5; i++){
				if(goBtnAni[i] == null)
					continue;
				if(goBtnAni[i].GetComponentInParent<UI_ShopUpgradeItem>() && 
				   goBtnAni[i].GetComponentInParent<UI_ShopUpgradeItem>().sprite[1].GetComponent<UIButton>().normalSprite != "btn_p4_7" &&
				   ulong.Parse(goBtnAni[i].GetComponentInParent<UI_ShopUpgradeItem>().tbl.priceValue) <= (ulong)((long)PDataBase.wealth[(int)WealthInfo.Type.BP].Value+PData.BallBP) )
					goBtnAni[i].SetActive(true);
				else
					goBtnAni[i].SetActive(false);		
			}	
		}else if (lastTabMain == 2) {
			foreach (UI_ShopPotionItem item in FindObjectsOfType<UI_ShopPotionItem>())
				item.CheckPriceBtnAni();
		}
	}

	/// <summary>
	/// Returns at once if the fever background is already active, so fevers never overlap. OnClick
	/// multiplies touch BP by 5 whenever that background is active, including the 3.5 s intro and
	/// the 1 s outro.
	/// </summary>
	public IEnumerator FeverAni(){
		if(goFeverBg.activeSelf)
			yield break;
		UIManagerBase<UIManager>.AudioPlay("window_knock");
		UIManagerBase<UIManager>.AudioPlayMusic("fever");
		goFeverBanner.SetActive (true);
		goFeverBg.SetActive(true);
		goFeverBg.GetComponent<TweenAlpha>().Toggle();
		yield return new WaitForSeconds(3.5f );
		eventTimer = new Timer(0, PData.FeverTime);
		lblFeverTime.transform.parent.gameObject.SetActive(true);
		while (!eventTimer.IsTimeOver()) {
			// Shows seconds and hundredths, so 7 s 450 ms reads "7:45"; it is refreshed every 0.01
			// s.
			lblFeverTime.text = eventTimer.RemainingTimeDHMSM.Seconds + ":" + (eventTimer.RemainingTimeDHMSM.Milliseconds/10).ToString("00");
			yield return new WaitForSeconds(0.01f );
		}
		
		lblFeverTime.transform.parent.gameObject.SetActive(false);
		goMenu.GetComponent<TweenRotation>().Toggle();
		goMenu.GetComponent<TweenAlpha>().Toggle();
		goFeverBg.GetComponent<TweenAlpha>().Toggle();
		yield return new WaitForSeconds(1 );
		goFeverBg.SetActive(false);
		UIManagerBase<UIManager>.AudioPlayMusic(Constants.ingameBGM);
	}

	/// <summary>
	/// Fades the background in, calls _AphroditeAni once per tween cycle plus 0.1 s, and schedules
	/// AphroditeBgOff after the timer plus one tween duration to end the event if it is never
	/// tapped.
	/// </summary>
	public void AphroditeAni(){
		GameObject.Find("goAphroditeBg").GetComponent<TweenAlpha>().Toggle();
		
		eventTimer = new Timer(0, Constants.aphroditeTimer);
		InvokeRepeating("_AphroditeAni",0, goAphrodite.GetComponent<TweenAlpha>().duration+0.1f);
		Invoke("AphroditeBgOff", Constants.aphroditeTimer+goAphrodite.GetComponent<TweenAlpha>().duration);
	}

	/// <summary>
	/// Each repeat moves the sprite to a random integer spot, x from -300 to 299 and y from -70 to
	/// 499. When the timer is over, the repeat is cancelled and the normal music restored. The
	/// tutorial-3 hint child is shown until that tutorial is cleared.
	/// </summary>
	void _AphroditeAni(){
		UIManagerBase<UIManager>.AudioPlayMusic("light");
		if(eventTimer.IsTimeOver() ){
			CancelInvoke("_AphroditeAni");
			UIManagerBase<UIManager>.AudioPlayMusic(Constants.ingameBGM);
		}
		
		goAphrodite.SetActive(true);
		goAphrodite.transform.localPosition = new Vector2(Random.Range(-300, 300), Random.Range(-70, 500));
		if(!PDataBase.isClearTutorial[3])
			goAphrodite.transform.GetChild(0).gameObject.SetActive(true);
	}

	/// <summary>
	/// Started only by a tap while _AphroditeAni is still repeating. The sprite becomes opaque,
	/// shrinks and flies to the end marker over 2 s, then grows and fades out over 2 s. Each added
	/// tween is destroyed afterwards, so the next event starts clean.
	/// </summary>
	IEnumerator AphroditeAniEnd(){
		if(!PDataBase.isClearTutorial[3]){
			PDataBase.ClearTutorial(3);
			goAphrodite.transform.GetChild(0).gameObject.SetActive(false);
		}
		goAphrodite.GetComponent<TweenAlpha>().enabled = false;
		goAphrodite.GetComponent<UISprite>().alpha = 1;
		TweenScale.Begin(goAphrodite, 2f, new Vector2(0.5f,0.5f)).animationCurve = acAphrodite;
		TweenPosition tp = goAphrodite.AddComponent<TweenPosition>();
		tp.from = goAphrodite.transform.localPosition;
		// The target adds the marker's parent height so the end point is measured in the same
		// space as goAphrodite's local position.
		tp.to = new Vector2(trAphroditeEndPos.localPosition.x, trAphroditeEndPos.localPosition.y+trAphroditeEndPos.parent.localPosition.y);
		tp.animationCurve = acAphrodite;
		tp.duration = 2;
		
		yield return new WaitForSeconds(tp.duration);
		Destroy(tp);
		AphroditeBgOff();
		// The pending AphroditeBgOff from AphroditeAni is cancelled here because the background
		// was just faded out directly.
		CancelInvoke("AphroditeBgOff");
		TweenScale ts = goAphrodite.AddComponent<TweenScale>();
		ts.to = new Vector2(20,20);
		TweenAlpha ta = goAphrodite.AddComponent<TweenAlpha>();
		ta.to = 0;
		ta.animationCurve = acAphrodite;
		ta.duration = 2;
		yield return new WaitForSeconds(ta.duration);
		Destroy(ts);
		Destroy(ta);
		goAphrodite.transform.localScale = new Vector2(1, 1);
		goAphrodite.SetActive(false);

		// The reward is fifty touches' worth; a GetBP of 12 gives 600 BP.
		int bp = PData.GetBP * 50;

		AddBallBP(bp);
		
		SetToast(string.Format(StringTable.GetMent(Enums.StringTableType.toastAphrodite,0), bp));
		UIManagerBase<UIManager>.AudioPlay("choice_answer");
	}

	/// <summary>
	/// Toggles only when the alpha is above 0.9. A second call during or after the fade-out
	/// therefore does not fade the background back in.
	/// </summary>
	void AphroditeBgOff(){
		TweenAlpha ta = GameObject.Find("goAphroditeBg").GetComponent<TweenAlpha>();
		if(ta.value>0.9)
			ta.Toggle();
	}

	/// <summary>
    /// Adds the shop potion grid item.
    /// </summary>
	public void AddShopPotionGridItem(int idx){
		StartCoroutine(UIManager.AddGridChild(potionParent[idx].GetComponentInChildren<UIGrid>(), 
		                                      Resources.Load<GameObject>("prefab/ShopPotionGridItem"), 
		                                      4));
	}

    /// <summary>
    /// Upgrades the potion.
    /// </summary>
	void UpgradePotion(UI_ShopPotionItem spi){
		// The price is taken from the potion's current level before the upgrade, through
		// PriceInfo[Lv].
		if(WealthInfo.CheckWealth(spi.tbl.PriceInfo[PData.potion[spi.idx].Lv], true, ToastNoBP) == Enums.ErrorCode.S_OK){
			int idx = int.Parse(spi.name);
			
			// curPotion and curPotionLv are remembered here so a later drink click commits this
			// potion and its new level.
			curPotion = spi.idx;
			PData.potion[curPotion].Upgrade();
			curPotionLv = PData.potion[curPotion].Lv;
			spi.UpdateUI();
			spi.CheckPriceBtnAni();

			// Once a potion below grade 3 reaches level 3, the next-grade sibling (child grade +
			// 1) refreshes its upgrade button.
			if((int)PData.potion[spi.idx].tbl.Grade<3 && PData.potion[spi.idx].Lv>=3)
				spi.transform.parent.GetChild(PData.potion[spi.idx].tbl.grade+1).GetComponent<UI_ShopPotionItem>().UpdateUpgradeBtn();
			// Passing false opens the quest popup only when a quest starts or completes.
			CheckQuest(false);
			
			// If that quest popup is now open, the potion popup waits for the okQuest click
			// through openPuPotion.
			if(UIManager.IsPuName("Panel_puQuest"))
				openPuPotion=true;
			else
				OpenPuPotion();
			CloudDataManager.Instance.TryCloudSave();
		}
	}
	/// <summary>
	/// Level 1 or below opens the share popup and fills the SNS share info; higher levels open the
	/// level-up popup with its animation. Sprite names join the style name, grade + 1 and a level,
	/// so style X at grade 0 gives "X1_1".
	/// </summary>
	void OpenPuPotion(){
		if(PData.potion[curPotion].Lv<=1){
			UIManager.OpenPu("Panel_puPotionShare","popup_new",0);
			PotionTable tbl = PData.potion[curPotion].tbl;
			UISprite sp = GameObject.Find("puPotionShare_spPotion").GetComponent<UISprite>();
			sp.spriteName = ((Enums.StyleType)tbl.style).ToString()+(tbl.grade+1)+"_1";
			GameObject.Find("puPotionShare_lblDesc").GetComponent<UILabel>().text = "[FFFF92]"+tbl.name+"[-]\n"+tbl.desc;
			UIManager.snsShareInfo.idx = Enums.SNSShareList.potion0+curPotion;
			string styleKor = Localization.Get(((Enums.StyleTypeKor)tbl.style).ToString());
			UIManager.snsShareInfo.ment = string.Format(StringTable.GetMent(Enums.StringTableType.snsPotion, 0), styleKor, Localization.Get(tbl.Grade.ToString()), tbl.name);
		}else{
			UIManager.OpenPu("Panel_puPotion","popup_levelup",0);
			StartCoroutine(PuPotionUpgradeAni(PData.potion[curPotion].Lv));
		}
	}
	
	/// <summary>
	/// With lvup the "up" graphic shows first and the level badge image_lv_&lt;lv&gt; appears after
	/// 1 s. Browsing from the shelves passes false and hides both.
	/// </summary>
	IEnumerator PuPotionUpgradeAni(int lv, bool lvup=true){
		PotionTable tbl = PData.potion[curPotion].tbl;
		GameObject.Find("puPotion_spPotion").GetComponent<UISprite>().spriteName = ((Enums.StyleType)tbl.style).ToString()+(tbl.grade+1)+"_"+lv;
		GameObject.Find("puPotion_lblName").GetComponent<UILabel>().text = tbl.name;
		GameObject.Find("puPotion_lblGrade").GetComponent<UILabel>().text = Localization.Get(((Enums.GradeType)tbl.grade).ToString());
		GameObject.Find("puPotion_lblLv").GetComponent<UILabel>().text = "LV."+lv;
		GameObject.Find("puPotion_lblDesc").GetComponent<UILabel>().text = tbl.desc;
		puPotion_goSign.spriteName = "popup_p4_3_txtbox"+(tbl.grade+1);

		if(lvup){
			puPotion_goLv.SetActive(false);
			puPotion_goUp.SetActive(true);
			yield return new WaitForSeconds(1);
			puPotion_goLv.SetActive(true);
			puPotion_goLv.GetComponent<UISprite>().spriteName = "image_lv_"+lv;
			
		}else{
			puPotion_goLv.SetActive(false);
			puPotion_goUp.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns once every quest is done. A negative QuestIdx means the quests have not started: the
	/// row is read at index 0, and potion 0 reaching level 3 starts quest 0. Otherwise the quest
	/// completes when potion value1 has reached level value1_detail. A quest button click with
	/// neither condition shows the current quest.
	/// </summary>
	void CheckQuest(bool isQuestBtn = true){
		if(PData.QuestIdx >= XMLTableManager.questTable.Length)
			return;
		
		QuestTable tbl = XMLTableManager.questTable[System.Math.Max(0, PData.QuestIdx)];
		
		if(PData.QuestIdx<0 && PData.potion[0].Lv == 3){
			PData.QuestIdx = 0;
			OpenPuQuest(0);
		}else if(PData.potion[tbl.value1].Lv >= tbl.value1_detail && PData.QuestIdx>=0){
			questComplete=true;
			OpenPuQuest(1);
		}else if(isQuestBtn){
			OpenPuQuest(0);
		}
	}
	
	/// <summary>
	/// Type 0 is the quest description view and type 1 the completion view; type picks the
	/// description line, the image and the title sprite. The opened popup is kept in go.
	/// </summary>
	void OpenPuQuest(int type=1){
		go = UIManager.OpenPu("Panel_puQuest","popup_blue",0);
		QuestTable tbl = XMLTableManager.questTable[PData.QuestIdx];
		puQuest_lblInfo[0].text = tbl.Desc[type];
		puQuest_lblInfo[1].text = "x"+tbl.reward;
		go.GetComponentInChildren<UI_Cat>().SetMent(tbl.ment);

		puQuest_sp2d.sprite2D = puQuest_sp[type];
		var title = puQuest_sp2d.transform.Find("title").GetComponent<UISprite>();
		title.spriteName = (type==0) ? "popup_p0_2_1" : "popup_p0_2_3";
		title.MakePixelPerfect();
	}
	
	/// <summary>
	/// Each style has four potions, style * 4 + i, and each potion has three level buttons, i * 3 +
	/// j. Slot j unlocks when Lv &gt; j, so Lv 2 unlocks slots 0 and 1 and locks slot 2. The
	/// puPotion click maps button names back using the same layout.
	/// </summary>
	void SetPuShelvesName(int style){
		curTabShelves = style;
		for (int i=0; i<4; i++) {
			puShelves_lblName[i].text = XMLTableManager.potionTable[style*4+i].name;
			
			for (int j=0; j<3; j++) {
				if(PData.potion[style*4+i].Lv > j){
					puShelves_spLock[i*3+j].SetActive(false);
					puShelves_btn[i*3+j].GetComponent<BoxCollider>().enabled = true;
					puShelves_btn[i*3+j].SetState(UIButtonColor.State.Normal,true);
				}else{
					puShelves_spLock[i*3+j].SetActive(true);
					puShelves_btn[i*3+j].GetComponent<BoxCollider>().enabled = false;
					puShelves_btn[i*3+j].SetState(UIButtonColor.State.Disabled,true);
				}
				puShelves_btn[i*3+j].normalSprite = ((Enums.StyleType)style).ToString() + (i+1) + "_" + (j+1);
			}
		}
	}
	
	/// <summary>
	/// specialTablblBtn[0] is the bundle button and entry i + 1 belongs to cat special item i. An
	/// owned item shows text26 with its collider off, and owning any item disables the bundle
	/// button as well.
	/// </summary>
	void UpdateSpecialTab0(){
		bool isValid = false;
		for (int i = 0; i < PData.cat.specialItem.Length; i++) {
			if(PData.cat.specialItem[i]){
				isValid = true;
				specialTablblBtn[i+1].text = Localization.Get("text26");
				specialTablblBtn[i+1].transform.parent.GetComponent<BoxCollider>().enabled = false;
			}else{
				specialTablblBtn[i+1].text = Localization.Get("text68");	
			}
		}
		
		if(isValid){
			specialTablblBtn[0].text = Localization.Get("text26");
			specialTablblBtn[0].transform.localPosition = new Vector2(0, 3);
			specialTablblBtn[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
			specialTablblBtn[0].transform.parent.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
			specialTablblBtn[0].transform.parent.GetChild(0).gameObject.SetActive(false);
		}else{
			specialTablblBtn[0].text = Localization.Get("text68");	
		}
	}

	/// <summary>
	/// Returns to the last main tab by setting its toggle; lastTabMain never holds the special tab.
	/// </summary>
	void CloseSpecial(){
		curTabMain = lastTabMain;
		tgTabMain[curTabMain].value = true;
	}
	
	/// <summary>
	/// Rebuilds the timers from saved seconds (positive values only), then exits if the cat buff
	/// button already shows its on sprite, so a second call does not start a second loop. Otherwise
	/// it ticks once per second until timer 0 ends.
	/// </summary>
	IEnumerator SpecialItemTimer1(){
		for (int i = 0; i < 4; i++) {
			if(PData.SpecialItemTimer[i] >0)
				specialItemTimer[i] = new Timer(i, PData.SpecialItemTimer[i]);
		}

		if(spTimer[0].spriteName == "buff_p4_1_on")
			yield break;

		while (!specialItemTimer[0].IsTimeOver()) {
			if(!specialItemTimer[0].IsTimeOver()){
				// Saves only when the remaining time is at least 5 s below the stored value, so a
				// stored 600 is rewritten at 595, then 590, and so on. Timer 2 is saved along with
				// it while it runs.
				if(specialItemTimer[0].RemainingTimeHMS.TotalSeconds <= PData.SpecialItemTimer[0]-5){
					PData.SetSpecialItemTimer(0, (int)specialItemTimer[0].RemainingTimeHMS.TotalSeconds);
					if(!specialItemTimer[2].IsTimeOver())
						PData.SetSpecialItemTimer(2, (int)specialItemTimer[2].RemainingTimeHMS.TotalSeconds);
				}
			}

			if(!specialItemTimer[0].IsTimeOver()){
				spTimer[0].GetComponent<UIButton>().normalSprite = "buff_p4_1_on";
				lblTimer[0].text = specialItemTimer[0].RemainingTimeHMS2String;
				if(!specialItemTimer[2].IsTimeOver()){
					// While timer 2 also runs, its buy button stays locked and buff popups stop
					// through disBuffPu.
					UpdateTimerUI(specialItemTimer[2], spTimer[2], lblTimer[2], true);
					disBuffPu = true;
				}else{
					UpdateTimerUI(specialItemTimer[2], spTimer[2], lblTimer[2], false);
				}
			}

			yield return new WaitForSeconds(1);
		}

		// When the loop ends, the saved time is zeroed, the button returns to its off sprite and
		// button 2 is unlocked.
		if(specialItemTimer[0].IsTimeOver()){
			PData.SetSpecialItemTimer(0,0);
			spTimer[0].GetComponent<UIButton>().normalSprite = "buff_p4_1";
			UpdateTimerUI(specialItemTimer[2], spTimer[2], lblTimer[2], false);
		}
				
	}
	
	/// <summary>
	/// Mirrors SpecialItemTimer1 for the touch buff: timer 1 drives button 1 and keeps button 3
	/// locked while timer 3 runs, with the same 5 s save step.
	/// </summary>
	IEnumerator SpecialItemTimer2(){
		for (int i = 0; i < 4; i++) {
			if(PData.SpecialItemTimer[i] >0)
				specialItemTimer[i] = new Timer(i, PData.SpecialItemTimer[i]);
		}
		if(spTimer[1].spriteName == "buff_p4_2_on")
			yield break;
		
		while (!specialItemTimer[1].IsTimeOver()) {
			if(!specialItemTimer[1].IsTimeOver()){
				if(specialItemTimer[1].RemainingTimeHMS.TotalSeconds <= PData.SpecialItemTimer[1]-5){
					PData.SetSpecialItemTimer(1, (int)specialItemTimer[1].RemainingTimeHMS.TotalSeconds);
					if(!specialItemTimer[3].IsTimeOver())
						PData.SetSpecialItemTimer(3, (int)specialItemTimer[3].RemainingTimeHMS.TotalSeconds);
				}
			}
			
			if(!specialItemTimer[1].IsTimeOver()){
				spTimer[1].GetComponent<UIButton>().normalSprite = "buff_p4_2_on";
				lblTimer[1].text = specialItemTimer[1].RemainingTimeHMS2String;
				if(!specialItemTimer[3].IsTimeOver()){
					UpdateTimerUI(specialItemTimer[3], spTimer[3], lblTimer[3], true);
					disBuffPu = true;
				}else{
					UpdateTimerUI(specialItemTimer[3], spTimer[3], lblTimer[3], false);
				}
			}
			
			yield return new WaitForSeconds(1);
		}
	
		if(specialItemTimer[1].IsTimeOver()){
			PData.SetSpecialItemTimer(1,0);
			spTimer[1].GetComponent<UIButton>().normalSprite = "buff_p4_2";
			UpdateTimerUI(specialItemTimer[3], spTimer[3], lblTimer[3], false);
		}
	}
	
	/// <summary>
	/// On shows the remaining time and locks the button (collider off, lock sprites, child 2
	/// hidden). Off shows text25 and restores the buy state. sp needs at least three children.
	/// </summary>
	void UpdateTimerUI(Timer timer, UISprite sp, UILabel lbl, bool on){
		if(on){
			lbl.text = timer.RemainingTimeMS;
			sp.GetComponent<BoxCollider>().enabled = false;
			sp.spriteName = "btn_p0_6_lock";
			sp.transform.GetChild(0).GetComponent<UISprite>().spriteName = "btn_p0_6_lock_pricetag";
			sp.transform.GetChild(2).gameObject.SetActive(false);
		}else{
			lbl.text = Localization.Get("text25");	
			sp.GetComponent<BoxCollider>().enabled = true;
			sp.spriteName = "btn_p0_2";
			sp.GetComponent<UIButton>().normalSprite = "btn_p0_2";
			sp.transform.GetChild(0).GetComponent<UISprite>().spriteName = "btn_p0_1_pricetag";
			sp.transform.GetChild(2).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Does nothing until the main tutorial is cleared. The first popup switches later checks to
	/// buffPuCnt[1]; the second sets disBuffPu so no more appear.
	/// </summary>
	void OpenIntendBuffPu(){
		if(!PDataBase.isClearTutorial[(int)Enums.Tutorial.main])
			return;

		GameObject.Find("Panel_puIntendBuff").transform.GetChild(0).gameObject.SetActive(true);
		
		UIManagerBase<UIManager>.AudioPlay(Constants.mainSFXPu);

		if(!secondBuffPu)
			secondBuffPu = true;
		else
			disBuffPu = true;

	}

	/// <summary>
	/// Waits for the drink animation, then opens the story popup for the potion's style only when
	/// the main tutorial is cleared and the story state for its parsed grade and level is not 2.
	/// Input is blocked for the 1 s delay before the popup opens.
	/// </summary>
	IEnumerator OpenPuStory(){
		yield return StartCoroutine(AniDrink());
		if(PDataBase.isClearTutorial[(int)Enums.Tutorial.main] && PDataBase.storyState[PData.CurPotionData.tbl.style, PData.StoryParse(PData.CurPotionData.tbl.grade, PData.CurPotionData.Lv)]!=2){
			UIManagerBase<UIManager>.CameraInput(false);
			yield return new WaitForSeconds(1);
			UI_Mask4Boy ui = UIManager.OpenPu("Panel_puStory","popup_levelup",0).GetComponentInChildren<UI_Mask4Boy>();
			ui.SetBoy(PData.CurPotionData.tbl.style);
			ui.SetMent(PData.boy[PData.CurPotionData.tbl.style].choiceMent);
			string charType = Localization.Get(((Enums.ChrList)PData.CurPotionData.tbl.style).ToString());
			puStory_lbl.text = string.Format(Localization.Get("text22"), charType)+( (!nonReadPrevStory) ? Localization.Get("text24") : Localization.Get("text23"));
			UIManagerBase<UIManager>.CameraInput(true);
		}
	}

	/// <summary>
	/// Camera input is off for the 4 s drink effect; after the white flash and SetParts(-2, 0),
	/// input is turned back on.
	/// </summary>
	IEnumerator AniDrink(){
		UIManagerBase<UIManager>.CameraInput(false); 
		UIManagerBase<UIManager>.AudioPlay("after_drink");

		particleDrink.SetActive(true);
		yield return new WaitForSeconds(4);
		GameObject.Find("goWhite").transform.GetChild(0).gameObject.SetActive(true);
		player.SetParts(-2, 0);

		particleDrink.SetActive(false);

		UIManagerBase<UIManager>.CameraInput(true);
	}

	/// <summary>
	/// There is a single toast object, so a new message replaces the one showing.
	/// </summary>
	void SetToast(string s){
		puToast.SetActive(true);
		puToast.GetComponentInChildren<UILabel>().text = s;
	}

	/// <summary>
	/// The argument is ignored. On main tab 3 the text34 popup with the charge action opens; on
	/// other tabs a text32 toast is shown.
	/// </summary>
	void ToastNoBP(object o){
		if(curTabMain ==3)
			PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.ok, UIManager.OpenChargePu);
		else
			SetToast(Localization.Get("text32"));
	}

	/// <summary>
	/// Step 28 starts the paw income that Init skipped during the tutorial. Steps 66 and 67 switch
	/// to main tabs 3 and 4, and step 68 selects tab1 of toggle group 3.
	/// </summary>
	public void SetTutorialUI(){
		switch (UI_Tutorial.idx) {
		case 28:
			base.StartCoroutine("GetCatpawBP");
			break;
		case 66:
			tgTabMain[3].value = true;
			break;
		case 67:
			tgTabMain[4].value = true;
			UIManager.SetActiveOfferwallBtn ();
			break;
		case 68:
			foreach(UIToggle tg in UIToggle.list){
				print(tg);
				if(tg.group==3 && tg.name.Equals("tab1")){tg.value=true;break;}
			}
			break;
		}
	}

	void OpenSnsShare(){
		playerSNS.UpdateDress();
		playerSNS.gameObject.SetActive(true);
		UIManager.OpenPu("Panel_snsShare","change_look",0);
		GameObject.Find("snsShareMent").GetComponent<UILabel>().text = Localization.Get("text5");
		UIManager.snsShareInfo.idx = Enums.SNSShareList.pDress_special;
		UIManager.snsShareInfo.ment = StringTable.GetMent(Enums.StringTableType.snsSDress, 0);
	}

	/// <summary>
	/// The rental gem SKUs toast from specialItemTable row idx + 8. The catfoot SKU refreshes the
	/// special tab and restarts the paw loop so only one loop runs. Package SKUs refresh their
	/// UI_Package. Every path ends by refreshing the wing label.
	/// </summary>
	public void BuyPkg(int idx){
		SpecialItemTable tbl;
		switch (idx) {
		case (int)Enums.ANDROID_SKU.rental_glo_gem_5500:
		case (int)Enums.ANDROID_SKU.rental_glo_gem_11000:
		case (int)Enums.ANDROID_SKU.rental_glo_gem_33000:
		case (int)Enums.ANDROID_SKU.rental_glo_gem_77000:
		case (int)Enums.ANDROID_SKU.rental_glo_gem_165000:
			tbl = XMLTableManager.specialItemTable[idx+8];
			SetToast(tbl.puMent);
			break;
		case (int)Enums.ANDROID_SKU.hero_glo_catfoot3:
			UpdateSpecialTab0();
			UpdateLblGetBP();
			StopCoroutine("GetCatpawBP");
			StartCoroutine("GetCatpawBP");

			tbl = XMLTableManager.specialItemTable[0];
			SetToast(tbl.puMent);
			break;
		case (int)Enums.ANDROID_SKU.rental_glo_package_witch:
			PData.CurDress = 16;
			player.UpdateDress ();
			pkg [0].CheckPkg ();
			OpenSnsShare();
			DeactPkgAllBtn();
			CloseSpecial();
			break;
		case (int)Enums.ANDROID_SKU.rental_glo_package_bigcat:
			pkg [1].CheckPkg ();
			break;
		case (int)Enums.ANDROID_SKU.rental_glo_package_minicat:
			pkg [2].CheckPkg ();
			break;
		case (int)Enums.ANDROID_SKU.rental_glo_package_confession:
			pkg [3].CheckPkg ();
			break;
		}
		SetWingBtnLbl();
	}

	static void DeactPkgAllBtn(){
	}

	/// <summary>
	/// The buff items start their timer coroutine; it exits early if that buff's button already
	/// shows its on sprite.
	/// </summary>
	public void VideoAd(int idx){
		SetToast(XMLTableManager.specialItemTable[idx].puMent);
		if(idx == (int)Enums.SpecialItemIdx.buffCat){
			StartCoroutine(SpecialItemTimer1());
		}else if(idx == (int)Enums.SpecialItemIdx.buffPearl){
			StartCoroutine(SpecialItemTimer2());
		}
	}
	
	/// <summary>
	/// The sprite names the action a tap will take ("on" while the accessory is off). The toggle
	/// stays hidden until the accessory level is above zero.
	/// </summary>
	void UpdateAccToggle(int idx){
		goAccToggle[idx].GetComponent<UIButton>().normalSprite = "btn_p4_"+(!PData.accOn[idx] ? "on":"off");
		goAccToggle[idx].SetActive(PData.AccLv[idx] > 0);
	}

	/// <summary>
	/// Waits until the end of the frame after the main tab switch before selecting tab1 of group 3.
	/// </summary>
	IEnumerator DealyChangeTabView(){
		yield return new WaitForEndOfFrame ();
		foreach(UIToggle tg in UIToggle.list){if(tg.group==3 && tg.name.Equals("tab1")){tg.value=true;break;}}
		UIManager.SetActiveOfferwallBtn ();
	}

	#region Panel Signal
	/// <summary>
	/// Routes each click by the GameObject's name. During tutorials only buttons that IsTutorialBtn
	/// accepts pass. Exact names are tested before the Contains("tab"), "timer" and "accToggle"
	/// branches, so the order of branches matters.
	/// </summary>
	public void OnClick (GameObject gui)
	{
		if (PrinoToSingletonNewGameObject<UIManager>.Instance.isTutorials && !UIManager.IsTutorialBtn (gui.name))
			return;
		if (gui.name == string.Empty) {
		} else if (gui.name == "back") {
			if(curTabMain == 4)
				CloseSpecial();
			else
				UIManager.LoadLevel(ACTION.ACTION_POP, UIManager.Scene.none, UIManager.Scene.none);
		} else if (gui.name == "touch") {
			// Touch particles are added as children of the touch area, so taps are ignored while
			// 14 or more are still present.
			if(gui.transform.childCount>=14)
				return;
			if(!goFeverBg.activeSelf && !goAphrodite.activeSelf){
				touchCnt++;
				// The tutorial forces a fever on the 10th touch and an Aphrodite event on the
				// 100th.
				if(!PDataBase.isClearTutorial[1] && touchCnt%10 == 0){
					PDataBase.ClearTutorial(1);
					StartCoroutine(FeverAni());
				}else if(!PDataBase.isClearTutorial[2] && touchCnt%100 == 0){
					PDataBase.ClearTutorial(2);
					AphroditeAni();
				}
				// In this else-if chain only the first matching multiple acts: an ad count wins
				// over the event counts, and the buff popup is checked only when no earlier branch
				// matched.
				if(touchCnt%Constants.ADRegenCnt == 0){
					if(Constants.VideoAD)
						UIManager.OpenPu("Panel_feverAD",null,0);
				}else if(touchCnt%Constants.eventCnt[0] == 0){
					if(Prisalin.IsRndTrue(PData.EventProb[1]))
						AphroditeAni();
					CloudDataManager.Instance.TryCloudSave();
				}else if(touchCnt%Constants.eventCnt[1] == 0){
					if(Prisalin.IsRndTrue(PData.EventProb[0]))
						StartCoroutine(FeverAni());
					CloudDataManager.Instance.TryCloudSave();
				}else if(!disBuffPu){
					if(touchCnt%Constants.buffPuCnt[(secondBuffPu?1:0)] == 0){
						OpenIntendBuffPu();
						CloudDataManager.Instance.TryCloudSave();
					}
				}
			}

			// The multipliers do not stack: fever gives x5, otherwise the touch buff gives x2,
			// otherwise a critical roll gives x2 with its effect. A GetBP of 10 yields 50 in
			// fever.
			int getBP = PData.GetBP;
			if(goFeverBg.activeSelf){
				getBP *= 5;
			}else if(!specialItemTimer[1].IsTimeOver()){
				getBP *= 2; 
			}else if(Prisalin.IsRndTrue(PData.CriProb)){
				getBP *= 2; 
				trCriParent.GetChild(0).GetComponent<ResetToBeginningComponents>().Reset();
			}
			AddBallBP(getBP);

			if(PData.BallBP >= PData.cat.MaxBP)
				cat.SetFace("cat_face1");
			else
				cat.SetFace("cat_face0");

			foreach(GameObject[] boosters in goBooster){
				foreach (GameObject booster in boosters){
					booster.GetComponentInChildren<TweenScale>().enabled = true;
				}
			}
			player.GetComponent<Animator>().PlayInFixedTime("girlAnimation");
			GameObject particle = NGUITools.AddChild(gui, particleTouch);
			particle.layer = 31;
			// The particle lands at a random point in the touch widget; the lowest y is raised by
			// 300 unless the bottom panel sits below -348.
			particle.transform.localPosition = new Vector2(Random.Range(gui.GetComponent<UIWidget>().localSize.x/-2, gui.GetComponent<UIWidget>().localSize.x/2),
			                                               Random.Range(gui.GetComponent<UIWidget>().localSize.y/-2 + ((GameObject.Find("bot").transform.localPosition.y<-348f) ? 0 : 300 ), gui.GetComponent<UIWidget>().localSize.y/2));
			UIManagerBase<UIManager>.AudioPlay("touch_hand");
			UIManager.NextTutorial();
		} else if (gui.name == "ball") {
			// The value is captured before PData.ResetBallBP so ResetBallBP can animate the old
			// amount down.
			lastBallBP = PData.BallBP;
			PData.ResetBallBP();
			StartCoroutine(ResetBallBP());
			cat.SetFace("cat_face0");

			UIManagerBase<UIManager>.AudioPlay("touch_bead");
			UIManager.NextTutorial();
			CloudDataManager.Instance.TryCloudSave();
		} else if (gui.name == "lobby") {
			UIManager.LoadLevel(ACTION.ACTION_REPLACE, UIManager.Scene.lobby, UIManager.Scene.none);
		} else if (gui.name == "lobbyDirect") {
			UIManager.ClosePu();
			UIManager.LoadLevel(ACTION.ACTION_REPLACE, UIManager.Scene.lobby, UIManager.Scene.none);
			Scene_lobby.directIdx = PData.CurPotionData.tbl.style;
		} else if (gui.name == "shelves") {
			UIManager.OpenPu("Panel_puShelves","popup_glass",0);
			SetPuShelvesName(idxLastShelves);
		} else if (gui.name == "album") {
			UIManager.LoadLevel(ACTION.ACTION_PUSH, UIManager.Scene.album, UIManager.Scene.none);
		} else if (gui.name == "upgrade") {
			// Main tabs 0, 1 and 3 hold shop upgrade items and tab 2 holds potions.
			if(curTabMain<=1 || curTabMain==3)
				UpgradeShopItem(gui.GetComponentInParent<UI_ShopUpgradeItem>());
			else if(curTabMain == 2){
				UpgradePotion(gui.GetComponentInParent<UI_ShopPotionItem>());
				UIManager.NextTutorial();
			}
		} else if (gui.name == "aphrodite") {
			// Taps count only while _AphroditeAni is still repeating, so an expired or already
			// collected event gives nothing.
			if(!IsInvoking("_AphroditeAni"))
				return;
			CancelInvoke("_AphroditeAni");
			UIManagerBase<UIManager>.AudioPlayMusic(Constants.ingameBGM);
			StartCoroutine(AphroditeAniEnd());
		} else if (gui.name == "drink") {
			// Commits the potion chosen by UpgradePotion or the puPotion click. If the shelves
			// popup is still open after the first close, it is closed too and only the drink
			// animation plays; otherwise the story check runs.
			PData.CurPotion = curPotion;
			PData.CurPotionLv = curPotionLv;
			UI_Top.UpdateInfo();
			UIManager.ClosePu();
			if(UIManager.IsPuName("Panel_puShelves")){
				UIManager.ClosePu();
				StartCoroutine(AniDrink());
			}else
				StartCoroutine(OpenPuStory());
			UIManager.NextTutorial();
		} else if (gui.name == "puBuyItem") {
			// The parent's name is the special item row. Its type picks the icon: type 0 uses
			// item_p_<idx>, type 1 item_s_<idx - 3>, type 3 image_bp_<idx - 12>, with false passed
			// only for row 13.
			idxSpecialItem = int.Parse(gui.transform.parent.name);
			SpecialItemTable tbl = XMLTableManager.specialItemTable[idxSpecialItem];
			if(WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, tbl.Price), false) == Enums.ErrorCode.S_OK){
				GameObject go = UIManager.OpenPu("Panel_puBuyItem");
				if(tbl.type == 0)
					go.GetComponent<UI_PuBuyItem>().SetInfo("item_p_"+tbl.idx, tbl.name, false);
				else if(tbl.type ==1)
					go.GetComponent<UI_PuBuyItem>().SetInfo("item_s_"+(tbl.idx-3), tbl.name, false);
				else if(tbl.type ==3)
					go.GetComponent<UI_PuBuyItem>().SetInfo("image_bp_"+(tbl.idx-12), tbl.name, tbl.idx==13 ? false : true);
			}else{
				PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.ok, UIManager.OpenChargePu);
			}
		} else if (gui.name == "buyItem") {
			// Relies on idxSpecialItem from the puBuyItem click that opened this popup.
			WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, XMLTableManager.specialItemTable[idxSpecialItem].Price),true);
			PData.BuySpecialItem(idxSpecialItem);

			SpecialItemTable tbl = XMLTableManager.specialItemTable[idxSpecialItem];
			switch (tbl.type) {
			case (int)Enums.SpecialItemType.cat:
				UpdateSpecialTab0();
				UpdateLblGetBP();
				
				SetToast(tbl.puMent);
				break;
			case (int)Enums.SpecialItemType.buff:
				// The buff type starts both timer coroutines; each exits early if its buff is
				// already showing as on.
				StartCoroutine(SpecialItemTimer1());
				StartCoroutine(SpecialItemTimer2());
				
				SetToast(tbl.puMent);
				break;
			case (int)Enums.SpecialItemType.bp:
				// BP items add their first Value straight to the wallet BP, not to the ball.
				PDataBase.AddWealth((ulong)tbl.Value[0], WealthInfo.Type.BP);
				SetToast(tbl.puMent);
				break;
			}
			UIManager.ClosePu();
			CloudDataManager.Instance.TryCloudSave();

		} else if (gui.name == "closeSpecial") {
			CloseSpecial();
			UIManager.NextTutorial();
		} else if (gui.name == "quest") {
			CheckQuest();
		} else if (gui.name == "okQuest") {
			UIManager.ClosePu();
			// A completed quest pays its reward in cash and advances QuestIdx. After the last
			// quest the quest UI is updated and the handler returns without saving; otherwise the
			// next quest is shown.
			if(questComplete){
				PDataBase.AddWealth((ulong)XMLTableManager.questTable[PData.QuestIdx].Reward, WealthInfo.Type.cash);
				PData.QuestIdx++;
				if(PData.QuestIdx >= XMLTableManager.questTable.Length){
					cat.SetActiveQuest();
					return;
				}else{
					OpenPuQuest(0);
					questComplete = false;
				}
			}else{
				// Without a completion, progress is rechecked, and a potion popup deferred by
				// UpgradePotion opens once no quest popup is showing.
				CheckQuest(false);
				if(openPuPotion && !UIManager.IsPuName("Panel_puQuest")){
					openPuPotion=false;
					OpenPuPotion();
				}
			}
			cat.SetActiveQuest();
			CloudDataManager.Instance.TryCloudSave();
		} else if (gui.name == "puPotion") {
			// The parent's name n maps back to potion curTabShelves * 4 + n / 3 at level n % 3 +
			// 1; n = 7 on style 1 gives potion 6 at level 2.
			curPotion = curTabShelves*4+int.Parse(gui.transform.parent.name)/3;
			curPotionLv = int.Parse(gui.transform.parent.name)%3+1;
			UIManager.OpenPu("Panel_puPotion");
			StartCoroutine(PuPotionUpgradeAni(int.Parse(gui.transform.parent.name)%3+1,false));
		} else if (gui.name == "closeDirect") {
			UIManager.ClosePu();
			goExclamation.SetActive(true);
		} else if (gui.name == "btnWing") {
			// The label names the next action: wearing the wing shows "OFF" and removing it shows
			// "ON".
			switch (PData.WingState) {
			case Enums.ItemState.buyable:
				UIManager.OpenPu("Panel_puWing");
				break;
			case Enums.ItemState.wearable:
				PData.WingState = Enums.ItemState.wearing;
				player.SetWing();
				gui.GetComponentInChildren<UILabel>().text = "OFF";
				UIManager.PlayDressSoundParticle(particleDress);
				break;
			case Enums.ItemState.wearing:
				PData.WingState = Enums.ItemState.wearable;
				player.SetWing();
				gui.GetComponentInChildren<UILabel>().text = "ON";
				break;
			}
		} else if (gui.name == "puPkgAll") {
			tgTabMain[4].value = true;
			foreach(UIToggle tg in UIToggle.list){if(tg.group==3 && tg.name.Equals("tab0")){tg.value=true;break;}}
			UIManager.SetActiveOfferwallBtn ();
		} else if (gui.name == "goBuffTab") {
			tgTabMain[4].value = true;
			StartCoroutine(DealyChangeTabView());
		} else if (gui.name.Contains ("tab")) {
			// While UI_Tutorial.idx is 43, 44, 45, 46 or 52, clicks on toggles outside group 2
			// return early. The step-43 term also requires the main tutorial to be uncleared.
			if(!PDataBase.isClearTutorial[(int)Enums.Tutorial.main] && 
   			   UI_Tutorial.idx == 43 && gui.GetComponent<UIToggle>().group!=2 || 
			   UI_Tutorial.idx == 44 && gui.GetComponent<UIToggle>().group!=2 || 
			   UI_Tutorial.idx == 45 && gui.GetComponent<UIToggle>().group!=2 ||
			   UI_Tutorial.idx == 46 && gui.GetComponent<UIToggle>().group!=2 || 
			   UI_Tutorial.idx == 52 && gui.GetComponent<UIToggle>().group!=2)
				return;

			// Group 1 holds the main tabs; tab indexes up to 3 are also kept in lastTabMain, and
			// opening tab 2 fills potion grid 0. Group 2 holds the potion style tabs.
			if (gui.GetComponent<UIToggle>().group == 1) {
				int idx = Prisalin.StringRemove0UptoWord (gui.name, "tab");
				if(idx <= 3)
					lastTabMain = idx;
				curTabMain = idx;
				if(curTabMain==2)
					AddShopPotionGridItem(0);
				
			} else if (gui.GetComponent<UIToggle>().group == 2) {
				AddShopPotionGridItem(Prisalin.StringRemove0UptoWord (gui.name, "tab"));
				
			} else if (gui.GetComponent<UIToggle>().group == 3){
				int idx = Prisalin.StringRemove0UptoWord (gui.name, "tab");
				switch (idx) {
					case 0:
						UpdateSpecialTab0();
						break;
					case 1:break;
					case 2:break;
					case 3:break;
				}
				specialTabTip.text = XMLTableManager.stringTable.Single(t=>t.type==(int)Enums.StringTableType.specialItem0+idx).ment;
				
			} else if (gui.GetComponent<UIToggle>().group == 4){
				Debug.Log ("Why!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
				// Group 4 holds the shelf styles; the style is remembered so reopening the shelves
				// shows it again.
				idxLastShelves = Prisalin.StringRemove0UptoWord(gui.name, "tab");
				SetPuShelvesName(idxLastShelves);
				
				GameObject.Find("Grid sign").GetComponent<Animator>().PlayInFixedTime("shelvesAnimation");	
			}
			// Every tab click advances the tutorial one frame later and sets flag4toggle.
			StartCoroutine(PrinoToSingletonNewGameObject<UIManager>.Instance.waitFrameNextTutorial());
			UI_Tutorial.flag4toggle=true;
		} else if (gui.name.Contains ("timer")) {
			// Shows the panel that holds the label of the timer numbered in the name.
			int idx = Prisalin.StringRemove0UptoWord (gui.name, "timer");
			lblTimer[idx].transform.parent.gameObject.SetActive(true);
			
		} else if (gui.name.Contains ("accToggle")) {
			int idx = Prisalin.StringRemove0UptoWord (gui.name, "accToggle");
			// Accessory toggles act only once the accessory level is above zero; the dress effect
			// plays only when it is switched on.
			if(PData.AccLv[idx] > 0){
				PData.ToggleAccState(idx);
				player.SetAccessory();
				UpdateAccToggle(idx);
				if(PData.accOn[idx])
					UIManager.PlayDressSoundParticle(particleDress);
			}
		}
	} //void OnClick

	/// <summary>
	/// Only logs the name of the object dragged over.
	/// </summary>
	void OnDragOver (GameObject gui)
	{
		Debug.Log ("gui.name : " + gui.name);
	}

	#endregion Panel Signal
}
