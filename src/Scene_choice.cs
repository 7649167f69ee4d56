/*
 * Character picker on a snapping scroll. While the SpringPanel moves, Update derives the centred
 * index chIdx from its target. Once it stops, Update shows that character's choiceMent and
 * highlights its page dot. Choosing stores chIdx in PData.curBoyIdx and pushes the story list.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;

public partial class Scene_choice : MonoBehaviour
{
    #region Define

    /// <summary>
    /// Added before dividing by the cell width, so a target up to 10 units short of a cell boundary
    /// still maps to that cell.
    /// </summary>
    const float calibrating = 10f;

    #endregion
    #region Properties

    State state = State.None;
    int chIdx;
    bool isUpdated;

    //EDIT
    //SET BY ENGINE
    public Sprite[] spDot;
    public UI2DSprite[] sp2dDot;
    public GameObject goScroll;
    public UILabel lblMent;
    //END EDIT

    #endregion

    #region Application Flow

    void Start()
    {
        Init();
        InitUI();
    }

    void Update()
    {
        SpringPanel spScroll = goScroll.GetComponent<SpringPanel>();
        float cellWidth = goScroll.GetComponentInChildren<UIGrid>().cellWidth;

        if (spScroll.enabled)
        {
            lblMent.transform.parent.gameObject.SetActive(false);
            isUpdated = true;
            // e.g. cellWidth 600 and target x -1190 give (1190 + 10) / 600 = 2.
            chIdx = (int)(((spScroll.target.x * -1f) + calibrating) / cellWidth);
        }
        else if (isUpdated)
        {
            isUpdated = false;
            lblMent.text = PData.boy[chIdx].choiceMent;
            // Deactivating and then reactivating the bubble reruns its disable and enable
            // handling.
            lblMent.transform.parent.gameObject.SetActive(false);
            lblMent.transform.parent.gameObject.SetActive(true);

            foreach (UI2DSprite s in sp2dDot)
                s.sprite2D = spDot[0];

            // No text or dot is set until a spring has run at least once, since isUpdated starts
            // false.
            sp2dDot[chIdx].sprite2D = spDot[1];
        }
    }
    #endregion

    #region Initialization

    void Init()
    {
        PDataBase.UpdateWealthInfo();
    }

    void InitUI()
    {
        if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main]) NGUITools.AddChild(gameObject, Resources.Load<GameObject>("prefab/Panel_Tutorial")).layer = 15;
        UIManager.SetActiveOfferwallBtn();
    }
    #endregion

    #region UI Event

    void OnClick(GameObject gui)
    {
        // The tutorial gate runs first and can swallow any click.
        if (!UIManager.IsTutorialBtn(gui.name)) return;

        if (gui.name == string.Empty)
        {
        }
        else if (gui.name == "back")
        {
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_POP);
        }
        else if (gui.name == "choice")
        {
            PData.curBoyIdx = chIdx;

            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.storyList);
        }
    }

    void OnDragOver(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;
    }
    #endregion
}
