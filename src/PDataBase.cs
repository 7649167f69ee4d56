/*
 * Holds the player's saved progress as static state and writes each change straight to ES2 storage
 * under the keys in DataKey. The static constructor runs Init on first use, which loads each
 * stored value or falls back to a default, then applies the saved audio volumes and calls the
 * server timer. Setters and the Set, Clear and Open methods update the in-memory value first and
 * then save it, so memory and storage stay in step. Array members are saved whole after one
 * element changes. Reward methods add to the shared wealth array, and some of them also attempt a
 * cloud save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using FenbeNia;
using static Enums;

using UnityEngine.SceneManagement;
using Facebook.Unity;

public class PDataBase
{
    /// <summary>
    /// Storage keys for every saved value; renaming any key string leaves data saved under the old
    /// key unread. Some keys are plain text and others pass through SecurityPlayerPrefs.MakeHash.
    /// </summary>
    public class DataKey
    {
        public static string ES2ID_pDataBase_userID = "ES2ID_pDataBase_userID";
        public static string ES2ID_pDataBase_name = "ES2ID_pDataBase_name";
        public static string ES2ID_pDataBase_lv = "ES2ID_pDataBase_lv";
        public static string ES2ID_pDataBase_exp = "ES2ID_pDataBase_exp";
        public static string ES2ID_pDataBase_isClearGame = "ES2ID_pDataBase_isClearGame";
        public static string ES2ID_pDataBase_dailyPackage = "ES2ID_pDataBase_dailyPackage";
        public static string ES2ID_pDataBase_unityAdCnt = "ES2ID_pDataBase_unityAdCnt";
        public static string ES2ID_pDataBase_fileVersion = "ES2ID_pDataBase_fileVersion";
        public static string ES2ID_pDataBase_setting = "ES2ID_pDataBase_setting";

        /// <summary>
        /// The two wealth keys share one hashed base and differ only by the appended index 0 or 1,
        /// matching the two wealth entries.
        /// </summary>
        public static string ES2ID_wealthInfo_value_0 = SecurityPlayerPrefs.MakeHash("ES2ID_wealthInfo_value") + 0;
        public static string ES2ID_wealthInfo_value_1 = SecurityPlayerPrefs.MakeHash("ES2ID_wealthInfo_value") + 1;
        public static string ES2ID_pDataBase_isClearTutorial = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isClearTutorial");
        public static string ES2ID_pDataBase_isClearWealthEvent = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isClearWealthEvent");
        public static string ES2ID_pDataBase_isClearProlog = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isClearProlog");
        public static string ES2ID_pDataBase_isClearReview = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isClearReview");
        public static string ES2ID_pDataBase_dailyReward = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_dailyReward");
        public static string ES2ID_pDataBase_isADFree = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isADFree");
        public static string ES2ID_pDataBase_buyPkg = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_buyPkg");
        public static string ES2ID_pDataBase_buyPkgExtra = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_buyPkgExtra");

        public static string ES2ID_pDataBase_curWearingItemIdx = "ES2ID_pDataBase_curWearingItemIdx";
        public static string ES2ID_pDataBase_storyState = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_storyState");
        public static string ES2ID_pDataBase_isOpenEnding = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isOpenEnding");
        public static string ES2ID_pDataBase_isSNSShare = SecurityPlayerPrefs.MakeHash("ES2ID_pDataBase_isSNSShare");

        public static string ES2ID_pData_ballBP = SecurityPlayerPrefs.MakeHash("ES2ID_pData_ballBP");

        public static string ES2ID_pData_curPotion = SecurityPlayerPrefs.MakeHash("ES2ID_pData_curPotion");
        public static string ES2ID_pData_curPotionLv = SecurityPlayerPrefs.MakeHash("ES2ID_pData_curPotionLv");

        public static string ES2ID_pData_boosterLv = SecurityPlayerPrefs.MakeHash("ES2ID_pData_boosterLv");
        public static string ES2ID_pData_accLv = SecurityPlayerPrefs.MakeHash("ES2ID_pData_accLv");
        public static string ES2ID_pData_accOn = SecurityPlayerPrefs.MakeHash("ES2ID_pData_accOn");

        public static string ES2ID_pData_specialItemTimer = SecurityPlayerPrefs.MakeHash("ES2ID_pData_specialItemTimer");
        public static string ES2ID_pData_questIdx = SecurityPlayerPrefs.MakeHash("ES2ID_pData_questIdx");
        public static string ES2ID_pData_sp = SecurityPlayerPrefs.MakeHash("ES2ID_pData_sp");

        public static string ES2ID_pData_curDress = SecurityPlayerPrefs.MakeHash("ES2ID_pData_curDress");
        public static string ES2ID_pData_dressLv = SecurityPlayerPrefs.MakeHash("ES2ID_pData_dressLv");
        public static string ES2ID_pData_sDress = SecurityPlayerPrefs.MakeHash("ES2ID_pData_sDress");

        public static string ES2ID_pData_wing = SecurityPlayerPrefs.MakeHash("ES2ID_pData_wing");

        public static string ES2ID_pData_albumReward = SecurityPlayerPrefs.MakeHash("ES2ID_pData_albumReward");

        public static string ES2ID_pData_cat = SecurityPlayerPrefs.MakeHash("ES2ID_pData_cat");
        public static string ES2ID_pData_potion = SecurityPlayerPrefs.MakeHash("ES2ID_pData_potion");
        public static string ES2ID_pData_boy = SecurityPlayerPrefs.MakeHash("ES2ID_pData_boy");
    }

    /// <summary>
    /// These two keys sit outside DataKey but are loaded and saved the same way.
    /// </summary>
    public static string ES2ID_pDataBase_login = "ES2ID_pDataBase_login";
    public static string ES2ID_pDataBase_ADFront = "ES2ID_pDataBase_ADFront";

    public const string 
        ES2ID_pData_PermissionKey = "ES2ID_pData_PermissionKey",
        ES2ID_pData_Permission_CheckKey1 = "ES2ID_pData_Permission_CheckKey1",
        ES2ID_pData_Permission_CheckKey2 = "ES2ID_pData_Permission_CheckKey2",
        ES2ID_pData_Permission_CheckKey3 = "ES2ID_pData_Permission_CheckKey3",
        ES2ID_pData_Permission_CheckKey4 = "ES2ID_pData_Permission_CheckKey4";
    

    #region Common

    /// <summary>
    /// Indexed by the integer value of WealthInfo.Type; the AddWealth overloads and the reward
    /// methods all write through this array.
    /// </summary>
    public static WealthInfo[] wealth = { new WealthInfo(0, 0), new WealthInfo(1, 0) };

    static string userID;
    public static string UserID
    {
        get
        {
            return userID;
        }
        set
        {
            userID = value;
            // Saved on every assignment, even when the value is unchanged.
            ES2.Save(userID, DataKey.ES2ID_pDataBase_userID);
        }
    }

    /// <summary>
    /// Two slots, last name at 0 and first name at 1, as written by SetName; the setter is private,
    /// so changes go through SetName.
    /// </summary>
    public static string[] name { get; private set; }
    
    /// <summary>
    /// Kept as text and parsed on each read, so a stored value that is not an integer makes the
    /// getter throw.
    /// </summary>
    static string loginFlag = "0";
    public static int LoginFlag
    {
        get
        {
            return int.Parse(loginFlag);
        }
        set
        {
            loginFlag = value.ToString();
            ES2.Save(loginFlag, ES2ID_pDataBase_login);
        }
    }

    /// <summary>
    /// Same text-backed pattern as loginFlag; in this class only NewGame and LvUp change it, both
    /// through the setter, so each change is saved.
    /// </summary>
    static string lv = "0";
    static int Lv
    {
        get
        {
            return int.Parse(lv);
        }
        set
        {
            lv = value.ToString();
            ES2.Save(lv, DataKey.ES2ID_pDataBase_lv);
        }
    }

    static string exp = "0";
    static int Exp
    {
        get
        {
            return int.Parse(exp);
        }
        set
        {
            exp = value.ToString();
            ES2.Save(exp, DataKey.ES2ID_pDataBase_exp);
        }
    }

    /// <summary>
    /// Length 20 when nothing is saved; ClearTutorial throws for an index past the length.
    /// </summary>
    public static bool[] isClearTutorial
    {
        get;
        private set;
    }

    /// <summary>
    /// Init pads this to 20 entries when the stored array holds 10 or fewer.
    /// </summary>
    public static bool[] isClearWealthEvent
    {
        get;
        private set;
    }

    static bool isClearProlog;
    public static bool IsClearProlog
    {
        get
        {
            return isClearProlog;
        }
        set
        {
            isClearProlog = value;
            ES2.Save(isClearProlog, DataKey.ES2ID_pDataBase_isClearProlog);
        }
    }

    static bool isClearReview;
    public static bool IsClearReview
    {
        get
        {
            return isClearReview;
        }
        set
        {
            isClearReview = value;
            ES2.Save(isClearReview, DataKey.ES2ID_pDataBase_isClearReview);
        }
    }

    static bool isClearGame = false;
    public static bool IsClearGame
    {
        get
        {
            return isClearGame;
        }
        set
        {
            isClearGame = value;
            ES2.Save(isClearGame, DataKey.ES2ID_pDataBase_isClearGame);
        }
    }

    /// <summary>
    /// Stays at MinValue until assigned elsewhere, and while it does IsDailyReward reports false,
    /// so no daily reward can be granted.
    /// </summary>
    public static DateTime serverTime = DateTime.MinValue;
    /// <summary>
    /// Stored as the text of a DateTime and parsed back on every read; the MinValue default makes
    /// the first reward available once server time is known.
    /// </summary>
    static string dailyReward = DateTime.MinValue.ToString();
    public static DateTime DailyReward
    {
        get
        {
            return DateTime.Parse(dailyReward);
        }
        private set
        {
            dailyReward = value.ToString();
            ES2.Save(dailyReward, DataKey.ES2ID_pDataBase_dailyReward);
        }
    }
    public static bool IsDailyReward
    {
        get
        {
            // True when server time is known and any of the stored day, month or year is smaller
            // than the server's. Example: stored 5 March, server 6 March gives 5 < 6, so true; the
            // same date makes every part equal, so false.
            if (serverTime != DateTime.MinValue &&
                (DailyReward.Day < serverTime.Day || DailyReward.Month < serverTime.Month || DailyReward.Year < serverTime.Year))
                return true;

            return false;
        }
    }

    static string dailyPackage = DateTime.MinValue.ToString();
    public static DateTime DailyPackage
    {
        get
        {
            return DateTime.Parse(dailyPackage);
        }
        private set
        {
            dailyPackage = value.ToString();
            ES2.Save(dailyPackage, DataKey.ES2ID_pDataBase_dailyPackage);
        }
    }
    /// <summary>
    /// Uses the device clock, not serverTime.
    /// </summary>
    public static bool activeDailyPackage
    {
        get
        {
            // Active while at least one package in buyPkg is still unbought and the stored date is
            // smaller than now in any of day, month or year.
            if (buyPkg.Contains(false) &&
                (DailyPackage.Day < DateTime.Now.Day || DailyPackage.Month < DateTime.Now.Month || DailyPackage.Year < DateTime.Now.Year))
                return true;

            return false;
        }
    }

    /// <summary>
    /// Four purchase flags when nothing is saved; set by BuyInappPackage.
    /// </summary>
    public static bool[] buyPkg { get; private set; }

    /// <summary>
    /// Keyed by package identifier; BuyInappPkgExtra only ever adds true, so a key's presence marks
    /// a purchase.
    /// </summary>
    public static Dictionary<string, bool> buyPkgExtra { get; private set; }
    static int unityAdCnt;
    public static int UnityAdCnt
    {
        get
        {
            return unityAdCnt;
        }
        set
        {
            unityAdCnt = value;
            ES2.Save(unityAdCnt, DataKey.ES2ID_pDataBase_unityAdCnt);
        }
    }

    static bool isADFree;
    public static bool IsADFree
    {
        get
        {
            return isADFree;
        }
        set
        {
            isADFree = value;
            ES2.Save(isADFree, DataKey.ES2ID_pDataBase_isADFree);
        }
    }

    static bool isADFront;
    public static bool IsADFront
    {
        get
        {
            return isADFront;
        }
        set
        {
            isADFront = value;
            ES2.Save(isADFront, ES2ID_pDataBase_ADFront);
        }
    }

    static string fileVersion = "1.0.0";
    public static string FileVersion
    {
        get
        {
            return fileVersion;
        }
        set
        {
            fileVersion = value;
            ES2.Save(fileVersion, DataKey.ES2ID_pDataBase_fileVersion);
        }
    }


    // 배경음량, 효과음량
    public static float[] setting { get; private set; }

    /// <summary>
    /// Indexed [character, story]; each byte holds a StoryState value, and GetLastOpenStoryIdx
    /// counts 0 as not opened.
    /// </summary>
    public static byte[,] storyState { get; private set; }
    /// <summary>
    /// Indexed [character, ending type].
    /// </summary>
    public static bool[,] isOpenEnding { get; private set; }
    /// <summary>
    /// Indexed [share item, SNS type, share state]; the default size is 57 x 2 x 2.
    /// </summary>
    public static bool[,,] isSNSShare { get; private set; }

    #endregion Common

    /// <summary>
    /// Runs once, before the first access to any static member, so Init's loads happen before any
    /// getter returns.
    /// </summary>
    static PDataBase()
    {
        Debug.LogWarning("[ PrinoTo F/W Log ] " + MethodBase.GetCurrentMethod().Name + " " + MethodBase.GetCurrentMethod().DeclaringType);
        Init();
    }

    /// <summary>
    /// Can also be called again to reload everything from storage. Each value is loaded only if its
    /// key exists; otherwise the field keeps its initializer or gets the default built here.
    /// </summary>
    public static void Init()
    {
        if (ES2.Exists(DataKey.ES2ID_pDataBase_userID))
        {
            userID = ES2.Load<string>(DataKey.ES2ID_pDataBase_userID);
        }
        if (ES2.Exists(ES2ID_pDataBase_ADFront))
        {
            isADFront = ES2.Load<bool>(ES2ID_pDataBase_ADFront);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_name))
        {
            name = ES2.LoadArray<string>(DataKey.ES2ID_pDataBase_name);
        }
        else
        {
            name = new string[2] { string.Empty, string.Empty };
        }
        if (ES2.Exists(ES2ID_pDataBase_login))
        {
            loginFlag = ES2.Load<string>(ES2ID_pDataBase_login);
        }
        if (ES2.Exists(DataKey.ES2ID_pDataBase_lv))
        {
            lv = ES2.Load<string>(DataKey.ES2ID_pDataBase_lv);
        }
        if (ES2.Exists(DataKey.ES2ID_pDataBase_exp))
        {
            exp = ES2.Load<string>(DataKey.ES2ID_pDataBase_exp);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_isClearTutorial))
        {
            isClearTutorial = ES2.LoadArray<bool>(DataKey.ES2ID_pDataBase_isClearTutorial);
        }
        else
        {
            isClearTutorial = new bool[20];
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_isClearWealthEvent))
        {
            isClearWealthEvent = ES2.LoadArray<bool>(DataKey.ES2ID_pDataBase_isClearWealthEvent);
        }
        else
        {
            isClearWealthEvent = new bool[20];
        }

        // 추후(2.0) 저장파일에 추가된 배열에 대한 처리
        if (ES2.Exists(DataKey.ES2ID_pDataBase_isClearWealthEvent) &&
            ES2.LoadArray<bool>(DataKey.ES2ID_pDataBase_isClearWealthEvent).Length <= 10)
        {
            isClearWealthEvent = isClearWealthEvent.Concat(new bool[20 - isClearWealthEvent.Length]).ToArray();
        }
        Debug.Log(isClearWealthEvent.Length);

        if (ES2.Exists(DataKey.ES2ID_pDataBase_isClearProlog))
        {
            isClearProlog = ES2.Load<bool>(DataKey.ES2ID_pDataBase_isClearProlog);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_isClearReview))
        {
            isClearReview = ES2.Load<bool>(DataKey.ES2ID_pDataBase_isClearReview);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_isClearGame))
        {
            isClearGame = ES2.Load<bool>(DataKey.ES2ID_pDataBase_isClearGame);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_dailyReward))
        {
            dailyReward = ES2.Load<string>(DataKey.ES2ID_pDataBase_dailyReward);
        }
        if (ES2.Exists(DataKey.ES2ID_pDataBase_dailyPackage))
        {
            dailyPackage = ES2.Load<string>(DataKey.ES2ID_pDataBase_dailyPackage);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_unityAdCnt))
        {
            unityAdCnt = ES2.Load<int>(DataKey.ES2ID_pDataBase_unityAdCnt);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_isADFree))
        {
            isADFree = ES2.Load<bool>(DataKey.ES2ID_pDataBase_isADFree);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_fileVersion))
        {
            fileVersion = ES2.Load<string>(DataKey.ES2ID_pDataBase_fileVersion);
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_buyPkg))
        {
            buyPkg = ES2.LoadArray<bool>(DataKey.ES2ID_pDataBase_buyPkg);
        }
        else
        {
            buyPkg = new bool[4];
        }
        if (ES2.Exists(DataKey.ES2ID_pDataBase_buyPkgExtra))
        {
            buyPkgExtra = ES2.LoadDictionary<string, bool>(DataKey.ES2ID_pDataBase_buyPkgExtra);
        }
        else
        {
            buyPkgExtra = new Dictionary<string, bool>();
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_setting))
        {
            setting = ES2.LoadArray<float>(DataKey.ES2ID_pDataBase_setting);
        }
        else
        {
            // Index 0 is the music volume and index 1 the sound volume, as applied at the end of
            // Init.
            setting = new float[5] { 1, 1, 0.25f, 1, 0 };
        }

        if (ES2.Exists(DataKey.ES2ID_pDataBase_storyState))
        {
            storyState = ES2.Load2DArray<byte>(DataKey.ES2ID_pDataBase_storyState);
        }
        else
        {
            // One row per ChrList value with Constants.storyCnt columns, the row length
            // GetLastOpenStoryIdx relies on.
            storyState = new byte[System.Enum.GetValues(typeof(ChrList)).Length, Constants.storyCnt];
        }
        if (ES2.Exists(DataKey.ES2ID_pDataBase_isOpenEnding))
        {
            isOpenEnding = ES2.Load2DArray<bool>(DataKey.ES2ID_pDataBase_isOpenEnding);
        }
        else
        {
            isOpenEnding = new bool[System.Enum.GetValues(typeof(ChrList)).Length, System.Enum.GetValues(typeof(EndingType)).Length];
        }
        if (ES2.Exists(DataKey.ES2ID_pDataBase_isSNSShare))
        {
            isSNSShare = ES2.Load3DArray<bool>(DataKey.ES2ID_pDataBase_isSNSShare);
        }
        else
        {
            isSNSShare = new bool[57, 2, 2];
        }

        // Applied after settings load, so stored volumes take effect at start.
        UIManager.SetAudioVolume(AudioCategory.music, setting[0]);
        UIManager.SetAudioVolume(AudioCategory.sound, setting[1]);

        UIManager.Instance.GetServerTimer();
    }

    /// <summary>
    /// Resets only the level, the prolog and game-clear flags and the name; experience, wealth,
    /// tutorials and story data are left as they are.
    /// </summary>
    protected static void NewGame()
    {
        Lv = 0;

        IsClearProlog = false;
        IsClearGame = false;

        SetName(string.Empty, string.Empty);
    }

    /// <summary>
    /// The type's integer value picks the wealth slot, so it must be 0 or 1 for the two-entry
    /// array.
    /// </summary>
    public static void AddWealth(ulong value, WealthInfo.Type type = WealthInfo.Type.BP)
    {
        wealth[(int)type].AddValue(value);
    }

    /// <summary>
    /// wi.type is used directly as the index into wealth.
    /// </summary>
    public static void AddWealth(WealthInfo wi)
    {
        wealth[wi.type].AddValue(wi.Value);
    }

    public static void UpdateWealthInfo()
    {
        foreach (var wi in wealth)
        {
            wi.UpdateWealthInfo();
        }
    }

    /// <summary>
    /// Writes into the existing array, so name must already have at least two slots.
    /// </summary>
    public static void SetName(string last, string first = "")
    {
        name[0] = last;
        name[1] = first;

        ES2.Save(name, DataKey.ES2ID_pDataBase_name);
    }

    protected static void LvUp()
    {
        // Goes through the Lv setter, so the new level is saved.
        ++Lv;
    }

    public static void ClearTutorial(int idx)
    {
        // The main tutorial is always set whenever any tutorial is cleared, and saved with the rest.
        isClearTutorial[idx] = true;
        isClearTutorial[(int)Tutorial.main] = true;
        ES2.Save(isClearTutorial, DataKey.ES2ID_pDataBase_isClearTutorial);

        // The cloud save is attempted only after the local save has been written.
        CloudDataManager.Instance.TryCloudSave();

    }

    /// <summary>
    /// Adds the rewardEvent cash amount on every call, whether or not idx was already cleared.
    /// </summary>
    public static void ClearWealthEvent(int idx, int rewardIdx = -1)
    {
        isClearWealthEvent[idx] = true;
        ES2.Save(isClearWealthEvent, DataKey.ES2ID_pDataBase_isClearWealthEvent);

        wealth[(int)WealthInfo.Type.cash].AddValue((ulong)XMLTableManager.constantsTable[(int)ConstantsTableType.rewardEvent].Value);
    }

    /// <summary>
    /// Grants the daily cash reward at most once per stored date: the guard refuses unless
    /// IsDailyReward holds, and stamping serverTime keeps it false until the server date moves on.
    /// Each grant also resets UnityAdCnt to 0.
    /// </summary>
    public static void SetDailyReward()
    {
        if (!IsDailyReward) return;

        DailyReward = serverTime;
        WealthInfo.Type wi = WealthInfo.Type.cash;
        wealth[(int)wi].AddValue((ulong)XMLTableManager.constantsTable[(int)ConstantsTableType.rewardDaily].Value);
        UIManager.AudioPlay(Constants.mainSFXWealth[(int)wi]);
        UnityAdCnt = 0;
    }

    /// <summary>
    /// Stamps today's device date, so activeDailyPackage turns false until the date changes.
    /// </summary>
    public static void SetDailyPackage()
    {
        if (!activeDailyPackage) return;

        DailyPackage = DateTime.Now;
    }

    // 인앱 구매
    public static void BuyInappPackage(int idx)
    {
        // idx must be below buyPkg's length, which is four when nothing was saved.
        buyPkg[idx] = true;
        ES2.Save(buyPkg, DataKey.ES2ID_pDataBase_buyPkg);
    }

    /// <summary>
    /// Dictionary.Add throws if the key is already present, and then nothing is saved.
    /// </summary>
    public static void BuyInappPkgExtra(string s)
    {
        buyPkgExtra.Add(s, true);
        ES2.Save(buyPkgExtra, DataKey.ES2ID_pDataBase_buyPkgExtra);
    }

    /// <summary>
    /// idx must be within setting's length; the whole array is saved after each change.
    /// </summary>
    public static void SetSetting(int idx, float value)
    {
        setting[idx] = value;
        ES2.Save(setting, DataKey.ES2ID_pDataBase_setting);
    }

    /// <summary>
    /// Zeroes every story of one character, then saves the whole grid.
    /// </summary>
    public static void InitStory(ChrList chrIdx)
    {
        for (int i = 0; i < storyState.GetLength(1); ++i)
        {
            storyState[(int)chrIdx, i] = 0;
        }

        ES2.Save(storyState, DataKey.ES2ID_pDataBase_storyState);
    }

    public static void UpdateStoryState(Enums.ChrList chrIdx, int storyIdx, Enums.StoryState ss = Enums.StoryState.opened)
    {
        // Returning when the state is unchanged means repeated calls neither save again nor resend
        // the event.
        if (storyState[(int)chrIdx, storyIdx] == (int)ss) return;

        storyState[(int)chrIdx, storyIdx] = (byte)ss;
        ES2.Save(storyState, DataKey.ES2ID_pDataBase_storyState);

        // Only a change to read sends an event; indexes 3, 7 and 11 carry their own labels.
        if (storyState[(int)chrIdx, storyIdx] == (int)StoryState.read)
        {
            switch (storyIdx)
            {
                case 3:
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience(chrIdx.ToString() + " 노멀데이트1");
                    break;
                case 7:
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience(chrIdx.ToString() + " 스페셜데이트");
                    break;
                case 11:
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience(chrIdx.ToString() + " 노멀데이트2");
                    break;
                default:
                    // Groups stories by fours. Example: storyIdx 5 gives 5 / 4 + 1 = 2 and 5 % 4 +
                    // 1 = 2, so "ep.2-2".
                    BecomeOfferwallAds.Instance.SendFirstTimeExperience(chrIdx.ToString() + " ep." + ((storyIdx / 4) + 1) + "-" + ((storyIdx % 4) + 1));
                    break;
            }
        }
    }

    public static int GetLastOpenStoryIdx(int chrIdx)
    {
        // Cast flattens the grid row by row, so Skip and Take select one character's row; nonzero
        // entries are counted and one is subtracted. Example: a row starting 2, 1, 0 gives 2 - 1 =
        // 1; a row of zeros gives -1.
        return storyState.Cast<byte>()
            .Skip(chrIdx * Constants.storyCnt)
            .Take(Constants.storyCnt)
            .Where(t => t != 0)
            .Count() - 1;
    }

    public static void InitEnding(ChrList chrIdx)
    {
        for (int i = 0; i < isOpenEnding.GetLength(1); ++i)
        {
            isOpenEnding[(int)chrIdx, i] = false;
        }

        ES2.Save(isOpenEnding, DataKey.ES2ID_pDataBase_isOpenEnding);
    }

    /// <summary>
    /// Already-open endings return early, so the event is sent once per character and type; the
    /// event text uses the localized character name.
    /// </summary>
    public static void OpenEnding(ChrList chrIdx, EndingType type)
    {
        if (isOpenEnding[(int)chrIdx, (int)type]) return;

        isOpenEnding[(int)chrIdx, (int)type] = true;
        ES2.Save(isOpenEnding, DataKey.ES2ID_pDataBase_isOpenEnding);

        string chr = Localization.Get(chrIdx.ToString());

        BecomeOfferwallAds.Instance.SendFirstTimeExperience(chr + " 엔딩");
    }

    public static bool IsOpenEnding(int chrIdx)
    {
        // Same row slicing as GetLastOpenStoryIdx, with Constants.endingCnt per row; true when any
        // ending of the character is open.
        return isOpenEnding.Cast<bool>()
            .Skip(chrIdx * Constants.endingCnt)
            .Take(Constants.endingCnt)
            .Contains(true);
    }

    // update SNS share 
    public static void ShareSNS(SNSShareList shareIdx, SNSType snsType = SNSType.twitter, SNSShareState state = SNSShareState.show)
    {
        // Only the reward state pays out: shares from SNSShareList.pDress_0_0 onward pay the
        // rewardSnsImgShare amount and earlier ones the rewardSnsImgShareIllust amount, on every
        // reward call.
        if (state == SNSShareState.reward)
        {
            AddWealth((ulong)XMLTableManager.constantsTable[((int)shareIdx >= (int)SNSShareList.pDress_0_0) ? (int)ConstantsTableType.rewardSnsImgShare : (int)ConstantsTableType.rewardSnsImgShareIllust].Value, WealthInfo.Type.cash);
        }

        // The flag is set for every state, then saved, then a cloud save is attempted.
        isSNSShare[(int)shareIdx, (int)snsType, (int)state] = true;
        ES2.Save(isSNSShare, DataKey.ES2ID_pDataBase_isSNSShare);

        CloudDataManager.Instance.TryCloudSave();
    }
}
