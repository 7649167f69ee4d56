/*
 * Drives the album scene. Tab 0 unlocks sixteen potion slots and four claimable rewards, and tab 1
 * is a two-page book showing one character's profile and ending and date illustrations. boyIdx is
 * the shared cursor that SetProfile, UpdateAlbum and the click handlers all read. Locked entries
 * use a "_lock" sprite and a disabled collider. Clicks are routed by GameObject name, exact names
 * first and then substrings.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using XMLTable;
using FenbeNia;

public partial class Scene_album : MonoBehaviour
{
    State state = State.None;
    private int boyIdx = 0;

    //EIDT
    //SET BY ENGINE
    public GameObject[] goLock;
    public GameObject[] goReward;

    #region Tab1
    public UILabel[] profile_lbl;
    public UISprite profile_sp;
    public UISlider profile_slider;
    public UIButton[] ui2dAlbumPrev;
    public UIButton[] ui2dAlbumNext;
    public UIButton[] spAlbum;
    #endregion
    //END EDIT

    #region Application Flow

    void Start()
    {
        Init();
        InitUI();
    }

    void Init()
    {
        PDataBase.UpdateWealthInfo();
        UIManager.AudioPlayMusic("album");

    }

    void InitUI()
    {
        InitTab0();
        InitTab1();
    }
    #endregion
    #region Initialization
    void InitTab0()
    {
        // Slot i stays locked until potion i reaches level 3.
        for (int i = 0; i < 16; i++)
            if (PData.potion[i].Lv >= 3)
                goLock[i].SetActive(false);

        //btn_reward_1~4
        // 장식품 보상
        for (int i = 0; i < 4; i++)
            if (PData.albumReward[i])
                UpdateRewardBtn(i);
            else if (!goLock[i].activeSelf && !goLock[i + 4].activeSelf && !goLock[i + 8].activeSelf && !goLock[i + 12].activeSelf)
            {
                // Reward i becomes claimable when slots i, i + 4, i + 8 and i + 12 are all
                // unlocked, e.g. reward 1 needs potions 1, 5, 9 and 13. Claimed rewards go through
                // UpdateRewardBtn instead, and other rewards keep their editor setup.
                GameObject reward = goReward[i];
                reward.GetComponent<UIButton>().normalSprite = "btn_p12_2";
                reward.GetComponent<BoxCollider>().enabled = true;
                reward.GetComponentInChildren<UILabel>().color = Prisalin.HexToColor("6a2038");
            }
    }

    void UpdateRewardBtn(int idx)
    {
        // Shows the claimed state: the claimed sprite, no clicks and a hidden label.
        GameObject reward = goReward[idx];
        reward.GetComponent<UIButton>().normalSprite = "btn_p12_3";
        reward.GetComponent<BoxCollider>().enabled = false;
        reward.GetComponentInChildren<UILabel>().enabled = false;
    }

    void InitTab1()
    {
        SetProfile();

        // Both book pages start on character 0, the initial boyIdx.
        UpdateAlbum(0, ui2dAlbumPrev, 0);
        UpdateAlbum(0, ui2dAlbumNext, 1);       
    }

    void SetProfile()
    {
        BoyTable table = XMLTableManager.boyTable[boyIdx];
        profile_lbl[0].text = Localization.Get("text6", true) + table.name;
        profile_lbl[1].text = string.Format(Localization.Get("text7", true), table.age);
        profile_lbl[2].text = Localization.Get("text8", true) + table.desc;
        profile_lbl[3].text = Constants.GetFavorKor(boyIdx);
        // Sprite names use 1-based character numbers, e.g. boyIdx 2 gives the suffix c3.
        profile_sp.spriteName = "profilebox_p6_1_c" + (boyIdx + 1);
    }
    #endregion
    #region ETC
    IEnumerator BookAni(int idx)
    {
        UIManager.CameraInput(false);
        // Compares against the current boyIdx, so the caller must start this before updating it;
        // the first segment runs at once, up to the yield. Input is blocked for the two-second
        // animation.
        GameObject.Find("Panel_ani").GetComponent<Animator>().PlayInFixedTime(idx > boyIdx ? "albumAnimation" : "albumAnimation-1");
        yield return new WaitForSeconds(2f);
        UIManager.CameraInput(true);
    }

    /// <summary>
    /// Fills one book page for boyIdx; spIdx picks the matching special-ending button, 0 for the
    /// previous page and 1 for the next. Date entries read isSNSShare rows boyIdx*2 and boyIdx*2 +
    /// 1, e.g. character 2 uses rows 4 and 5 and sprite date1_3; the special entry reads row
    /// sDate_0 + boyIdx.
    /// </summary>
    void UpdateAlbum(int boyIdx, UIButton[] ui2dAlbum, int spIdx)
    {
        //엔딩 1
        ui2dAlbum[0].normalSprite2D = UIManager.LoadAsset<Sprite>("image/album/", "ending1_" + (boyIdx + 1) + (PDataBase.isOpenEnding[boyIdx, (int)Enums.EndingType.happy] ? "" : "_lock"));
        ui2dAlbum[0].GetComponent<BoxCollider>().enabled = PDataBase.isOpenEnding[boyIdx, (int)Enums.EndingType.happy] ? true : false;

        //데이트1
        ui2dAlbum[1].normalSprite2D = UIManager.LoadAsset<Sprite>("image/album/", "date1_" + (boyIdx + 1) + (PDataBase.isSNSShare[boyIdx * 2, 0, 0] ? "" : "_lock"));
        ui2dAlbum[1].GetComponent<BoxCollider>().enabled = PDataBase.isSNSShare[boyIdx * 2, 0, 0] ? true : false;

        //데이트2
        ui2dAlbum[2].normalSprite2D = UIManager.LoadAsset<Sprite>("image/album/", "date2_" + (boyIdx + 1) + (PDataBase.isSNSShare[1 + boyIdx * 2, 0, 0] ? "" : "_lock"));
        ui2dAlbum[2].GetComponent<BoxCollider>().enabled = PDataBase.isSNSShare[1 + boyIdx * 2, 0, 0] ? true : false;

        //스페셜
        ui2dAlbum[3].normalSprite2D = UIManager.LoadAsset<Sprite>("image/album/", "special_" + (boyIdx + 1) + (PDataBase.isSNSShare[(int)Enums.SNSShareList.sDate_0 + boyIdx, 0, 0] ? "" : "_lock"));
        ui2dAlbum[3].GetComponent<BoxCollider>().enabled = PDataBase.isSNSShare[(int)Enums.SNSShareList.sDate_0 + boyIdx, 0, 0] ? true : false;

        //엔딩 2
        ui2dAlbum[4].normalSprite2D = UIManager.LoadAsset<Sprite>("image/album/", "ending2_" + (boyIdx + 1) + (PDataBase.isOpenEnding[boyIdx, (int)Enums.EndingType.sad] ? "" : "_lock"));
        ui2dAlbum[4].GetComponent<BoxCollider>().enabled = PDataBase.isOpenEnding[boyIdx, (int)Enums.EndingType.sad] ? true : false;

        //특별편 1
        spAlbum[spIdx].GetComponent<BoxCollider>().enabled = PDataBase.isOpenEnding[boyIdx, (int)Enums.EndingType.normal] ? true : false;
        spAlbum[spIdx].normalSprite = "btn_p12_normal_" + (boyIdx + 1);
        // The special-ending button is both click-gated and drawn disabled until the normal ending
        // is open.
        spAlbum[spIdx].SetState(PDataBase.isOpenEnding[boyIdx, (int)Enums.EndingType.normal] ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
    }

    #endregion

    #region UI Event

    void OnClick(GameObject gui)
    {
        if (gui.name == string.Empty) return;

        if (gui.name == "back")
        {
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
        }
        /////////////
        //Illust
        /////////////

        else if (gui.name == "dateS")
        {
            GameObject popup = UIManager.OpenPu("Panel_illustFull");
            // The full illustration number is boyIdx*3 + 1, e.g. character 1 shows illust_full_4.
            popup.GetComponentInChildren<UI2DSprite>().sprite2D = UIManager.LoadAsset<Sprite>("image/story/illust&mini/", "illust_full_" + (boyIdx * 3 + 1));
        }
        else if (gui.name == "closeIllust")
        {
            UIManager.ClosePu();
        }

        /////////////
        //Open Ending
        /////////////

        else if (gui.name == "endingNormal")
        {
            // The normal, sad and happy endings use entries 15, 16 and 17 of this character's
            // story path list; the flag is set before the story scene is pushed.
            Scene_story.startAlbumFlag = true;
            DialogManager.SetDialog(Enums.StoryType.ending, (Enums.ChrList)boyIdx, 15, XMLTableManager.storyFilePathTable.Where(t => t.chr == boyIdx).ElementAt(15).filePath);
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.story);

            return;
        }
        else if (gui.name == "endingSad")
        {
            Scene_story.startAlbumFlag = true;
            DialogManager.SetDialog(Enums.StoryType.ending, (Enums.ChrList)boyIdx, 16, XMLTableManager.storyFilePathTable.Where(t => t.chr == boyIdx).ElementAt(16).filePath);
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.story);

            return;
        }
        else if (gui.name == "endingHappy")
        {
            Scene_story.startAlbumFlag = true;
            DialogManager.SetDialog(Enums.StoryType.ending, (Enums.ChrList)boyIdx, 17, XMLTableManager.storyFilePathTable.Where(t => t.chr == boyIdx).ElementAt(17).filePath);
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.story);

            return;
        }
        /////////////
        //Get reward
        /////////////
        else if (gui.name.Contains("reward"))
        {
            // The reward index is taken from the button name. Claiming saves through
            // PData.SetAlbumReward, then the button update, a toast with the rewardAlbum constant,
            // a sound and a cloud save follow.
            int rewardIdx = Prisalin.StringRemove0UptoWord(gui.name, "reward");
            PData.SetAlbumReward(rewardIdx);
            UpdateRewardBtn(rewardIdx);

            PrinoToSingletonGameObject<UIFramework>.Instance.SetToast("+" + XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.rewardAlbum].value + Localization.Get("text33", true));
            UIManager.AudioPlay("popup_mint");

            CloudDataManager.Instance.TryCloudSave();
        }
        /////////////
        //Book animation
        /////////////
        else if (gui.name.Contains("boy"))
        {
            int newBoyIdx = Prisalin.StringRemove0UptoWord(gui.name, "boy");
            if (boyIdx == newBoyIdx) return;


            // Keeps the outgoing character on the page the book flips from. Moving forward, it
            // goes to the previous page and the new one to the next page, e.g. 0 to 2 puts 0 on
            // the left and 2 on the right; moving backward is the mirror.
            if (newBoyIdx > boyIdx)
                UpdateAlbum(boyIdx, ui2dAlbumPrev, 0);
            else
                UpdateAlbum(boyIdx, ui2dAlbumNext, 1);

            StartCoroutine(BookAni(newBoyIdx));

            if (newBoyIdx > boyIdx)
                UpdateAlbum(newBoyIdx, ui2dAlbumNext, 1);
            else
                UpdateAlbum(newBoyIdx, ui2dAlbumPrev, 0);

            // Updated only after BookAni and UpdateAlbum have used the old value.
            boyIdx = newBoyIdx;
            SetProfile();
        }
        /////////////
        //Date Illust
        /////////////
        else if (gui.name.Contains("dateN"))
        {
            int dateIdx = Prisalin.StringRemove0UptoWord(gui.name, "dateN");
            GameObject popup = UIManager.OpenPu("Panel_illustMini");
            popup.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            // The mini illustration number is dateIdx + 1 + boyIdx*2, e.g. character 1 with dateN1
            // gives illust_mini_4.
            popup.transform.GetChild(0).GetChild(1).GetComponent<UI2DSprite>().sprite2D =
                UIManager.LoadAsset<Sprite>("image/story/illust&mini/", "illust_mini_" + (dateIdx + 1 + boyIdx * 2));
            popup.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
        }
    }

    void OnDragOver(GameObject gui)
    {
        // Only logs the name; nothing else reacts to drags.
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;
    }
    #endregion
}
