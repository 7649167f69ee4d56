/*
 * Drives the scene stack, the back key, popups and the consent, logo and main scenes, building
 * each scene's widgets by hand under the current scene root. ScreenWorld runs 1.1 seconds before
 * each test so it starts on the consent scene, and Dispose asserts Simulation.Errors is empty. Its
 * Add helpers make game objects, optionally parented and inactive, and add components while the
 * object is inactive. Tests read state through Top, Stack, TopPanel and named labels, and Reload
 * checks what the save keeps.
 */
using System;
using System.Collections.Generic;
using FenbeNia;
using StandIn;
using UnityEngine;
using Xunit;
using ACTION = BCSceneManager.ACTION;
using S = UIManager.Scene;

// Boots to the consent screen from an empty save; every case must end with no exception swallowed.
public abstract class ScreenWorld : World, IDisposable
{
    protected ScreenWorld()
    {
        Simulation.Run(1.1f);
    }

    public void Dispose()
    {
        Assert.Empty(Simulation.Errors);
    }

    protected static GameObject Root() => BCSceneManager.Instance.CurrentScene().scene;

    protected static GameObject Add(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    protected static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        // Adding T while the object is inactive defers Unity's Awake until SetActive; with active
        // false it waits for a later activation.
        GameObject go = Add(name, parent, false);
        T c = go.AddComponent<T>();
        go.SetActive(active);
        return c;
    }


    protected static void Back()
    {
        // One frame is run after the press so the back handling takes effect before the test
        // checks.
        Simulation.PressKey(KeyCode.Escape);
        Simulation.Frame();
    }

    protected static UIFramework Ui => UIFramework.Instance;
    protected static UIManager Manager => UIManager.Instance;
    protected static GameObject Popup => Ui.transform.Find("popup").gameObject;
}

public class ScreenTests : ScreenWorld
{
    /// <summary>
    /// Lists the enum scenes present in the manager in enum order, not stack order, then "/" and
    /// the total count, e.g. "main,prolog,Permission/3".
    /// </summary>
    static string Stack()
    {
        var names = new List<string>();
        foreach (S s in Enum.GetValues(typeof(S)))
            if (BCSceneManager.Instance.IsContainsScene(s.ToString())) names.Add(s.ToString());
        return string.Join(",", names) + "/" + BCSceneManager.Instance.SceneCount();
    }

    /// <summary>
    /// Peek reads the most recently pushed popup panel.
    /// </summary>
    static GameObject TopPanel => Manager.topPanel.Peek();

    static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

    [Fact]
    public void SceneStackMovesAsTheCallersAsk()
    {
        var log = new List<string>();
        // Starts log name<top before a change, ends log name>top after it.
        BCSceneManager.Instance.SceneChageStart += s => log.Add(s + "<" + Top());
        BCSceneManager.Instance.SceneChageEnd += s => log.Add(s + ">" + Top());
        GameObject consent = Root();

        UIManager.LoadLevel(ACTION.ACTION_PUSH, S.main);
        Assert.False(consent.activeSelf);
        UIManager.LoadLevel(ACTION.ACTION_PUSH, S.download);
        UIManager.LoadLevel(ACTION.ACTION_INSERT, S.prolog, S.main);
        // After the insert, download is no longer among the scenes and three remain.
        Assert.Equal("main,prolog,Permission/3", Stack());
        UIManager.LoadLevel(ACTION.ACTION_PUSH, S.story);
        BCSceneManager.Instance.Action(ACTION.ACTION_POPFORNAME, "main", null);
        Assert.Equal("main", Top());
        // REPLACE swaps main for lobby, leaving two scenes.
        UIManager.LoadLevel(ACTION.ACTION_REPLACE, S.lobby);
        Assert.Equal("lobby,Permission/2", Stack());
        // The pop finishes after one frame: the consent root is the same object again, active, and
        // the lobby object is gone.
        UIManager.LoadLevel(ACTION.ACTION_POP);
        Simulation.Frame();

        Assert.Same(consent, Root());
        Assert.True(consent.activeSelf && UIManager.IsSceneAtLastIdx(S.Permission));
        Assert.Null(GameObject.Find("lobby"));
        Assert.Equal(new[] { "main<Permission", "main>main", "download<main", "download>download", "prolog<download", "prolog>prolog" }, log.GetRange(0, 6));
        // "<lobby" is a start entry with an empty name while lobby was still on top.
        Assert.Equal("<lobby", log[log.Count - 2]);
    }

