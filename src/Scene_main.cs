/*
 * Drives the main menu scene. Start calls Init, which sets up cloud login, the daily reward popup,
 * music, debug table loading, coupon and time-event callbacks, sound sliders and any pending mid
 * ad; InitUI then shows the banner and offerwall. NGUI's OnClick dispatches on the clicked
 * object's name. The three play buttons record a static startType, then either ask for a name
 * first or go to the asset bundle download. Coupon codes are regrouped with dashes and sent to
 * CouponManager, whose reward and failure callbacks grant items and open notice popups.
 */
using UnityEngine;
using System;
using FenbeNia;


public class Scene_main : MonoBehaviour {

    public enum State
    {
        UISTART = 0,
        START,
        SETTINGUI,
        COUON,
        LOADING,

    }

    private State state;

    /// <summary>
    /// Static, so the chosen start mode is still readable after this scene is replaced; OnClick
    /// sets it before the name popup or the download starts.
    /// </summary>
    public static Enums.StartType startType;
    public GameObject go;
    /// <summary>
    /// Handed to UIManager.InitSoundSlider during Init.
    /// </summary>
    public UISlider[] sliderOption;

    // Use this for initialization
    void Awake ()
    {
    }
	
    void Start()
    {
        Init();
        InitUI();
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // Leaving the scene hides the main ad icon, which a puEvent click also hides.
        Day7ADLib.Instance.HideADMainIcon();
    }

    void Init()
    {
        // Cloud login runs only when the stored login flag equals 1.
        if (PDataBase.LoginFlag == 1)
        {
            Singleton<CloudSaveManager>.Instance.Login();
        }

        UIManager.InitAdMainScene();
        if (PDataBase.IsDailyReward)
        {
            GameObject gui = UIManager.OpenPu("Panel_puDaily", "popup_blue", 0, null);
            gui.GetComponentInChildren<UI_Cat>().SetMent(Localization.Get("text190"));
        }

        UIManager.AudioPlayMusic(Constants.mainBGM);

        // Only debug builds request these eight XML tables from the web into the XMLTableManager
        // tables.
        if (Prisalin.IsDebugBuild())
        {
            XMLDownloader.LoadFromWWW<XMLTable.ShopUpgradeTable>(XMLTableManager.shopUpgradeTable, "ShopUpgradeTable");
            XMLDownloader.LoadFromWWW<XMLTable.SpecialItemTable>(XMLTableManager.specialItemTable, "SpecialItemTable");
            XMLDownloader.LoadFromWWW<XMLTable.PotionTable>(XMLTableManager.potionTable, "PotionTable");
            XMLDownloader.LoadFromWWW<XMLTable.ChargeTable>(XMLTableManager.chargeTable, "ChargeTable");
            XMLDownloader.LoadFromWWW<XMLTable.DressTable>(XMLTableManager.dressTable, "DressTable");
            XMLDownloader.LoadFromWWW<XMLTable.StringTable>(XMLTableManager.stringTable, "StringTable");
            XMLDownloader.LoadFromWWW<XMLTable.ConstantsTable>(XMLTableManager.constantsTable, "ConstantsTable");
            XMLDownloader.LoadFromWWW<XMLTable.QuestTable>(XMLTableManager.questTable, "QuestTable");
        }

        // Handlers are assigned with =, so each Init replaces any handler set earlier instead of
        // adding another.
        Singleton<CouponManager>.Instance.OnReward = getReward;
        Singleton<CouponManager>.Instance.OnFailed = Onfailed;

        // The handler is set before CheckEvent, so an event found during the check already reaches
        // TimeEventReward.
        Singleton<TimeEventManager>.Instance.OnHasEvent = TimeEventReward;
        Singleton<TimeEventManager>.Instance.CheckEvent();

        FenbeNia.PrinoToSingletonNewGameObject<UIManager>.Instance.InitSoundSlider(sliderOption);

        // A one-shot request from the story list scene: the mid ad is shown once and the flag is
        // cleared so it does not repeat.
        if (Scene_storyList.midAd)
        {
            Day7ADLib.Instance.ShowADMid(Day7ADLib.AniType.none);
            Scene_storyList.midAd = false;
        }
    }

