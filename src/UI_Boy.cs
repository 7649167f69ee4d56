/*
 * Draws a layered character portrait into the sprite slots sp2d. SetBoy loads the outfit, hair and
 * closed-eye layers through SetLook and the neutral face through SetFace(0), then places the parts
 * from Constants.boyPartsPosTable. SetFace and SetAcc later swap single layers for expressions and
 * accessories. Image choices depend on chIdx and on whether that character's dressState equals
 * wearing. A static Instance property finds one UI_Boy in the scene on demand.
 */
using UnityEngine;
using FenbeNia;

public class UI_Boy : MonoBehaviour
{
    private enum State
    {
        initialize,
    }

    static UI_Boy instance;
    private State state;

    #region public members

    public UI2DSprite[] sp2d;
    
    public int chIdx = -1;
    #endregion

    #region SA_Singleton
#pragma warning disable 109
    /// <summary>
    /// The first access searches the scene and caches the result; when no UI_Boy exists, it logs an
    /// error and returns null.
    /// </summary>
    public static new UI_Boy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UI_Boy)) as UI_Boy;

                if (instance != null)
                {
                    Debug.Log(instance.name + "(GameObject) instance found.");
                }
                else
                {
                    // Error
                    Debug.LogError(typeof(UI_Boy) + "(GameObject) instance not found.");
                }
            }

            return instance;
        }
    }
#pragma warning restore 109
    #endregion

    #region unity methods

    void Start()
    {
        Init();
        InitUI();
    }

    void Init()
    {
    }

    void InitUI()
    {
        // An object named "boy4Story" starts hidden with chIdx reset, so it shows nothing until
        // SetBoy is called.
        if (name == "boy4Story")
        {
            gameObject.SetActive(false);
            chIdx = -1;
        }

        // Any other object with a preset chIdx draws at start; passing init true bypasses the
        // same-index shortcut in SetBoy.
        if(chIdx != -1 && name != "boy4Story")
        {
            SetBoy(chIdx, true);
        }
    }

    #endregion

    #region custom methods
    /// <summary>
    /// 남자 캐릭 셋팅
    /// </summary>
    /// <param name="idx"></param>
    public void SetBoy(int idx, bool init = false)
    {
        // A repeat call for the same index returns early unless init is true, so layers changed by
        // SetFace or SetAcc stay as they are.
        if (!init && chIdx == idx)
            return;

        chIdx = idx;
        SetLook();
        SetFace(0);
        // Places slots 1 to 6 from the table row for chIdx; slot 0 is placed in SetLook, and slot
        // 5 keeps its current position.
        for (int i = 1; i < 7; i++)
        {
            if (i == 5)
                continue;
            
            sp2d[i].transform.localPosition = new Vector2(Constants.boyPartsPosTable[chIdx, i, 0], Constants.boyPartsPosTable[chIdx, i, 1]);
            sp2d[i].MakePixelPerfect();
        }
    }

    /// <summary>
    /// SetBoy에서 호출, 의상 셋팅
    /// </summary>
    public void SetLook()
    {
        // Outfit and hair use image index 1 when the outfit is worn, otherwise 0.
        sp2d[0].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", XMLTableManager.boyTable[chIdx].DressNameImg[PData.boy[chIdx].dressState == (int)Enums.ItemState.wearing ? 1 : 0], true, "boy" + chIdx);
        // Closed-eye layer; SetFace keeps it visible only for face 0.
        sp2d[2].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "eye_off", true, "boy" + chIdx);
        sp2d[3].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", XMLTableManager.boyTable[chIdx].HairNameImg[PData.boy[chIdx].dressState == (int)Enums.ItemState.wearing ? 1 : 0], true, "boy" + chIdx);

        sp2d[0].MakePixelPerfect();
        sp2d[0].transform.localPosition = new Vector2(Constants.boyPartsPosTable[chIdx, 0, 0], Constants.boyPartsPosTable[chIdx, 0, 1]);
    }
    /// <summary>
    /// SetBoy에서 호출, 표정
    /// </summary>
    /// <param name="idx"></param>
    public void SetFace(int idx)
    {
        sp2d[1].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", XMLTableManager.boyFaceTable[idx].face, true, "boy" + chIdx);
        sp2d[4].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", XMLTableManager.boyFaceTable[idx].eyebrow, true, "boy" + chIdx);
        sp2d[4].MakePixelPerfect();
        sp2d[5].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", XMLTableManager.boyFaceTable[idx].ear, true, "boy" + chIdx);//귀

        // Face 6 puts hat_2 (outfit worn) or hat_1 into hair slot 3. For chIdx 0, other faces
        // restore the hair image; other characters keep whatever slot 3 holds.
        if (idx == 6)
        {
            sp2d[3].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "hat_" + ( PData.boy[chIdx].dressState == (int)Enums.ItemState.wearing ? 2 : 1), true, "boy" + 0);

            sp2d[3].MakePixelPerfect();
        }
        else if( chIdx == 0)
        {
            sp2d[3].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", XMLTableManager.boyTable[chIdx].HairNameImg[PData.boy[chIdx].dressState == (int)Enums.ItemState.wearing ? 1 : 0], true, "boy" + 0);
            sp2d[3].MakePixelPerfect();
        }

        sp2d[2].gameObject.SetActive((idx == 0 ? true : false));

    }

    /// <summary>
    /// Loads a sprite only for chIdx 1 and 3; for other characters, slot 6 is just shown or hidden
    /// with its current sprite.
    /// </summary>
    public void SetAcc(bool active)
    {
        if (active)
        {
            if (chIdx == 1)
            {
                sp2d[6].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "acc_1", true, "boy" + chIdx);
            }
            else if (chIdx == 3)
            {
                sp2d[6].sprite2D = UIManager.LoadAsset<Sprite>("image/char/boy/", "rabbit_" + (PData.boy[chIdx].dressState == (int)Enums.ItemState.wearing ? 2 : 1), true, "boy" + chIdx);
            }

            sp2d[6].MakePixelPerfect();
        }

        sp2d[6].gameObject.SetActive(active);
    }

    void StartRequest_Name()
    {

    }
    #endregion
}
