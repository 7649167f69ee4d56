/*
 * Tests the account and reward flows from the outside: a cloud save carried to another phone,
 * signing in from settings to load or overwrite the cloud copy, coupons, a running event, a
 * Twitter share and follow events. Each test drives screens through helpers inherited from
 * ServiceWorld. It taps buttons by name and advances Simulation by frames or seconds so that Start
 * methods and timed steps run. Then it checks cash, save flags and the text of the popup on top.
 * Every test ends by asserting that Simulation.Errors is empty, so anything recorded there fails
 * it.
 */
using System;
using System.IO;
using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceTests : ServiceWorld
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the panels get their components again before
    /// every test.
    /// </summary>
    public ServiceTests()
    {
        // The prefabs the code opens hold their scripts and labels, as the project's prefabs do.
        Resources.Load<GameObject>("prefab/Panel_puCloudLoad").AddComponent<PuCloudLoad>();
        Resources.Load<GameObject>("prefab/Panel_puCloudLoadLater").AddComponent<PuCloudLoad>();
        // This is the label that CloudCopyCarriesPlayToAnotherPhone reads back from the popup
        // after CloudLoadData.
        Grow(Resources.Load<GameObject>("prefab/Panel_puCloudOk"), 0, 1, 1).AddComponent<UILabel>();
    }

    static CloudSaveManager Cloud => Singleton<CloudSaveManager>.Instance;

    // The same account on another phone: an empty save, and the cloud copy kept by the service.
    static void OtherPhone()
    {
        // A new GUID folder on each call means the reloaded game finds no local save, and repeated
        // calls never share a folder.
        Simulation.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Reload();
    }

    // The logo screen, once the frame before it has run (the first frame starts the UIManager).
    static Scene_logo Logo()
    {
        Simulation.Frame();
        return OpenScene<Scene_logo>(UIManager.Scene.logo);
    }

    // The main screen after a second of play, today's gift taken; its Start runs on the next frame.
    static Scene_main Main()
    {
        Simulation.Run(1.1f);
        PDataBase.SetDailyReward();
        Scene_main main = OpenScene<Scene_main>(UIManager.Scene.main);
        // The option sliders, bgm first and sfx second, are assigned before the next frame runs
        // main's Start.
        main.sliderOption = new[] { new GameObject("bgm").AddComponent<UISlider>(), new GameObject("sfx").AddComponent<UISlider>() };
        // Builds Panel_puBuyItem with two labels, puBuyItem_lbl0 and puBuyItem_lbl1;
        // RunningEventPaysItsCashOnce reads lbl0 for the event's title.
        GameObject panel = Grow(main.gameObject, 0);
        panel.name = "Panel_puBuyItem";
        Grow(panel, 0, 1);
        panel.transform.GetChild(0).GetChild(0).gameObject.AddComponent<UILabel>().name = "puBuyItem_lbl0";
        panel.transform.GetChild(0).GetChild(1).gameObject.AddComponent<UILabel>().name = "puBuyItem_lbl1";
        return main;
    }

    [Fact]
    public void CloudCopyCarriesPlayToAnotherPhone()
    {
        PDataBase.ClearTutorial(1);
        // On the first sign-in, CloudLoadData must end on a popup whose label holds login string
        // 15, and GoNewGame must then reach main.
        Tap(Logo(), "google");
        Object.FindObjectOfType<PuCloudLoad>().CloudLoadData();
        Assert.Equal(XMLTable.StringTable.GetMent(Enums.StringTableType.login, 15), UI.topPanel.Peek().GetComponentInChildren<UILabel>().text);
        Object.FindObjectOfType<PuCloudLoad>().GoNewGame();
        Assert.Equal("main", Top());

        // This play must survive the move: 500 cash, dress 0 bought and tutorial 2 cleared.
        PDataBase.AddWealth(500, WealthInfo.Type.cash);
        PData.BuyDress(0);
        PDataBase.ClearTutorial(2);

        OtherPhone();
        // Cash starts at 0 on the new phone, so the 500 checked after CloudLoadData can only come
        // from the cloud copy.
        Assert.Equal(0UL, Cash);
        Tap(Logo(), "google");
        Object.FindObjectOfType<PuCloudLoad>().CloudLoadData();
        Assert.Equal("main", Top());
        Assert.Equal(1, PDataBase.LoginFlag);
        Assert.Equal(500UL, Cash);
        Assert.Equal(1, PData.DressLv[0]);
        Assert.True(PDataBase.isClearTutorial[2]);
        Assert.Empty(Simulation.Errors);
    }

    /// <summary>
    /// 300 cash is saved to the cloud and 200 more is earned locally. Loading the cloud copy gives
    /// 300, while overwriting it with the local data keeps 500.
    /// </summary>
    [Theory]
    [InlineData(false, 300UL)]
    [InlineData(true, 500UL)]
    public void SettingsSignInLoadsOrOverwritesTheCloudCopy(bool overwrite, ulong cash)
    {
        Simulation.Frame();
        PDataBase.LoginFlag = 1;
        Cloud.Login();
        // With LoginFlag already 1, Login must open no popup.
        Assert.Empty(UI.topPanel);
        PDataBase.AddWealth(300, WealthInfo.Type.cash);
        CloudDataManager.Instance.TryCloudSave();
        PDataBase.AddWealth(200, WealthInfo.Type.cash);

        Tap(UI, "settingGoogle");
        PuCloudLoad pu = Object.FindObjectOfType<PuCloudLoad>();
        if (overwrite) pu.LaterCloudOverwriteData();
        else pu.LaterCloudLoadData();
        Assert.Equal(cash, Cash);
        Assert.True(Cloud.IsLogin());
        // Downloading and applying the cloud copy again leaves cash unchanged only if the chosen
        // action really left the cloud holding that amount.
        CloudDataManager.Instance.SetCloudAllData(Cloud.Download());
        Assert.Equal(cash, Cash);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void CouponPaysOnceAndShowsTheServiceError()
    {
        Scene_main main = Main();
        Simulation.Frame();
        UIInput input = new GameObject("input").AddComponent<UIInput>();
        ulong cash = Cash;

        // witc-hpack pays 15000 + 300 and marks package 0. Using it again shows ERROR_E02, and
        // gems-0000-gift shows ERROR_E01. Neither pays, so cash ends at cash + 15300.
        input.value = "witc-hpack";
        Tap(main, "coupon");
        Assert.True(PDataBase.buyPkg[0]);
        Assert.Equal(cash + 15000 + 300, Cash);
        Assert.Equal(Localization.Get("text36"), Popup());
        Tap(main, "coupon");
        Assert.Equal(Localization.Get("ERROR_E02"), Popup());
        input.value = "gems-0000-gift";
        Tap(main, "coupon");
        Assert.Equal(Localization.Get("ERROR_E01"), Popup());
        Assert.Equal(cash + 15300, Cash);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void RunningEventPaysItsCashOnce()
    {
        Main();
        ulong cash = Cash;
        // The frame after Main pays the event's 100 cash and titles the buy-item panel.
        Simulation.Frame();
        Assert.Equal(cash + 100, Cash);
        Assert.Equal("Monthly gift", GameObject.Find("puBuyItem_lbl0").GetComponent<UILabel>().text);

        // Opening main a second time in the same test must pay nothing.
        Main();
        cash = Cash;
        Simulation.Frame();
        Assert.Equal(cash, Cash);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TwitterSharePaysOncePerShareEntry()
    {
        UIManager.snsShareInfo = new SNSShareInfo(Enums.SNSShareList.nDate_0_1, null, "A date to remember");
        // With no network, the share plus OK and 0.6 s must end on text39 and pay nothing, since
        // cash is later checked equal to the single reward.
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(UI, "shareTW");
        PressOk();
        Simulation.Run(0.6f);
        Assert.Equal(Localization.Get("text39"), Popup());

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tap(UI, "shareTW");
        Assert.Equal(Localization.Get("text38"), Popup());
        // The first online share pays constantsTable[4]. A second share of the same entry shows
        // text40 and leaves cash as it was.
        Assert.Equal((ulong)XMLTableManager.constantsTable[4].Value, Cash);
        Tap(UI, "shareTW");
        Assert.Equal(Localization.Get("text40"), Popup());
        Assert.Equal((ulong)XMLTableManager.constantsTable[4].Value, Cash);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void FollowEventsPayOnceAndShowCleared()
    {
        // The event view is built hidden: a grid of five items, each given nested children, plus
        // goClearEvent and a sibling button, all reached by child index.
        GameObject view = Grow(new GameObject("Panel_puEvent"), 0);
        view.SetActive(false);
        GameObject grid = Grow(view, 0);
        grid.AddComponent<UIGrid>();
        PuWealthEvent pu = view.AddComponent<PuWealthEvent>();
        pu.items = Enumerable.Range(0, 5).Select(i => Grow(grid, i)).ToArray();
        foreach (GameObject item in pu.items) Grow(item, 1, 1);
        pu.goClearEvent = Grow(view, 1, 0);
        pu.goClearEvent.SetActive(false);
        GameObject evtButton = Grow(view, 1, 1);
        ulong reward = (ulong)XMLTableManager.constantsTable[1].Value;

        Tap(UI, "puEvent");
        Tap(UI, "evt6");
        // Cancel on the first evt6 prompt must pay nothing; only the second prompt's OK pays the
        // reward.
        UIFramework.Instance.OnClick(new GameObject("btnCancel"));
        Tap(UI, "evt6");
        PressOk();
        Tap(UI, "evt6");
        // A third tap on evt6 opens no popup, and the object at child 1, child 1 of item 1 is
        // hidden.
        Assert.Null(Popup());
        Assert.Equal(reward, Cash);
        Assert.False(pu.items[1].transform.GetChild(1).GetChild(1).gameObject.activeSelf);

        // evt3 pays a second reward, shows goClearEvent and hides the event button.
        Tap(UI, "evt3");
        PressOk();
        Simulation.Run(0.6f);
        Assert.Equal(2 * reward, Cash);
        Assert.True(pu.goClearEvent.activeSelf);
        Assert.False(evtButton.activeSelf);
        Assert.Empty(Simulation.Errors);
    }
}
