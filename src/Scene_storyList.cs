
/*
 * Runs the story list screen for the selected character. On start it reads that character, unlocks
 * date stories whose earlier story has been read, and fills the profile and the four story
 * buttons. It may also show end-of-episode, tutorial or mid-roll ad overlays, driven by static
 * flags set elsewhere. After that, every interaction arrives through OnClick, which branches on
 * the clicked object's name. A story choice either opens a buy or potion-check popup, or sets the
 * dialog through DialogManager and calls StartStory. Popups answer through the same OnClick, so
 * episodeIdx, dateIdx and isEnding carry the pending choice from the first click to the confirming
 * one.
 */
using UnityEngine;

using FenbeNia;

public class Scene_storyList : MonoBehaviour
{
    private enum State
    {
        initialize,
        process
    }

    private State state = State.initialize;


    #region public constant members

    /// <summary>
    /// Copied from PData.curBoyIdx in Init; indexes storyState rows, PData.boy and this character's
    /// potion block boyIdx*4 to boyIdx*4+3.
    /// </summary>
    public int boyIdx;
    /// <summary>
    /// These static flags outlive the scene; InitUI clears episodeEnd and midAd after acting on
    /// them, so each overlay appears once per setting.
    /// </summary>
    public static bool episodeEnd = false;
    public static bool midAd = false;
    public static bool review = false;

    /// <summary>
    /// Set by a "potion4Story" click and kept so that the later "buyPotion" or "drink" click acts
    /// on the same episode.
    /// </summary>
    public int episodeIdx;
    /// <summary>
    /// 0 selects date story 3; any other value selects story 11.
    /// </summary>
    private int dateIdx;
    /// <summary>
    /// Static so they can be read after the story scene loads; in the nDate flow, -1 means no
    /// potion in this character's block has a level above 0.
    /// </summary>
    public static int curStylePotionIdx4Date = 0;
    public static int curStylePotionLv4Date = 0;
    /// <summary>
    /// Tells a "drink" click whether the confirmed potion check belongs to the ending route or to a
    /// normal episode.
    /// </summary>
    bool isEnding = false;

    #endregion

    #region public members

    public UI_Boy boy;
    public UILabel[] profile_lbl;
    public UISprite profile_sp;
    public UISlider profile_slider;
    public UILabel[] puBuyPotion_lblPrice;
    public UIButton[] potion_btn;
    public UI_Boy boySNS;

    #endregion

