using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using FenbeNia;
using StandIn;
using UnityEngine;
using XMLTable;
using Xunit;

// Widgets as the scenes hold them: named objects with their components under a parent.
static class Build
{
    // parent is a GameObject, a component of one, or null.
    // World's Reload invokes the save classes' type initializers, which .NET 10 does not run a
    // second time; called from IL they run again and read the empty save.
    public static void Fresh()
    {
        foreach (Type t in new[] { typeof(PDataBase), typeof(PData) })
        {
            var dm = new DynamicMethod("Fresh", null, Type.EmptyTypes, t, true);
            ILGenerator il = dm.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }
    }

    // Leaves the declared defaults of an empty save to the next test, which World cannot reload
    // either, with the server's answer to the time that the save's Init asks for.
    public static void Leave()
    {
        Simulation.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Fresh();
        for (int i = 0; i < 100 && PDataBase.serverTime == DateTime.MinValue; i++) Simulation.Frame();
    }

    public static GameObject Go(string name, object parent, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.parent = parent is GameObject p ? p.transform : ((Component)parent)?.transform;
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    public static T Add<T>(string name, object parent, params Type[] more) where T : Component
    {
        return Go(name, parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
    }

    public static T[] Kids<T>(string name, object parent, int n, params Type[] more) where T : Component
    {
        return Enumerable.Range(0, n).Select(i => Add<T>(name + i, parent, more)).ToArray();
    }

    // A popup found by name; UIManager.OpenPu shows its content, child 0.
    public static Transform Panel(string name, object parent, params Type[] types)
    {
        GameObject content = Go("content", Go(name, parent, types).transform);
        content.SetActive(false);
        return content.transform;
    }

    // The scene on the stack, with an inactive holder for its widgets; Open wakes them once wired.
    public static Transform Screen(UIManager.Scene scene)
    {
        _ = UIManager.Instance;
        Simulation.Frame();
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, scene);
        GameObject ui = Go("ui", BCSceneManager.Instance.CurrentScene().scene.transform);
        ui.SetActive(false);
        return ui.transform;
    }

    public static void Open(Component ui)
    {
        ui.gameObject.SetActive(true);
        Simulation.Frame();
    }

    public static GameObject Click(Component target, GameObject gui)
    {
        target.gameObject.SendMessage("OnClick", gui);
        return gui;
    }

    public static GameObject Press(Component target, string name, object parent = null)
    {
        return Click(target, Go(name, parent));
    }

    public static UI_Player Player(string name, object parent)
    {
        var p = Add<UI_Player>(name, parent, typeof(Animator));
        p.sp = Kids<UISprite>("sp", p, 8);
        p.sp2d = Kids<UI2DSprite>("hair", p, 2);
        p.sp2dAcc = Kids<UI2DSprite>("acc", p, 2);
        p.sp2dBody = Add<UI2DSprite>("body", p);
        p.sp2dWing = Go("wing", p);
        p.ment = Go("ment", p, typeof(UILabel));
        return p;
    }

    public static UI_Cat Cat(string name, object parent)
    {
        var c = Add<UI_Cat>(name, parent, typeof(UIPanel));
        c.ball = Kids<MeshRenderer>("ball", c, 2);
        c.spItem = Kids<UISprite>("item", c, 7);
        c.spItem[3].gameObject.AddComponent<UIButton>();
        c.tex0 = c.tex1 = new Texture[11];
        c.ment = Go("ment", c, typeof(UILabel));
        Go("quest", c);
        return c;
    }

    public static UI_Boy Boy(string name, object parent)
    {
        var b = Add<UI_Boy>(name, parent);
        b.sp2d = Kids<UI2DSprite>("part", b, 7);
        return b;
    }
}

public class IngameTests : World, IDisposable
{
    readonly List<(ShopUpgradeTable, string)> changed = new List<(ShopUpgradeTable, string)>();

    // Sets a booster row's value for one test, so a roll on it is certain.
    void SetRow(int subType, string value)
    {
        ShopUpgradeTable row = PData.boosterTable.First(t => t.subType == subType);
        changed.Add((row, row.value));
        row.value = value;
    }

    public IngameTests()
    {
        Build.Fresh();
    }