    [Fact]
    public void BackKeyEndsTheTopOpenLayerElsePopsTheScene()
    {
        UIManager.LoadLevel(ACTION.ACTION_PUSH, S.main);
        PrinotoLayer first = Add<PrinotoLayer>("first", Root());
        PrinotoLayer second = Add<PrinotoLayer>("second", Root());
        // second ignores the back key, so the first Back leaves it active; once removed from the
        // scene's layers, Back ends first instead.
        second.backKeyEnable = false;

        Back();
        Assert.True(second.gameObject.activeSelf);
        Root().GetComponent<BCScene>().RemoveLayer(second);
        Back();
        Assert.False(first.gameObject.activeSelf);
        Assert.True(second.gameObject.activeSelf);
        // An inactive layer is skipped, so Back pops main; at Permission another Back changes
        // nothing.
        Add<PrinotoLayer>("hidden", Root()).gameObject.SetActive(false);
        Back();
        Assert.Equal("Permission", Top());
        Back();
        Assert.Equal("Permission", Top());
    }

    [Fact]
    public void PopupRunsItsCallbackOnlyOnOkAndNoticesHideByThemselves()
    {
        UIManager.LoadLevel(ACTION.ACTION_PUSH, S.main);
        var got = new List<object>();
        // A two-button popup with argument 7: OK passes 7 to the callback and hides the popup.
        Ui.OpenPopup("msg", "title", UIFramework.ButtonType.two, o => got.Add(o), 7);
        Assert.True(Popup.transform.Find("btnCancel").gameObject.activeSelf);
        Assert.Empty(got);
        Ui.OnClick(new GameObject("btnOk"));
        Assert.Equal(new object[] { 7 }, got);
        Assert.False(Popup.activeSelf);

        Ui.OpenPopup("msg", null, UIFramework.ButtonType.one, o => got.Add(o), 8);
        Assert.False(Popup.transform.Find("btnCancel").gameObject.activeSelf);
        // Back closes the one-button popup without its callback and without popping main.
        Back();
        Assert.False(Popup.activeSelf);
        Assert.Equal("main", Top());
        // With false, Back leaves the popup open; neither Cancel nor the OK after it calls the
        // callback, so got keeps only 7.
        Ui.OpenPopup("msg", null, UIFramework.ButtonType.okcancel, o => got.Add(o), 9, false);
        Back();
        Assert.True(Popup.activeSelf);
        Ui.OnClick(new GameObject("btnCancel"));
        Ui.OnClick(new GameObject("btnOk"));
        Assert.False(Popup.activeSelf);
        Assert.Single(got);

        // Setting WingState to wearing shows the text196 notice, which hides itself within 3
        // seconds.
        PData.WingState = Enums.ItemState.wearing;
        Assert.Equal(Localization.Get("text196", true), Label("UIFramework/notice"));
        Simulation.Run(3f);
        Assert.False(Shown(Ui.gameObject, "notice"));
    }

    [Fact]
    public void ConsentEnablesStartAndStoresTheKeyBeforeTheLogo()
    {
        Scene_Permission scene = Add<Scene_Permission>("Scene_Permission", Root());
        scene.mGoStartBtn = Add<UIButton>("start", Root());
        UIToggle agree = Add<UIToggle>("agree", Root());
        Simulation.Frame();

        // Start is enabled only while the toggle is on.
        scene.CheckAgree(agree);
        Assert.False(scene.mGoStartBtn.isEnabled);
        agree.value = true;
        scene.CheckAgree(agree);
        Assert.True(scene.mGoStartBtn.isEnabled);
        // NextScene saves the key at once, but the logo scene is on top only after 0.48 seconds
        // and one more frame.
        scene.NextScene();
        Assert.Equal(1, PlayerPrefs.GetInt("ES2ID_pData_PermissionKey"));
        Simulation.Run(0.48f);
        Assert.Equal("Permission", Top());
        Simulation.Frame();
        Assert.Equal("logo", Top());
    }