    #region unity methods
    // Use this for initialization
    void Start()
    {
        // Init must run first because it sets boyIdx, which InitUI uses for every lookup.
        Init();
        InitUI();
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    #region custom methods

    /// <summary>
    /// Init this instance.
    /// </summary>
    void Init()
    {
        PDataBase.UpdateWealthInfo();

        boyIdx = PData.curBoyIdx;
        boy.SetBoy(boyIdx);
        // Runs before InitUI builds the buttons, so stories opened here are already reflected in
        // the button states.
        UpdateDateState();

        UIManager.AudioPlayMusic("closetpage");
    }

    void InitUI()
    {
        SetProfile();
        UpdateDateBtn();
        if (episodeEnd)
        {
            episodeEnd = false;
            GameObject goPu = UIManager.OpenPu("Panel_puFavorCheck");
            SetPuMask(goPu, UIManager.SetEndingLabel(boyIdx, new UILabel()));
            // Fill is favor divided by the third ending threshold; a favor of 150 against a
            // threshold string "300" gives 0.5. float.Parse throws if the string is not a number.
            goPu.GetComponentInChildren<UISlider>().value = PData.boy[boyIdx].Favor / float.Parse( Constants.endingPoint[2]);
            UILabel lbl = GameObject.Find("epiCnt").GetComponent<UILabel>();
            // Replaces $1 with 12 minus nextEpisode; a nextEpisode of 9 shows "3".
            lbl.text = Localization.Get("text142").Replace("$1", (12 - PData.boy[boyIdx].nextEpisode).ToString());
        }

        // 튜토리얼
        if (PDataBase.isClearTutorial[(int)Enums.Tutorial.main] == false)
        {
            // The tutorial overlay is added on every scene start until the main tutorial is marked
            // cleared.
            NGUITools.AddChild(gameObject, Resources.Load<GameObject>("prefab/Panel_Tutorial"));
        }

        if (midAd)
        {
            Day7ADLib.Instance.ShowADMid(Day7ADLib.AniType.none);
            midAd = false;
        }

        UIManager.SetActiveOfferwallBtn();
    }

    /// <summary>
    /// 데이트 스토리 오픈 상태 갱신
    /// </summary>
    void UpdateDateState()
    {
        // Date stories unlock only when the first potion of this character's block has a level
        // above 0; for boyIdx 2 that is potion 8.
        if (PData.potion[boyIdx * 4].Lv > 0)
        {
            // Story 3 opens once story 2 is read; testing for closed first means the toast appears
            // only on the actual transition.
            if (PDataBase.storyState[boyIdx, 3] == (int)Enums.StoryState.closed && PDataBase.storyState[boyIdx, 2] == (int)Enums.StoryState.read)
            {
                PDataBase.UpdateStoryState((Enums.ChrList)boyIdx, 3, Enums.StoryState.opened);
                SetToast("1");
            }

            // Same rule for story 11 once story 10 is read.
            if (PDataBase.storyState[boyIdx, 11] == (int)Enums.StoryState.closed && PDataBase.storyState[boyIdx, 10] == (int)Enums.StoryState.read)
            {
                PDataBase.UpdateStoryState((Enums.ChrList)boyIdx, 11, Enums.StoryState.opened);
                SetToast("2");
            }
        }

        // Unlike the two date stories above, the special date prompt needs no potion level; it
        // reappears on each start while story 6 is read and story 7 is not.
        if (PDataBase.storyState[boyIdx, 7] != (int)Enums.StoryState.read && PDataBase.storyState[boyIdx, 6] == (int)Enums.StoryState.read)
        {
            SetPuMask(UIManager.OpenPu("Panel_puSDate"));
            GameObject.Find("puSDate_lbl").GetComponent<UILabel>().text = string.Format(Localization.Get("text9"), XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.fpDateSpecial].Value);
        }
    }

    void SetToast(string idx)
    {
        UIManager.OpenPu("Panel_puToast");
        // GameObject.Find only finds active objects, so the toast popup must be opened before its
        // label is looked up.
        GameObject.Find("puToast_lbl").GetComponent<UILabel>().text = string.Format(XMLTable.StringTable.GetMent(Enums.StringTableType.openDate), idx);
    }

    /// <summary>
    /// 보이프로필 셋팅
    /// </summary>
    void SetProfile()
    {
        XMLTable.BoyTable tbl = XMLTableManager.boyTable[boyIdx];

        profile_lbl[0].text = Localization.Get("text6") + tbl.name;
        profile_lbl[1].text = string.Format(Localization.Get("text7"), tbl.age);
        profile_lbl[2].text = Localization.Get("text8") + tbl.desc;
        profile_lbl[3].text = Constants.GetFavorKor(boyIdx);
        // The sprite suffix is 1-based: boyIdx 0 gives "profilebox_p6_1_c1".
        profile_sp.spriteName = "profilebox_p6_1_c" + (boyIdx + 1);
        profile_slider.value = PData.boy[boyIdx].Favor / float.Parse( Constants.endingPoint[2]);
    }

