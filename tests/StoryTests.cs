/*
 * Builds the widget trees of the story, story list and album scenes under the current scene's
 * root, then plays one boy's story through them. The StoryWorld helpers make named GameObjects,
 * popups whose content starts hidden, and buttons whose BoxCollider serves as their enabled flag.
 * Tap sends OnClick with a named object and then runs simulated time. Root is read from
 * BCSceneManager's current scene, so a scene must be loaded through UIManager before its builder
 * runs. Each builder ends with a frame, which comes after the scene's fields are set. StoryTests
 * covers lines and choices, favor and episode opening, hints, date items, the prologue, the boy
 * choice, album rewards and replayed endings.
 */
using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using Xunit;

// The story screens' widgets, built as their scenes hold them, under the top scene's root.
public abstract class StoryWorld : World
{
    /// <summary>
    /// Every built object passes through here: it is parented first and then left active unless
    /// active is false.
    /// </summary>
    protected static GameObject Go(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    protected static T Add<T>(string name, Transform parent) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    protected static T[] Many<T>(int count, Transform parent) where T : Component
    {
        // Names are the parent's name plus an index: three under player4Story are player4Story0 to
        // player4Story2, so siblings stay findable by name.
        return Enumerable.Range(0, count).Select(i => Add<T>(parent.name + i, parent)).ToArray();
    }

    protected static Transform Root
    {
        // Read on each use, so it follows whichever scene is current after the last LoadLevel.
        get { return BCSceneManager.Instance.CurrentScene().scene.transform; }
    }

    // What UIManager.OpenPu finds: an active holder whose first child, the content, starts hidden.
    protected static Transform Popup(string name)
    {
        // Returns the hidden content, so callers put the popup's widgets inside it and Shown can
        // read its active flag later.
        return Go("content", Go(name, Root).transform, false).transform;
    }

    protected static bool Shown(string popup)
    {
        // GameObject.Find returns only active objects, so the holder must stay active while only
        // its first child is toggled.
        return GameObject.Find(popup).transform.GetChild(0).gameObject.activeSelf;
    }

    // A tap on the scene's own button of that name, or on one made for the tap.
    protected static void Tap(Component scene, string button, float seconds = 1f)
    {
        // If no object has that name, a new one is made so that OnClick still receives an object
        // with it. The given seconds of simulated time then run, 1 by default.
        scene.SendMessage("OnClick", GameObject.Find(button) ?? new GameObject(button));
        Simulation.Run(seconds);
    }

    protected static void Push(UIManager.Scene scene)
    {
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, scene);
    }

    // Buttons as a scene holds them before it unlocks them: a hidden mark, then a label.
    protected static UIButton[] Buttons(string name, int count)
    {
        // Each button starts with its collider disabled, so Enabled reports true only after the
        // scene turns it on. Names run name0, name1 and so on, for example reward0, which the
        // album test taps.
        return Enumerable.Range(0, count).Select(i =>
        {
            var button = Add<UIButton>(name + i, Root);
            button.gameObject.AddComponent<BoxCollider>().enabled = false;
            Go("mark", button.transform, false).AddComponent<UISprite>();
            Add<UILabel>("lbl", button.transform);
            return button;
        }).ToArray();
    }

    protected static bool Enabled(Component button)
    {
        return button.GetComponent<BoxCollider>().enabled;
    }

    protected static UI_Boy Boy(string name, Transform parent)
    {
        var boy = Add<UI_Boy>(name, parent);
        // Seven 2D sprites named after the boy object, for example boy0 to boy6.
        boy.sp2d = Many<UI2DSprite>(7, boy.transform);
        return boy;
    }

    static void Mask(Transform popup)
    {
        Transform mask = Add<UI_Mask4Boy>("mask", popup).transform;
        mask.gameObject.AddComponent<UI2DSprite>();
        Boy("boy", mask);
        Add<UILabel>("lbl", mask);
    }