    /// <summary>
    /// Only component index 0 is handled. Its count is added as cash, and a buy-item popup gets the
    /// event name and description. Other indices are ignored, and each index-0 entry opens its own
    /// popup.
    /// </summary>
    void TimeEventReward(DataServerEvent dse)
    {       
        foreach (var serverData in dse.compList)
        {
            int idx = serverData.compIdx;
            print("보석 : " + serverData.compCnt);
            switch (idx)
            {
                case 0:
                    PDataBase.AddWealth((ulong)serverData.compCnt, WealthInfo.Type.cash);
                    UIManager.OpenPu("Panel_puBuyItem", null, 0, null);
                    GameObject.Find("puBuyItem_lbl0").GetComponent<UILabel>().text = dse.evtName;
                    GameObject.Find("puBuyItem_lbl1").GetComponent<UILabel>().text = serverData.compDesc;                

                    break;
            }            
        }        
    }

    public void checkCoupon(string code)
    {
    }

    /// <summary>
    /// Rewards are applied in array order, and each one may open its own notice popup.
    /// </summary>
    void getReward(CouponServerData.Reward[] rewards)
    {   
        for (int i = 0; i < rewards.Length; i++)
        {
            getReward(rewards[i]);
        }
    }

    /// <summary>
    /// Cases 0 and 1 return early with no notice. Cases 2 to 6 and any unknown index fall through
    /// to the generic text36 notice. Case 1 adds 50 cash and buys dress 0 only if its level is 0 or
    /// lower. Case 6 adds 2000 cash only when rental_glo_package_confession is not yet in
    /// buyPkgExtra, then records that key, so repeating the reward grants nothing more but still
    /// shows the notice.
    /// </summary>
    void getReward(CouponServerData.Reward reward)
    {        
        int itemIdx = reward.compIdx;
        string noticeText = string.Empty;


        switch(itemIdx)
        {
            case 0:
                PDataBase.AddWealth((ulong)reward.compCnt, WealthInfo.Type.cash);
                return;
            case 1:
                UIManager.ClosePu();
                PDataBase.AddWealth(50, WealthInfo.Type.cash);
                if (PData.DressLv[0] <= 0) PData.BuyDress(0);
                UIManager.OpenPu("Panel_puPreOrder", null, 0, null);
                return;
            case 2:
                PData.BuyInappPackage(0);
                break;
            case 3:
                PData.BuyInappPackage(1);
                break;
            case 4:
                PData.BuyInappPackage(2);
                break;
            case 5:
                PData.BuyInappPackage(3);
                break;
            case 6:
                if( !PDataBase.buyPkgExtra.ContainsKey("rental_glo_package_confession") )
                {
                    PDataBase.AddWealth( 2000, WealthInfo.Type.cash );
                    PDataBase.BuyInappPkgExtra( "rental_glo_package_confession" );
                }
                break;
        }

        noticeText = Localization.Get( "text36" );
        PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup( noticeText, "Notice", UIFramework.ButtonType.one );
    }