    ///<summary>
    ///스토리 버튼 셋팅
    /// </summary>
    void UpdateDateBtn()
    {
        // Each row pairs a story number with a sprite for the potion_btn at the same index; the
        // loop uses the first three rows, and row 3 only supplies the ending sprite used after the
        // loop.
        string[,] arr = { {"3", "btn_p7_6"},
            {"7", "btn_p7_7" },
            {"11", "btn_p7_6" },
            {"0", "btn_p7_8ending" } };

        for (int i = 0; i < 3; i++)
        {
            // A button gets its sprite and collider when its story is opened or read and the story
            // before it is read; for example, row 1 needs story 7 opened and story 6 read. Title
            // and child 1 appear only once the story itself is read.
            if (PDataBase.storyState[boyIdx, int.Parse(arr[i, 0])] >= (int)Enums.StoryState.opened
                && PDataBase.storyState[boyIdx, int.Parse(arr[i, 0]) - 1] == (int)Enums.StoryState.read)
            {//첫번째 엔딩후 플레이한 기록이 있는 경우 NDate이미지를 바꿈

                potion_btn[i].normalSprite = arr[i, 1];
                potion_btn[i].GetComponent<BoxCollider>().enabled = true;
                if (PDataBase.storyState[boyIdx, int.Parse(arr[i, 0])] == (int)Enums.StoryState.read)
                {
                    potion_btn[i].GetComponentInChildren<UILabel>().text = XMLTable.StringTable.GetMent(Enums.StringTableType.storyTitle0 + boyIdx, int.Parse(arr[i, 0]));
                    potion_btn[i].transform.GetChild(1).gameObject.SetActive(true);
                }
            }
            else if (PDataBase.storyState[boyIdx, int.Parse(arr[i, 0]) - 1] == (int)Enums.StoryState.read)
            {
                potion_btn[i].GetComponent<BoxCollider>().enabled = true;
            }
        }

        // The ending button unlocks after story 14 is read, showing a per-character sprite on
        // child 0.
        if (PDataBase.storyState[boyIdx, 14] == (int)Enums.StoryState.read)
        {
            potion_btn[3].normalSprite = arr[3, 1];
            potion_btn[3].transform.GetChild(0).gameObject.SetActive(true);
            potion_btn[3].transform.GetChild(0).GetComponent<UISprite>().spriteName = "btn_p7_8ending_c" + (boyIdx + 1);
            potion_btn[3].GetComponent<BoxCollider>().enabled = true;
        }
    }

    void SetOnetimePotion4Date()
    {
        // For boyIdx 2, dateIdx 0 gives potion 8 and any other dateIdx gives potion 10; the level
        // is fixed at 3.
        curStylePotionIdx4Date = dateIdx == 0 ? boyIdx * 4 : boyIdx * 4 + 2;
        curStylePotionLv4Date = 3;
    }