    /// <summary>
    /// The cat is built inactive and activated only after ment, ball and spItem are set.
    /// </summary>
    static UI_Cat Cat(Transform parent)
    {
        GameObject go = Go("cat4Story", parent, false);
        var cat = go.AddComponent<UI_Cat>();
        cat.ment = Add<UILabel>("ment", go.transform).gameObject;
        cat.ball = Many<MeshRenderer>(2, go.transform);
        cat.spItem = Many<UISprite>(7, Add<UIPanel>("items", go.transform).transform);
        cat.spItem[3].gameObject.AddComponent<UIButton>();
        go.SetActive(true);
        return cat;
    }

    protected static Scene_story BuildStory()
    {
        Transform root = Root;
        Add<UICamera>("UICamera", root);
        // The plain holders come first. Each name in the later list gets a hidden child named
        // shown, which carries a sprite, a 2D sprite, a TweenAlpha and a label.
        foreach (string n in "skip Panel_cover pageBuyHint bot".Split(' '))
            Go(n, root);
        foreach (string n in "sp2dCover sp2dRibbon lblTitle lblSubtitle".Split(' '))
            Add<UILabel>(n, root).gameObject.AddComponent<UI2DSprite>();
        foreach (string n in "favorBuff flashback goBooster camera bgIllustMini bgIllustFull bgCut ContainerChoiceFavor ContainerChoiceBuff".Split(' '))
        {
            GameObject shown = Go("shown", Go(n, root).transform, false);
            shown.AddComponent<UISprite>();
            shown.AddComponent<UI2DSprite>();
            shown.AddComponent<TweenAlpha>();
            Add<UILabel>("lbl", shown.transform);
        }
        Transform chr = Go("chr", root).transform;
        var player = Add<UI_Player>("player4Story", chr);
        player.sp = Many<UISprite>(8, player.transform);
        player.sp2d = Many<UI2DSprite>(2, player.transform);
        player.sp2dAcc = Many<UI2DSprite>(2, player.transform);
        player.sp2dBody = Add<UI2DSprite>("body", player.transform);

        Transform popup = Popup("Panel_puFavor");
        Mask(popup);
        Add<UILabel>("puFavor_lbl0", popup);
        Add<UILabel>("puFavor_lbl1", popup);
        popup = Popup("Panel_buyHint");
        Boy("boy", popup);
        Add<SetString>("hint", popup).gameObject.AddComponent<UILabel>();
        popup = Popup("Panel_IAB");
        // Four IAB pages; the cat is built on the third, iab2.
        GameObject[] iab = Enumerable.Range(0, 4).Select(i => Go("iab" + i, popup)).ToArray();
        Cat(iab[2].transform);
        foreach (string n in "puIAB_sp2dItem puIAB_lblItem puIAB_lblMent puIAB_lblC0 puIAB_lblC1 puIAB_price".Split(' '))
            Add<UILabel>(n, popup).gameObject.AddComponent<UI2DSprite>();
        Add<UI2DSprite>("illustMini", Popup("Panel_illustMini"));
        Add<UI2DSprite>("illust", Popup("Panel_illustFull"));

        // Scene_story is added last so that its fields can point at the objects built above before
        // the closing frame runs.
        var story = Add<Scene_story>("Scene_story", root);
        story.player = player;
        story.boy = Boy("boy4Story", chr);
        story.cat = Cat(chr);
        story.sp2dExtra = Many<UI2DSprite>(2, Go("extra", chr).transform);
        story.goChr = player.gameObject;
        story.aniChoice = Add<Animator>("aniChoice", root);
        story.IABPu_go = iab;
        story.illustMini_go = new[] { Go("mini0", root), Go("mini1", root) };
        story.particleWolf = Go("particleWolf", root);
        story.lblName = Add<UILabel>("lblName", root);
        story.lblLine = Add<UILabel>("lblLine", root);
        // choice0 to choice2 each carry an AnimatedAlpha and a UIButton; lblChoice keeps their
        // labels, and tests read the sprite through GetComponentInParent.
        story.lblChoice = Enumerable.Range(0, 3).Select(i =>
        {
            var button = Add<AnimatedAlpha>("choice" + i, root);
            button.gameObject.AddComponent<UIButton>();
            return Add<UILabel>("lbl", button.transform);
        }).ToArray();
        Simulation.Frame();
        return story;
    }