    public void Dispose()
    {
        foreach (var (row, value) in changed) row.value = value;
        Build.Leave();
    }

    static GameObject Touch => GameObject.Find("touch");

    // A tap on the girl; its particle is gone again, as the real one ends itself.
    static void Tap(Scene_ingame g, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Build.Click(g, Touch);
            if (Touch.transform.childCount > 0) UnityEngine.Object.DestroyImmediate(Touch.transform.GetChild(0).gameObject);
        }
    }

    static Scene_ingame Ingame(Action<Transform> more = null)
    {
        Transform ui = Build.Screen(UIManager.Scene.ingame);
        var g = ui.gameObject.AddComponent<Scene_ingame>();
        g.player = Build.Player("player", ui);
        g.cat = Build.Cat("cat4Ingame", ui);
        g.lblBallBP = Build.Add<UILabel>("lblBallBP", ui);
        g.particleTouch = Build.Go("particleTouch", ui);
        g.particleDrink = Build.Go("particleDrink", ui);
        g.particleBall = Build.Go("particleBall", ui);
        g.particleDress = Build.Go("particleDress", ui);
        g.puToast = Build.Go("puToast", ui, typeof(UILabel));
        GameObject[][] b = Enumerable.Range(0, 5).Select(i => Build.Kids<UISprite>("booster" + i, ui, 6, typeof(TweenPosition), typeof(TweenScale)).Select(s => s.gameObject).ToArray()).ToArray();
        (g.goBooster0, g.goBooster1, g.goBooster2, g.goBooster3, g.goBooster4) = (b[0], b[1], b[2], b[3], b[4]);
        g.lblTimer = Build.Kids<UILabel>("lblTimer", ui, 4);
        g.spTimer = Build.Kids<UISprite>("timer", ui, 4, typeof(UIButton), typeof(BoxCollider));
        foreach (UISprite s in g.spTimer) Build.Kids<UISprite>("tag", s, 3);
        g.lblGetBP0 = Build.Kids<UILabel>("getBP0", ui, 1);
        g.lblGetBP1 = Build.Kids<UILabel>("getBP1", ui, 1);
        g.tgTabMain = Build.Kids<UIToggle>("tab", ui, 5);
        foreach (UIToggle t in g.tgTabMain) t.group = 1;
        g.goAccToggle = Build.Kids<UIButton>("accToggle", ui, 2).Select(x => x.gameObject).ToArray();
        g.goMenu = Build.Go("menu", ui, typeof(TweenRotation), typeof(TweenAlpha));
        g.goFeverBanner = Build.Go("feverBanner", ui);
        g.goFeverBg = Build.Go("feverBg", ui, typeof(TweenAlpha));
        g.goFeverBg.SetActive(false);
        g.lblFeverTime = Build.Add<UILabel>("lblFeverTime", Build.Go("feverTime", ui));
        g.lblFeverTime.transform.parent.gameObject.SetActive(false);
        g.goAphrodite = Build.Go("aphrodite", ui, typeof(UISprite), typeof(TweenAlpha));
        Build.Go("hint", g.goAphrodite);
        g.goAphrodite.SetActive(false);
        Build.Go("goAphroditeBg", ui, typeof(UISprite), typeof(TweenAlpha));
        g.trAphroditeEndPos = Build.Go("endPos", Build.Go("ballTop", ui)).transform;
        g.catpawParent = Build.Go("catpaws", ui);
        Build.Kids<UISprite>("paw", g.catpawParent.transform, 6);
        g.potionParent = Enumerable.Range(0, 4).Select(i => Build.Go("Content" + i, ui)).ToArray();
        foreach (GameObject p in g.potionParent) Build.Go("grid", p.transform, typeof(UIGrid));
        g.specialTabName = g.specialTabDesc = g.specialTabPrice = new UILabel[0];
        g.specialTabPriceSale = Build.Kids<UILabel>("sale", ui, 1);
        g.specialTabTip = Build.Add<UILabel>("tip", ui);
        g.specialTablblBtn = Build.Kids<UIButton>("special", ui, 4, typeof(BoxCollider)).Select(x => Build.Add<UILabel>("lbl", x)).ToArray();
        g.specialTabGoWing = Build.Go("wingOffer", Build.Go("specials", ui, typeof(UITable)).transform);
        g.goExclamation = Build.Go("exclamation", ui);
        g.goBtnAni = new GameObject[10];
        g.trCriParent = Build.Go("cri", ui).transform;
        Build.Go("criTap", g.trCriParent, typeof(ResetToBeginningComponents), typeof(TweenScale));
        g.criCat = Build.Go("criCat", ui, typeof(ResetToBeginningComponents), typeof(TweenScale));
        g.sv = Build.Kids<UIScrollView>("sv", ui, 1);
        g.pkg = new UI_Package[0];
        foreach (var (name, type) in new[] { ("showhide", typeof(BoxCollider)), ("spCatShelf", typeof(UI2DSprite)), ("btnWing", typeof(UILabel)),
            ("bot", typeof(TweenPosition)), ("menuParent", typeof(Animator)), ("touch", typeof(UIWidget)) })
            Build.Go(name, ui, type);
        Build.Go("white", Build.Go("goWhite", ui)).SetActive(false);
        var top = Build.Add<UI_Top>("top", ui);
        top.sp = Build.Add<UISprite>("potion", top);
        top.lblInfo = Build.Kids<UILabel>("info", top, 3);

        Transform c = Build.Panel("Panel_puPotionShare", ui);
        Build.Add<UISprite>("puPotionShare_spPotion", c);
        Build.Add<UILabel>("puPotionShare_lblDesc", c);
        c = Build.Panel("Panel_puPotion", ui);
        Build.Add<UISprite>("puPotion_spPotion", c);
        foreach (string s in new[] { "Name", "Grade", "Lv", "Desc" }) Build.Add<UILabel>("puPotion_lbl" + s, c);
        g.puPotion_goLv = Build.Go("lv", c, typeof(UISprite));
        g.puPotion_goUp = Build.Go("up", c);
        g.puPotion_goSign = Build.Add<UISprite>("sign", c);
        c = Build.Panel("Panel_puShelves", ui);
        g.puShelves_btn = Build.Kids<UIButton>("", c, 12, typeof(BoxCollider));
        g.puShelves_spLock = g.puShelves_btn.Select(x => Build.Go("lock", x)).ToArray();
        g.puShelves_lblName = Build.Kids<UILabel>("name", c, 4);
        Build.Go("Grid sign", c, typeof(Animator));
        c = Build.Panel("Panel_puQuest", ui);
        Build.Cat("cat4Pu", c);
        g.puQuest_lblInfo = Build.Kids<UILabel>("info", c, 2);
        g.puQuest_sp = new Sprite[2];
        g.puQuest_sp2d = Build.Add<UI2DSprite>("questImg", c);
        Build.Add<UISprite>("title", g.puQuest_sp2d);
        c = Build.Panel("Panel_puStory", ui);
        var mask = Build.Add<UI_Mask4Boy>("mask", c, typeof(UI2DSprite));
        Build.Add<UILabel>("ment", mask);
        Build.Boy("boy", mask);
        g.puStory_lbl = Build.Add<UILabel>("story", c);
        var buy = Build.Panel("Panel_puBuyItem", ui, typeof(UI_PuBuyItem)).parent.GetComponent<UI_PuBuyItem>();
        buy.sp = Build.Kids<UISprite>("sp", buy, 2);
        buy.lbl = Build.Add<UILabel>("name", buy);
        Build.Panel("Panel_feverAD", ui);
        more?.Invoke(ui);
        Build.Open(ui);
        return g;
    }