    void StartStory()
    {
        // Each story start requests a cloud save and then pushes the story scene.
        CloudDataManager.Instance.TryCloudSave();
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.story);
    }

    void SetPuMask(GameObject goPu, string s = null)
    {
        // SetMent runs only when a string is given; otherwise the mask keeps its current text.
        goPu.GetComponentInChildren<UI_Mask4Boy>().SetBoy(boyIdx);

        if(s != null)
            goPu.GetComponentInChildren<UI_Mask4Boy>().SetMent(s);
    }

    /// <summary>
    /// 엔딩의 경우 경험치 기준으루 연애의 엔딩중 하나를 활성 시킴
    /// </summary>
    void SetEndingDialog()
    {
        // Thresholds are tested in index order, and the first one with favor at or below
        // endingPoint[i] picks ending type i and dialog 15+i; favor between endingPoint[0] and
        // endingPoint[1] gives i=1 and dialog 16. If favor exceeds all three, no ending opens and
        // no dialog is set here.
        for (int i = 0; i < 3; i++)
        {
            if (PData.boy[boyIdx].Favor <= int.Parse( Constants.endingPoint[i]))
            {
                PDataBase.OpenEnding((Enums.ChrList)boyIdx, (Enums.EndingType)i);
                PData.NewGame(boyIdx);
                //EndStory설정
                DialogManager.SetDialog(Enums.StoryType.ending, (Enums.ChrList)boyIdx, 15 + i);
                break;
            }
        }
    }
    #endregion

    #region event methods

    void OnClick(GameObject gui)
    {
        if (UIManager.IsTutorialBtn(gui.name) == false)
            return;

        // An empty name matches no action and does nothing.
        if(gui.name == string.Empty) { }
        //----from---------------------------------------------------
        else if (gui.name == "back")
        {
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
        }
        else if (gui.name == "lobby")
        {
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POPFORNAME, UIManager.Scene.lobby);
        }
        //------------------------------------------------------

        //버튼 클릭시 -------------------------------------------
        //기본 스토리 선택시
        else if (gui.name == "potion4Story")
        {
            isEnding = false;

            // The episode number comes from the parent object's name, so those parents must be
            // named with integers or int.Parse throws.
            episodeIdx = int.Parse(gui.transform.parent.name);
            int potionIdx = PData.PotionParse(boyIdx, episodeIdx);
            
            // A closed story (state 0) must be bought while no ending is cleared; once an ending
            // is cleared, closed stories go on to the potion check instead.
            if (PDataBase.storyState[boyIdx, episodeIdx] == 0 && PData.boy[boyIdx].isClearEnding == false)
            {
                UIManager.OpenPu("Panel_puBuyPotion");
                puBuyPotion_lblPrice[0].text = XMLTableManager.potionTable[PData.PotionParse(boyIdx, episodeIdx)].priceDisposable;
            }
            else if (PData.CurPotion != potionIdx || PData.CurPotionLv != (episodeIdx + 1) % 4)
            {
                UIManager.OpenPu("Panel_puPotionCheck");
            }
            else
            {
                DialogManager.SetDialog(Enums.StoryType.normal, (Enums.ChrList)boyIdx, episodeIdx);
                StartStory();
            }
        }
        else if (gui.name == "buyPotion")
        {
            // On S_OK the episode is opened, nextEpisode advances and the story starts; any other
            // result offers the charge popup.
            if(WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, XMLTableManager.potionTable[PData.PotionParse(boyIdx, episodeIdx)].PriceDisposable), true) == Enums.ErrorCode.S_OK)
            {
                PDataBase.UpdateStoryState((Enums.ChrList)boyIdx, episodeIdx, Enums.StoryState.opened);
                PData.boy[boyIdx].nextEpisode++;
                DialogManager.SetDialog(Enums.StoryType.normal, (Enums.ChrList)boyIdx, episodeIdx);
                StartStory();
                UIManager.AudioPlay("gulp", 0.0f);

                string bName;
                Enums.ChrList value = (Enums.ChrList)boyIdx;
                bName = Localization.Get(value.ToString());

                BecomeOfferwallAds.Instance.SendRetention(bName + " 스토리 강제 오픈");
                CloudDataManager.Instance.TryCloudSave();
            }
            else
            {
                UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.okcancel, UIManager.OpenChargePu, null);
            }
        }
        else if (gui.name == "buyPotionDate")
        {
            // The price comes from the potion mapped to story 3 or 11, depending on dateIdx; the
            // story then runs on the fixed one-time potion from SetOnetimePotion4Date.
            if (WealthInfo.CheckWealth(new WealthInfo(WealthInfo.Type.cash, XMLTableManager.potionTable[PData.PotionParse(boyIdx, dateIdx == 0 ? 3 : 11)].PriceDisposable), true) == Enums.ErrorCode.S_OK)
            {
                PDataBase.UpdateStoryState((Enums.ChrList)boyIdx, dateIdx == 0 ? 3 : 11, Enums.StoryState.opened);
                SetOnetimePotion4Date();
                DialogManager.SetDialog(Enums.StoryType.dateN, (Enums.ChrList)boyIdx, dateIdx == 0 ? 3 : 11);
                StartStory();
                UIManager.AudioPlay("gulp", 0.0f);
                CloudDataManager.Instance.TryCloudSave();
            }
            else
            {
                UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.okcancel, UIManager.OpenChargePu, null);
            }
        }
        //확인 마쳤을 경우
        else if (gui.name == "drink")
        {
            // isEnding is set true by "ending" and false by the episode and date clicks, so the
            // same confirm button starts whichever route is pending.
            if (isEnding)
            {
                SetEndingDialog();
            }
            else
            {
                DialogManager.SetDialog(Enums.StoryType.normal, (Enums.ChrList)boyIdx, episodeIdx);
            }

            StartStory();

            UIManager.AudioPlay("gulp", 0.0f);
        }
        else if (gui.name == "drinkDate")
        {
            // Uses the owned level of the potion picked in the nDate flow, replacing any earlier
            // one-time level.
            curStylePotionLv4Date = PData.potion[curStylePotionIdx4Date].Lv;
            DialogManager.SetDialog(Enums.StoryType.dateN, (Enums.ChrList)boyIdx, dateIdx == 0 ? 3 : 11);
            StartStory();

            UIManager.AudioPlay("gulp", 0.0f);
        }
        else if (gui.name == "drinkSDate")
        {
            // The special date always uses the second potion of the block at level 3; boyIdx 1
            // gives potion 5.
            curStylePotionIdx4Date = boyIdx * 4 + 1;
            curStylePotionLv4Date = 3;
            DialogManager.SetDialog(Enums.StoryType.dateS, (Enums.ChrList)boyIdx, 7);
            StartStory();

            UIManager.AudioPlay("gulp", 0.0f);
        }
        //데이트 스토리 클릭시
        else if (gui.name == "sDate")
        {
            isEnding = false;

            UIManager.ClosePu();

            // dressState 0 leads to buying the outfit and 1 to the wear prompt; any other value
            // goes on to the potion style check.
            if (PData.boy[boyIdx].dressState == 0)
            {
                UIManager.OpenPu("Panel_puBuyDress").GetComponent<UI_puBuyDress>().SetInfo(boyIdx);
            }
            else if(PData.boy[boyIdx].dressState == 1)
            {
                UIManager.OpenPu("Panel_puDressCheck");
                GameObject.Find("puDC_sp2d").GetComponent<UI2DSprite>().sprite2D
                    = Resources.Load<Sprite>("image/char/boy/s_b" + (boyIdx + 1));
                GameObject.Find("puDC_lbl").GetComponent<UILabel>().text = XMLTableManager.boyTable[boyIdx].dressName;
            }
            else if(PData.CurPotionData != null &&
                PData.CurPotionData.tbl.style != boyIdx)
            {
                UIManager.OpenPu("Panel_puPotionCheckSDate");
            }
            else
            {
                DialogManager.SetDialog(Enums.StoryType.dateS, (Enums.ChrList)boyIdx, 7);
                StartStory();
            }
        }
        else if (gui.name == "gift")
        {
            // If BuyDress returns false, the charge popup opens instead.
            if (gui.GetComponentInParent<UI_puBuyDress>().BuyDress())
            {
                UIManager.OpenPu("Panel_snsShare", "change_look");

                boySNS.SetBoy(boyIdx);
                // The Twitter share button shows only while that share entry is unset; the same
                // 36+boyIdx index is stored in snsShareInfo.idx below.
                GameObject.Find("shareTW").SetActive(!PDataBase.isSNSShare[36 + boyIdx, 0, 0]);

                boySNS.gameObject.SetActive(true);

                GameObject.Find("snsShareMent").GetComponent<UILabel>().text = Localization.Get("text5");

                UIManager.snsShareInfo.idx = (Enums.SNSShareList)(36 + boyIdx);

                string bName = Localization.Get(((Enums.ChrList)boyIdx).ToString());
                UIManager.snsShareInfo.ment = string.Format(XMLTable.StringTable.GetMent(Enums.StringTableType.snsBDress)
                    , bName, PData.boy[boyIdx].tbl.dressName);

                // Buttons are rebuilt so the purchase shows at once.
                UpdateDateBtn();
            }
            else
            {
                UIFramework.Instance.OpenPopup(Localization.Get("text34"), null, UIFramework.ButtonType.okcancel, UIManager.OpenChargePu, null);
            }
        }
        else if (gui.name == "onBoy")
        {
            PData.boy[boyIdx].SetDress(true);
            UIManager.ClosePu();
            // A dummy object named "sDate" re-enters the special date flow, now with the outfit
            // worn; it is destroyed once used.
            GameObject sDate = new GameObject("sDate");
            OnClick(sDate);
            Destroy(sDate);
        }
        else if (gui.name == "puEnding")
        {
            SetPuMask(UIManager.OpenPu("Panel_puEnding"));
        }
        else if (gui.name == "ending")
        {
            isEnding = true;
            UIManager.ClosePu();

            // The ending needs the potion mapped from story 12 to be current; otherwise the potion
            // check opens, and "drink" finishes the route because isEnding is true.
            int potionIdx = PData.PotionParse(boyIdx, 12);

            if (PData.CurPotion != potionIdx)
            {
                UIManager.OpenPu("Panel_puPotionCheck");
            }
            else
            {
                SetEndingDialog();
                StartStory();
            }
        }
        else if (gui.name == "ingame")
        {
            if(PDataBase.isClearTutorial[(int)Enums.Tutorial.main] == false)
            {
                // The tutorial is ended before leaving, so the lobby flow does not come back to
                // it.
                FindObjectOfType<UI_Tutorial>().EndTutorialDel(null);
            }

            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_INSERT, UIManager.Scene.ingame, UIManager.Scene.main);
        }
        //------------------------------------------------------
        //Date 클릭시 ------------------------------------------
        else if (gui.name.Contains("nDate"))
        {
            isEnding = false;

            dateIdx = gui.name.StringRemove0UptoWord("nDate");

            curStylePotionIdx4Date = -1;
            // The loop keeps the last levelled potion in the block; for boyIdx 1 with potions 4
            // and 6 levelled, the result is 6.
            for (int i = 0; i < 4; i++)
            {
                if (PData.potion[i + boyIdx * 4].Lv > 0)
                {
                    curStylePotionIdx4Date = i + boyIdx * 4;
                }
            }

            if (curStylePotionIdx4Date != -1)
            {
                // Owning a potion but having a current potion of another style, or none, stops
                // here with a prompt.
                if ( PData.CurPotionData == null ||
                    PData.CurPotionData.tbl.style != boyIdx)
                {
                    UIManager.OpenPu("Panel_puPotionCheckDate");
                    string s;
                    s = Localization.Get(((Enums.StyleTypeKor)boyIdx).ToString());

                    GameObject.Find("puPCD_lbl").GetComponent<UILabel>().text = string.Format(Localization.Get("text4"), s);

                    return;
                }
            }

            if (curStylePotionIdx4Date == -1)
            {
                // No potion owned, story still closed and no ending cleared: offer to buy, then
                // stop.
                if (PDataBase.storyState[boyIdx, dateIdx == 0 ? 3 : 11] == 0 && PData.boy[boyIdx].isClearEnding == false)
                {
                    UIManager.OpenPu("Panel_puBuyPotionDate");
                    puBuyPotion_lblPrice[1].text = XMLTableManager.potionTable[PData.PotionParse(boyIdx, dateIdx == 0 ? 3 : 11)].priceDisposable;

                    string s;
                    Enums.StyleTypeKor value = (Enums.StyleTypeKor)boyIdx;
                    s = Localization.Get(value.ToString());

                    GameObject.Find("puBPD_lbl").GetComponent<UILabel>().text = string.Format(Localization.Get("text3"), s);

                    return;
                }
            }

            if (curStylePotionIdx4Date == -1)
            {
                // No potion owned, but the story is already open or an ending is cleared: use the
                // free one-time potion settings. When a matching potion is owned, the index found
                // by the loop is kept.
                if (PDataBase.storyState[boyIdx, dateIdx == 0 ? 3 : 11] != 0 || PData.boy[boyIdx].isClearEnding == true)
                {
                    SetOnetimePotion4Date();
                }
            }

            // Every path that reaches this point starts date story 3 or 11.
            DialogManager.SetDialog(Enums.StoryType.dateN, (Enums.ChrList)boyIdx, dateIdx == 0 ? 3 : 11);
            StartStory();
        }
        //------------------------------------------------------
    }

    void OnDragOver(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
    }
    #endregion
}