    // Aiden's story pushed as his list pushes it, opened past its cover.
    protected static Scene_story PlayStory(Enums.StoryType type, int typeIdx)
    {
        Simulation.Frame();
        // storyList lies under the story, which matches the asserts that storyList is on top when
        // the story ends.
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, UIManager.Scene.storyList, UIManager.Scene.main);
        // The dialog is chosen before the push, so the story that loads plays this type and index.
        DialogManager.SetDialog(type, Enums.ChrList.text212, typeIdx);
        Push(UIManager.Scene.story);
        Scene_story story = BuildStory();
        // 3 s lets the cover close before the first line is checked.
        Tap(story, "closeCover", 3f);
        return story;
    }

    protected static Scene_album BuildAlbum()
    {
        var album = Add<Scene_album>("Scene_album", Root);
        // 16 lock objects and 4 reward buttons; the previous, next and special buttons all start
        // collider-disabled from Buttons.
        album.goLock = Enumerable.Range(0, 16).Select(i => Go("lock" + i, Root)).ToArray();
        album.goReward = Buttons("reward", 4).Select(b => b.gameObject).ToArray();
        album.profile_lbl = Many<UILabel>(4, Go("profile", Root).transform);
        album.profile_sp = Add<UISprite>("profile_sp", Root);
        album.profile_slider = Add<UISlider>("profile_slider", Root);
        album.ui2dAlbumPrev = Buttons("prev", 5);
        album.ui2dAlbumNext = Buttons("next", 5);
        album.spAlbum = Buttons("special", 2);
        Simulation.Frame();
        return album;
    }

    protected static Scene_storyList BuildStoryList()
    {
        Transform root = Root;
        // Each entry is either Name or Name:label. The part before the colon names the
        // Panel_puName holder and the last part names its label, so BuyPotion gets a label called
        // BuyPotion and BuyPotionDate:puBPD_lbl one called puBPD_lbl.
        foreach (string n in "BuyPotion PotionCheck BuyPotionDate:puBPD_lbl PotionCheckDate:puPCD_lbl DressCheck:puDC_lbl PotionCheckSDate Ending SDate:puSDate_lbl Toast:puToast_lbl FavorCheck:epiCnt BuyDress".Split(' '))
        {
            Transform content = Popup("Panel_pu" + n.Split(':')[0]);
            Mask(content);
            Add<UISlider>("slider", content);
            Add<UILabel>(n.Split(':').Last(), content);
        }
        // The holder is found by name because it is active; the sprite goes into its hidden
        // content.
        Add<UI2DSprite>("puDC_sp2d", GameObject.Find("Panel_puDressCheck").transform.GetChild(0));
        // UI_puBuyDress sits on the holder, its info labels in the content and its sprite beside
        // the content.
        var dress = GameObject.Find("Panel_puBuyDress").AddComponent<UI_puBuyDress>();
        dress.lblInfo = Many<UILabel>(3, dress.transform.GetChild(0));
        dress.sp2d = Add<UI2DSprite>("sp2d", dress.transform);

        var list = Add<Scene_storyList>("Scene_storyList", root);
        list.boy = Boy("boy", root);
        list.boySNS = Boy("boySNS", root);
        list.profile_lbl = Many<UILabel>(4, Go("profile", root).transform);
        list.profile_sp = Add<UISprite>("profile_sp", root);
        list.profile_slider = Add<UISlider>("profile_slider", root);
        list.puBuyPotion_lblPrice = Many<UILabel>(2, Go("price", root).transform);
        list.potion_btn = Buttons("dateBtn", 4);
        Simulation.Frame();
        return list;
    }
}

public class StoryTests : StoryWorld
{
    static Scene_story ToQuestion(Scene_story story)
    {
        // Six taps on next and 0.5 s, the count these tests use to reach the first question.
        for (int i = 0; i < 6; i++) Tap(story, "next");
        Simulation.Run(0.5f);
        return story;
    }