    static UI_ShopUpgradeItem Upgrade(Transform ui, Enums.UpgradeMainType type, int sub)
    {
        var it = Build.Add<UI_ShopUpgradeItem>(sub.ToString(), Build.Go(type.ToString(), ui));
        (it.mainType, it.subType) = (type, sub);
        it.sprite = new[] { Build.Add<UISprite>("img", it), Build.Add<UISprite>("upgrade", it, typeof(UIButton), typeof(BoxCollider)) };
        foreach (string s in new[] { "btnAni", "glow", "lock" }) Build.Go(s, it.sprite[1]);
        it.label = Build.Kids<UILabel>("lbl", it, 4);
        it.goPrice = Build.Go("price", it);
        return it;
    }

    // A potion row of the shop: its name is the grade, its grid's parent names the style.
    static UI_ShopPotionItem Potion(Transform ui, int style, int grade)
    {
        var it = Build.Add<UI_ShopPotionItem>(grade.ToString(), ui.Find("Content" + style + "/grid"));
        it.sprite = new[] { Build.Add<UISprite>("img", it), Build.Add<UISprite>("upgrade", it, typeof(UIButton), typeof(BoxCollider)), Build.Add<UISprite>("lv", it) };
        Build.Go("btnAni", it.sprite[1]);
        it.label = Build.Kids<UILabel>("lbl", it, 4);
        it.goPrice = Build.Go("price", it);
        return it;
    }

