/*
 * Central UI controller for a Unity game: it dispatches button clicks by the clicked GameObject's
 * name, keeps a stack of open popup panels, and reacts to in-app purchase, restore, offerwall,
 * video ad and Twitter post events by granting currency or items and then asking CloudDataManager
 * to save. OnEnable subscribes the event handlers and OnDisable removes them. Scene changes go
 * through LoadLevel, which empties the popup stack before handing the request to BCSceneManager.
 * Several fields (videoIdx, lastGUIName, snsURL, wealthEvent, twitterClickFlag, isClickBtn) carry
 * state from a click to the later callback that finishes it. Static helpers reach the single
 * instance through PrinoToSingletonNewGameObject<UIManager>.Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.Unity;
using FenbeNia;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine.SceneManagement;

public class UIManager : UIManagerBase<UIManager>
{
    #region var
    /// <summary>
    /// Members are turned into strings with ToString() for BCSceneManager and compared with loaded
    /// scene names in IsSceneAtLastIdx, so each name must match a scene name exactly; none means
    /// "no target scene".
    /// </summary>
    public enum Scene
    {
        start,
        logo,
        main,
        ingame,
        download,
        prolog,
        tutorial,
        lobby,
        story,
        album,
        choiceBoy,
        storyList,
        Permission,
        none,
    }
    
    private static AndroidJavaObject _android;
    /// <summary>
    /// The Java object is created lazily and only on Android; on any other platform this property
    /// returns null.
    /// </summary>
    public static AndroidJavaObject android
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android && _android == null)
            {
                _android = new AndroidJavaObject("net.daum.adam.publisher.sample.Adfit");
            }
            return _android;
        }
    }

    /// <summary>
    /// Set to true after a purchase, offerwall or case-0 reward video; the closePuCharge branch
    /// reads it to decide whether to offer the free-charge popup, and resets it when that popup is
    /// not offered.
    /// </summary>
    public static bool isClickBtn;
    /// <summary>
    /// Once true, the free-charge prompt on closing the charge popup is not offered again for this
    /// instance.
    /// </summary>
    private bool alreadyOpenOfferwall;
    
    /// <summary>
    /// Open popups, newest on top; ClosePu and closePuCharge act on the top entry. LoadLevel
    /// replaces this with an empty stack on every scene change, so popups never carry over between
    /// scenes.
    /// </summary>
    public Stack<GameObject> topPanel = new Stack<GameObject>();
    public GameObject[] topPanel4Ins;
    public Texture2D tex4Save;
    public static Sprite sp4Twitter;

    /// <summary>
    /// Its idx decides which share entry a successful Twitter post rewards; WealthChgEvent sets it
    /// to twitter for the wealth-event path.
    /// </summary>
    public static SNSShareInfo snsShareInfo;
    /// <summary>
    /// Set to true only by a successful OnTwitterAuth; while false, every Twitter send method asks
    /// for authentication and posts nothing.
    /// </summary>
    static bool IsTwitterAuntifivated = false;
    /// <summary>
    /// Either 0 or 1, derived in OnClick from the number in a "puCharge" button name.
    /// </summary>
    public int puChargeType;
    /// <summary>
    /// Written by the videoAD click branch before the ad is shown, and read by
    /// _BecomeVideoAdsFinished to pick the reward.
    /// </summary>
    int videoIdx;

    public static Action act;
    /// <summary>
    /// Invoked with (0, false) after a successful Twitter post when a listener is set.
    /// </summary>
    public static Action<int, bool> act_i_b;

    /// <summary>
    /// Name of the click that started an SNS flow, kept so OnTwitterAuth can replay that click
    /// after authentication.
    /// </summary>
    public string lastGUIName;
    #endregion
    
    #region Unity
    [SerializeField] BoxCollider shareCollider;

    protected override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so handlers are not added
        // twice when the component is enabled again.
        Day7InappManager.PurchaseSucceedEvent += OnPurchaseSucceed;
        Day7InappManager.RestoreSucceedEvent += ResotrePurchase;
        BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
        Day7GlobalVideoAdManager.Instance.Day7VideoAdFinished += BecomeVideoAdsFinished;

        TwitterManager.Instance.OnTwitterPostSuccess += OnTwitterPostSuccess;
        // While IsClearReview stays true, ReviewDel returns without opening the store page.
        PDataBase.IsClearReview = true;
    }

    void OnDisable()
    {
        Day7InappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
        Day7InappManager.RestoreSucceedEvent -= ResotrePurchase;
        BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
        Day7GlobalVideoAdManager.Instance.Day7VideoAdFinished -= BecomeVideoAdsFinished;
        TwitterManager.Instance.OnTwitterPostSuccess -= OnTwitterPostSuccess;
    }

    protected override void Start()
    {
        base.Start();

        InitAD();
        // Only the scene at build index 0 chooses the first real scene; PlayerPrefs.GetInt returns
        // 0 for a missing key, so a first run goes to Permission and later runs go to logo.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            int permissionKey = PlayerPrefs.GetInt("ES2ID_pData_PermissionKey");
            if (permissionKey > 0)
            {
                LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, Scene.logo);
            }
            else 
            {
                LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, Scene.Permission);
            }
        }

    }


    protected override void Update()
    {
        base.Update();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
    }
    #endregion

    /// <summary>
    /// Maps the device language to one of three ad languages: Chinese and ChineseTraditional become
    /// ChineseTraditional, Japanese stays Japanese, and every other language, Korean included,
    /// becomes English.
    /// </summary>
    public static void InitAD()
    {
        SystemLanguage mSystemLanguage = SystemLanguage.English;

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                mSystemLanguage = SystemLanguage.English;
                break;

            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                mSystemLanguage = SystemLanguage.ChineseTraditional;
                break;

            case SystemLanguage.Japanese:
                mSystemLanguage = SystemLanguage.Japanese;
                break;

            default:
                mSystemLanguage = SystemLanguage.English;
                break;
        }

        // The ad library is set up for portrait layout against a 720x1280 reference size.
        Day7ADLib.Instance.Init(Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720f, 1280f), mSystemLanguage);
        // The Facebook callbacks are bound to the singleton instance because this method is
        // static.
        FB.Init(PrinoToSingletonNewGameObject<UIManager>.Instance.OnInitComplete, PrinoToSingletonNewGameObject<UIManager>.Instance.OnHideUnity, null);
    }


    void OnInitComplete()
    {
        Debug.Log ("Facebook OnInitComplete :)");
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log ("Facebook OnHideUnity :)");
    }

    void initAdComplete(bool flag)
    {
        print("initAdComplete:"+flag);
    }

    /// <summary>
    /// Does nothing unless the ad library reports a successful init. The first call with IsADFront
    /// false only sets the flag, so the full-screen ad is skipped once and shown on later calls;
    /// the main icon ad is shown on every call after a successful init.
    /// </summary>
    public static void InitAdMainScene()
    {
        Debug.Log("=========== ADLog : " + Day7ADLib.Instance.isInitSuccess);
        if (Day7ADLib.Instance.isInitSuccess)
        {
            if (PDataBase.IsADFront == false)
            {
                PDataBase.IsADFront = true;
            }
            else
            {
                Day7ADLib.Instance.ShowADFront(Day7ADLib.AniType.scale);
            }
            
            Day7ADLib.Instance.ShowADMainIcon();
        }
        
    }

    static void ClosedAdFrontDel()
    {
        if (IsSceneAtLastIdx(Scene.main))
        {
        }
    }

    /// <summary>
    /// The first call only starts authentication; the message is posted on a later call once
    /// IsTwitterAuntifivated is true.
    /// </summary>
    void TwitterTextSend(string message)
    {
        if (IsTwitterAuntifivated == false)
        {
            AndroidTwitterManager.Instance.AuthenticateUser();
        }
        else
        {
            AndroidTwitterManager.Instance.Post(message);
        }
    }

    void TwitterImageSend(string message, Sprite image)
    {
        if (IsTwitterAuntifivated == false)
        {
            AndroidTwitterManager.Instance.AuthenticateUser();
        }
        else
        {
            // Apply uploads the sprite texture's pixel data before the texture is handed to Post.
            Texture2D tex = image.texture;
            tex.Apply();
            AndroidTwitterManager.Instance.Post(message, tex);
        }
    }

    void TwitterImageSend(string message, Texture2D tex)
    {
        Debug.Log("====?!");
        if (IsTwitterAuntifivated == false)
        {
            AndroidTwitterManager.Instance.AuthenticateUser();
        }
        else
        {
            AndroidTwitterManager.Instance.Post(message, tex);
        }
    }

    /// <summary>
    /// Coroutine form so it can wait for the end of the frame; ReadPixels then copies the finished
    /// frame into a screen-sized RGB24 texture, which is destroyed right after Post.
    /// </summary>
    IEnumerator TwitterScreenShotSend(string message)
    {
        if (IsTwitterAuntifivated == false)
        {
            AndroidTwitterManager.Instance.AuthenticateUser();
        }
        else
        {
            yield return new WaitForEndOfFrame();

            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            
            AndroidTwitterManager.Instance.Post(message, tex);
            Destroy(tex);
        }
    }

    void OnTwitterInit(TWResult res)
    {
        Debug.Log("OnTwitterInit : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
        }
    }

    /// <summary>
    /// On success it marks Twitter as authenticated, clears the click guard and replays the last
    /// click: a temporary GameObject named lastGUIName sends OnClick down the same branch (for
    /// example shareTW asks for permission again) and is then destroyed. On failure it only clears
    /// the guard so the button can be tapped again.
    /// </summary>
    void OnTwitterAuth(TWResult res)
    {
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            IsTwitterAuntifivated = true;
            twitterClickFlag = false;
            GameObject last = new GameObject(lastGUIName);
            OnClick(last);
            Destroy(last);
        }
        else
        {
            twitterClickFlag = false;
        }
    }

    /// <summary>
    /// Clears the click guard first so any result unlocks the share buttons. When the share target
    /// is not twitter, the reward state is recorded for that share entry; otherwise the rec_twitter
    /// wealth event is cleared and an open PuWealthEvent is refreshed.
    /// </summary>
    void OnTwitterPostSuccess(bool isSuccess)
    {
        Debug.Log("OnTwitterPost : " + isSuccess);
        twitterClickFlag = false;
        if (isSuccess)
        {
            if (snsShareInfo.idx != Enums.SNSShareList.twitter)
            {
                PDataBase.ShareSNS(snsShareInfo.idx, Enums.SNSType.twitter, Enums.SNSShareState.reward);
            }
            else
            {
                PDataBase.ClearWealthEvent((int)Enums.WealthEvent.rec_twitter, 0);
                PuWealthEvent pu = GameObject.FindObjectOfType<PuWealthEvent>();
                if (pu)
                {
                    pu.UpdateUI();
                }
            }
            if (act_i_b != null)
            {
                act_i_b(0, false);
            }
            PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text38"), Localization.Get("text182"), UIFramework.ButtonType.one);
        }
        else
        {
            PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text39"), Localization.Get("text182"), UIFramework.ButtonType.one);
        }
    }

    /// <summary>
    /// Same flow as OnTwitterPostSuccess, but driven by a TWResult and using a literal "Notice"
    /// popup title.
    /// </summary>
    void OnTwitterPost(TWResult res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        twitterClickFlag = false;
        if (res.IsSucceeded)
        {
            if (snsShareInfo.idx != Enums.SNSShareList.twitter)
            {
                PDataBase.ShareSNS(snsShareInfo.idx, Enums.SNSType.twitter, Enums.SNSShareState.reward);
            }
            else
            {
                PDataBase.ClearWealthEvent((int)Enums.WealthEvent.rec_twitter, 0);
                PuWealthEvent pu = GameObject.FindObjectOfType<PuWealthEvent>();
                if(pu)
                {
                    pu.UpdateUI();
                }
            }
            if (act_i_b != null)
            {
                act_i_b(0, false);
            }
            PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text38"), "Notice", UIFramework.ButtonType.one);
        }
        else
        {
            PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text39"), "Notice", UIFramework.ButtonType.one);
        }
    }

    /// <summary>
    /// Grants the offerwall points as cash and requests a cloud save.
    /// </summary>
    void OfferwallSuccess(int point)
    {
        Debug.Log("give point : " + point);
        PDataBase.AddWealth((ulong)point, WealthInfo.Type.cash);
        CloudDataManager.Instance.TryCloudSave();
    }

    void BecomeVideoAdsFinished()
    {
        StartCoroutine(_BecomeVideoAdsFinished());
    }

    /// <summary>
    /// Waits 0.1 s, then rewards by videoIdx: 0 grants cash from the rewardEvent constant, 1 closes
    /// the top popup and starts the fever animation in the ingame scene, and buffCat or buffPearl
    /// buy that special item and notify the ingame scene. Any other index grants nothing, though
    /// the cloud save still runs.
    /// </summary>
    IEnumerator _BecomeVideoAdsFinished()
    {
        yield return new WaitForSeconds(.1f);
        print("BecomeVideoAdsFinished");

        switch (videoIdx)
        {
            case 0:
                PDataBase.AddWealth(new WealthInfo(WealthInfo.Type.cash, Enums.ConstantsTableType.rewardEvent));
                isClickBtn = true;
                break;

            case 1:
                ClosePu();
                Scene_ingame game = GameObject.FindObjectOfType<Scene_ingame>();
                if (game)
                {
                    StartCoroutine(game.FeverAni());
                }
                break;

            // C# requires distinct case labels, so buffCat and buffPearl cannot equal 0 or 1.
            case (int)Enums.SpecialItemIdx.buffCat:
                PData.BuySpecialItem(videoIdx);
                Scene_ingame game_ = GameObject.FindObjectOfType<Scene_ingame>();
                if (game_)
                {
                    game_.VideoAd(videoIdx);
                }
                break;

            case (int)Enums.SpecialItemIdx.buffPearl:
                PData.BuySpecialItem(videoIdx);
                Scene_ingame game__ = GameObject.FindObjectOfType<Scene_ingame>();
                if (game__)
                {
                    game__.VideoAd(videoIdx);
                }
                break;
        }
        CloudDataManager.Instance.TryCloudSave();
    }

    public static void ToastVideoError()
    {
        PrinoToSingletonGameObject<UIFramework>.Instance.SetToast(XMLTable.StringTable.GetMent(Enums.StringTableType.videoError));
    }

    /// <summary>
    /// Restore handler: the two listed SKUs map to package indexes 0 and 3 and are granted only
    /// when the matching buyPkg flag is false, so restoring twice does not grant twice.
    /// </summary>
    void ResotrePurchase(string product_id)
    {
        if ("rental_glo_package_witch".Equals(product_id))
        {
            if (!PDataBase.buyPkg[0])
            {
                PData.BuyInappPackage(0);
            }
        }
        else if ("hero_glo_catfoot3".Equals(product_id))
        {
            if (!PDataBase.buyPkg[3])
            {
                PData.BuyInappPackage(3);
            }
        }
        // Any product other than rental_glo_gem_5500 turns on ad-free mode.
        if (product_id != "rental_glo_gem_5500")
        {
            Day7ADLib.Instance.SetAdFree();
            PDataBase.IsADFree = true;
        }
        if (PData.WingState == Enums.ItemState.buyable)
        {
            PData.WingState = Enums.ItemState.wearing;
        }


        if (FindObjectOfType<Scene_ingame>())
        {
            // Enum.Parse turns the product id into its ANDROID_SKU value and throws
            // ArgumentException when the id is not a member name; the ingame scene takes
            // precedence over the lobby.
            FindObjectOfType<Scene_ingame>().BuyPkg((int)Enum.Parse(typeof(Enums.ANDROID_SKU), product_id));
        }
        else if (FindObjectOfType<Scene_lobby>())
        {
            FindObjectOfType<Scene_lobby>().BuyPkg((int)Enum.Parse(typeof(Enums.ANDROID_SKU), product_id));
        }

        if (FindObjectOfType<UI_puCharge>())
        {
            FindObjectOfType<UI_puCharge>().UpdateUI();
        }
        CloudDataManager.Instance.TryCloudSave();
    }

    /// <summary>
    /// Four package ids map to BuyInappPackage indexes 0 to 3; the confession package adds a fixed
    /// 2000 cash plus its extra grant, and every other id adds product_give_cash. Unlike the
    /// restore path, no buyPkg check is made here.
    /// </summary>
    void OnPurchaseSucceed(Day7InappManager.Product product)
    {
        Debug.LogFormat("========giveCash : {0}\t/\twealthInfoCash : {1}\t/ product_id : {2}", product.product_give_cash, WealthInfo.Type.cash, product.product_id);
        switch (product.product_id)
        {
            case "rental_glo_package_witch":
                PData.BuyInappPackage(0);
            break;
            case "rental_glo_package_bigcat":
                PData.BuyInappPackage(1);
                break;
            case "rental_glo_package_minicat":
                PData.BuyInappPackage(2);
                break;
            case "hero_glo_catfoot3":
                PData.BuyInappPackage(3);
                break;
            case "rental_glo_package_confession":
                PDataBase.AddWealth((ulong)2000, WealthInfo.Type.cash);
                PDataBase.BuyInappPkgExtra(product.product_id);
                break;
            default:
                PDataBase.AddWealth((ulong)product.product_give_cash, WealthInfo.Type.cash);
                break;
        }
                
        if (product.product_id != "rental_glo_gem_5500")
        {
            Day7ADLib.Instance.SetAdFree();
            PDataBase.IsADFree = true;
        }
        if (PData.WingState == Enums.ItemState.buyable)
        {
            PData.WingState = Enums.ItemState.wearing;
        }

        if (FindObjectOfType<Scene_ingame>())
        {
            FindObjectOfType<Scene_ingame>().BuyPkg((int)Enum.Parse(typeof(Enums.ANDROID_SKU), product.product_id));
        }
        else if (FindObjectOfType<Scene_lobby>())
        {
            FindObjectOfType<Scene_lobby>().BuyPkg((int)Enum.Parse(typeof(Enums.ANDROID_SKU), product.product_id));
        }

        if (FindObjectOfType<UI_puCharge>())
        {
            FindObjectOfType<UI_puCharge>().UpdateUI();
        }
        
        // Reports the purchase with the product id and cost before the cloud save.
        BecomeOfferwallAds.Instance.SendBuy(null, product.product_id, product.product_id, product.product_cost);
        CloudDataManager.Instance.TryCloudSave();
    }


    #region SNS

    public void OpenPuAppReview()
    {
    }

    /// <summary>
    /// Sets IsClearReview before opening the store URL, so the page opens at most once while the
    /// flag stays set.
    /// </summary>
    public void ReviewDel(object o)
    {
        if (PDataBase.IsClearReview == true)
        {
            return;
        }
        PDataBase.IsClearReview = true;
        Application.OpenURL(Constants.storeURL);
    }

    /// <summary>
    /// snsURL and wealthEvent are written together by WealthChgEvent and read later by SNSPopup and
    /// its popup callback SNSOnClickPopup.
    /// </summary>
    private string snsURL;
    Enums.WealthEvent wealthEvent;
    #endregion

    #region AssetBundle
    /// <summary>
    /// When isCashedFileArray returns false for the bundle URLs and version, the download scene is
    /// pushed. Otherwise the bundles are requested directly, with onABDownloadComplete as the
    /// completion callback and no progress callback.
    /// </summary>
    public static void DownloadAssetBundle()
    {
        Debug.Log("@@@@@@@@@@@@@@@@@@@ :: " + Singleton<AssetBundleManager>.Instance.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()));
        Debug.Log("################### :: " + Constants.GetABUrls().ToString() + " // :: " + Constants.GetABVersion().ToString());
        if (!Singleton<AssetBundleManager>.Instance.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()))
        {
            Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$ ");
            LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, Scene.download);
        }
        else
        {
            Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%");
            Singleton<AssetBundleManager>.Instance.downloadProgress = null;
            Singleton<AssetBundleManager>.Instance.downloadComplete = onABDownloadComplete;
            Singleton<AssetBundleManager>.Instance.assetBundleRequestArray(Constants.GetABUrls(), Constants.GetABVersion());
        }
    }
    /// <summary>
    /// The isSuccess flag is not read. Scenes are chosen in priority order: prolog until it is
    /// cleared, then ingame until the main tutorial is cleared, then by Scene_main.startType into
    /// ingame, lobby or album. Any other startType loads nothing.
    /// </summary>
    public static void onABDownloadComplete(bool isSuccess)
    {
        if (!PDataBase.IsClearProlog)
        {
            LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, Scene.prolog, Scene.main);
            return;
        }
        if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main])
        {
            LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, Scene.ingame, Scene.main);
            return;
        }
        switch (Scene_main.startType)
        {
            case Enums.StartType.렌탈샵방문:
                LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, Scene.ingame, Scene.main);
                break;

            case Enums.StartType.스토리진행:
                LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, Scene.lobby, Scene.main);
                break;

            case Enums.StartType.앨범:
                LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, Scene.album, Scene.main);
                break;
        }
    }
    #endregion

    #region Scene
    /// <summary>
    /// Only name, T and abPath reach the asset bundle lookup; the "as" cast yields null when the
    /// object is missing or is not a T.
    /// </summary>
    public static T LoadAsset<T>(string path, string name, bool assetBundle = false, string abPath = null) where T : UnityEngine.Object
    {
        return Singleton<AssetBundleManager>.Instance.getObject(name, typeof(T), abPath) as T;
    }
    #endregion

    /// <summary>
    /// The scene with the highest index among loaded scenes is treated as the current one.
    /// </summary>
    public static bool IsSceneAtLastIdx(Scene scene)
    {
        return SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name == scene.ToString();
    }

    /// <summary>
    /// Empties the popup stack first. Without oldScene, the action gets the scene name (null for
    /// none) and datas; with oldScene, it gets the old and new names and datas is not passed. For
    /// example, LoadLevel(ACTION_INSERT, Scene.prolog, Scene.main) calls Action(ACTION_INSERT,
    /// "main", "prolog").
    /// </summary>
    public static void LoadLevel(BCSceneManager.ACTION action, Scene scene = Scene.none, Scene oldScene = Scene.none, Dictionary<string, object> datas = null)
    {
        PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel = new Stack<GameObject>();
        if (oldScene == Scene.none)
        {
            BCSceneManager.Instance.Action(action, scene == Scene.none ? null : scene.ToString(), datas);
        }
        else
        {
            BCSceneManager.Instance.Action(action, oldScene.ToString(), scene.ToString());
        }
    }

    internal void InitSceneMain()
    {
        ;
    }

    public void OnSceneChangeStart(string sceneName)
    {
        PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(false, 0.5f);
    }

    public void OnSceneChangeEnd(string sceneName)
    {
        PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(true, 0.5f);
    }

    public bool twitterClickFlag;
    [HideInInspector] public bool isTutorials;
 

    #region OnClick

    /// <summary>
    /// Ignored entirely while isTutorials is set; every other click resets the PData timer. Branch
    /// order matters where names are matched with Contains: the exact "puCharge" test must come
    /// before the Contains test, and the IAB test excludes "puIAB" by name.
    /// </summary>
    public void OnClick(GameObject gui)
    {
        if (isTutorials)
        {
            return;
        }

        PData.ResetTimer();
        if (gui.name == "")
        {
        }
        else if (gui.name == "backScene")
        {
            LoadLevel(BCSceneManager.ACTION.ACTION_POP);
        }
        else if (gui.name == "puEvent") //이벤트보기 팝업
        {
            OpenPu("Panel_puEvent");
            PDataBase.UpdateWealthInfo();
        }
        else if (gui.name == "puSetting") //설정팝업
        {
            OpenPu("Panel_puSetting");
        }
        else if (gui.name == "restore") //구매복구
        {
            Day7InappManager.Instance.RestorePurchasedItem();
        }
        else if (gui.name == "puCoupon") //쿠폰함
        {
            OpenPu("Panel_puCoupon");
        }
        else if (gui.name == "puCharge") //젬충전소
        {
            OpenChargePu();
        }else if(gui.name.Contains("puCharge"))
        {
            // The number StringRemove0UptoWord takes from the name picks the charge type: a value
            // below 2 gives 0, and 2 or more gives 1.
            puChargeType = Prisalin.StringRemove0UptoWord(gui.name, "puCharge") < 2 ? 0: 1;
            OpenChargePu();
        }
        else if(gui.name == "closePuCharge")
        {
            // The free-charge popup is offered only once, only when the top panel is the charge
            // popup, and only if no purchase or offerwall click happened since. The top panel is
            // then removed from the scene's layers and destroyed, so the stack must not be empty,
            // because Peek and Pop throw InvalidOperationException on an empty Stack.
            if(alreadyOpenOfferwall == false && topPanel.Peek().name.Contains("Panel_puCharge") && isClickBtn == false)
            {
                alreadyOpenOfferwall = true;
                print("free0 연결");
                PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text181"), Localization.Get("text182"), UIFramework.ButtonType.two, OpenFreeWealthChg);
                
            }
            else
                isClickBtn = false;

            BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().RemoveLayer(topPanel.Peek().GetComponent<BCLayer>());
            Destroy(topPanel.Pop());
        }
        else if (gui.name == "close")
        {
            // During the main tutorial in the ingame scene, close clicks are ignored so the
            // tutorial popup stays open.
            if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main] && UIManager.IsSceneAtLastIdx(Scene.ingame))
            {
                return;
            }
            ClosePu();
        }
        else if(gui.name == "getDailyReward")
        {
            PDataBase.SetDailyReward();
            // The daily reward is recorded before the layer ends and the popup closes.
            gui.GetComponentInParent<PrinotoLayer>().EndLayer();
            ClosePu();
        }
        else if (gui.name == "toggleOn")
        {
            // Both toggles switch music and sound together; toggleOn turns them off and toggleOff
            // turns them on.
            SetMusic(false);
            SetSound(false);
        }
        else if (gui.name == "toggleOff")
        {
            SetMusic(true);
            SetSound(true);
        }
        else if (gui.name.Contains("IAB") && gui.name != "puIAB")
        {
            print("google IAB");
            // The number in the name is cast to ANDROID_SKU and the member name is used as the
            // store product id, so those enum names must equal the product ids, as the Enum.Parse
            // calls in the purchase handlers also require.
            int idx = Prisalin.StringRemove0UptoWord(gui.name, "IAB");
            
            Day7InappManager.Instance.InappPurchase(((Enums.ANDROID_SKU)idx).ToString());
            isClickBtn = true;
        }
        else if (gui.name == "free0") //무료충전소
        {
            BecomeOfferwallAds.Instance.ShowOfferwall2();
            isClickBtn = true;
        }
        else if (gui.name.Contains("videoAD"))
        {
            // Same tutorial lock as the close branch.
            if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main] && UIManager.IsSceneAtLastIdx(Scene.ingame))
            {
                return;
            }
            // videoIdx must be set before ShowVideoAd, because the finish callback reads it to
            // choose the reward.
            videoIdx = Prisalin.StringRemove0UptoWord(gui.name, "videoAD_");
            Day7GlobalVideoAdManager.Instance.ShowVideoAd();
        }
        else if (gui.name.Contains("evt"))
        {
            // The name is remembered so the Twitter flow can replay this click after
            // authentication.
            lastGUIName = gui.name;
            WealthChgEvent(Prisalin.StringRemove0UptoWord(gui.name, "evt"));
        }
        else if (gui.name == "shareKas")
        {
        }
        else if (gui.name == "shareTW")
        {
            lastGUIName = gui.name;
            // If this share entry's Twitter reward is already recorded, only a notice is shown.
            if(PDataBase.isSNSShare[(int)snsShareInfo.idx, (int)Enums.SNSType.twitter, (int)Enums.SNSShareState.reward] == true)
            {
                PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(Localization.Get("text40"), "Notice", UIFramework.ButtonType.one);
                return;
            }

            // twitterClickFlag blocks repeat taps until a Twitter callback clears it.
            if (twitterClickFlag == true)
            {
                return;
            }
            twitterClickFlag = true;
            Singleton<BasePermissionChecker>.Instance.PermissionCheckTwitter();
        }
        else if (gui.name == "review")
        {
            ClosePu();
            ReviewDel(null);
        }
        else if (gui.name == "endGame")
        {
            Application.Quit();
        }
        else if (gui.name == "settingGoogle" || gui.name == "settingApple")
        {
            // Any existing session is logged out first; settingPopupFlag is set before Login so
            // the login flow can see it.
            if(Singleton<CloudSaveManager>.Instance.IsLogin())
            {
                Singleton<CloudSaveManager>.Instance.Logout();
            }

            ClosePu();

            CloudDataManager.settingPopupFlag = true;
            Singleton<CloudSaveManager>.Instance.Login();

        }
        else if (gui.name == "loginFail")
        {
            // Type 1 destroys the top panel instead of hiding it.
            ClosePu(1);
        }
    }

    /// <summary>
    /// Popup callback for the free-charge prompt; its argument is not used.
    /// </summary>
    public static void OpenFreeWealthChg(object o)
    {
        print("무료충전소");
        BecomeOfferwallAds.Instance.ShowOfferwall2();
    }

    /// <summary>
    /// Clears the Facebook wealth event, refreshes an open PuWealthEvent and requests a cloud save.
    /// </summary>
    void Day7FacebookAPIOnReward()
    {
        Debug.LogError("보상지급!!");
        PDataBase.ClearWealthEvent((int)Enums.WealthEvent.rec_facebook, 0);
        PuWealthEvent pu = GameObject.FindObjectOfType<PuWealthEvent>();
        if (pu)
        {
            pu.UpdateUI();
        }
        CloudDataManager.Instance.TryCloudSave();
    }

    /// <summary>
    /// Refreshes an open PuWealthEvent before and after handling the event. rec_twitter uses the
    /// shared twitterClickFlag guard and points snsShareInfo at twitter. The sub_* cases and
    /// kkoYellow set snsURL and wealthEvent before SNSPopup, because its popup callback reads them
    /// later; the other kko cases only log.
    /// </summary>
    private void WealthChgEvent(int idx)
    {
        PuWealthEvent pu = GameObject.FindObjectOfType<PuWealthEvent>();
        if (pu)
        {
            pu.UpdateUI();
        }

        switch (idx)
        {
            case (int)Enums.WealthEvent.rec_kkoTalk:
                print("rec kko talk");
                break;

            case (int)Enums.WealthEvent.rec_kkoStory:
                print("rec kko story");
                break;

            case (int)Enums.WealthEvent.rec_twitter:
                print("rec twitter :: twitterclickflag : " + twitterClickFlag);
                if (twitterClickFlag == true)
                {
                    return;
                }
                twitterClickFlag = true;
                snsShareInfo.idx = Enums.SNSShareList.twitter;
                Singleton<BasePermissionChecker>.Instance.PermissionCheckTwitter2();
                break;

            case (int)Enums.WealthEvent.sub_kkoStory:
                print("subscribe kko story");
                snsURL = "https://story.kakao.com/ch/examplestudio";
                wealthEvent = Enums.WealthEvent.sub_kkoStory;
                SNSPopup(Localization.Get(""));
                break;

            case (int)Enums.WealthEvent.sub_facebook:
                print("subscribe facebook");
                // The page is chosen by device language, with every language not listed falling to
                // the default entry.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Japanese:
                        snsURL = "https://www.facebook.com/examplestudio_jp/";
                        break;

                    case SystemLanguage.ChineseTraditional:
                        snsURL = "https://www.facebook.com/examplestudio_tw/";
                        break;

                    default:
                        snsURL = "https://www.facebook.com/examplestudio_us/";
                        break;
                }

                wealthEvent = Enums.WealthEvent.sub_facebook;
                SNSPopup(Localization.Get("SNS_Facebook_Popup_Ment"));
                break;

            case (int)Enums.WealthEvent.sub_twitter:
                print("subscribe twitter");
                snsURL = "https://twitter.com/examplestudio_us";
                wealthEvent = Enums.WealthEvent.sub_twitter;
                SNSPopup(Localization.Get("SNS_Twitter_Popup_Ment"));
                break;

            case (int)Enums.WealthEvent.kkoYellow:
                print("add kko yellow");
                snsURL = "http://plus.kakao.com/home/@examplestudio";
                wealthEvent = Enums.WealthEvent.kkoYellow;
                SNSPopup(Localization.Get(""));
                break;

            case (int)Enums.WealthEvent.sub_youtube:
                print("subscribe Youtube");
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.ChineseTraditional:
                        snsURL = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_TW";
                        break;

                    default:
                        snsURL = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_US";
                        break;
                }
                wealthEvent = Enums.WealthEvent.sub_youtube;
                SNSPopup(Localization.Get("SNS_Youtube_Popup_Ment"));
                break;

            case (int)Enums.WealthEvent.sub_instagram:
                print("subscribe Instagram");
                snsURL = "https://www.instagram.com/examplestudio_tw";
                wealthEvent = Enums.WealthEvent.sub_instagram;
                SNSPopup(Localization.Get("SNS_Instar_Popup_Ment"));
                break;

            case (int)Enums.WealthEvent.sub_tumblr:
                print("subscribe tumblr");
                snsURL = "https://examplestudio-blog.example/";
                wealthEvent = Enums.WealthEvent.sub_tumblr;
                SNSPopup(Localization.Get("SNS_Tumblr_Popup_Ment"));
                break;
        }

        pu = GameObject.FindObjectOfType<PuWealthEvent>();
        if (pu)
        {
            pu.UpdateUI();
        }
    }

    /// <summary>
    /// Runs when the user confirms the popup: the stored page opens and the wealth event is marked
    /// cleared.
    /// </summary>
    private void SNSOnClickPopup(object o)
    {
        Application.OpenURL(snsURL);
        PDataBase.ClearWealthEvent((int)wealthEvent, 0);
    }

    /// <summary>
    /// The confirmation popup appears only while the event is not yet cleared; after that, the page
    /// opens directly with no further reward step.
    /// </summary>
    private void SNSPopup(string ment)
    {
        if (PDataBase.isClearWealthEvent[(int)wealthEvent] == false)
        {
            PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(ment, null, UIFramework.ButtonType.two, SNSOnClickPopup);
        }
        else
        {
            Application.OpenURL(snsURL);
        }
    }

    private void purchaseSucceededEvent(string obj)
    {

    }
    #endregion
    #region Utill

    /// <summary>
    /// Expects at least two sliders, index 0 for music and index 1 for sound, matching
    /// PDataBase.setting indexes 0 and 1.
    /// </summary>
    public void InitSoundSlider(UISlider[] slider)
    {
        slider[0].value = PDataBase.setting[0];
        slider[1].value = PDataBase.setting[1];
        SetValueChange(slider[0]);
        SetValueChange(slider[1]);
    }

    public void SetValueChange(UISlider slider)
    {
        // EventDelegate finds the handler by the method name "OnValueChange", so renaming that
        // method breaks the slider callback; the slider's GameObject is passed as its argument.
        EventDelegate eventHandler = new EventDelegate(this, "OnValueChange");
        eventHandler.parameters[0] = new EventDelegate.Parameter(slider.gameObject);
        slider.onChange.Add(eventHandler);
    }

    /// <summary>
    /// UIProgressBar.current is the slider raising onChange, so this only reads a valid value from
    /// inside that callback. The GameObject name picks the channel: bgm also starts the main track
    /// when it is not playing.
    /// </summary>
    public void OnValueChange(GameObject go)
    {
        if (go.name == "bgm")
        {
            SetAudioVolume(Enums.AudioCategory.music, UIProgressBar.current.value);
            PDataBase.SetSetting(0, UIProgressBar.current.value);

            if (!AudioController.IsPlaying(Constants.mainBGM))
            {
                AudioPlayMusic(Constants.mainBGM);
            }
        }else if(go.name == "sfx")
        {
            SetAudioVolume(Enums.AudioCategory.sound, UIProgressBar.current.value);
            PDataBase.SetSetting(1, UIProgressBar.current.value);
        }
    }

    public static void InactiveCouponBtn()
    {
    }

    public static void SetActiveOfferwallBtn()
    {
    }
    #endregion
    #region Popup

    public static void PlayDressSoundParticle(GameObject particle)
    {
        AudioPlay("change_look");
        // The particle is spawned at world position (0, 0.2) with no rotation.
        Instantiate(particle, new Vector2(0f , .2f), Quaternion.identity);
    }

    /// <summary>
    /// Type 0 finds an existing active scene object by name, pushes it and activates its first
    /// child; GameObject.Find returns null for a missing or inactive object, which makes the
    /// following Peek().transform throw. Any other type instantiates the Resources prefab under the
    /// current scene root. The panel just pushed is returned.
    /// </summary>
    public static GameObject OpenPu(string resPathOrName, string sfx = null, int type = 0, object o = null)
    {
        AudioPlay(sfx == null ? Constants.mainSFXPu : sfx);

        if (type == 0)
        {
            PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Push(GameObject.Find(resPathOrName));

            PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Peek().transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Push(NGUITools.AddChild(BCSceneManager.Instance.CurrentScene().scene, Resources.Load<GameObject>(resPathOrName)));
        }

        return PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Peek();
    }

    /// <summary>
    /// Does nothing on an empty stack. Type 0 pops the panel and hides its first child, matching
    /// OpenPu type 0; Panel_puPkgAll also has that child's BCLayer removed first. Any other type
    /// pops and destroys the panel, matching OpenPu's prefab mode.
    /// </summary>
    public static void ClosePu(int type = 0)
    {
        if (type == 0)
        {
            if (PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Count <= 0)
                return;

            if (PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Peek().name.Equals("Panel_puPkgAll"))
            {
                BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().RemoveLayer(PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Peek().transform.GetChild(0).GetComponent<BCLayer>());
            }
            PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Pop().transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            if (PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Count <= 0)
                return;

            Destroy(PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Pop());
        }
    }

    /// <summary>
    /// Checks only the top panel, not the whole stack.
    /// </summary>
    public static bool IsPuName(string s)
    {
        if (PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Count > 0 && PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.Peek().name == s)
        {
            return true;
        }

        return false;
    }

    public static bool IsPuContains(string name)
    {
        // SingleOrDefault throws InvalidOperationException when more than one open panel has the
        // name; it gives true only when exactly one matches.
        return PrinoToSingletonNewGameObject<UIManager>.Instance.topPanel.SingleOrDefault(go => go.name == name) ? true : false;
    }
   
    /// <summary>
    /// Always opens the charge popup as a prefab instance, which is why closePuCharge destroys it
    /// rather than hiding it.
    /// </summary>
    public static void OpenChargePu(object o = null)
    {
        OpenPu("prefab/Panel_puCharge", null, 1);
        PDataBase.UpdateWealthInfo();
        SetActiveOfferwallBtn();
    }


    /// <summary>
    /// Activates the given gift object and plays the popup sound.
    /// </summary>
    public static void OpenPuBJItem(int bjIdx, int itemIdx, GameObject puGift, 
        UILabel[] puGift_lblItemInfo, UISprite[] puGift_spItemImg)
    {
        puGift.SetActive(true);

        AudioPlay(Constants.mainSFXPu);
    }

    public void UpdateWealthInfo(GameObject item, int type, ulong Value)
    {
        StartCoroutine(_UpdateWealthInfo(item,type,Value));
    }

    /// <summary>
    /// Counts the label up toward Value in steps of a tenth of the difference, one step every 0.09
    /// s, and ends by writing Value. The label must hold a number with optional thousands
    /// separators. Example: from 1,000 to 2,000 the step is 100, the label shows 1,100 through
    /// 1,900, then the loop exits at div 1000 and the label shows 2,000.
    /// </summary>
    IEnumerator _UpdateWealthInfo(GameObject item, int type, ulong Value)
    {
        UILabel lbl = item.GetComponent<UILabel>();
        ulong srcValue = ulong.Parse(lbl.text, System.Globalization.NumberStyles.AllowThousands);
        float difference = Value - srcValue;
        double div = Math.Ceiling(difference / 10);

        while (srcValue + div < Value)
        {
            if (difference > 0)
            {
                lbl.text = (srcValue + div).ToString("n0");
            }
            else
            {
                lbl.text = (srcValue - div).ToString("n0");
            }
            div += Math.Ceiling(difference / 10);
			yield return new WaitForSeconds(0.09f);

            // Stops early when the stored wealth no longer equals the target, so a later update
            // can take over the label.
            if (PDataBase.wealth[type].Value != Value)
            {
                yield break;
            }
        }
        lbl.text = Value.ToString("n0");
    }

    /// <summary>
    /// Returns early when there is no favorBuff object or no current potion. Each character owns
    /// four dress slots, so CurDress 6 gives boyIdx 1 with slots 4 to 7. chrIdx -1 accepts any
    /// character. The buff shows when the potion style matches that character and DressLv[boyIdx] -
    /// 1 is at least nextEpisode / 3, and its sprite name then ends with boyIdx + 1, for example
    /// buff_p5_2.
    /// </summary>
    public static void CheckFavorBuff(int chrIdx = -1)
    {
        GameObject go = GameObject.Find("favorBuff");
        if (!go)
        {
            return;
        }

        if(PData.CurPotion == -1)
        {
            return;
        }

        int boyIdx = PData.CurDress / 4;
        if (chrIdx != -1 && chrIdx != boyIdx)
        {
            return;
        }

        if (PData.CurPotionData.tbl.style == boyIdx && PData.CurDress >= boyIdx * 4 && PData.CurDress <= boyIdx * 4 + 3
            && PData.DressLv[boyIdx] - 1 >= PData.boy[boyIdx].nextEpisode / 3)
        {
            go.transform.GetChild(0).gameObject.SetActive(true);
            go.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "buff_p5_" + (boyIdx + 1);
        }
        else
        {
            go.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every button counts as a tutorial button once the main tutorial is cleared; before that,
    /// only names containing the current step's button name count.
    /// </summary>
    public static bool IsTutorialBtn(string s)
    {
        if (PDataBase.isClearTutorial[(int)Enums.Tutorial.main] == true
            || s.Contains(XMLTableManager.tutorialTable[UI_Tutorial.idx].chr_btnName))
        {
            return true;
        }
        return false;
    }

    public static void NextTutorial()
    {
        UI_Tutorial go = GameObject.FindObjectOfType<UI_Tutorial>();
        if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main] 
            && go)
        {
            go.NextTutorial();
        }
    }

    /// <summary>
    /// Waits one frame before advancing the tutorial.
    /// </summary>
    public IEnumerator waitFrameNextTutorial()
    {
        yield return null;
        NextTutorial();
    }

    /// <summary>
    /// Uses the first tier whose threshold in Constants.endingPoint is at least the character's
    /// Favor, then sets the label's text and hex color and returns the text. For example, a Favor
    /// above endingPoint[0] but not above endingPoint[1] gives text187. Above all three thresholds,
    /// the label is left unchanged and text189 is returned.
    /// </summary>
    public static string SetEndingLabel(int boyIdx, UILabel lbl)
    {
        string[,] textTable = {
            { "text186" , "7A7A7A" },
            { "text187" , "5291B8" },
            { "text188" , "C26C8D" },
        };

        for (int i = 0; i < 3; i++)
        {
            if (PData.boy[boyIdx].Favor <= int.Parse(Constants.endingPoint[i]))
            {
                lbl.text = Localization.Get(textTable[i, 0]);
                lbl.color = Prisalin.HexToColor(textTable[i, 1]);
                return lbl.text;
            }
        }
        return Localization.Get("text189");
    }
    #endregion
    #region Floating
    #endregion
}