    [Fact]
    public void LinesAdvanceOnNextAndAQuestionWaitsForAChoice()
    {
        Scene_story story = PlayStory(Enums.StoryType.normal, 0);
        Assert.Equal("The cafe on the corner is quiet this morning.", story.lblLine.text);
        Tap(story, "next");
        Assert.Equal("Aiden: You came! I saved you a seat.", story.lblName.text + ": " + story.lblLine.text);
        Tap(ToQuestion(story), "next");
        Assert.Equal("So, what do you like most about me?", story.lblLine.text);
        Assert.Equal(new[] { "Your smile.", "Your coffee taste.", "Nothing yet." }, story.lblChoice.Select(l => l.text));
        // The second choice must get its own reply line.
        Tap(story, "choice1");
        Assert.Equal("Ha! I'll take that as a yes.", story.lblLine.text);
        Assert.Empty(Simulation.Errors);
    }

    // Part 0 opens part 1 once its potion is above level 1; after part 2 the date (3) is passed
    // over and the next chapter's potion opens part 4; the favor buff adds constantsTable[10]; a
    // replay of a read part adds nothing, opens nothing and ends without the favor popup.
    [Theory]
    [InlineData(0, 2, 1, false, "10", 1)]
    [InlineData(0, 1, 1, false, "10", -1)]
    [InlineData(2, 1, 1, false, "10", 4)]
    [InlineData(0, 1, 1, true, "60", -1)]
    [InlineData(0, 2, 2, false, "0", -1)]
    public void AChoiceAddsItsFavorOnceOpensTheNextEpisodeAndItsPopupEndsTheStory(int typeIdx, int potionLv, int state, bool buff, string favor, int opened)
    {
        // Part 0 with its potion at level 2 opens part 1, and at level 1 opens nothing. Part 2
        // opens part 4. The buff row expects 60, and a replay with state 2 adds 0.
        PDataBase.UpdateStoryState(Enums.ChrList.text212, typeIdx, (Enums.StoryState)state);
        // typeIdx / 2 picks the potion: parts 0 and 2 use potions 0 and 1.
        PData.potion[typeIdx / 2].Lv = potionLv;
        if (buff)
        {
            PData.BuyDress(0);
            PData.CurPotion = 0;
            PData.CurDress = 0;
        }
        Scene_story story = ToQuestion(PlayStory(Enums.StoryType.normal, typeIdx));
        // choice0 is tapped twice; the favor check then shows the second tap added nothing.
        Tap(story, "choice0");
        Tap(story, "choice0");

        Assert.Equal(favor, PData.boy[0].favor);
        Assert.Equal(2, PDataBase.storyState[0, typeIdx]);
        // Across all 15 parts, exactly the expected index, or none, must be at state 1.
        Assert.Equal(opened < 0 ? new int[0] : new[] { opened }, Enumerable.Range(0, 15).Where(i => PDataBase.storyState[0, i] == 1));
        Tap(story, "next");
        Tap(story, "next");
        // A replay adds no favor and shows no favor popup.
        if (favor != "0")
        {
            Assert.Equal("+" + favor, GameObject.Find("puFavor_lbl1").GetComponent<UILabel>().text);
            Tap(story, "closePuFavor");
        }
        Assert.Equal("storyList", Top());
        Assert.Empty(Simulation.Errors);
    }

