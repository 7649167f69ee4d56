/*
 * Drives the lobby scene through its closet tabs, the special dress, the favor popup and the daily
 * package, asserting on saved player data and on the widgets the scene writes. Lobby builds a UI
 * tree by hand, attaches Scene_lobby, fills its fields with the made objects and only then calls
 * Open. Each test clicks or presses named buttons and reads PData, PDataBase and the labels back.
 * The constructor clears tutorial 0 and resets the static directIdx, which would otherwise carry
 * over from the test that sets it, and Dispose fails any test that left entries in Errors.
 */
using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using XMLTable;
using Xunit;
using static Build;
using static StandIn.Simulation;
using static Xunit.Assert;

public class LobbyTests : World, System.IDisposable
{
    public LobbyTests()
    {
        PDataBase.ClearTutorial(0);
        // -1 is the value the scene leaves after the direct route is used, so tests other than the
        // direct-route one start without a direct target.
        Scene_lobby.directIdx = -1;
    }

    public void Dispose()
    {
        // xUnit calls Dispose after every test, so a test passes only if nothing was recorded in
        // Errors while it ran.
        Empty(Errors);
    }

    // A closet row: the button, named for what it does, under a parent named by the row's index; the price under the button.
    static UILabel[] Row(Transform ui, string tab, string button)
    {
        // Each of the four rows hangs under a child named "0" to "3"; the button carries UIButton
        // and UILabel because the tests read its label text and watch its name switch between on
        // and off.
        GameObject rows = Go(tab, ui);
        // Returns the price labels in row order, so index 0 is the first row's price.
        return Enumerable.Range(0, 4).Select(i => Add<UILabel>("price",
            Go("priceBox", Go(button, Go(i.ToString(), rows), typeof(UIButton), typeof(UILabel))))).ToArray();
    }

    /// <summary>
    /// Two steps up from a label made by Row: price, then priceBox, then the button.
    /// </summary>
    static GameObject Button(UILabel price) => price.transform.parent.parent.gameObject;

    static Scene_lobby Lobby()
    {
        Transform ui = Stage(UIManager.Scene.lobby);
        var l = ui.gameObject.AddComponent<Scene_lobby>();
        l.playerMain = Player("playerMain", ui);
        l.playerSNS = Player("playerSNS", ui);
        l.boySNS = Boy("boySNS", ui);
        l.tab0_lblPrice = Row(ui, "dresses", "puStyleUp");
        l.tab1_lblPrice = Row(ui, "boys", "puGift");
        l.tab0_lblName = Kids<UILabel>("name", ui, 4);
        l.tab0_lblSP = Kids<UILabel>("sp", ui, 4);
        l.tab0_spDress = Kids<UI2DSprite>("dress", ui, 4);
        l.tab1_lblName = Kids<UILabel>("boy", ui, 4);
        l.tab1_lblDressName = Kids<UILabel>("boyDress", ui, 4);
        l.sliderSp = Kids<UISlider>("spBar", ui, 4);
        l.sp2dDirect = Add<UI2DSprite>("direct", ui);
        // The direct sprite and its particles start hidden so the direct-route test can see the
        // scene turn them on.
        l.sp2dDirect.gameObject.SetActive(false);
        l.directParticle = Kids<Transform>("directParticle", ui, 4).Select(t => t.gameObject).ToArray();
        foreach (GameObject p in l.directParticle) p.SetActive(false);
        l.particleDress = Go("particleDress", ui);
        l.goSDressBtn = Go("sDress", ui, typeof(UIButton), typeof(UILabel));
        Go("price", l.goSDressBtn);
        l.trLagPos = Go("lag", ui).transform;
        l.goWing = Go("wingOffer", Go("pkgs", ui, typeof(UITable)));
        l.blockObj = Go("block", ui);
        Go("bot", ui, typeof(TweenPosition));
        Go("Panel_3D", ui, typeof(Animator));
        Go("lblTip", ui, typeof(UILabel), typeof(SetString));

        Transform c = Panel("Panel_puStyleup", ui);
        l.puStyleUp_lblNext = Kids<UILabel>("next", c, 3);
        l.puStyleUp_spNext = Kids<UI2DSprite>("nextImg", c, 2);
        l.puStyleUp_lblLast = Kids<UILabel>("last", c, 4);
        l.puStyleUp_spLast = Kids<UI2DSprite>("lastImg", c, 2);
        l.puStyleUp_lblTip = Kids<UILabel>("tip", c, 2);
        Panel("Panel_puStyleUpT0", ui);
        Panel("Panel_puStyleUpT1", ui);
        c = Panel("Panel_snsShare", ui);
        Go("snsShareMent", c, typeof(UILabel));
        l.goShareTW = Go("shareTW", c);
        c = Panel("Panel_puFavor", ui);
        c.gameObject.AddComponent<Animator>();
        l.sliderFavor = Kids<UISlider>("favor", c, 4);
        l.lblFavor = Kids<UILabel>("ending", c, 4);
        c = Panel("Panel_puPkgAll", ui);
        Go("check", Go("closeToday", c)).SetActive(false);
        // Panel returns a child whose parent holds UI_puBuyDress, so the component is read from
        // the parent; lblInfo[0] is later checked for the boy's dress name.
        var gift = Panel("Panel_puBuyDress", ui, typeof(UI_puBuyDress)).parent.GetComponent<UI_puBuyDress>();
        gift.lblInfo = Kids<UILabel>("info", gift, 3);
        gift.sp2d = Add<UI2DSprite>("boy", gift);
        Open(ui);
        return l;
    }