    // The tutorial panel that Scene_ingame adds while the first tutorial is not cleared.
    static void TutorialPrefab()
    {
        GameObject p = Resources.Load<GameObject>("prefab/Panel_Tutorial");
        var t = p.AddComponent<UI_Tutorial>();
        t.puTutorial_sp = new Sprite[1];
        t.puTutorial_go = Build.Go("ment", p);
        t.puTutorial_sp2d = Build.Add<UI2DSprite>("chr", t.puTutorial_go);
        t.puTutorial_lbl = Build.Add<UILabel>("lbl", t.puTutorial_go);
        t.trStepParent = Build.Go("arrows", p).transform;
        foreach (TutorialTable row in XMLTableManager.Load<TutorialTable>().Where(r => r.type > 0))
            Build.Go("arrow", t.trStepParent).SetActive(false);
    }

    static string Toast(Scene_ingame g) => g.puToast.GetComponent<UILabel>().text;
    static string Popup() => GameObject.Find("UIFramework/popup/lblMsg")?.GetComponent<UILabel>().text;
    static bool Shown(string panel) => GameObject.Find(panel).transform.GetChild(0).gameObject.activeSelf;

    [Fact]
    public void TapsFillTheBallToItsCapTheBallBanksItAndTheCatAddsOnItsOwn()
    {
        PDataBase.ClearTutorial(1);
        Scene_ingame g = Ingame();
        int cat = PData.cat.GetBP, full = cat;
        Assert.Equal(cat, PData.BallBP);
        while (full < PData.cat.MaxBP) full += PData.GetBP;

        Tap(g, 12);
        Assert.Equal(full, PData.BallBP);
        Assert.Equal("cat_face1", g.cat.spItem[4].spriteName);
        Assert.True(g.particleBall.activeSelf);

        Build.Press(g, "ball");
        Assert.Equal((ulong)full, PDataBase.wealth[0].Value);
        Simulation.Run(PData.cat.TimeSecAuto + 0.3f);
        Assert.Equal(cat, PData.BallBP);
        Assert.Equal(cat + " / " + PData.cat.MaxBP, g.lblBallBP.text);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void ACriticalRollDoublesATapAndReplaysItsEffect()
    {
        PDataBase.ClearTutorial(1);
        SetRow(1, "100");
        Scene_ingame g = Ingame();
        Simulation.Run(1.1f);
        var effect = g.trCriParent.GetChild(0).GetComponent<TweenScale>();
        Assert.False(effect.enabled);
        int before = PData.BallBP;

        Tap(g);
        Assert.Equal(before + 2 * PData.GetBP, PData.BallBP);
        Assert.True(effect.enabled);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void UpgradesArePaidFromBallAndBankOrRefused()
    {
        PDataBase.ClearTutorial(1);
        UI_ShopUpgradeItem[] it = null;
        Scene_ingame g = Ingame(ui => it = new[] { Upgrade(ui, Enums.UpgradeMainType.booster, 0),
            Upgrade(ui, Enums.UpgradeMainType.catPaw, 4), Upgrade(ui, Enums.UpgradeMainType.accessory, 0) });
        PDataBase.AddWealth(40, WealthInfo.Type.BP);
        ulong[] price = it.Select(x => ulong.Parse(x.tbl.priceValue)).ToArray();
        ulong total = 40 + (ulong)PData.BallBP;

        Build.Click(g, it[0].sprite[1].gameObject);
        Assert.Equal(total - price[0], PDataBase.wealth[0].Value);
        Assert.Equal(0, PData.BallBP);
        Assert.Equal(1, PData.BoosterLv[0]);
        Assert.Equal(string.Format(Localization.Get("text28"), PData.GetBP), g.lblGetBP1[0].text);
        Assert.Equal("booster0_1", g.goBooster0[0].GetComponent<UISprite>().spriteName);
        Assert.Equal("Lv.2 " + it[0].tbl.name, it[0].label[0].text);

        Build.Click(g, it[1].sprite[1].gameObject);
        Assert.Equal(0, PData.cat.catPawLv[4]);
        Assert.Equal(Localization.Get("text32"), Toast(g));
        Tap(g);
        ulong bank = PDataBase.wealth[0].Value + (ulong)PData.BallBP - price[1];
        Build.Click(g, it[1].sprite[1].gameObject);
        Assert.Equal(bank, PDataBase.wealth[0].Value);
        Assert.Equal("0 / " + PData.cat.MaxBP, g.lblBallBP.text);

        Build.Click(g, g.tgTabMain[3].gameObject);
        Build.Click(g, it[2].sprite[1].gameObject);
        Assert.Equal(Localization.Get("text34"), Popup());
        Assert.False(g.goAccToggle[0].activeSelf);
        PDataBase.AddWealth(price[2], WealthInfo.Type.cash);
        Build.Click(g, it[2].sprite[1].gameObject);
        Assert.Equal(1, PData.AccLv[0]);
        Assert.Equal(0UL, PDataBase.wealth[1].Value);
        Assert.True(g.goAccToggle[0].activeSelf);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void PotionsAreBrewedUnlockTheNextGradeOpenAndPayQuestsAndAreDrunk()
    {
        PDataBase.ClearTutorial(1);
        UI_ShopPotionItem[] it = null;
        Scene_ingame g = Ingame(ui => it = new[] { Potion(ui, 0, 0), Potion(ui, 0, 1) });
        PDataBase.AddWealth(1000, WealthInfo.Type.BP);
        ulong total = 1000 + (ulong)PData.BallBP;
        Build.Click(g, g.tgTabMain[2].gameObject);
        GameObject[] up = it.Select(x => x.sprite[1].gameObject).ToArray();
        Assert.False(up[1].GetComponent<BoxCollider>().enabled);

        Build.Click(g, up[0]);
        Assert.True(Shown("Panel_puPotionShare"));
        Build.Click(g, up[0]);
        Simulation.Run(1.1f);
        Assert.Equal("LV.2", GameObject.Find("puPotion_lblLv").GetComponent<UILabel>().text);
        Assert.Equal("image_lv_2", g.puPotion_goLv.GetComponent<UISprite>().spriteName);
        Build.Click(g, up[0]);
        Assert.Equal(3, PData.potion[0].Lv);
        Assert.True(up[1].GetComponent<BoxCollider>().enabled);
        Assert.Equal(0, PData.QuestIdx);
        QuestTable quest = XMLTableManager.questTable[0];
        Assert.Equal(quest.desc0, g.puQuest_lblInfo[0].text);

        Build.Press(g, "okQuest");
        Assert.True(UIManager.IsPuName("Panel_puPotion"));
        Build.Click(g, up[1]);
        Assert.Equal(quest.desc1, g.puQuest_lblInfo[0].text);
        Build.Press(g, "okQuest");
        Assert.Equal((ulong)quest.Reward, PDataBase.wealth[1].Value);
        Assert.Equal(1, PData.QuestIdx);
        Assert.Equal(XMLTableManager.questTable[1].desc0, g.puQuest_lblInfo[0].text);
        Assert.Equal(total - (ulong)(it[0].tbl.PriceValue.Sum() + it[1].tbl.PriceValue[0]), PDataBase.wealth[0].Value + (ulong)PData.BallBP);

        Build.Press(g, "drink");
        Assert.Equal(1, PData.CurPotion);
        Assert.Equal(PData.potion[1].tbl.name, UI_Top.Instance.lblInfo[1].text);
        Simulation.Run(5.1f);
        Assert.Equal(XMLTableManager.girlPartsTable[1].face, g.player.sp[7].spriteName);
        Assert.True(Shown("Panel_puStory"));
        Assert.StartsWith(string.Format(Localization.Get("text22"), Localization.Get(((Enums.ChrList)0).ToString())), g.puStory_lbl.text);

        Build.Press(g, "lobbyDirect");
        Assert.Equal("lobby", Top());
        Assert.Equal(0, Scene_lobby.directIdx);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void ASpecialItemIsBoughtWithCandyAndItsTimerDoublesTapsAndIsSaved()
    {
        PDataBase.ClearTutorial(1);
        Scene_ingame g = Ingame();
        SpecialItemTable item = XMLTableManager.specialItemTable[7];
        GameObject row = Build.Go("7", g);
        Build.Press(g, "puBuyItem", row);
        Assert.Equal(Localization.Get("text34"), Popup());
        Assert.False(Shown("Panel_puBuyItem"));

        PDataBase.AddWealth((ulong)item.Price, WealthInfo.Type.cash);
        Build.Press(g, "puBuyItem", row);
        Assert.Equal("item_s_4", UI_PuBuyItem.Instance.sp[1].spriteName);
        Build.Press(g, "buyItem");
        Assert.Equal(0UL, PDataBase.wealth[1].Value);
        Assert.False(Shown("Panel_puBuyItem"));
        Assert.Equal("00:30:00", g.lblTimer[1].text);
        int before = PData.BallBP;
        Tap(g);
        Assert.Equal(before + 2 * PData.GetBP, PData.BallBP);

        Simulation.Run(6f);
        Assert.InRange(PData.SpecialItemTimer[1], item.Value[0] - 10, item.Value[0] - 5);
        Assert.StartsWith("00:29:5", g.lblTimer[1].text);
        Build.Fresh();
        Assert.InRange(PData.SpecialItemTimer[1], item.Value[0] - 10, item.Value[0] - 5);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheShelvesShowBrewedLevelsAndDrinkOneWithoutAStory()
    {
        PDataBase.ClearTutorial(1);
        PData.potion[4].Upgrade();
        PData.potion[4].Upgrade();
        Scene_ingame g = Ingame();
        Build.Press(g, "shelves");
        Assert.True(Shown("Panel_puShelves"));
        Assert.True(g.puShelves_spLock[0].activeSelf);

        GameObject tab = Build.Go("tab1", g, typeof(UIToggle));
        tab.GetComponent<UIToggle>().group = 4;
        Build.Click(g, tab);
        Assert.Equal(XMLTableManager.potionTable[4].name, g.puShelves_lblName[0].text);
        Assert.Equal(new[] { false, false, true }, g.puShelves_spLock.Take(3).Select(x => x.activeSelf));
        Assert.False(g.puShelves_btn[2].GetComponent<BoxCollider>().enabled);

        Build.Press(g, "puPotion", g.puShelves_btn[1]);
        Assert.Equal("LV.2", GameObject.Find("puPotion_lblLv").GetComponent<UILabel>().text);
        Build.Press(g, "drink");
        Assert.Equal((4, 2), (PData.CurPotion, PData.CurPotionLv));
        Assert.False(Shown("Panel_puShelves"));
        Simulation.Run(5.1f);
        Assert.Equal(XMLTableManager.girlPartsTable[4].face, g.player.sp[7].spriteName);
        Assert.False(Shown("Panel_puStory"));
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheTenthTapStartsAFeverThatTimesTapsByFiveUntilItsTimerEnds()
    {
        PDataBase.ClearTutorial(0);
        Scene_ingame g = Ingame();
        Tap(g, 9);
        Assert.False(g.goFeverBg.activeSelf);
        Tap(g);
        Assert.True(g.goFeverBg.activeSelf);
        Build.Press(g, "ball");
        Tap(g);
        Assert.Equal(5 * PData.GetBP, PData.BallBP);

        Simulation.Run(4.5f);
        GameObject time = g.lblFeverTime.transform.parent.gameObject;
        Assert.True(time.activeSelf);
        Assert.Matches(@"^[34]:\d\d$", g.lblFeverTime.text);
        Simulation.Run(PData.FeverTime);
        Assert.False(time.activeSelf);
        Simulation.Run(1f);
        Assert.False(g.goFeverBg.activeSelf);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void AphroditeComesOnTapCountsPaysFiftyTapsWhenCaughtAndEndsByItsTimer()
    {
        PDataBase.ClearTutorial(1);
        SetRow(4, "100");
        Scene_ingame g = Ingame();
        Tap(g, Constants.eventCnt[0]);
        Simulation.Frame();
        Assert.True(g.goAphrodite.activeSelf);
        Build.Press(g, "ball");
        Build.Press(g, "aphrodite");
        Simulation.Run(4.1f);
        Assert.False(g.goAphrodite.activeSelf);
        int pay = 50 * PData.GetBP;
        Assert.Equal(string.Format(StringTable.GetMent(Enums.StringTableType.toastAphrodite), pay), Toast(g));
        Assert.InRange(PData.BallBP, pay, pay + PData.cat.GetBP);

        Tap(g, 100 - Constants.eventCnt[0]);
        Simulation.Frame();
        Assert.True(g.goAphrodite.activeSelf);
        Simulation.Run(Constants.aphroditeTimer + 1f);
        Build.Press(g, "ball");
        Build.Press(g, "aphrodite");
        Simulation.Run(4.1f);
        Assert.InRange(PData.BallBP, 0, PData.cat.GetBP);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheTutorialStepsItsRowsRefusesOtherButtonsAndCanBeSkipped()
    {
        TutorialPrefab();
        Scene_ingame g = Ingame();
        Simulation.Frame();
        var t = UnityEngine.Object.FindObjectOfType<UI_Tutorial>();
        TutorialTable[] rows = XMLTableManager.tutorialTable;
        Transform arrows = t.trStepParent;
        Assert.Equal(rows[0].ment_delay, t.puTutorial_lbl.text);
        Tap(g);
        Assert.Equal(0, PData.BallBP);

        Build.Press(t, "nextTutorial");
        Build.Press(t, "nextTutorial");
        Assert.True(arrows.GetChild(0).gameObject.activeSelf);
        Assert.False(t.puTutorial_go.activeSelf);
        Tap(g);
        Assert.Equal(PData.GetBP, PData.BallBP);
        Assert.False(arrows.GetChild(0).gameObject.activeSelf || arrows.GetChild(1).gameObject.activeSelf);
        Simulation.Run(float.Parse(rows[2].ment_delay));
        Assert.True(arrows.GetChild(1).gameObject.activeSelf);
        Build.Press(g, "ball");
        Assert.Equal(PData.GetBP, PData.BallBP);

        Assert.False(g.sv[0].enabled);
        Build.Press(t, "skipTutorial");
        Assert.True(g.sv[0].enabled && GameObject.Find("showhide").GetComponent<BoxCollider>().enabled);
        Assert.True(PDataBase.isClearTutorial[0]);
        Build.Press(g, "ball");
        Assert.Equal(0, PData.BallBP);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void WalkingTheTutorialToItsLastRowClearsIt()
    {
        TutorialPrefab();
        Scene_ingame g = Ingame();
        Simulation.Frame();
        var t = UnityEngine.Object.FindObjectOfType<UI_Tutorial>();
        while (UI_Tutorial.idx < XMLTableManager.tutorialTable.Length - 1)
        {
            Build.Press(t, "nextTutorial");
            Simulation.Run(UI_Tutorial.idx == 55 ? 4.6f : UI_Tutorial.idx == 28 ? 1.1f : 0.6f);
        }
        Assert.True(t.trStepParent.GetChild(t.trStepParent.childCount - 1).gameObject.activeSelf);
        Assert.True(g.tgTabMain[4].value);
        Assert.True(PData.BallBP > 0);
        Assert.False(PDataBase.isClearTutorial[0]);

        Build.Press(t, "nextTutorial");
        Assert.True(PDataBase.isClearTutorial[0]);
        Assert.False(UIManager.Instance.isTutorials);
        Assert.Empty(Simulation.Errors);
    }
}