    [Theory]
    [InlineData(150, true)]
    [InlineData(100, false)]
    public void AHintBoughtWithCashMarksTheAnswer(ulong cash, bool bought)
    {
        // 150 cash buys the hint, leaving 0, and marks choice 0 with btn_p9_2 and the others with
        // btn_p9_1. 100 cash keeps all of it, leaves the sprites unset and shows text34 in lblMsg.
        PDataBase.AddWealth(cash, WealthInfo.Type.cash);
        Scene_story story = ToQuestion(PlayStory(Enums.StoryType.normal, 0));
        Tap(story, "pageBuyHint");
        Assert.Equal("Hint: Aiden likes honest answers.", GameObject.Find("hint").GetComponent<UILabel>().text);
        Tap(story, "buyHint");

        Assert.Equal(bought, PData.boy[0].hint);
        Assert.Equal(bought ? 0UL : cash, PDataBase.wealth[1].Value);
        Assert.Equal(bought ? new[] { "btn_p9_2", "btn_p9_1", "btn_p9_1" } : new string[3], story.lblChoice.Select(l => l.GetComponentInParent<UIButton>().normalSprite));
        // ?. turns the bought case into null when lblMsg is not found.
        Assert.Equal(bought ? null : Localization.Get("text34"), GameObject.Find("lblMsg")?.GetComponent<UILabel>().text);
        Assert.Empty(Simulation.Errors);
    }

