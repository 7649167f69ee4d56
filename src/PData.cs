/*
 * Holds the player's persistent progress as static state: scalar and array values are kept as
 * strings in memory, loaded from ES2 storage by Init and written back through ES2.Save when a
 * setter or an upgrade or purchase method changes them. The static constructor runs Init once, and
 * typed properties then parse those strings on each read. Some of those properties combine the
 * parsed levels with filtered shop upgrade tables to derive stats such as BP gain and event
 * probabilities. Cat, potion and boy objects are loaded whole and persisted only through their
 * explicit Save methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using XMLTable;
using Cat = GameData.Cat;
using Potion = GameData.Potion;
using Boy = GameData.Boy;
using FenbeNia;
using static Enums;

public partial class PData : PDataBase {
    //LocalData
    #region //LocalData
    static string ballBP;
    /// <summary>
    /// Index into the potion array, or "-1" when no potion is selected.
    /// </summary>
    static string curPotion;
    /// <summary>
    /// Defaults to level one, and Init overwrites it only when a saved value exists.
    /// </summary>
    static string curPotionLv = "1";
    /// <summary>
    /// Booster slots as read below: 0 getBP, 1 criProb, 2 feverTime, 3 feverProb, 4 blessProb.
    /// </summary>
    static string[] boosterLv;
    static string[] accLv;
    static string[] specialItemTimer;
    static string questIdx;
    static string[] sp;
    static string curDress;
    static string[] dressLv;
    static bool sDress;

    /// <summary>
    /// Stored as the enum member name and parsed back in WingState.
    /// </summary>
    static string wingState = ItemState.buyable.ToString();
    #endregion

    //LocalData - SubData
    public static IEnumerable<ShopUpgradeTable> boosterTable = XMLTableManager.shopUpgradeTable.Where(t => t.mainType == (int)UpgradeMainType.booster);
    public static IEnumerable<ShopUpgradeTable> accTable = XMLTableManager.shopUpgradeTable.Where(t => t.mainType == (int)UpgradeMainType.accessory);

    /// <summary>
    /// Runs once before PData is first used: it constructs a PDataBase, logs the method and type
    /// names, then loads all saved state through Init.
    /// </summary>
    static PData() {
        new PDataBase();
        Debug.LogWarning("[ PrinoTo F/W Log ] " + MethodBase.GetCurrentMethod().Name + " " + MethodBase.GetCurrentMethod().DeclaringType);

        Init();
    }

    public PData() {
    }

    //Property
    public static string FullName {
        // Japanese and Traditional Chinese join the two name parts with no space; every other
        // language puts a space between them.
        get { return (Application.systemLanguage == SystemLanguage.Japanese || Application.systemLanguage == SystemLanguage.ChineseTraditional) ? string.Format("{0}{1}", name[0], name[1]) : string.Format("{0} {1}", name[0], name[1]); }
    }

    public static int BallBP {
        // Parses the cached string on every read; the setter updates the string and saves it at
        // once.
        get { return int.Parse(ballBP); }
        set {
            ballBP = value.ToString();
            ES2.Save<string>(ballBP, DataKey.ES2ID_pData_ballBP);
        }
    }

    public static int CurPotion {
        get { return int.Parse(curPotion); }
        set {
            curPotion = value.ToString();
            ES2.Save<string>(curPotion, DataKey.ES2ID_pData_curPotion);
        }
    }

    public static Potion CurPotionData {
        // A CurPotion of -1 yields null; any other value indexes the potion array directly.
        get { return CurPotion != -1 ? potion[CurPotion] : null; }
    }

    public static int CurPotionLv {
        get { return int.Parse(curPotionLv); }
        set {
            curPotionLv = value.ToString();
            ES2.Save<string>(curPotionLv, DataKey.ES2ID_pData_curPotionLv);
        }
    }

    public static int[] BoosterLv {
        // ConvertAll builds a new array, so changing an element of the result leaves boosterLv
        // untouched.
        get { return Array.ConvertAll<string, int>(boosterLv, int.Parse); }
    }

    public static int GetBP {
        get {
            // Base gain is the getBP booster row at the current booster level, parsed as an
            // integer.
            int baseBP = int.Parse(boosterTable.Where(t => t.subType == (int)BoosterSubType.getBP).ElementAt(BoosterLv[0]).value);
            // The accessory value is a percent bonus truncated to int before adding, and any wing
            // state with a nonzero enum value multiplies by 1.5; e.g. base 100 and accessory 20
            // give 100 + 20 = 120, then 180 with the wing.
            return (int)((baseBP + (int)(baseBP * (int.Parse(accTable.Where(t => t.subType == (int)AccessorySubType.getBP).ElementAt(AccLv[0]).value) / 100F))) * ((int)WingState != 0 ? 1.5f : 1));
        }
    }

    public static int CriProb {
        // Scales the table value by ten and truncates it, so "2.5" becomes 25.
        get { return (int)(float.Parse(boosterTable.Where(t => t.subType == (int)BoosterSubType.criProb).ElementAt(BoosterLv[1]).value) * 10f); }
    }

    public static float FeverTime {
        get { return float.Parse(boosterTable.Where(t => t.subType == (int)BoosterSubType.feverTime).ElementAt(BoosterLv[2]).value); }
    }

    public static int[] EventProb {
        get {
            // Entry 0 is fever and entry 1 is bless, each scaled by ten and truncated like
            // CriProb.
            return new int[] {
            (int)(float.Parse(boosterTable.Where(t => t.subType == (int)BoosterSubType.feverProb).ElementAt(BoosterLv[3]).value) * 10f),
            (int)(float.Parse(boosterTable.Where(t => t.subType == (int)BoosterSubType.blessProb).ElementAt(BoosterLv[4]).value) * 10f)
        };
        }
    }

    public static int[] AccLv {
        // Levels read as at most 10 even if a larger value is stored, which bounds the ElementAt
        // lookups.
        get { return Array.ConvertAll<string, int>(accLv, x => Math.Min(int.Parse(x), 10)); }
    }

    /// <summary>
    /// Two flags for accessories 0 and 1; UpgradeAccessory gives accessory 2 no flag.
    /// </summary>
    public static bool[] accOn { get; private set; }

    public static int[] SpecialItemTimer {
        // Slots 0 and 1 accumulate durations and slots 2 and 3 receive table values, as set in
        // BuySpecialItem.
        get { return Array.ConvertAll<string, int>(specialItemTimer, int.Parse); }
    }

    public static int QuestIdx {
        get { return int.Parse(questIdx); }
        set {
            questIdx = value.ToString();
            ES2.Save<string>(questIdx, DataKey.ES2ID_pData_questIdx);
        }
    }

    public static int[] SP {
        get { return Array.ConvertAll<string, int>(sp, int.Parse); }
    }

    public static int CurDress {
        get { return int.Parse(curDress); }
        set {
            curDress = value.ToString();
            ES2.Save<string>(curDress, DataKey.ES2ID_pData_curDress);

            // Called on every assignment, including one that keeps the same dress.
            UIManager.CheckFavorBuff(-1); //선호품목 버프 체크
        }
    }

    public static int[] DressLv {
        get { return Array.ConvertAll<string, int>(dressLv, int.Parse); }
    }

    public static bool SDress {
        get { return sDress; }
        set {
            sDress = value;
            ES2.Save<bool>(sDress, DataKey.ES2ID_pData_sDress);
        }
    }

    public static ItemState WingState {
        get { return (ItemState)Enum.Parse(typeof(ItemState), wingState); }
        set {
            // The notice is decided before the overwrite, so it appears only when the wing leaves
            // the buyable state.
            if (wingState == ItemState.buyable.ToString()) PrinoToSingletonGameObject<UIFramework>.Instance.SetNotice(Localization.Get("text196", true));
            wingState = value.ToString();
            ES2.Save<string>(wingState, DataKey.ES2ID_pData_wing);
            SetPlayerWing();
        }
    }

    public static bool[] albumReward { get; private set; }
    public static Cat cat { get; private set; }
    public static Potion[] potion { get; private set; }
    public static Boy[] boy { get; private set; }
    /// <summary>
    /// Not persisted by this class.
    /// </summary>
    public static int curBoyIdx { get; set; }

    /// <summary>
    /// Each value is loaded when its key exists and otherwise given a default; curPotionLv, sDress
    /// and wingState keep their field initializers when nothing is saved.
    /// </summary>
    public static void Init() {
        //ballBP
        if (ES2.Exists(DataKey.ES2ID_pData_ballBP))
            ballBP = ES2.Load<string>(DataKey.ES2ID_pData_ballBP);
        else
            ballBP = "0";

        if (ES2.Exists(DataKey.ES2ID_pData_curPotion))
            curPotion = ES2.Load<string>(DataKey.ES2ID_pData_curPotion);
        else
            curPotion = "-1";

        //curPotionLv
        if (ES2.Exists(DataKey.ES2ID_pData_curPotionLv))
            curPotionLv = ES2.Load<string>(DataKey.ES2ID_pData_curPotionLv);

        //boosterLv
        if (ES2.Exists(DataKey.ES2ID_pData_boosterLv))
            boosterLv = ES2.LoadArray<string>(DataKey.ES2ID_pData_boosterLv);
        else
            boosterLv = new string[] { "0", "0", "0", "0", "0" };

        // Three accessory levels are kept, while accOn holds only two flags.
        if (ES2.Exists(DataKey.ES2ID_pData_accLv))
            accLv = ES2.LoadArray<string>(DataKey.ES2ID_pData_accLv);
        else
            accLv = new string[] { "0", "0", "0" };

        if (ES2.Exists(DataKey.ES2ID_pData_accOn))
            accOn = ES2.LoadArray<bool>(DataKey.ES2ID_pData_accOn);
        else
            accOn = new bool[2];

        if (ES2.Exists(DataKey.ES2ID_pData_specialItemTimer))
            specialItemTimer = ES2.LoadArray<string>(DataKey.ES2ID_pData_specialItemTimer);
        else
            specialItemTimer = new string[] { "0", "0", "0", "0" };

        if (ES2.Exists(DataKey.ES2ID_pData_questIdx))
            questIdx = ES2.Load<string>(DataKey.ES2ID_pData_questIdx);
        else
            questIdx = "-1";

        //sp
        if (ES2.Exists(DataKey.ES2ID_pData_sp))
            sp = ES2.LoadArray<string>(DataKey.ES2ID_pData_sp);
        else {
            sp = new string[] { "0", "0", "0", "0" };
        }

        //curDress
        if (ES2.Exists(DataKey.ES2ID_pData_curDress))
            curDress = ES2.Load<string>(DataKey.ES2ID_pData_curDress);
        else {
            curDress = "-1";
        }

        //dressLv
        if (ES2.Exists(DataKey.ES2ID_pData_dressLv))
            dressLv = ES2.LoadArray<string>(DataKey.ES2ID_pData_dressLv);
        else {
            dressLv = new string[] { "0", "0", "0", "0" };
        }

        if (ES2.Exists(DataKey.ES2ID_pData_sDress))
            sDress = ES2.Load<bool>(DataKey.ES2ID_pData_sDress);

        if (ES2.Exists(DataKey.ES2ID_pData_wing))
            wingState = ES2.Load<string>(DataKey.ES2ID_pData_wing);

        //albumReward
        if (ES2.Exists(DataKey.ES2ID_pData_albumReward))
            albumReward = ES2.LoadArray<bool>(DataKey.ES2ID_pData_albumReward);
        else {
            albumReward = new bool[4];
        }

        //cat
        if (ES2.Exists(DataKey.ES2ID_pData_cat)) {
            cat = ES2.Load<Cat>(DataKey.ES2ID_pData_cat);
        }
        else {
            cat = new Cat();
        }

        //potion
        if (ES2.Exists(DataKey.ES2ID_pData_potion)) {
            potion = ES2.LoadArray<Potion>(DataKey.ES2ID_pData_potion);
        }
        else {
            // Sixteen potions, four per boy, matching PotionParse's boyIdx * 4 mapping.
            potion = new Potion[16];
            for (int i = 0; i < potion.Length; ++i) {
                potion[i] = new Potion(i);
            }
        }

        //boy
        if (ES2.Exists(DataKey.ES2ID_pData_boy)) {
            boy = ES2.LoadArray<Boy>(DataKey.ES2ID_pData_boy);
        }
        else {
            // Four boys, one per character index used by NewGame.
            boy = new Boy[4];
            for (int i = 0; i < boy.Length; ++i) {
                boy[i] = new Boy(i);
            }
        }

        // Must follow the loads above because it writes into cat, boosterLv, potion and curPotion.
        InitData4Tutorial();
        ResetTimer();

        Testing();
    }

    public static void SaveCat() {
        // These methods only persist; code that mutates cat, potion or boy must call the matching
        // one.
        ES2.Save<Cat>(cat, DataKey.ES2ID_pData_cat);
    }

    public static void SavePotion() {
        ES2.Save<Potion>(potion, PDataBase.DataKey.ES2ID_pData_potion);
    }

    public static void SaveBoy() {
        ES2.Save<Boy>(boy, PDataBase.DataKey.ES2ID_pData_boy);
    }

    public static void UpgradeBooster(int idx) {
        // The increment applies to the parsed copy, and its result is stored back as a string;
        // e.g. "2" becomes "3" before the whole array is saved.
        boosterLv[idx] = (++BoosterLv[idx]).ToString();
        ES2.Save<string>(boosterLv, DataKey.ES2ID_pData_boosterLv);
    }

    public static void UpgradeAccessory(int idx) {
        accLv[idx] = (++AccLv[idx]).ToString();
        ES2.Save<string>(accLv, DataKey.ES2ID_pData_accLv);
        // Upgrading accessory 0 or 1 also switches it on; index 2 has no on flag.
        if (idx != 2) {
            accOn[idx] = true;
            ES2.Save<bool>(accOn, DataKey.ES2ID_pData_accOn);
        }
    }

    public static void ToggleAccState(int idx) {
        accOn[idx] = !accOn[idx];
        ES2.Save<bool>(accOn, DataKey.ES2ID_pData_accOn);
    }

    public static void BuyDress(int idx) {
        dressLv[idx] = (++DressLv[idx]).ToString();
        // The dress table has four rows per style, so the new level picks row idx * 4 + level - 1;
        // e.g. style 1 reaching level 2 adds row 5's SP.
        sp[idx] = (int.Parse(sp[idx]) + XMLTableManager.dressTable[idx * 4 + DressLv[idx] - 1].SP).ToString();
        ES2.Save<string>(sp, DataKey.ES2ID_pData_sp);
        ES2.Save<string>(dressLv, DataKey.ES2ID_pData_dressLv);
        string dressName = ((StyleTypeKor)idx).ToString();
        BecomeOfferwallAds.Instance.SendRetention(string.Format("{0} 의상 Lv.{1}", dressName, dressLv[idx]));
    }

    public static void BuyAllDress(int idx) {
        // The first level being bought, used only in the retention message.
        int prev = int.Parse(dressLv[idx]) + 1;
        // Adds SP for every remaining row; from level 1 that is rows idx * 4 + 1 through idx * 4 +
        // 3.
        for (int i = int.Parse(dressLv[idx]); i < 4; i++) {
            sp[idx] = (int.Parse(sp[idx]) + XMLTableManager.dressTable[idx * 4 + i].SP).ToString();
        }
        dressLv[idx] = "4";
        ES2.Save<string>(sp, DataKey.ES2ID_pData_sp);
        ES2.Save<string>(dressLv, DataKey.ES2ID_pData_dressLv);
        
        string dressName = Localization.Get(((StyleTypeKor)idx).ToString(), true);
        BecomeOfferwallAds.Instance.SendRetention(string.Format("{0} 의상 Lv.{1} -> Lv.4 한 번에 레벨업", dressName, prev));
    }

    public static void NewGame(int chrIdx) {
        // Story 0 opens if the boy's first potion has any level, and story 7 opens once his dress
        // is no longer buyable.
        PDataBase.InitStory((ChrList)chrIdx);
        if (potion[PotionParse(chrIdx, 0)].Lv > 0) {
            PDataBase.UpdateStoryState((ChrList)chrIdx, 0, StoryState.opened);
        }

        if (boy[chrIdx].dressState != (int)ItemState.buyable) {
            PDataBase.UpdateStoryState((ChrList)chrIdx, 7, StoryState.opened);
        }

        boy[chrIdx].Ending();
    }

    public static void InitData4Tutorial() {
        // Until the main tutorial is cleared, these values are reset in memory only; nothing here
        // saves them.
        if (!PDataBase.isClearTutorial[(int)Tutorial.main]) {
            cat._catPawLv[4] = "0";
            boosterLv[1] = "0";
            potion[0].Lv = 0;
            curPotion = "-1";
        }
    }

    public static void LvUp() {
        PDataBase.LvUp();
    }

    public static bool AddBallBP(int i) {
        // The cap is checked before adding, so a single call can take BallBP past MaxBP.
        if (BallBP >= cat.MaxBP)
            return false;

        BallBP += i;

        return true;
    }

    public static void ResetBallBP() {
        // Banks the accumulated ball BP as wealth before zeroing it.
        AddWealth((ulong)BallBP, WealthInfo.Type.BP);
        BallBP = 0;
    }

    public static void BuySpecialItem(int idx) {
        SpecialItemTable t = XMLTableManager.specialItemTable[idx];
        // Items 1–3 go to the cat as 0–2; items 4 and 5 extend timer 0, items 6 and 7 extend timer
        // 1, and items 5 and 6 also set slots 2 and 3.
        switch (idx) {
            case 1:
            case 2:
            case 3:
                cat.BuySpecialItem(idx - 1);
                break;
            case 4:
                specialItemTimer[0] = (int.Parse(specialItemTimer[0]) + t.Value[0]).ToString();
                break;
            case 5:
                specialItemTimer[0] = (int.Parse(specialItemTimer[0]) + t.Value[0]).ToString();
                specialItemTimer[2] = t.value0;
                break;
            case 6:
                specialItemTimer[1] = (int.Parse(specialItemTimer[1]) + t.Value[0]).ToString();
                specialItemTimer[3] = t.value0;
                break;
            case 7:
                specialItemTimer[1] = (int.Parse(specialItemTimer[1]) + t.Value[0]).ToString();
                break;
        }
        //1. 리텐션부스터 구매
        BecomeOfferwallAds.Instance.SendRetention(t.name);
        // Runs for every index, including those that leave the timers unchanged.
        ES2.Save<string>(specialItemTimer, PDataBase.DataKey.ES2ID_pData_specialItemTimer);
    }

    public static void SetSpecialItemTimer(int idx, int value) {
        specialItemTimer[idx] = value.ToString();
        ES2.Save<string>(specialItemTimer, PDataBase.DataKey.ES2ID_pData_specialItemTimer);
    }

    public static void SetAlbumReward(int idx) { //idx: page
        AddWealth((ulong)XMLTableManager.constantsTable[(int)ConstantsTableType.rewardAlbum].Value, WealthInfo.Type.cash);
        albumReward[idx] = true;
        ES2.Save<bool>(albumReward, PDataBase.DataKey.ES2ID_pData_albumReward);
    }

    public static void BuyInappPackage(int idx) {
        // Base bookkeeping runs first; package 0 also adds constantsTable[20] SP to every style
        // and sets SDress.
        PDataBase.BuyInappPackage(idx);
        switch (idx) {
            case 0:
                AddWealth(15000, WealthInfo.Type.cash);
                for (int i = 0; i < SP.Length; i++) sp[i] = (int.Parse(sp[i]) + XMLTableManager.constantsTable[20].Value).ToString();
                SDress = true;
                ES2.Save<string>(sp, PDataBase.DataKey.ES2ID_pData_sp);
                break;
            case 1:
                AddWealth(10000, WealthInfo.Type.cash);
                break;
            case 2:
                AddWealth(6000, WealthInfo.Type.cash);
                break;
            case 3:
                cat.BuySpecialItem(-1);
                break;
        }
    }

    public static void BuyRealty(int type) {
    }

    public static int StoryParse(int potionGrade, int potionLv) {
        // For example, grade 2 at level 3 maps to 2 * 4 + 2 = 10.
        return potionGrade * 4 + (potionLv - 1);
    }

    public static int PotionParse(int boyIdx, int storyIdx) {
        // Integer division groups stories in fours; e.g. boy 1 story 6 gives 4 + 1 = 5.
        return boyIdx * 4 + storyIdx / 4;
    }

    public static void ResetTimer() {

    }

    static void SetPlayerWing() {
        // When no UI_Player exists in the scene, the wing is not refreshed.
        UI_Player ui = UnityEngine.Object.FindObjectOfType<UI_Player>();

        if (ui) {
            ui.SetWing();
        }
    }

    static void Testing() {
    }
}