    [Fact]
    public void AStyleDressAndTheRestOfItsStyleAreBoughtWithCandyWornAndTakenOff()
    {
        Scene_lobby l = Lobby();
        GameObject btn = Button(l.tab0_lblPrice[0]);
        // rows holds the style-0 dresses in table order; rows[0] is bought first and rows[1] is
        // the next one shown.
        DressTable[] rows = XMLTableManager.dressTable.Where(t => t.style == 0).ToArray();
        Click(l, btn);
        True(Shown("Panel_puStyleup"));
        Equal(rows[0].name, l.puStyleUp_lblNext[0].text);
        // With no candy the T0 press shows the text34 popup and the T0 panel stays closed.
        Press(l, "puStyleUpT0");
        Equal(Localization.Get("text34"), Popup());
        False(Shown("Panel_puStyleUpT0"));

        // Worked amount: rows[0].PriceInfo plus rows[1].SalePriceInfo is given, so after paying
        // for rows[0] exactly rows[1]'s sale price is left, which the package below spends down to
        // 0.
        PDataBase.AddWealth((ulong)(rows[0].PriceInfo.Value + rows[1].SalePriceInfo.Value), WealthInfo.Type.cash);
        Press(l, "puStyleUpT0");
        Press(l, "buyItem");
        Equal((1, 0), (PData.DressLv[0], PData.CurDress));
        Equal(rows[1].SalePriceInfo.Value, PDataBase.wealth[1].Value);
        True(Shown("Panel_snsShare"));
        Equal(PData.SP[0] / 100f, l.sliderSp[0].value);
        Equal(rows[1].name, l.tab0_lblName[0].text);

        Click(l, btn);
        Press(l, "puStyleUpT1");
        Press(l, "buyPkg");
        // The package raises the style level from 1 to 4 and sets the current dress to 3.
        Equal((4, 3), (PData.DressLv[0], PData.CurDress));
        Equal(0UL, PDataBase.wealth[1].Value);
        // The button toggles: pressing it while "off" clears CurDress to -1 and renames it "on",
        // pressing again restores dress 3.
        Equal(("off", Localization.Get("text21")), (btn.name, btn.GetComponent<UILabel>().text));
        Click(l, btn);
        Equal((-1, "on"), (PData.CurDress, btn.name));
        Click(l, btn);
        Equal((3, "off"), (PData.CurDress, btn.name));
    }

    [Fact]
    public void ABoysDressIsGivenWithCandyThenWornAndTakenOff()
    {
        Scene_lobby l = Lobby();
        // Row 1 of the boys tab pairs with boyTable[1], read below.
        GameObject btn = Button(l.tab1_lblPrice[1]);
        BoyTable boy = XMLTableManager.boyTable[1];
        Click(l, btn);
        Equal(boy.dressName, UI_puBuyDress.Instance.lblInfo[0].text);
        Transform panel = GameObject.Find("Panel_puBuyDress").transform.GetChild(0);
        Press(l, "gift", panel);
        Equal(Localization.Get("text34"), Popup());
        // The failed gift leaves dressState at 0.
        Equal(0, PData.boy[1].dressState);

        // Exactly the dress price is given, so the gift leaves cash at 0.
        PDataBase.AddWealth(boy.DressPriceInfo.Value, WealthInfo.Type.cash);
        Press(l, "gift", panel);
        Equal(0UL, PDataBase.wealth[1].Value);
        Equal((int)Enums.ItemState.wearing, PData.boy[1].dressState);
        // Giving boy 1 his dress also opens story slot 7 of boy 1.
        Equal((int)Enums.StoryState.opened, PDataBase.storyState[1, 7]);
        Equal("offBoy", btn.name);
        True(Shown("Panel_snsShare") && l.boySNS.gameObject.activeSelf);
        Equal(1, l.boySNS.chIdx);
        Click(l, btn);
        Equal(((int)Enums.ItemState.wearable, "onBoy"), (PData.boy[1].dressState, btn.name));
        Click(l, btn);
        Equal(((int)Enums.ItemState.wearing, "offBoy"), (PData.boy[1].dressState, btn.name));
    }