    // Choice 0 gives the item (worth constantsTable[15] more once bought) and closes on the date's
    // illustration; refusing twice plays the other scene.
    [Theory]
    [InlineData(150, "closeItem0", "I'm glad you like them.", "40")]
    [InlineData(100, "closeItem0", "I'm glad you like them.", "30")]
    [InlineData(150, "closeItem1", "Sure. It's a nice day.", "30")]
    public void TheDateItemIsBoughtOrRefused(ulong cash, string item, string last, string favor)
    {
        PDataBase.AddWealth(cash, WealthInfo.Type.cash);
        // Sets the statics the list sets before a date: potion 0 at level 3.
        Scene_storyList.curStylePotionIdx4Date = 0;
        Scene_storyList.curStylePotionLv4Date = 3;
        Scene_story story = PlayStory(Enums.StoryType.dateN, 3);
        for (int i = 0; i < 3; i++) Tap(story, "next");
        Assert.True(Shown("Panel_IAB"));
        // With 150 cash, buyItem spends all of it and marks isSNSShare[0,0,0], even in the row
        // that refuses afterwards. With 100 cash nothing changes, so cash % 150 gives 0 or 100.
        Tap(story, "buyItem", 7f);
        Tap(story, item);
        // Refusing takes two taps on closeItem1.
        if (item == "closeItem1") Tap(story, item);
        Tap(story, "next");
        Assert.Equal(last, story.lblLine.text);
        Tap(story, "next", 4f);
        if (item == "closeItem0") Tap(story, "closeIllust");

        Assert.Equal(cash == 150, PDataBase.isSNSShare[0, 0, 0]);
        Assert.Equal(cash % 150, PDataBase.wealth[1].Value);
        Assert.Equal(favor, PData.boy[0].favor);
        Tap(story, "closePuFavor");
        Assert.Equal("storyList", Top());
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void ThePrologueRunsFromTheFirstStartAfterTheDownloadToItsClear()
    {
        Simulation.Frame();
        // On this save, a finished download leads to prolog.
        UIManager.onABDownloadComplete(true);
        Assert.Equal("prolog", Top());
        var prolog = Add<Scene_prolog>("Scene_prolog", Root);
        prolog.lblProlog = Add<UILabel>("lblProlog", Root);
        var animation = Add<PrologAniEvent>("prologAni", Root);
        animation.SendMessage("NextStep");
        Assert.Equal("Prologue 1, line 1.\nPrologue 1, line 2.\nPrologue 1, line 3.", prolog.lblProlog.text);
        // Six NextStep calls in all bring prologue 5 and push the story.
        for (int i = 0; i < 5; i++) animation.SendMessage("NextStep");
        Assert.StartsWith("Prologue 5", prolog.lblProlog.text);
        Assert.Equal("story", Top());

        Scene_story story = BuildStory();
        Simulation.Run(1f);
        Assert.Equal("A year ago, I still had a dream and a little shop.", story.lblLine.text);
        // Eight taps leave the prologue uncleared; the ninth sets IsClearProlog and reaches
        // ingame.
        for (int i = 0; i < 8; i++) Tap(story, "next");
        Assert.False(PDataBase.IsClearProlog);
        Tap(story, "next");
        Assert.True(PDataBase.IsClearProlog);
        Assert.Equal("ingame", Top());
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheSettledCardPicksTheBoyWhoseStoryListOpens()
    {
        Simulation.Frame();
        PDataBase.ClearTutorial(0);
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, UIManager.Scene.choiceBoy, UIManager.Scene.main);
        var choice = Add<Scene_choice>("Scene_choice", Root);
        choice.goScroll = Go("scroll", Root);
        Add<UIGrid>("grid", choice.goScroll.transform).cellWidth = 400;
        // A target of -800 with 400-wide cells settles on card 2 (800 / 400), so after 2 s card
        // 2's ment and dot_on show, and choice opens the list with boyIdx 2.
        choice.goScroll.AddComponent<SpringPanel>().target = new Vector3(-800, 0, 0);
        choice.lblMent = Add<UILabel>("ment", Go("bubble", Root).transform);
        choice.sp2dDot = Many<UI2DSprite>(4, Go("dots", Root).transform);
        choice.spDot = new[] { Resources.Load<Sprite>("dot_off"), Resources.Load<Sprite>("dot_on") };
        Simulation.Run(2f);
        Assert.Equal(PData.boy[2].choiceMent, choice.lblMent.text);
        Assert.Equal("dot_on", choice.sp2dDot[2].sprite2D.name);
        Tap(choice, "choice");

        Assert.Equal("storyList", Top());
        Assert.Equal(2, BuildStoryList().boyIdx);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void TheAlbumUnlocksByPotionLevelAndPaysEachPageOnce()
    {
        Simulation.Frame();
        // Potions 0, 4, 8, 12 and 1 at level 3 unlock slots 0, 1, 4, 8 and 12, and the other
        // eleven stay locked.
        foreach (int i in new[] { 0, 4, 8, 12, 1 }) PData.potion[i].Lv = 3;
        Push(UIManager.Scene.album);
        Scene_album album = BuildAlbum();
        Assert.Equal(new[] { 2, 3, 5, 6, 7, 9, 10, 11, 13, 14, 15 }, Enumerable.Range(0, 16).Where(i => album.goLock[i].activeSelf));
        Assert.Equal(new[] { true, false, false, false }, album.goReward.Select(r => Enabled(r.transform)));
        // Only reward 0 is enabled; it pays 10 cash and turns off.
        Tap(album, "reward0");
        Assert.Equal(10UL, PDataBase.wealth[1].Value);
        Assert.False(Enabled(album.goReward[0].transform));

        // Popping and pushing rebuilds the album from the saved state, where the claimed page
        // shows btn_p12_3 and stays disabled.
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
        Push(UIManager.Scene.album);
        album = BuildAlbum();
        Assert.Equal("btn_p12_3", album.goReward[0].GetComponent<UIButton>().normalSprite);
        Assert.False(Enabled(album.goReward[0].transform));
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void AnOpenedEndingIsReplayedFromTheAlbumThroughTheStoryScene()
    {
        Simulation.Frame();
        PDataBase.OpenEnding(Enums.ChrList.text212, Enums.EndingType.sad);
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, UIManager.Scene.album, UIManager.Scene.main);
        // Only the sad ending is open, so only ui2dAlbumPrev[4] is enabled.
        Assert.Equal(new[] { false, false, false, false, true }, BuildAlbum().ui2dAlbumPrev.Select(Enabled));
        Tap(Object.FindObjectOfType<Scene_album>(), "endingSad");
        Assert.Equal("story", Top());

        Scene_story story = BuildStory();
        Tap(story, "closeCover", 3f);
        Assert.Equal("Rain again, like the night we met.", story.lblLine.text);
        // Four taps bring the full illustration, and closing it returns to album rather than main.
        for (int i = 0; i < 4; i++) Tap(story, "next", 3f);
        Assert.True(Shown("Panel_illustFull"));
        Tap(story, "closeIllust");

        Assert.Equal("album", Top());
        Assert.False(Scene_storyList.midAd);
        Assert.Empty(Simulation.Errors);
    }
}