    /// <summary>
    /// Builds loginPanel with one text and google and apple buttons, and guestAlertPanel with two
    /// texts and back and goGuest buttons.
    /// </summary>
    static Scene_logo Logo()
    {
        UIManager.LoadLevel(ACTION.ACTION_REPLACE, S.logo);
        Scene_logo logo = Add<Scene_logo>("Scene_logo", Root());
        logo.go = Add("intro", Root());
        logo.loginPanel = Panel("loginPanel", 1, "google", "apple");
        logo.guestAlertPanel = Panel("guestAlert", 2, "back", "goGuest");
        return logo;
    }

    static GameObject Panel(string name, int texts, params string[] buttons)
    {
        // The panel and each button start inactive; the texts and the buttons container are active
        // children.
        GameObject panel = Add(name, Root(), false);
        for (int i = 0; i < texts; i++) Add("text", panel);
        GameObject parent = Add("buttons", panel);
        foreach (string b in buttons) Add(b, parent, false);
        return panel;
    }

    [Fact]
    public void LogoAsksForALoginOnceThenFadesStraightToMain()
    {
        Scene_logo logo = Logo();
        // The login panel appears between 7.9 and 8.1 seconds.
        Simulation.Run(7.9f);
        Assert.False(logo.loginPanel.activeSelf);
        Simulation.Run(0.2f);
        Assert.True(logo.loginPanel.activeSelf);
        Assert.True(Shown(logo.loginPanel, "buttons/google"));
        Tap(logo, "guest");
        Assert.False(logo.loginPanel.activeSelf);
        Assert.True(Shown(logo.guestAlertPanel, "buttons/goGuest"));
        Tap(logo, "goGuest");
        // Going on as guest sets LoginFlag to 2 and moves to main.
        Assert.Equal(2, PDataBase.LoginFlag);
        Assert.Equal("main", Top());

        // With a login flag already set, no login panel appears: the fade is past 0.4 at 9 seconds
        // and main is on top by 10.6 with the fade hidden.
        logo = Logo();
        Simulation.Run(9f);
        Assert.Equal("logo", Top());
        Assert.False(logo.loginPanel.activeSelf);
        Assert.True(Ui.transform.Find("fade").GetComponent<UISprite>().alpha > 0.4f);
        Simulation.Run(1.6f);
        Assert.Equal("main", Top());
        Assert.False(Shown(Ui.gameObject, "fade"));
    }

    /// <summary>
    /// Reads activeSelf only, so a child that is on under a hidden parent still counts as shown.
    /// </summary>
    static bool Shown(GameObject go, string path) => go.transform.Find(path).gameObject.activeSelf;

    // The main menu with the panels its scripts find by name; each popup's first child is its layer.
    static Scene_main Main()
    {
        UIManager.LoadLevel(ACTION.ACTION_REPLACE, S.main);
        Scene_main main = Add<Scene_main>("Scene_main", Root());
        main.sliderOption = new[] { Add<UISlider>("bgm", Root()), Add<UISlider>("sfx", Root()) };
        Add<UILabel>("name", Root());
        GameObject daily = Layer("Panel_puDaily");
        Add("getDailyReward", daily);
        UI_Cat cat = Add<UI_Cat>("cat", daily);
        // Seven item sprites; only item 3 gets a UIButton.
        cat.ball = new[] { Add<MeshRenderer>("ball0", cat.gameObject), Add<MeshRenderer>("ball1", cat.gameObject) };
        cat.spItem = new UISprite[7];
        for (int i = 0; i < 7; i++) cat.spItem[i] = Add<UISprite>("item" + i, cat.gameObject);
        cat.spItem[3].gameObject.AddComponent<UIButton>();
        cat.ment = Add("ment", cat.gameObject, false);
        Add<UILabel>("ment", cat.ment);
        GameObject buy = Layer("Panel_puBuyItem");
        Add<UILabel>("puBuyItem_lbl0", buy);
        Add<UILabel>("puBuyItem_lbl1", buy);
        UI_puSetting setting = Layer("Panel_puSetting").AddComponent<UI_puSetting>();
        setting.mRestoreBtn = Add("restore", setting.gameObject);
        // The Google button starts active and the Apple one inactive.
        setting.loginBtns = new[] { Add("settingGoogle", setting.gameObject), Add("settingApple", setting.gameObject, false) };
        setting.label2 = Add<SAOpenUrlOnClick>("notice", setting.gameObject).transform;
        Layer("Panel_puEvent");
        // One frame lets the main scene start with all its panels present.
        Simulation.Frame();
        return main;
    }

