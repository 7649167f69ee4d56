/*
 * Builds the play screen by hand, widget by widget, the way its scene holds them, and drives it
 * with taps, clicks on named objects and simulated time. Build makes named objects under a parent,
 * popups whose content starts hidden, and the player, cat and boy figures. Ingame wires all of
 * these onto a Scene_ingame that stays inactive until everything is set, with a hook for extra
 * widgets. The tests cover tapping and banking, upgrades, potions and quests, the shelves, special
 * items, fever and aphrodite events, and the tutorial. Booster rows a test changes are restored,
 * and each test ends by asserting no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using XMLTable;
using Xunit;
using static Build;
using static StandIn.Simulation;
using static Xunit.Assert;

// Widgets as the scenes hold them: named objects with their components under a parent.
static class Build
{
    // parent is a GameObject, a component of one, or null.
    public static GameObject Go(string name, object parent, params Type[] types)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root; anything other than a GameObject, a
        // Component or null fails the cast.
        go.transform.parent = parent is GameObject p ? p.transform : ((Component)parent)?.transform;
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// The T component is added first, ahead of the extra types, and it is the one returned.
    /// </summary>
    public static T Add<T>(string name, object parent, params Type[] more) where T : Component =>
        Go(name, parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();

    /// <summary>
    /// Children are numbered from 0, so Kids&lt;UILabel&gt;("info", top, 3) makes info0, info1 and
    /// info2.
    /// </summary>
    public static T[] Kids<T>(string name, object parent, int n, params Type[] more) where T : Component =>
        Enumerable.Range(0, n).Select(i => Add<T>(name + i, parent, more)).ToArray();

    // A popup found by name; UIManager.OpenPu shows its content, child 0.
    public static Transform Panel(string name, object parent, params Type[] types)
    {
        // The returned content is where a test puts the popup's widgets, and Shown reads its
        // active flag.
        GameObject content = Go("content", Go(name, parent, types));
        content.SetActive(false);
        return content.transform;
    }

    public static bool Shown(string panel) => GameObject.Find(panel).transform.GetChild(0).gameObject.activeSelf;
    public static string Popup() => GameObject.Find("UIFramework/popup/lblMsg").GetComponent<UILabel>().text;

    // The scene on the stack with an inactive holder for its widgets; Open wakes them once wired.
    public static Transform Stage(UIManager.Scene scene)
    {
        // Instance is read only for its side effect, and one frame runs before the level is
        // loaded.
        _ = UIManager.Instance;
        Frame();
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, scene);
        GameObject ui = Go("ui", BCSceneManager.Instance.CurrentScene().scene);
        ui.SetActive(false);
        return ui.transform;
    }

    public static void Open(Component ui)
    {
        ui.gameObject.SetActive(true);
        Frame();
    }

    /// <summary>
    /// The handler receives a GameObject. Press makes a fresh one with the wanted name, so a script
    /// that reacts to names sees, for example, a click on ball.
    /// </summary>
    public static void Click(Component target, GameObject gui) => target.SendMessage("OnClick", gui);
    public static void Press(Component target, string name, object parent = null) => Click(target, Go(name, parent));

    /// <summary>
    /// Builds eight sprites, two hair and two accessory images, a body, a wing and a speech label,
    /// in the arrays and fields UI_Player holds.
    /// </summary>
    public static UI_Player Player(string name, object parent)
    {
        var p = Add<UI_Player>(name, parent, typeof(Animator));
        (p.sp, p.sp2d, p.sp2dAcc) = (Kids<UISprite>("sp", p, 8), Kids<UI2DSprite>("hair", p, 2), Kids<UI2DSprite>("acc", p, 2));
        (p.sp2dBody, p.sp2dWing, p.ment) = (Add<UI2DSprite>("body", p), Go("wing", p), Go("ment", p, typeof(UILabel)));
        return p;
    }

    /// <summary>
    /// The eleven-slot texture arrays stay empty, and item 3 is the only item given a button.
    /// </summary>
    public static UI_Cat Cat(string name, object parent)
    {
        var c = Add<UI_Cat>(name, parent, typeof(UIPanel));
        (c.ball, c.spItem, c.tex0, c.tex1) = (Kids<MeshRenderer>("ball", c, 2), Kids<UISprite>("item", c, 7), new Texture[11], new Texture[11]);
        c.spItem[3].gameObject.AddComponent<UIButton>();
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
    /// <summary>
    /// Holds each row changed by SetRow with its previous value. PData.boosterTable is shared by
    /// all tests, so Dispose writes these values back before checking for errors.
    /// </summary>
    readonly List<(ShopUpgradeTable, string)> rows = new List<(ShopUpgradeTable, string)>();

    public IngameTests()
    {
        // The tutorial step index is static and would otherwise carry over from the previous test.
        UI_Tutorial.idx = -1;
    }

    public void Dispose()
    {
        foreach (var (row, value) in rows) row.value = value;
        Empty(Errors);
    }

    // Sets the first row of a booster for this test only, so a roll on it is certain.
    void SetRow(int subType, string value)
    {
        ShopUpgradeTable row = PData.boosterTable.First(t => t.subType == subType);
        // The old value is saved before the write so Dispose can restore it.
        rows.Add((row, row.value));
        row.value = value;
    }

    static GameObject Touch => GameObject.Find("touch");
    static string Toast(Scene_ingame g) => g.puToast.GetComponent<UILabel>().text;

    // Taps on the girl; each particle ends itself as the real one does.
    static void Tap(Scene_ingame g, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Click(g, Touch);
            // Only child 0 is removed after each click, so each tap is expected to spawn at most
            // one particle under touch.
            if (Touch.transform.childCount > 0) UnityEngine.Object.DestroyImmediate(Touch.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// more runs after all the standard widgets exist but before Open, so its widgets are in place
    /// when the screen first starts.
    /// </summary>
    internal static Scene_ingame Ingame(Action<Transform> more = null)
    {
        Transform ui = Stage(UIManager.Scene.ingame);
        var g = ui.gameObject.AddComponent<Scene_ingame>();
        (g.player, g.cat, g.lblBallBP, g.puToast) = (Player("player", ui), Cat("cat4Ingame", ui), Add<UILabel>("lblBallBP", ui), Go("puToast", ui, typeof(UILabel)));
        (g.particleTouch, g.particleDrink, g.particleBall, g.goFeverBanner) = (Go("particleTouch", ui), Go("particleDrink", ui), Go("particleBall", ui), Go("feverBanner", ui));
        // Five booster rows of six sprites each, named booster00 to booster45 by Kids, each sprite
        // with position and scale tweens.
        var b = Enumerable.Range(0, 5).Select(i => Kids<UISprite>("booster" + i, ui, 6, typeof(TweenPosition), typeof(TweenScale)).Select(s => s.gameObject).ToArray()).ToArray();
        (g.goBooster0, g.goBooster1, g.goBooster2, g.goBooster3, g.goBooster4) = (b[0], b[1], b[2], b[3], b[4]);
        (g.lblTimer, g.spTimer) = (Kids<UILabel>("lblTimer", ui, 4), Kids<UISprite>("timer", ui, 4, typeof(UIButton), typeof(BoxCollider)));
        foreach (UISprite s in g.spTimer) Kids<UISprite>("tag", s, 3);
        // These four fields share one empty array.
        g.lblGetBP0 = g.specialTabName = g.specialTabDesc = g.specialTabPrice = new UILabel[0];
        (g.lblGetBP1, g.specialTabPriceSale, g.specialTabTip) = (Kids<UILabel>("getBP", ui, 1), Kids<UILabel>("sale", ui, 1), Add<UILabel>("tip", ui));
        // Each of the four special buttons gets a child label, and those labels form the array.
        g.specialTablblBtn = Kids<UIButton>("special", ui, 4, typeof(BoxCollider)).Select(x => Add<UILabel>("lbl", x)).ToArray();
        g.tgTabMain = Kids<UIToggle>("tab", ui, 5);
        // Putting the five tabs in one NGUI toggle group makes them exclusive: turning one on
        // turns the others off.
        foreach (UIToggle t in g.tgTabMain) t.group = 1;
        g.goAccToggle = Kids<UIButton>("accToggle", ui, 2).Select(x => x.gameObject).ToArray();
        (g.goMenu, g.goFeverBg) = (Go("menu", ui, typeof(TweenRotation), typeof(TweenAlpha)), Go("feverBg", ui, typeof(TweenAlpha)));
        (g.lblFeverTime, g.goAphrodite) = (Add<UILabel>("lblFeverTime", Go("feverTime", ui)), Go("aphrodite", ui, typeof(UISprite), typeof(TweenAlpha)));
        Go("hint", g.goAphrodite);
        // The fever background, the fever timer holder and aphrodite start hidden; the fever and
        // event tests expect them to appear later.
        foreach (GameObject off in new[] { g.goFeverBg, g.lblFeverTime.transform.parent.gameObject, g.goAphrodite }) off.SetActive(false);
        g.trAphroditeEndPos = Go("endPos", Go("ballTop", ui)).transform;
        g.catpawParent = Go("catpaws", ui);
        Kids<UISprite>("paw", g.catpawParent, 6);
        g.potionParent = new[] { Go("Content0", ui) };
        Go("grid", g.potionParent[0], typeof(UIGrid));
        (g.goBtnAni, g.sv, g.pkg, g.puQuest_sp) = (new GameObject[10], Kids<UIScrollView>("sv", ui, 1), new UI_Package[0], new Sprite[2]);
        g.trCriParent = Go("cri", ui).transform;
        Go("criTap", g.trCriParent, typeof(ResetToBeginningComponents), typeof(TweenScale));
        // Plain named objects with one component each, among them the touch area and the showhide
        // collider.
        foreach (var (name, type) in new[] { ("showhide", typeof(BoxCollider)), ("spCatShelf", typeof(UI2DSprite)), ("btnWing", typeof(UILabel)),
            ("bot", typeof(TweenPosition)), ("menuParent", typeof(Animator)), ("touch", typeof(UIWidget)), ("goAphroditeBg", typeof(TweenAlpha)) })
            Go(name, ui, type);
        Go("white", Go("goWhite", ui)).SetActive(false);
        var top = Add<UI_Top>("top", ui);
        (top.sp, top.lblInfo) = (Add<UISprite>("potion", top), Kids<UILabel>("info", top, 3));

        // Each Panel call makes a popup whose content starts hidden; the named children placed
        // below it are what the popup scripts fill in.
        Transform c = Panel("Panel_puPotionShare", ui);
        Add<UISprite>("puPotionShare_spPotion", c);
        Add<UILabel>("puPotionShare_lblDesc", c);
        c = Panel("Panel_puPotion", ui);
        Add<UISprite>("puPotion_spPotion", c);
        foreach (string s in new[] { "Name", "Grade", "Lv", "Desc" }) Add<UILabel>("puPotion_lbl" + s, c);
        (g.puPotion_goLv, g.puPotion_goUp, g.puPotion_goSign) = (Go("lv", c, typeof(UISprite)), Go("up", c), Add<UISprite>("sign", c));
        c = Panel("Panel_puShelves", ui);
        g.puShelves_btn = Kids<UIButton>("", c, 12, typeof(BoxCollider));
        (g.puShelves_spLock, g.puShelves_lblName) = (g.puShelves_btn.Select(x => Go("lock", x)).ToArray(), Kids<UILabel>("name", c, 4));
        Go("Grid sign", c, typeof(Animator));
        c = Panel("Panel_puQuest", ui);
        Cat("cat4Pu", c);
        (g.puQuest_lblInfo, g.puQuest_sp2d) = (Kids<UILabel>("info", c, 2), Add<UI2DSprite>("questImg", c));
        Add<UISprite>("title", g.puQuest_sp2d);
        c = Panel("Panel_puStory", ui);
        var mask = Add<UI_Mask4Boy>("mask", c, typeof(UI2DSprite));
        Add<UILabel>("ment", mask);
        Boy("boy", mask);
        g.puStory_lbl = Add<UILabel>("story", c);
        // UI_PuBuyItem sits on the popup object itself, which is the parent of the content that
        // Panel returns.
        var buy = Panel("Panel_puBuyItem", ui, typeof(UI_PuBuyItem)).parent.GetComponent<UI_PuBuyItem>();
        (buy.sp, buy.lbl) = (Kids<UISprite>("sp", buy, 2), Add<UILabel>("name", buy));
        Panel("Panel_feverAD", ui);
        more?.Invoke(ui);
        Open(ui);
        return g;
    }

    // A shop row named by its subtype or grade; its second sprite is the "upgrade" button.
    static T Shop<T>(int name, object parent) where T : MonoBehaviour
    {
        T it = Add<T>(name.ToString(), parent);
        // dynamic lets one builder serve both shop item types, which share the same field names; a
        // missing field would only fail at run time.
        dynamic d = it;
        d.sprite = new[] { Add<UISprite>("img", it), Add<UISprite>("upgrade", it, typeof(UIButton), typeof(BoxCollider)), Add<UISprite>("lv", it) };
        // The cast to object keeps the call to Go statically bound. The button animation, glow and
        // lock objects hang under the upgrade sprite.
        foreach (string s in new[] { "btnAni", "glow", "lock" }) Go(s, (object)d.sprite[1]);
        (d.label, d.goPrice) = (Kids<UILabel>("lbl", it, 4), Go("price", it));
        return it;
    }

    /// <summary>
    /// The row hangs under an object named after the main type and is itself named by the subtype,
    /// for example booster/0.
    /// </summary>
    static UI_ShopUpgradeItem Upgrade(Transform ui, Enums.UpgradeMainType type, int sub)
    {
        var it = Shop<UI_ShopUpgradeItem>(sub, Go(type.ToString(), ui));
        (it.mainType, it.subType) = (type, sub);
        return it;
    }

    static GameObject Up(MonoBehaviour item) => item.transform.Find("upgrade").gameObject;

    // The tutorial panel that Scene_ingame adds while the first tutorial is not cleared.
    static void TutorialPrefab()
    {
        // The loaded prefab is changed in place. It gets one hidden arrow for each tutorial row
        // whose type is above 0.
        GameObject p = Resources.Load<GameObject>("prefab/Panel_Tutorial");
        var t = p.AddComponent<UI_Tutorial>();
        (t.puTutorial_sp, t.puTutorial_go, t.trStepParent) = (new Sprite[1], Go("ment", p), Go("arrows", p).transform);
        (t.puTutorial_sp2d, t.puTutorial_lbl) = (Add<UI2DSprite>("chr", t.puTutorial_go), Add<UILabel>("lbl", t.puTutorial_go));
        foreach (TutorialTable row in XMLTableManager.Load<TutorialTable>().Where(r => r.type > 0))
            Go("arrow", t.trStepParent).SetActive(false);
    }

    [Fact]
    public void TapsFillTheBallToItsCapTheBallBanksItTheCatAddsByItselfAndCriticalsDouble()
    {
        PDataBase.ClearTutorial(1);
        Scene_ingame g = Ingame();
        // The ball starts with the cat's BP. full is the first value, counting up from there in
        // steps of GetBP, that reaches the cap. With cat 5, GetBP 3 and MaxBP 20 that gives 5, 8,
        // 11, 14, 17, 20; with MaxBP 21 it gives 23, past the cap.
        int cat = PData.cat.GetBP, full = cat;
        Equal(cat, PData.BallBP);
        while (full < PData.cat.MaxBP) full += PData.GetBP;
        // Twelve taps are expected to be enough to fill the ball; a full ball shows cat_face1 and
        // its particle.
        Tap(g, 12);
        Equal(full, PData.BallBP);
        Equal("cat_face1", g.cat.spItem[4].spriteName);
        True(g.particleBall.activeSelf);

        // Pressing the ball banks all of it into wealth 0. After the cat's auto time the ball
        // refills by the cat's own BP.
        Press(g, "ball");
        Equal((ulong)full, PDataBase.wealth[0].Value);
        Run(PData.cat.TimeSecAuto + 0.3f);
        Equal(cat + " / " + PData.cat.MaxBP, g.lblBallBP.text);

        // Setting booster subtype 1 to 100 makes every tap a critical, which adds twice GetBP and
        // starts the critical scale tween.
        SetRow(1, "100");
        var effect = g.trCriParent.GetChild(0).GetComponent<TweenScale>();
        False(effect.enabled);
        Tap(g);
        // The expected total is the cat's refill plus one doubled tap.
        Equal(cat + 2 * PData.GetBP, PData.BallBP);
        True(effect.enabled);
    }

    [Fact]
    public void UpgradesArePaidFromBallAndBankOrRefused()
    {
        PDataBase.ClearTutorial(1);
        UI_ShopUpgradeItem[] it = null;
        Scene_ingame g = Ingame(ui => it = new[] { Upgrade(ui, Enums.UpgradeMainType.booster, 0),
            Upgrade(ui, Enums.UpgradeMainType.catPaw, 4), Upgrade(ui, Enums.UpgradeMainType.accessory, 0) });
        // total is what can be spent: the 40 banked plus whatever is in the ball.
        PDataBase.AddWealth(40, WealthInfo.Type.BP);
        ulong[] price = it.Select(x => ulong.Parse(x.tbl.priceValue)).ToArray();
        ulong total = 40 + (ulong)PData.BallBP;

        // The first booster upgrade empties the ball and takes the rest from the bank. With 5 in
        // the ball, 40 banked and a price of 20, the ball drops to 0 and the bank to 25.
        Click(g, Up(it[0]));
        Equal((total - price[0], 0, 1), (PDataBase.wealth[0].Value, PData.BallBP, PData.BoosterLv[0]));
        Equal(string.Format(Localization.Get("text28"), PData.GetBP), g.lblGetBP1[0].text);
        Equal("booster0_1", g.goBooster0[0].GetComponent<UISprite>().spriteName);
        Equal("Lv.2 " + it[0].tbl.name, it[0].label[0].text);

        // Cat paw 4 costs more than can be paid, so its level stays 0 and the toast shows text32.
        Click(g, Up(it[1]));
        Equal((0, Localization.Get("text32")), (PData.cat.catPawLv[4], Toast(g)));
        // After one more tap, the ball plus the bank covers the price, and the purchase empties
        // the ball again.
        Tap(g);
        ulong bank = PDataBase.wealth[0].Value + (ulong)PData.BallBP - price[1];
        Click(g, Up(it[1]));
        Equal(bank, PDataBase.wealth[0].Value);
        Equal("0 / " + PData.cat.MaxBP, g.lblBallBP.text);
        // With the next price plus 1 in the ball, the next booster level is paid from the ball
        // alone and leaves 1 there, with the bank untouched.
        PData.BallBP = int.Parse(it[0].tbl.priceValue) + 1;
        bank = PDataBase.wealth[0].Value;
        Click(g, Up(it[0]));
        Equal((bank, 1, 2), (PDataBase.wealth[0].Value, PData.BallBP, PData.BoosterLv[0]));

        // Accessories are paid in cash, which is wealth 1. Without it, a popup shows text34 and
        // the toggle stays hidden. With exactly the price, cash drops to 0 and the toggle appears.
        Click(g, g.tgTabMain[3].gameObject);
        Click(g, Up(it[2]));
        Equal(Localization.Get("text34"), Popup());
        False(g.goAccToggle[0].activeSelf);
        PDataBase.AddWealth(price[2], WealthInfo.Type.cash);
        Click(g, Up(it[2]));
        Equal((1, 0UL, true), (PData.AccLv[0], PDataBase.wealth[1].Value, g.goAccToggle[0].activeSelf));
    }

    [Fact]
    public void PotionsAreBrewedUnlockTheNextGradeOpenAndPayQuestsAndAreDrunk()
    {
        PDataBase.ClearTutorial(1);
        GameObject[] up = null;
        // Potion items 0 and 1 go under Content0/grid, the grid inside the screen's first potion
        // parent.
        Scene_ingame g = Ingame(ui => up = new[] { 0, 1 }.Select(i => Up(Shop<UI_ShopPotionItem>(i, ui.Find("Content0/grid")))).ToArray());
        PDataBase.AddWealth(1000, WealthInfo.Type.BP);
        ulong total = 1000 + (ulong)PData.BallBP;
        Click(g, g.tgTabMain[2].gameObject);
        // Potion 1 starts locked, with its upgrade collider off.
        False(up[1].GetComponent<BoxCollider>().enabled);

        // The first brew opens the share popup. The second shows level 2 once its 1.1-second wait
        // is over. The third brings potion 0 to level 3, unlocks potion 1 and opens quest 0.
        Click(g, up[0]);
        True(Shown("Panel_puPotionShare"));
        Click(g, up[0]);
        Run(1.1f);
        Equal("LV.2", GameObject.Find("puPotion_lblLv").GetComponent<UILabel>().text);
        Equal("image_lv_2", g.puPotion_goLv.GetComponent<UISprite>().spriteName);
        Click(g, up[0]);
        Equal((3, true, 0), (PData.potion[0].Lv, up[1].GetComponent<BoxCollider>().enabled, PData.QuestIdx));
        QuestTable quest = XMLTableManager.questTable[0];
        Equal(quest.desc0, g.puQuest_lblInfo[0].text);

        // okQuest leaves the potion popup open. Brewing potion 1 moves the quest to its second
        // line, and the next okQuest pays the reward in cash and opens quest 1.
        Press(g, "okQuest");
        True(UIManager.IsPuName("Panel_puPotion"));
        Click(g, up[1]);
        Equal(quest.desc1, g.puQuest_lblInfo[0].text);
        Press(g, "okQuest");
        Equal(((ulong)quest.Reward, 1), (PDataBase.wealth[1].Value, PData.QuestIdx));
        Equal(XMLTableManager.questTable[1].desc0, g.puQuest_lblInfo[0].text);
        // Bank plus ball has gone down by all of potion 0's prices plus the first price of potion
        // 1.
        int paid = PData.potion[0].tbl.PriceValue.Sum() + PData.potion[1].tbl.PriceValue[0];
        Equal(total - (ulong)paid, PDataBase.wealth[0].Value + (ulong)PData.BallBP);

        // Drinking potion 1 makes it current and names it on the top bar. Five seconds later the
        // girl's face changes and the story popup for character 0 opens, and its lobby button
        // routes to the lobby.
        Press(g, "drink");
        Equal((1, PData.potion[1].tbl.name), (PData.CurPotion, UI_Top.Instance.lblInfo[1].text));
        Run(5.1f);
        Equal(XMLTableManager.girlPartsTable[1].face, g.player.sp[7].spriteName);
        True(Shown("Panel_puStory"));
        StartsWith(string.Format(Localization.Get("text22"), Localization.Get(((Enums.ChrList)0).ToString())), g.puStory_lbl.text);

        Press(g, "lobbyDirect");
        Equal(("lobby", 0), (Top(), Scene_lobby.directIdx));
    }

    [Fact]
    public void TheShelvesShowBrewedLevelsAndDrinkOneWithoutAStory()
    {
        PDataBase.ClearTutorial(1);
        // With potion 4 upgraded twice, its shelf shows the first two slots unlocked and the third
        // locked and unclickable.
        PData.potion[4].Upgrade();
        PData.potion[4].Upgrade();
        Scene_ingame g = Ingame();
        Press(g, "shelves");
        True(Shown("Panel_puShelves") && g.puShelves_spLock[0].activeSelf);

        // The shelf tab is a toggle in group 4 named tab1; clicking it fills the shelf with potion
        // 4.
        GameObject tab = Go("tab1", g, typeof(UIToggle));
        tab.GetComponent<UIToggle>().group = 4;
        Click(g, tab);
        Equal(XMLTableManager.potionTable[4].name, g.puShelves_lblName[0].text);
        Equal(new[] { false, false, true }, g.puShelves_spLock.Take(3).Select(x => x.activeSelf));
        False(g.puShelves_btn[2].GetComponent<BoxCollider>().enabled);

        // Slot 1 of the shelf opens potion 4 at level 2. Drinking from there closes the shelves
        // and, unlike after a brew, opens no story.
        Press(g, "puPotion", g.puShelves_btn[1]);
        Equal("LV.2", GameObject.Find("puPotion_lblLv").GetComponent<UILabel>().text);
        Press(g, "drink");
        Equal((4, 2, false), (PData.CurPotion, PData.CurPotionLv, Shown("Panel_puShelves")));
        Run(5.1f);
        Equal(XMLTableManager.girlPartsTable[4].face, g.player.sp[7].spriteName);
        False(Shown("Panel_puStory"));
    }

    [Fact]
    public void ASpecialItemIsBoughtWithCandyAndItsTimerDoublesTapsAndIsSaved()
    {
        PDataBase.ClearTutorial(1);
        Scene_ingame g = Ingame();
        // Special item row 7 is bought through an object named 7.
        SpecialItemTable item = XMLTableManager.specialItemTable[7];
        GameObject row = Go("7", g);
        Press(g, "puBuyItem", row);
        // Without cash, the buy popup stays closed and a popup shows text34.
        Equal((Localization.Get("text34"), false), (Popup(), Shown("Panel_puBuyItem")));

        PDataBase.AddWealth((ulong)item.Price, WealthInfo.Type.cash);
        Press(g, "puBuyItem", row);
        Equal("item_s_4", UI_PuBuyItem.Instance.sp[1].spriteName);
        // Buying spends all the cash, closes the popup and starts a 30-minute timer in slot 1;
        // while it runs, a tap adds twice GetBP.
        Press(g, "buyItem");
        Equal((0UL, false, "00:30:00"), (PDataBase.wealth[1].Value, Shown("Panel_puBuyItem"), g.lblTimer[1].text));
        int before = PData.BallBP;
        Tap(g);
        Equal(before + 2 * PData.GetBP, PData.BallBP);

        // Six seconds bring the timer to 00:29:5x. After Reload, the saved timer is 5 to 10
        // seconds below the item's length.
        Run(6f);
        StartsWith("00:29:5", g.lblTimer[1].text);
        Reload();
        InRange(PData.SpecialItemTimer[1], item.Value[0] - 10, item.Value[0] - 5);
    }

    [Fact]
    public void TapCountsStartAFeverAndAphroditeThatEndByTheirTimersAndACatchPaysFiftyTaps()
    {
        PDataBase.ClearTutorial(0);
        SetRow(4, "100");
        Scene_ingame g = Ingame();
        Tap(g, 9);
        False(g.goFeverBg.activeSelf);
        // The tenth tap starts the fever, and a tap during the fever adds five times GetBP.
        Tap(g);
        True(g.goFeverBg.activeSelf);
        Press(g, "ball");
        Tap(g);
        Equal(5 * PData.GetBP, PData.BallBP);
        // The fever clock appears after about four seconds and reads 3:ss or 4:ss. It hides once
        // FeverTime runs out, and the fever background hides a second later.
        Run(4.5f);
        GameObject time = g.lblFeverTime.transform.parent.gameObject;
        True(time.activeSelf);
        Matches(@"^[34]:\d\d$", g.lblFeverTime.text);
        Run(PData.FeverTime);
        False(time.activeSelf);
        Run(1f);
        False(g.goFeverBg.activeSelf);

        // These taps carry the count past the first event threshold, eventCnt[0], so aphrodite
        // shows on the next frame.
        Tap(g, Constants.eventCnt[0] - 10);
        Frame();
        True(g.goAphrodite.activeSelf);
        Press(g, "ball");
        // Catching aphrodite in time pays 50 taps' worth after about four seconds; the ball may
        // also hold one auto refill from the cat.
        Press(g, "aphrodite");
        Run(4.1f);
        int pay = 50 * PData.GetBP;
        Equal(string.Format(StringTable.GetMent(Enums.StringTableType.toastAphrodite), pay), Toast(g));
        InRange(PData.BallBP, pay, pay + PData.cat.GetBP);
        False(g.goAphrodite.activeSelf);

        // The count passes 100 and aphrodite shows again. This time the catch comes after
        // aphroditeTimer, so nothing is paid.
        Tap(g, 100 - Constants.eventCnt[0]);
        Frame();
        True(g.goAphrodite.activeSelf);
        Run(Constants.aphroditeTimer + 1f);
        Press(g, "ball");
        Press(g, "aphrodite");
        Run(4.1f);
        InRange(PData.BallBP, 0, PData.cat.GetBP);
    }

    [Fact]
    public void TheTutorialStepsItsRowsRefusesOtherButtonsAndCanBeSkipped()
    {
        // The prefab is prepared before Ingame, and tutorial 0 is not cleared, so the screen adds
        // the tutorial panel.
        TutorialPrefab();
        Scene_ingame g = Ingame();
        Frame();
        var t = UnityEngine.Object.FindObjectOfType<UI_Tutorial>();
        Transform arrows = t.trStepParent;
        Equal(XMLTableManager.tutorialTable[0].ment_delay, t.puTutorial_lbl.text);
        // At step 0, taps and PrevTutorial are refused: the ball stays empty and the index stays
        // 0.
        Tap(g);
        Equal(0, PData.BallBP);
        t.PrevTutorial();
        Equal(0, UI_Tutorial.idx);

        // Two steps forward show the first arrow in place of the message; going back restores the
        // message, now from row 1.
        Press(t, "nextTutorial");
        Press(t, "nextTutorial");
        True(arrows.GetChild(0).gameObject.activeSelf && !t.puTutorial_go.activeSelf);
        t.PrevTutorial();
        True(t.puTutorial_go.activeSelf && !arrows.GetChild(0).gameObject.activeSelf);
        Equal(XMLTableManager.tutorialTable[1].ment_delay, t.puTutorial_lbl.text);
        Press(t, "nextTutorial");
        True(arrows.GetChild(0).gameObject.activeSelf);
        // Once the first arrow is up, taps count again.
        Tap(g);
        Equal(PData.GetBP, PData.BallBP);
        Press(t, "nextTutorial");
        False(arrows.GetChild(0).gameObject.activeSelf || arrows.GetChild(1).gameObject.activeSelf);
        // Row 2's ment_delay is read as the number of seconds to wait. After it, the second arrow
        // is up and the index is 3, and pressing the ball at this step banks nothing.
        Run(float.Parse(XMLTableManager.tutorialTable[2].ment_delay));
        True(arrows.GetChild(1).gameObject.activeSelf && !arrows.GetChild(2).gameObject.activeSelf);
        Equal(3, UI_Tutorial.idx);
        Press(g, "ball");
        Equal(PData.GetBP, PData.BallBP);

        // The scroll view stays off during the tutorial. Skipping enables it and the showhide
        // collider, clears tutorial 0 and lets the ball bank again.
        False(g.sv[0].enabled);
        Press(t, "skipTutorial");
        True(g.sv[0].enabled && GameObject.Find("showhide").GetComponent<BoxCollider>().enabled && PDataBase.isClearTutorial[0]);
        Press(g, "ball");
        Equal(0, PData.BallBP);
    }

    [Fact]
    public void WalkingTheTutorialToItsLastRowClearsIt()
    {
        TutorialPrefab();
        Scene_ingame g = Ingame();
        Frame();
        var t = UnityEngine.Object.FindObjectOfType<UI_Tutorial>();
        // Steps forward to the last row; rows 55 and 28 need longer waits than the usual 0.6
        // seconds before the next press.
        while (UI_Tutorial.idx < XMLTableManager.tutorialTable.Length - 1)
        {
            Press(t, "nextTutorial");
            Run(UI_Tutorial.idx == 55 ? 4.6f : UI_Tutorial.idx == 28 ? 1.1f : 0.6f);
        }
        True(t.trStepParent.GetChild(t.trStepParent.childCount - 1).gameObject.activeSelf);
        // At the last row, the final arrow and tab 4 are on and the ball holds some BP, but only
        // the next press clears the tutorial and ends tutorial mode.
        True(g.tgTabMain[4].value && PData.BallBP > 0 && !PDataBase.isClearTutorial[0]);

        Press(t, "nextTutorial");
        True(PDataBase.isClearTutorial[0] && !UIManager.Instance.isTutorials);
    }
}