    void Onfailed(string code, string des)
    {
        Debug.Log(string.Format("{0}\n", des));
        Debug.Log("===========errorCode : " + code);
        // The popup text comes from a localization key built from the code; for example, code 101
        // looks up ERROR_101.
        PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get(string.Format("ERROR_{0}", code)), "Notice", UIFramework.ButtonType.one);
    }

    void getItem(string itemID)
    {
        Debug.Log("아이템 지급 : " + itemID);
    }

    void closePopup()
    {        
        Debug.Log("close");
    }

    void InitUI()
    {
        BCSceneManager.Instance.LogStack();
        FenbeNia.PrinoToSingletonGameObject<UIFramework>.Instance.SetActiveBanner(true);

        // The offerwall popup opens only when the ad library reports a successful initialisation.
        if (Day7ADLib.Instance.isInitSuccess)
            BecomeOfferwallAds.Instance.ShowPopup("facerentalshopglobal");

        UIManager.InactiveCouponBtn();
    }

    public void UpdateUISetting()
    {
        GameObject.Find("name").GetComponent<UILabel>().text = PData.FullName;
    }

    void OnClick(GameObject gui)
    {
        // Objects with an empty name are ignored.
        if (gui.name == string.Empty)
            return;

        // ingame, lobby and album differ only in the startType they set. Each opens the name popup
        // while the prologue is not cleared, and otherwise goes to the asset bundle check.
        if (gui.name == "ingame")
        {
            startType = Enums.StartType.렌탈샵방문;
            if (!PDataBase.IsClearProlog)
            {
                UIManager.OpenPu("prefab/Panel_puName", null, 1, null);
            }
            else
            {
                // When isCashedFileArray returns false for the current URLs and version, a
                // two-button popup asks first and DoOnClickOK starts the download; otherwise the
                // download starts at once.
                if (!Singleton<AssetBundleManager>.Instance.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()))
                {
                    string text = "To play the game, additional resource download is required. \n(59.9MB)";
                    FenbeNia.PrinoToSingletonGameObject<FenbeNia.UIFramework>.Instance.OpenPopup( text, null, UIFramework.ButtonType.two, DoOnClickOK );
                }
                else
                {
                    UIManager.DownloadAssetBundle();
                }
            }
        }
        else if (gui.name == "lobby")
        {
            startType = Enums.StartType.스토리진행;
            if (!PDataBase.IsClearProlog)
            {
                UIManager.OpenPu("prefab/Panel_puName", null, 1, null);
            }
            else
            {
                if (!Singleton<AssetBundleManager>.Instance.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()))
                {
                    string text = "To play the game, additional resource download is required. \n(59.9MB)";
                    FenbeNia.PrinoToSingletonGameObject<FenbeNia.UIFramework>.Instance.OpenPopup( text, null, UIFramework.ButtonType.two, DoOnClickOK );
                }
                else
                {
                    UIManager.DownloadAssetBundle();
                }
            }
        }        
        else if (gui.name == "album")
        {
            startType = Enums.StartType.앨범;
            if (!PDataBase.IsClearProlog)
            {
                UIManager.OpenPu("prefab/Panel_puName", null, 1, null);
            }
            else
            {
                if (!Singleton<AssetBundleManager>.Instance.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()))
                {
                    string text = "To play the game, additional resource download is required. \n(59.9MB)";
                    FenbeNia.PrinoToSingletonGameObject<FenbeNia.UIFramework>.Instance.OpenPopup( text, null, UIFramework.ButtonType.two, DoOnClickOK );
                }
                else
                {
                    UIManager.DownloadAssetBundle();
                }
            }
        }       
        else if (gui.name == "puEvent")
        {
            Day7ADLib.Instance.HideADMainIcon();
        }       
        else if (gui.name == "coupon")
        {
            // Reads the first UIInput found in the scene, uppercases it and strips every dash
            // before regrouping.
            string couponCode = GameObject.FindObjectOfType<UIInput>().value.ToUpper().Replace("-", string.Empty);
            string strCouponCode = string.Empty;

            // The code is regrouped as 4-4-rest. For example, abcd-efgh1234 becomes ABCDEFGH1234
            // and then ABCD-EFGH-1234. Six characters, such as ABCDEF, become ABCD-EF, and four or
            // fewer are sent unchanged.
            if (couponCode.Length > 8)
            {
                strCouponCode = couponCode.Substring(0, 4) + "-" + couponCode.Substring(4, 4) + "-" + couponCode.Substring(8, couponCode.Length - 8);
            }
            else if (couponCode.Length > 4)
            {
                strCouponCode = couponCode.Substring(0, 4) + "-" + couponCode.Substring(4, couponCode.Length - 4);
            }
            else
            {
                strCouponCode = couponCode;
            }

            Singleton<CouponManager>.Instance.CouponCheck(strCouponCode);
        }
        else if (gui.name == "puName")
        {
            UIManager.OpenPu("prefab/Panel_puName", null, 1, null);
        }
        else if (gui.name == "puSetting")
        {
            // Refreshes the name label with PData.FullName before the settings panel is used.
            UpdateUISetting();
        }
    }

    /// <summary>
    /// Passed as the popup callback from OnClick; it starts the asset bundle download.
    /// </summary>
    private void DoOnClickOK( object o )
    {
        UIManager.DownloadAssetBundle();
    }

    void OnDragOver(GameObject gui)
    {
        // Only logs the name of the object dragged over.
        Debug.Log("gui.name : " + gui.name);
    }
}