    /// <summary>
    /// The layer starts inactive, so a popup counts as shown only once something activates it.
    /// </summary>
    static GameObject Layer(string panel) => Add<PrinotoLayer>("layer", Add(panel, Root()), false).gameObject;

    [Fact]
    public void DailyRewardPopsUpAndPaysOncePerDay()
    {
        Assert.True(PDataBase.activeDailyPackage);
        // SetDailyPackage clears the flag before main opens.
        PDataBase.SetDailyPackage();
        Assert.False(PDataBase.activeDailyPackage);

        Main();
        Assert.True(Shown(Ui.gameObject, "banner"));
        GameObject layer = GameObject.Find("Panel_puDaily/layer");
        Assert.Equal(Localization.Get("text190"), Label("cat/ment/ment"));
        // Expected cash is the current cash plus constantsTable[0].
        ulong cash = PDataBase.wealth[1].Value + (ulong)XMLTableManager.constantsTable[0].Value;
        Manager.OnClick(layer.transform.Find("getDailyReward").gameObject);
        Assert.False(layer.activeSelf);
        Assert.Equal(cash, PDataBase.wealth[1].Value);

        // A second main shows no daily layer, and calling SetDailyReward again leaves cash
        // unchanged.
        Main();
        Assert.False(Shown(Root(), "Panel_puDaily/layer"));
        PDataBase.SetDailyReward();
        Assert.Equal(cash, PDataBase.wealth[1].Value);
    }

    [Fact]
    public void PlayButtonsAskForANameFirstThenToDownloadOrGoOn()
    {
        Scene_main main = Main();
        Tap(main, "ingame");
        // The name popup is cloned under the current scene root.
        Assert.Same(Root(), GameObject.Find("Panel_puName(Clone)").transform.parent.gameObject);

        // With the prolog cleared, lobby first asks through a popup; OK goes to download.
        PDataBase.IsClearProlog = true;
        Tap(main, "lobby");
        Assert.True(Popup.activeSelf);
        Assert.Equal("main", Top());
        Ui.OnClick(new GameObject("btnOk"));
        Assert.Equal("download", Top());

        UIManager.LoadLevel(ACTION.ACTION_POP);
        string[] urls = Constants.GetABUrls();
        // Every asset bundle URL is loaded with its version before the album tap, which then shows
        // no popup.
        for (int i = 0; i < urls.Length; i++) WWW.LoadFromCacheOrDownload(urls[i], Constants.GetABVersion()[i]);
        Simulation.Run(0.2f);
        PDataBase.ClearTutorial(0);
        Tap(main, "album");
        Assert.False(Popup.activeSelf);
        Simulation.Run(1f);
        Assert.Equal("main,album/2", Stack());
        Assert.Equal("album", Top());
    }

    [Fact]
    public void PopupButtonsPushAndPopThePopupStack()
    {
        Scene_main main = Main();
        // open counts the panels already on the stack, the count each close must return to.
        int open = Manager.topPanel.Count;
        PDataBase.SetName("Lee", "Anna");
        Tap(Manager, "puSetting");
        Tap(main, "puSetting");
        Assert.Equal("Lee Anna", Label("name"));
        Tap(Manager, "puEvent");
        Assert.True(Shown(TopPanel, "layer"));
        // Back ends puEvent and leaves puSetting on top.
        Back();
        Assert.Equal("Panel_puSetting", TopPanel.name);
        Tap(Manager, "close");
        Assert.Equal(open, Manager.topPanel.Count);
        Assert.False(Shown(Root(), "Panel_puSetting/layer"));

        var offers = new List<string>();
        for (int i = 0; i < 2; i++)
        {
            Tap(Manager, "puCharge");
            Assert.Equal("Panel_puCharge(Clone)", TopPanel.name);
            Tap(Manager, "closePuCharge");
            // Closing the charge popup offers text181 the first time only; Cancel dismisses it
            // each round.
            offers.Add(Popup.activeSelf ? Popup.transform.Find("lblMsg").GetComponent<UILabel>().text : null);
            Ui.OnClick(new GameObject("btnCancel"));
        }
        Simulation.Frame();
        Assert.Equal(new[] { Localization.Get("text181"), null }, offers);
        Assert.Equal(open, Manager.topPanel.Count);
        Assert.Null(GameObject.Find("Panel_puCharge(Clone)"));

        UIManager.LoadLevel(ACTION.ACTION_PUSH, S.album);
        Tap(Manager, "backScene");
        Assert.Equal("main", Top());
    }