    [Theory]
    [InlineData("IAB90")]
    [InlineData("restore")]
    public void TheSpecialDressComesWithItsPackageAndIsTakenOffAndWornAgain(string button)
    {
        Scene_lobby l = Lobby();
        UIManager.Instance.OnClick(new GameObject(button));
        // The store answers only what the button asked for; the package is given once.
        Day7InappManager.StandInApprove("rental_glo_package_witch", 0, 0);
        Day7InappManager.StandInApproveRestore("rental_glo_package_witch");
        Day7InappManager.StandInApproveRestore("rental_glo_package_witch");
        // The witch package delivers the special dress, 15000 cash, current dress 16 and the share
        // panel with playerSNS shown.
        True(PData.SDress);
        Equal(15000UL, PDataBase.wealth[1].Value);
        Equal(16, PData.CurDress);
        True(Shown("Panel_snsShare") && l.playerSNS.gameObject.activeSelf);
        GameObject btn = l.goSDressBtn;
        Equal(("sDress0", Localization.Get("text21")), (btn.name, btn.GetComponent<UILabel>().text));

        // The special-dress button toggles like the closet ones: sDress0 takes the dress off to
        // -1, sDress1 puts dress 16 back on.
        Click(l, btn);
        Equal((-1, "sDress1"), (PData.CurDress, btn.name));
        Click(l, btn);
        Equal((16, "sDress0"), (PData.CurDress, btn.name));
    }

    [Fact]
    public void TheFavorPopupShowsEachBoysFavorAndClosesAfterItOpened()
    {
        // Favor is added before Lobby so the popup shows it; the slider is expected to hold Favor
        // divided by 380.
        PData.boy[2].AddFavor(300);
        Scene_lobby l = Lobby();
        Press(l, "puFavor");
        True(Shown("Panel_puFavor"));
        Equal(PData.boy[2].Favor / 380f, l.sliderFavor[2].value);
        Equal((Localization.Get("text186"), Localization.Get("text188")), (l.lblFavor[0].text, l.lblFavor[2].text));

        // A close pressed right after opening is ignored; after 2 seconds have run, a second press
        // hides the popup within 1.1 seconds.
        Press(l, "closePuFavor");
        Run(2f);
        True(Shown("Panel_puFavor"));
        Press(l, "closePuFavor");
        Run(1.1f);
        False(Shown("Panel_puFavor"));

        Press(l, "tab1");
        Equal(StringTable.GetMent(Enums.StringTableType.lobby1), GameObject.Find("lblTip").GetComponent<UILabel>().text);
    }

    [Fact]
    public void TheDailyPackageOpensOnceADayThenTheDirectRouteLeadsToTheBoysStories()
    {
        // Set before Lobby so the scene starts with boy 2 as the direct target.
        Scene_lobby.directIdx = 2;
        Scene_lobby l = Lobby();
        // Running 3.1 seconds lets the daily package popup open, while the direct sprite stays
        // hidden until it is closed.
        Run(3.1f);
        True(Shown("Panel_puPkgAll"));
        False(l.sp2dDirect.gameObject.activeSelf);

        Click(l, GameObject.Find("closeToday"));
        False(Shown("Panel_puPkgAll"));
        // closeToday clears activeDailyPackage and only then shows the direct sprite and particle
        // 2 of the boy chosen above.
        False(PDataBase.activeDailyPackage);
        True(l.sp2dDirect.gameObject.activeSelf && l.directParticle[2].activeSelf);
        Equal(string.Format(Localization.Get("text31"), 1), GameObject.Find("UIFramework/toast").GetComponent<UILabel>().text);

        Press(l, "choice");
        Equal("storyList", Top());
        // Choosing moves curBoyIdx to the direct target and resets directIdx to -1.
        Equal((2, -1), (PData.curBoyIdx, Scene_lobby.directIdx));
    }
}
