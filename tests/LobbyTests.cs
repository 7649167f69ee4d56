using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using XMLTable;
using Xunit;

public class LobbyTests : World, System.IDisposable
{
    public LobbyTests()
    {
        Build.Fresh();
        PDataBase.ClearTutorial(0);
        Scene_lobby.directIdx = -1;
    }

    public void Dispose()
    {
        Build.Leave();
    }

    static bool Shown(string panel) => GameObject.Find(panel).transform.GetChild(0).gameObject.activeSelf;
    static string Popup() => GameObject.Find("UIFramework/popup/lblMsg")?.GetComponent<UILabel>().text;

    // A closet row: the button, named for what it does, under a parent named by the row's index; the price under the button.
    static UILabel[] Row(Transform ui, string tab, string button)
    {
        GameObject rows = Build.Go(tab, ui);
        return Enumerable.Range(0, 4).Select(i => Build.Add<UILabel>("price",
            Build.Go("priceBox", Build.Go(button, Build.Go(i.ToString(), rows), typeof(UIButton), typeof(UILabel))))).ToArray();
    }

    static GameObject Button(UILabel price) => price.transform.parent.parent.gameObject;

    static Scene_lobby Lobby()
    {
        Transform ui = Build.Screen(UIManager.Scene.lobby);
        var l = ui.gameObject.AddComponent<Scene_lobby>();
        l.playerMain = Build.Player("playerMain", ui);
        l.playerSNS = Build.Player("playerSNS", ui);
        l.boySNS = Build.Boy("boySNS", ui);
        l.tab0_lblPrice = Row(ui, "dresses", "puStyleUp");
        l.tab1_lblPrice = Row(ui, "boys", "puGift");
        l.tab0_lblName = Build.Kids<UILabel>("name", ui, 4);
        l.tab0_lblSP = Build.Kids<UILabel>("sp", ui, 4);
        l.tab0_spDress = Build.Kids<UI2DSprite>("dress", ui, 4);
        l.tab1_lblName = Build.Kids<UILabel>("boy", ui, 4);
        l.tab1_lblDressName = Build.Kids<UILabel>("boyDress", ui, 4);
        l.sliderSp = Build.Kids<UISlider>("spBar", ui, 4);
        l.sp2dDirect = Build.Add<UI2DSprite>("direct", ui);
        l.sp2dDirect.gameObject.SetActive(false);
        l.directParticle = Build.Kids<Transform>("directParticle", ui, 4).Select(t => t.gameObject).ToArray();
        foreach (GameObject p in l.directParticle) p.SetActive(false);
        l.particleDress = Build.Go("particleDress", ui);
        l.goSDressBtn = Build.Go("sDress", ui, typeof(UIButton), typeof(UILabel));
        Build.Go("price", l.goSDressBtn);
        l.trLagPos = Build.Go("lag", ui).transform;
        l.goWing = Build.Go("wingOffer", Build.Go("pkgs", ui, typeof(UITable)));
        l.blockObj = Build.Go("block", ui);
        Build.Go("bot", ui, typeof(TweenPosition));
        Build.Go("Panel_3D", ui, typeof(Animator));
        Build.Go("lblTip", ui, typeof(UILabel), typeof(SetString));

        Transform c = Build.Panel("Panel_puStyleup", ui);
        l.puStyleUp_lblNext = Build.Kids<UILabel>("next", c, 3);
        l.puStyleUp_spNext = Build.Kids<UI2DSprite>("nextImg", c, 2);
        l.puStyleUp_lblLast = Build.Kids<UILabel>("last", c, 4);
        l.puStyleUp_spLast = Build.Kids<UI2DSprite>("lastImg", c, 2);
        l.puStyleUp_lblTip = Build.Kids<UILabel>("tip", c, 2);
        Build.Panel("Panel_puStyleUpT0", ui);
        Build.Panel("Panel_puStyleUpT1", ui);
        c = Build.Panel("Panel_snsShare", ui);
        Build.Go("snsShareMent", c, typeof(UILabel));
        l.goShareTW = Build.Go("shareTW", c);
        c = Build.Panel("Panel_puFavor", ui);
        c.gameObject.AddComponent<Animator>();
        l.sliderFavor = Build.Kids<UISlider>("favor", c, 4);
        l.lblFavor = Build.Kids<UILabel>("ending", c, 4);
        c = Build.Panel("Panel_puPkgAll", ui);
        Build.Go("check", Build.Go("closeToday", c)).SetActive(false);
        var gift = Build.Panel("Panel_puBuyDress", ui, typeof(UI_puBuyDress)).parent.GetComponent<UI_puBuyDress>();
        gift.lblInfo = Build.Kids<UILabel>("info", gift, 3);
        gift.sp2d = Build.Add<UI2DSprite>("boy", gift);
        Build.Open(ui);
        return l;
    }