    [Fact]
    public void NameNeedsBothPartsIsSavedAndCanBeChangedFromTheSettings()
    {
        GameObject prefab = Resources.Load<GameObject>("prefab/Panel_puName");
        // UI_puName is added to the loaded prefab, so each clone made from it carries the two
        // inputs.
        prefab.AddComponent<UI_puName>().myname = new[] { Add<UIInput>("last", prefab), Add<UIInput>("first", prefab) };
        Scene_main main = Main();
        Tap(main, "ingame");
        Simulation.Frame();
        UI_puName name = TopPanel.GetComponent<UI_puName>();

        name.myname[0].value = "Lee";
        // With only the last name filled, the text34-style toast text30 shows, the name is not
        // saved and the toast is gone after 2 seconds.
        Tap(name, "ok");
        Assert.Equal(Localization.Get("text30"), Label("UIFramework/toast"));
        Assert.NotEqual("Lee", PDataBase.name[0]);
        Simulation.Run(2f);
        Assert.False(Shown(Ui.gameObject, "toast"));
        name.myname[1].value = "Anna";
        Tap(name, "ok");
        // With both parts filled a popup opens; it is dismissed with Cancel, yet the reopened form
        // below still shows Anna.
        Assert.True(Popup.activeSelf);
        Ui.OnClick(new GameObject("btnCancel"));

        Tap(Manager, "puSetting");
        Tap(main, "puName");
        Simulation.Frame();
        UI_puName rename = TopPanel.GetComponent<UI_puName>();
        Assert.Equal("Anna", rename.myname[1].value);
        rename.myname[1].value = "Kim";
        Tap(rename, "ok");
        Simulation.Frame();
        Assert.Equal("Lee Kim", Label("name"));
        Assert.Equal("Panel_puSetting", TopPanel.name);
        // Unity's overloaded == reports the destroyed rename panel as null.
        Assert.True(rename == null);
        Reload();
        Assert.Equal(new[] { "Lee", "Kim" }, PDataBase.name);
    }

    [Fact]
    public void SettingsShowLoginButtonsByLoginAndKeepTheVolume()
    {
        Scene_main main = Main();
        UI_puSetting setting = GameObject.Find("Panel_puSetting").GetComponentInChildren<UI_puSetting>(true);
        // LoginFlag 1 shows only the Google button and hides restore; LoginFlag 2 shows only the
        // Apple one.
        PDataBase.LoginFlag = 1;
        Tap(Manager, "puSetting");
        Assert.Equal(new[] { true, false }, Array.ConvertAll(setting.loginBtns, b => b.activeSelf));
        Assert.False(setting.mRestoreBtn.activeSelf);
        Tap(Manager, "close");
        PDataBase.LoginFlag = 2;
        Tap(Manager, "puSetting");
        Assert.Equal(new[] { false, true }, Array.ConvertAll(setting.loginBtns, b => b.activeSelf));

        // Both volumes must survive the reload as setting slots 0 and 1.
        main.sliderOption[0].value = 0.3f;
        main.sliderOption[1].value = 0.6f;
        Reload();
        Assert.Equal(new[] { 0.3f, 0.6f }, new[] { PDataBase.setting[0], PDataBase.setting[1] });

        Assert.Equal(Constants.mainBGM, AudioController.GetCurrentMusic().audioID);
        // toggleOn turns music off and toggleOff turns it back on.
        Tap(Manager, "toggleOn");
        Assert.False(AudioController.IsMusicEnabled());
        Tap(Manager, "toggleOff");
        Assert.True(AudioController.IsMusicEnabled());
    }
}
