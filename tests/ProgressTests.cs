using System.Linq;
using FenbeNia;
using XMLTable;
using Xunit;

public class ProgressTests : World
{
    static int Row(int mainType, int subType, int lv)
    {
        return int.Parse(XMLTableManager.shopUpgradeTable.Where(t => t.mainType == mainType && t.subType == subType).ElementAt(lv).value);
    }

    [Fact]
    public void WealthIsCheckedChargedAndReloaded()
    {
        PDataBase.AddWealth(100, WealthInfo.Type.BP);
        PDataBase.AddWealth(50, WealthInfo.Type.cash);
        PData.BallBP = 30;

        Assert.Equal(Enums.ErrorCode.S_OK, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.BP, 120)));
        Assert.Equal(100UL, PDataBase.wealth[0].Value);
        Assert.Equal(Enums.ErrorCode.S_OK, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.BP, 120), true));
        Assert.Equal(10UL, PDataBase.wealth[0].Value);
        Assert.Equal(0, PData.BallBP);
        Assert.Equal(Enums.ErrorCode.E_NoCash, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, 80), true));
        Assert.Equal(Enums.ErrorCode.S_OK, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, 20), true));

        Reload();
        Assert.Equal(10UL, PDataBase.wealth[0].Value);
        Assert.Equal(30UL, PDataBase.wealth[1].Value);
    }

    [Fact]
    public void PotionUpgradeOpensItsStoryUpToTheCap()
    {
        GameData.Potion potion = PData.potion[4];
        for (int i = 0; i < 4; i++) potion.Upgrade();

        Assert.Equal(3, potion.Lv);
        Assert.Equal((int)Enums.StoryState.opened, PDataBase.storyState[potion.tbl.style, PData.StoryParse(potion.tbl.grade, 1)]);
        Assert.Equal(0, PDataBase.storyState[potion.tbl.style, PData.StoryParse(potion.tbl.grade, 2)]);
        Assert.True(Scene_ingame.nonReadPrevStory);
        Reload();
        Assert.Equal(3, PData.potion[4].Lv);
    }

    [Fact]
    public void UpgradesChangeBPAsTheTablesSay()
    {
        PDataBase.ClearTutorial(0);
        PData.UpgradeBooster(0);
        Assert.Equal(Row(0, 0, 1), PData.GetBP);
        PData.UpgradeAccessory(0);
        Assert.Equal(Row(0, 0, 1) + (int)(Row(0, 0, 1) * (Row(2, 0, 1) / 100f)), PData.GetBP);

        PData.cat.UpgradeCatPaw(3);
        PData.cat.UpgradeCatPaw(4);
        Assert.Equal(Row(1, 4, 1), PData.cat.MaxBP);
        Assert.Equal((int)(Row(1, 3, 1) * PData.cat.PawCnt), PData.cat.GetBP);

        Reload();
        Assert.Equal(1, PData.BoosterLv[0]);
        Assert.Equal(Row(1, 4, 1), PData.cat.MaxBP);
    }

    [Fact]
    public void DressesAreBoughtByLevelOrAllAtOnce()
    {
        PData.BuyDress(0);
        PData.BuyDress(0);
        PData.BuyAllDress(1);

        Assert.Equal(new[] { 2, 4 }, PData.DressLv.Take(2));
        Assert.Equal(XMLTableManager.dressTable[0].SP + XMLTableManager.dressTable[1].SP, PData.SP[0]);
        Assert.Equal(Enumerable.Range(4, 4).Sum(i => XMLTableManager.dressTable[i].SP), PData.SP[1]);
    }

    [Fact]
    public void BoyStateSurvivesAReload()
    {
        PData.boy[0].AddFavor(5);
        PData.boy[1].BuyDress();
        PData.boy[2].AddFavor(9);
        PData.boy[2].Ending();

        Reload();
        Assert.Equal(5, PData.boy[0].Favor - PData.SP[0]);
        Assert.Equal((int)Enums.ItemState.wearing, PData.boy[1].dressState);
        Assert.Equal((int)Enums.StoryState.opened, PDataBase.storyState[1, 7]);
        Assert.True(PData.boy[2].isClearEnding);
        Assert.Equal("0", PData.boy[2].favor);
    }
}