    [Fact]
    public void AStyleDressAndTheRestOfItsStyleAreBoughtWithCandyWornAndTakenOff()
    {
        Scene_lobby l = Lobby();
        GameObject btn = Button(l.tab0_lblPrice[0]);
        DressTable[] rows = XMLTableManager.dressTable.Where(t => t.style == 0).ToArray();
        Build.Click(l, btn);
        Assert.True(Shown("Panel_puStyleup"));
        Assert.Equal(rows[0].name, l.puStyleUp_lblNext[0].text);
        Build.Press(l, "puStyleUpT0");
        Assert.Equal(Localization.Get("text34"), Popup());
        Assert.False(Shown("Panel_puStyleUpT0"));

        PDataBase.AddWealth((ulong)(rows[0].PriceInfo.Value + rows[1].SalePriceInfo.Value), WealthInfo.Type.cash);
        Build.Press(l, "puStyleUpT0");
        Build.Press(l, "buyItem");
        Assert.Equal((1, 0), (PData.DressLv[0], PData.CurDress));
        Assert.Equal(rows[1].SalePriceInfo.Value, PDataBase.wealth[1].Value);
        Assert.True(Shown("Panel_snsShare"));
        Assert.Equal(PData.SP[0] / 100f, l.sliderSp[0].value);
        Assert.Equal(rows[1].name, l.tab0_lblName[0].text);

        Build.Click(l, btn);
        Build.Press(l, "puStyleUpT1");
        Build.Press(l, "buyPkg");
        Assert.Equal((4, 3), (PData.DressLv[0], PData.CurDress));
        Assert.Equal(0UL, PDataBase.wealth[1].Value);
        Assert.Equal(("off", Localization.Get("text21")), (btn.name, btn.GetComponent<UILabel>().text));
        Build.Click(l, btn);
        Assert.Equal((-1, "on"), (PData.CurDress, btn.name));
        Build.Click(l, btn);
        Assert.Equal((3, "off"), (PData.CurDress, btn.name));
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void ABoysDressIsGivenWithCandyThenWornAndTakenOff()
    {
        Scene_lobby l = Lobby();
        GameObject btn = Button(l.tab1_lblPrice[1]);
        BoyTable boy = XMLTableManager.boyTable[1];
        Build.Click(l, btn);
        Assert.Equal(boy.dressName, UI_puBuyDress.Instance.lblInfo[0].text);
        Transform panel = GameObject.Find("Panel_puBuyDress").transform.GetChild(0);
        Build.Press(l, "gift", panel);
        Assert.Equal(Localization.Get("text34"), Popup());
        Assert.Equal(0, PData.boy[1].dressState);

        PDataBase.AddWealth(boy.DressPriceInfo.Value, WealthInfo.Type.cash);
        Build.Press(l, "gift", panel);
        Assert.Equal(0UL, PDataBase.wealth[1].Value);
        Assert.Equal((int)Enums.ItemState.wearing, PData.boy[1].dressState);
        Assert.Equal((int)Enums.StoryState.opened, PDataBase.storyState[1, 7]);
        Assert.Equal("offBoy", btn.name);
        Assert.True(Shown("Panel_snsShare") && l.boySNS.gameObject.activeSelf);
        Assert.Equal(1, l.boySNS.chIdx);
        Build.Click(l, btn);
        Assert.Equal(((int)Enums.ItemState.wearable, "onBoy"), (PData.boy[1].dressState, btn.name));
        Build.Click(l, btn);
        Assert.Equal(((int)Enums.ItemState.wearing, "offBoy"), (PData.boy[1].dressState, btn.name));
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheSpecialDressComesWithItsPackageAndIsTakenOffAndWornAgain()
    {
        Scene_lobby l = Lobby();
        Day7InappManager.StandInApprove("rental_glo_package_witch", 0, 0);
        Assert.True(PData.SDress);
        Assert.Equal(16, PData.CurDress);
        Assert.True(Shown("Panel_snsShare") && l.playerSNS.gameObject.activeSelf);
        GameObject btn = l.goSDressBtn;
        Assert.Equal(("sDress0", Localization.Get("text21")), (btn.name, btn.GetComponent<UILabel>().text));

        Build.Click(l, btn);
        Assert.Equal((-1, "sDress1"), (PData.CurDress, btn.name));
        Build.Click(l, btn);
        Assert.Equal((16, "sDress0"), (PData.CurDress, btn.name));
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheFavorPopupShowsEachBoysFavorAndClosesAfterItOpened()
    {
        PData.boy[2].AddFavor(300);
        Scene_lobby l = Lobby();
        Build.Press(l, "puFavor");
        Assert.True(Shown("Panel_puFavor"));
        Assert.Equal(PData.boy[2].Favor / 380f, l.sliderFavor[2].value);
        Assert.Equal((Localization.Get("text186"), Localization.Get("text188")), (l.lblFavor[0].text, l.lblFavor[2].text));

        Build.Press(l, "closePuFavor");
        Simulation.Run(2f);
        Assert.True(Shown("Panel_puFavor"));
        Build.Press(l, "closePuFavor");
        Simulation.Run(1.1f);
        Assert.False(Shown("Panel_puFavor"));

        Build.Press(l, "tab1");
        Assert.Equal(StringTable.GetMent(Enums.StringTableType.lobby1), GameObject.Find("lblTip").GetComponent<UILabel>().text);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheDailyPackageOpensOnceADayThenTheDirectRouteLeadsToTheBoysStories()
    {
        Scene_lobby.directIdx = 2;
        Scene_lobby l = Lobby();
        Simulation.Run(3.1f);
        Assert.True(Shown("Panel_puPkgAll"));
        Assert.False(l.sp2dDirect.gameObject.activeSelf);

        Build.Click(l, GameObject.Find("closeToday"));
        Assert.False(Shown("Panel_puPkgAll"));
        Assert.False(PDataBase.activeDailyPackage);
        Assert.True(l.sp2dDirect.gameObject.activeSelf && l.directParticle[2].activeSelf);
        Assert.Equal(string.Format(Localization.Get("text31"), 1), GameObject.Find("UIFramework/toast").GetComponent<UILabel>().text);

        Build.Press(l, "choice");
        Assert.Equal("storyList", Top());
        Assert.Equal((2, -1), (PData.curBoyIdx, Scene_lobby.directIdx));
        Assert.Empty(Simulation.Errors);
    }
}
