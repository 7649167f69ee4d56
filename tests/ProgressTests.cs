/*
 * Exercises save data directly, without UI: wealth checks with and without charging, potion
 * upgrades that open stories, and a reload that must keep bought and earned progress.
 */
using FenbeNia;
using Xunit;

public class ProgressTests : World
{
    [Fact]
    public void WealthIsCheckedAndCharged()
    {
        PDataBase.AddWealth(100, WealthInfo.Type.BP);
        PDataBase.AddWealth(50, WealthInfo.Type.cash);
        PData.BallBP = 30;

        // Without the charge flag CheckWealth only answers; with it, 120 BP takes the 30 BallBP
        // first and then 90 of the 100, leaving 10 and BallBP 0.
        Assert.Equal(Enums.ErrorCode.S_OK, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.BP, 120)));
        Assert.Equal(100UL, PDataBase.wealth[0].Value);
        Assert.Equal(Enums.ErrorCode.S_OK, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.BP, 120), true));
        Assert.Equal(10UL, PDataBase.wealth[0].Value);
        Assert.Equal(0, PData.BallBP);
        // 80 exceeds the 50 cash and returns E_NoCash; 20 then leaves 30.
        Assert.Equal(Enums.ErrorCode.E_NoCash, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, 80), true));
        Assert.Equal(Enums.ErrorCode.S_OK, WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, 20), true));
        Assert.Equal(30UL, PDataBase.wealth[1].Value);
    }

    [Fact]
    public void PotionUpgradeOpensItsStoryUpToTheCap()
    {
        GameData.Potion potion = PData.potion[4];
        // Four upgrades stop at level 3, opening the story of step 1 but not of step 2.
        for (int i = 0; i < 4; i++) potion.Upgrade();

        Assert.Equal(3, potion.Lv);
        Assert.Equal((int)Enums.StoryState.opened, PDataBase.storyState[potion.tbl.style, PData.StoryParse(potion.tbl.grade, 1)]);
        Assert.Equal(0, PDataBase.storyState[potion.tbl.style, PData.StoryParse(potion.tbl.grade, 2)]);
        Assert.True(Scene_ingame.nonReadPrevStory);
    }

    [Fact]
    public void ProgressSurvivesAReload()
    {
        PDataBase.AddWealth(40, WealthInfo.Type.cash);
        WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, 10), true);
        PData.potion[4].Upgrade();
        PData.boy[0].AddFavor(5);
        PData.boy[1].BuyDress();
        PData.boy[2].Ending();

        Reload();
        Assert.Equal(30UL, PDataBase.wealth[1].Value);
        Assert.Equal(1, PData.potion[4].Lv);
        // The 5 added is checked as boy 0's Favor minus SP[0].
        Assert.Equal(5, PData.boy[0].Favor - PData.SP[0]);
        Assert.Equal((int)Enums.ItemState.wearing, PData.boy[1].dressState);
        Assert.Equal((int)Enums.StoryState.opened, PDataBase.storyState[1, 7]);
        Assert.True(PData.boy[2].isClearEnding);
    }
}
