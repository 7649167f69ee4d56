/*
 * Holds the game's shared settings in one static class. These cover server and SNS addresses,
 * in-app product ids, asset bundle names and versions, reward and price figures, sound names and
 * UI position tables. Several numbers are stored as strings and parsed by properties on every
 * read, so each read returns a fresh value or array. Language-dependent properties read
 * Application.systemLanguage each time, treating Japanese and Traditional Chinese specially and
 * every other language as the default. GetABUrls and GetABVersion both walk AssetBundleInfo in row
 * order, so their results line up index for index.
 */
using UnityEngine;

public  class Constants
{
    #region Define
    public const string fwLog = "[ PrinoTo F/W Log ] ";
    #endregion
    #region Cpn
    /// <summary>
    /// All three language branches return the same value.
    /// </summary>
    public static string storeURL
    {
        get
        {
            string ret = string.Empty;

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    ret = "http://bit.ly/2PDpql9";
                    break;
                case SystemLanguage.ChineseTraditional:
                    ret = "http://bit.ly/2PDpql9";
                    break;
                default:
                    ret = "http://bit.ly/2PDpql9";
                    break;
            }
            return ret;
        }
    }
    /// <summary>
    /// Gem product ids as plain strings, separate from the ANDROID_SKU and IPHONE_SKU enums.
    /// </summary>
    public static string[] skus = new string[] { "gem_1000", "gem_5000", "gem_10000" }; //인앱pid
    #endregion

    #region AssetBundle
    public const string urlTimer = "http://billing.adpartner.example/GetServerTimer";//서버 시간

    /// <summary>
    /// Each row pairs a bundle name with its version as a string; row order fixes the index used by
    /// GetABUrls and GetABVersion, and every version listed here is "1".
    /// </summary>
    public static string[,] AssetBundleInfo = new string[,] {
        {"boy0", "1" },
        {"boy1", "1" },
        {"boy2", "1" },
        {"boy3", "1" },
        { "player0", "1" },
        { "player1", "1" },
        { "player2", "1" },
        { "player3", "1" },
        { "extra", "1" },
        {"playerAcc", "1" },
        {"playerBody", "1" },
        {"album", "1" },
        {"illustMini", "1" },
        {"shareTW", "1" },
        {"cut", "1" },
        {"bg", "1" },        
        {"illust", "1" }
    };
    /// <summary>
    /// This single version number is independent of the per-bundle versions in AssetBundleInfo.
    /// </summary>
    public const int AssetBundleVersion = 1;
    public static string URL_ASSETBUNDLE
    { get
        {
            // The folder is chosen by language: "JP" for Japanese, "TW" for Traditional Chinese,
            // "EN" otherwise. It is inserted into the base address, followed by the Android
            // platform folder.
            string ret = "EN";
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    ret = "JP";
                    break;
                case SystemLanguage.ChineseTraditional:
                    ret = "TW";
                    break;
            }
            return string.Format("http://bundles.gameserver.example/FaceRentalShopGlobal/{0}/Android/", ret);
        }
    }//RealURL

    public static string[] GetABUrls()
    {
        // One entry per row of AssetBundleInfo; row 0, for example, becomes the language folder
        // address followed by boy0.assetBundle. URL_ASSETBUNDLE is evaluated again on every pass
        // of the loop.
        string[] ret = new string[AssetBundleInfo.GetLength(0)];
        for(int i =0;i< AssetBundleInfo.GetLength(0);i++)
        {
            ret[i] = URL_ASSETBUNDLE + "" + AssetBundleInfo[i,0] + ".assetBundle";
        }
        return ret;
    }//url
    public static int[] GetABVersion()
    {
        int[] ret = new int[AssetBundleInfo.GetLength(0)];
        for (int i = 0; i < AssetBundleInfo.GetLength(0); i++)
        {
            // int.Parse throws FormatException if a version cell is not a plain integer, so these
            // cells must stay numeric.
            ret[i] = int.Parse(AssetBundleInfo[i, 1]);
        }
        return ret;
    }//version
    #endregion
    #region Design
    private static string[] cpnReward = new string[] { "3000", "3000" };
    public static uint[] CpnReward
    { get
        {
            // Array.ConvertAll builds a new uint array on each read, currently {3000, 3000}; a
            // negative or non-numeric string would make uint.Parse throw.
            return System.Array.ConvertAll(cpnReward, uint.Parse);
        }//string -> uint[]
     }//쿠폰번호별 보상(전화->보석,pid->캐시)
    public static float videoADTimeInterval = 60.0f;//보상형 동영상 광고시간
    public static int ADRegenCnt = 90;//보상형 동영상 최대개수
    private const string tutorialReward = "20";//튜토리얼 보상금
    public static uint TutorialReward
    {  get
        {
            // Parsed on every read; the stored "20" gives 20.
            return uint.Parse(tutorialReward);
        }//string -> uint
    }
    public static bool VideoAD
    {
        get
        {
            // Random.Range with int arguments returns 0 to 999 here, so 100 of the 1000 possible
            // values pass and the property is true about 10% of the time; each read draws a new
            // number.
            int maxProb = 1000; // 0.1 % = 1
            int subProb = 100;

            if (Random.Range(0, maxProb) < subProb) return true; // 확률 체크

            // 확률을 못넘으면 false
            return false;
        }
    }//비디오

    #endregion
    #region Sound
    public static string mainBGM = "main";
    public static string mainSFXBtn = "button";
    public static string mainSFXPu = "popup_white";
    public static string mainSFXPuMint = "popup_mint";
    public static string[] mainSFXWealth = new string[] { "00_coin" , "popup_mint", "02_gem"};
    public static string ingameBGM = "gamepage";
    #endregion

    #region SNS

    public static string urlIcon = "http://www.adpartner.example/board/Story.php?BoardKey=2MoT02";
    public static string[] urlSNSIcon = new string[]
    {
        "https://www.adpartner.example/board/ImgServer/ImgServer2/thumbnail/2016-03-24/150-jpgDoxlLy.jpg",//android
        "https://www.adpartner.example/board/ImgServer/ImgServer2/thumbnail/2016-03-29/150-jpg1TxWsA.jpg"//ios
    };
    #endregion
    #region Coupon
    public static string urlCouponGenUser = "http://coupon.gameserver.example/coupon/init/excuteGenerateUser.ctv";
    public static string urlCouponChkCoupon = "http://coupon.gameserver.example/coupon/couponUs/excuteChkCoupon.ctv";
    public static string urlCouponUseCoupon = "http://coupon.gameserver.example/coupon/couponUs/excuteUseCoupon.ctv";
    public static string urlCouponUseCouponConf = "http://coupon.gameserver.example/coupon/couponUs/excuteUseCouponConf.ctv";
    #endregion
    #region Story
    public static int storyCnt = 15;
    public static int endingCnt = 3;
    #endregion
    #region StringTable
    public static string[] colorPreset = new string[2] { "[7f7f7f]", "[000000]" };
    #endregion
    #region LiveStreaming
    public static int aphroditeTimer = 10;
    #endregion
    #region Building&Shop
    public static string[] endingPoint = new string[] { "215", "279", "380" };
    private const string endingPrice = "3";
    public static int EndingPrice
    {
        get
        {
            return int.Parse(endingPrice);
        }
    }
    #endregion

    #region Event
    /// <summary>
    /// These three arrays are indexed the same way, with index 0 and index 1 standing for the two
    /// grades the trailing comments mark.
    /// </summary>
    public static int[] eventCnt = new int[] { 60, 80 };//0:상급,1:하급
    public static int[] buffPuCnt = new int[] { 599, 1999 };//0:상급,1:하급
    public static int[] timeBuffPu = new int[] { 180, 600 };//0:상급,1:하급
    public static int goldEventSpeed = 10;
    private const string goldEventReward = "50";
    public static uint GoldEventReward
    {
        get
        {
            return uint.Parse(goldEventReward);
        }
    }
    public static float goldEventBoost = 0.7f;
    #endregion
    #region ETC
    public static int bjIngamePushSeconds = 120;
    public static int bjAloneMentTimeInterval = 60;
    public static int buildingEMPTimer = 600;
    public static int[] viewerRange = new int[] { 300, 100000 };
    public static int[] heartImgRange = new int[] { 1000, 15000, 100000 };
    public static string[] roomBG = new string[] { "32", "25", "08", "31", "26" }; //sd1 ~ sd5
    public static string[] endingFavor = new string[] { "10", "40", "60", "80" };
    private const string shootingHeartPrice = "1000";
    public static int ShootingHeartPrice
    {
        get
        {
            return int.Parse(shootingHeartPrice);
        }
    }

    public static string GetFavorKor(int idx)
    {
        // All four localized strings are fetched on every call, although only one is returned; idx
        // must be 0 to 3, or the array access throws IndexOutOfRangeException.
        string[] favor = new string[] { Localization.Get("text53", true), Localization.Get("text54", true), Localization.Get("text55", true), Localization.Get("text56", true) };
        return favor[idx];
    }
    #endregion

    #region ContestData
    public static int[] contestSPMin = new int[] { 50, 100 }; //상금계산 미션 깼을때,승리했을때
    public static int[] contestSPWin = new int[] { 200, 250 }; //상금계산 미션 깼을때,포기했을때
    public static string[] contestPrize = new string[] { "400", "300", "200" }; //1,2,3위 상금
    #endregion
    #region SDImages
    public static string[] SDImgName = new string[] { "sd2", "sd3", "sd4", "sd5" , "sd6_1"};
    #endregion
    #region BoyPartsPosArrange
    /// <summary>
    /// A 4 x 7 x 2 table: four groups of seven integer pairs. C# rectangular arrays require every
    /// group to list exactly seven pairs or the code does not compile; the row comments label what
    /// each pair belongs to.
    /// </summary>
    public static int[,,] boyPartsPosTable = new int[,,] {
        {
            {-186,557 },//splash
            {102,-100 },//bodyR
            {113,-154 },//boyEye
            {62,  -39 }, //hairR
            {102,-107 },//bodyL
            {56,0 },//hairL
            {0,0} },
        {
            {-285,570 },//splash
            {208,-77 },//mani
            {242,-132}, //halfT
            {174,0 }, //necklace folder
            {243,-125 }, //necklace
            {0,0} ,
            {195,-252}},//nock
        {
            {-186,540},//splash
            {97,-86},//short pants
            {118,-123 }, //mom Eye
            {65,0 }, //dwarf folder
            { 115,-102},//mom body
            {0 ,0},
            {0,0}},//dwarf
        {
            {-186,535 },//splash
            {102,-70},//boy2 pants
            {115,-112 }, //sister Eye
            {69,0 },//dwarfKid folder
            {110,-101 },//sister body
            {0,0},
            {103,-204}},//dwarfKid
    };
    #endregion

    #region Extra Area Pos
    /// <summary>
    /// A 4 x 2 table of integer pairs; where a row comment names several parts, that one row serves
    /// each of them.
    /// </summary>
    public static int[,] extraPartsPosTable = new int[,] {
            {101,922},//boyPants / womenTop / girlShort / hikikomori
            {118,911},//boyT / womenPants / girlT / nekomimiBoy
            {137,943},//boyCloak / girlCloak
            {113,1060 },//boyNock
    };

    #endregion
}
