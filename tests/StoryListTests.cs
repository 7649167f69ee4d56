/*
 * Tests one boy's story list screen. It covers episode buttons in the read, opened and locked
 * states, buying and drinking potions, dates that open once their episode is read, the popups that
 * start normal and special dates, and the ending chosen by favor. Each test first writes save
 * state through PDataBase and PData. OpenList then loads the list and builds its widgets with the
 * StoryWorld helpers. The test taps buttons by name and checks the top scene, the save arrays and
 * which popup's content is shown.
 */
using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using Xunit;

public class StoryListTests : StoryWorld
{
    /// <summary>
    /// The asserts read this boy's state from row 0 of PDataBase.storyState.
    /// </summary>
    const Enums.ChrList Aiden = Enums.ChrList.text212;

    /// <summary>
    /// The frame lets the UIManager start. Tutorial 0 is cleared and storyList is loaded with main
    /// given as the scene under it, and the widgets are built only after that load.
    /// </summary>
    static Scene_storyList OpenList()
    {
        Simulation.Frame();
        PDataBase.ClearTutorial(0);
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, UIManager.Scene.storyList, UIManager.Scene.main);
        return BuildStoryList();
    }

    /// <summary>
    /// The entry object is named by its index. Its first sprite carries the UIButton whose
    /// normalSprite the tests read, and its BoxCollider is the flag Enabled checks.
    /// </summary>
    static UI_Potion4Story Episode(int idx)
    {
        var episode = Add<UI_Potion4Story>("potion4Story", Go(idx.ToString(), Root).transform);
        episode.gameObject.AddComponent<BoxCollider>();
        episode.sp = Many<UISprite>(6, episode.transform);
        episode.sp[0].gameObject.AddComponent<UIButton>();
        episode.lbl = Add<UILabel>("lbl", episode.transform);
        return episode;
    }

    [Theory]
    [InlineData(100, "story")]
    [InlineData(99, "storyList")]
    public void EpisodesShowTheirStateAndALockedOneIsOpenedWithAPotionBoughtWithCash(int cash, string top)
    {
        // Episode 0 is read and 4 is opened. Episodes 0 and 4 must show btn_p7_1, 1 and 2 the lock
        // sprite, and only 2 is disabled.
        PDataBase.UpdateStoryState(Aiden, 0, Enums.StoryState.read);
        PDataBase.UpdateStoryState(Aiden, 4, Enums.StoryState.opened);
        PDataBase.AddWealth((ulong)cash, WealthInfo.Type.cash);
        Scene_storyList list = OpenList();
        UI_Potion4Story[] episodes = new[] { 0, 1, 2, 4 }.Select(Episode).ToArray();
        Simulation.Frame();
        Assert.Equal("Aiden - Hello", episodes[0].lbl.text);
        Assert.Equal(new[] { "btn_p7_1", "btn_p7_5_lock", "btn_p7_5_lock", "btn_p7_1" }, episodes.Select(e => e.sp[0].GetComponent<UIButton>().normalSprite));
        Assert.Equal(new[] { true, true, false, true }, episodes.Select(Enabled));

        // Tapping locked episode 1 offers a potion at 100. cash / 100 and cash % 100 give both
        // outcomes: 100 cash buys it, giving storyState[0,1] = 1 and 0 cash, while 99 cash buys
        // nothing, giving 0 and 99 and leaving storyList on top.
        list.SendMessage("OnClick", episodes[1].gameObject);
        Assert.True(Shown("Panel_puBuyPotion"));
        Assert.Equal("100", list.puBuyPotion_lblPrice[0].text);
        Tap(list, "buyPotion");
        Assert.Equal(top, Top());
        Assert.Equal(cash / 100, PDataBase.storyState[0, 1]);
        Assert.Equal((ulong)cash % 100, PDataBase.wealth[1].Value);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void AnOpenedEpisodeAsksForItsPotionFirst()
    {
        // Episode 4 is already opened, so tapping it asks to drink, and drink pushes the story
        // whose subtitle belongs to episode 4.
        PDataBase.UpdateStoryState(Aiden, 4, Enums.StoryState.opened);
        Scene_storyList list = OpenList();
        list.SendMessage("OnClick", Episode(4).gameObject);
        Assert.True(Shown("Panel_puPotionCheck"));
        Tap(list, "drink");

        Assert.Equal("story", Top());
        BuildStory();
        Assert.Equal("Aiden - Rain", GameObject.Find("lblSubtitle").GetComponent<UILabel>().text);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void DatesOpenOnceTheirEpisodeIsReadAndItsPotionOwned()
    {
        // Potion 0 at level 1 with episodes 2 and 6 read: opening the list must set
        // storyState[0,3] to 1, enable only the first two date buttons and show both the toast and
        // the special-date popup.
        PData.potion[0].Lv = 1;
        PDataBase.UpdateStoryState(Aiden, 2, Enums.StoryState.read);
        PDataBase.UpdateStoryState(Aiden, 6, Enums.StoryState.read);
        Scene_storyList list = OpenList();

        Assert.Equal(1, PDataBase.storyState[0, 3]);
        Assert.Equal("btn_p7_6", list.potion_btn[0].normalSprite);
        Assert.Equal(new[] { true, true, false, false }, list.potion_btn.Select(Enabled));
        Assert.True(Shown("Panel_puToast"));
        Assert.True(Shown("Panel_puSDate"));
        Assert.Empty(Simulation.Errors);
    }

    // Without a potion of his the date is bought (level 3 for once); an owned one must be drunk
    // first unless it is the current potion.
    [Theory]
    [InlineData(0, -1, 100, "Panel_puBuyPotionDate", "buyPotionDate", "story", 0, 3)]
    [InlineData(0, -1, 99, "Panel_puBuyPotionDate", "buyPotionDate", "storyList", -1, 0)]
    [InlineData(2, -1, 0, "Panel_puPotionCheckDate", "drinkDate", "story", 1, 2)]
    [InlineData(2, 1, 0, null, null, "story", 1, 0)]
    public void ANormalDateStartsByThePotionsOwned(int potionLv, int curPotion, int cash, string popup, string button, string top, int potionIdx, int lv)
    {
        // Row by row: no potion with 100 cash buys the date into potion 0 at level 3; 99 cash
        // leaves the index at -1 on storyList; an owned level-2 potion is drunk, giving index 1,
        // level 2; a current potion 1 shows no popup and the level stays 0.
        PData.potion[1].Lv = potionLv;
        PData.CurPotion = curPotion;
        PDataBase.AddWealth((ulong)cash, WealthInfo.Type.cash);
        // Reset because this static field keeps its value between tests.
        Scene_storyList.curStylePotionLv4Date = 0;
        Scene_storyList list = OpenList();
        Tap(list, "nDate0");
        if (popup != null)
        {
            Assert.True(Shown(popup));
            Tap(list, button);
        }

        Assert.Equal(top, Top());
        Assert.Equal(potionIdx, Scene_storyList.curStylePotionIdx4Date);
        Assert.Equal(lv, Scene_storyList.curStylePotionLv4Date);
        Assert.Empty(Simulation.Errors);
    }

    // Not owned: the dress is offered; owned: it is put on first; worn: another boy's potion is
    // checked; then the special date plays in the potion of his second chapter.
    [Theory]
    [InlineData(0, -1, "Panel_puBuyDress", null, "storyList")]
    [InlineData(1, -1, "Panel_puDressCheck", "onBoy", "story")]
    [InlineData(2, 4, "Panel_puPotionCheckSDate", "drinkSDate", "story")]
    public void TheSpecialDateStartsByDressState(int dressState, int curPotion, string popup, string button, string top)
    {
        // dressState 0 stays 0 and the list stays on top. States 1 and 2 both end at 2 with the
        // story pushed.
        PData.boy[0].dressState = dressState;
        PData.CurPotion = curPotion;
        Scene_storyList list = OpenList();
        Tap(list, "sDate");
        Assert.True(Shown(popup));
        if (button != null) Tap(list, button);

        Assert.Equal(top, Top());
        Assert.Equal(dressState == 0 ? 0 : 2, PData.boy[0].dressState);
        Assert.Empty(Simulation.Errors);
    }

    // Favor up to endingPoint[0] gives the normal ending, up to [1] the sad one, which closes on
    // its illustration; either opens its album entry and starts the boy anew.
    [Theory]
    [InlineData(0, 0, "The contract ends today.")]
    [InlineData(250, 1, "Rain again, like the night we met.")]
    public void TheEndingFollowsFavorAndOpensItsAlbumEntry(int favor, int ending, string line)
    {
        // Favor 0 takes ending 0 and favor 250 ending 1. Episode 14 read with potion 3 current
        // must enable the fourth button.
        PData.boy[0].AddFavor(favor);
        PDataBase.UpdateStoryState(Aiden, 14, Enums.StoryState.read);
        PData.CurPotion = 3;
        Scene_storyList list = OpenList();
        Assert.True(Enabled(list.potion_btn[3]));
        Tap(list, "ending");
        Assert.Equal("story", Top());
        Assert.True(PDataBase.isOpenEnding[0, ending]);
        Assert.True(PData.boy[0].isClearEnding);
        // Favor is reset to "0" once the ending is taken.
        Assert.Equal("0", PData.boy[0].favor);

        Scene_story story = BuildStory();
        Assert.Null(GameObject.Find("skip"));
        Tap(story, "closeCover", 3f);
        Assert.Equal(line, story.lblLine.text);
        // 3 + ending taps: 3 for the normal ending, 4 for the sad one, which then needs
        // closeIllust before main is on top.
        for (int i = 0; i < 3 + ending; i++) Tap(story, "next", 3f);
        if (ending == 1) Tap(story, "closeIllust");
        Assert.Equal("main", Top());
        Push(UIManager.Scene.album);
        Scene_album album = BuildAlbum();
        // The normal ending's album entry is spAlbum[0]; the sad one's is ui2dAlbumPrev[4].
        Assert.True(Enabled(ending == 0 ? album.spAlbum[0] : album.ui2dAlbumPrev[4]));
        Assert.Empty(Simulation.Errors);
    }
}
