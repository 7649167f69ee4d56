/*
 * Shows the player's current potion in a top panel. The sprite is built from the potion row's
 * style and grade plus the stored level, and labels show the level, the name and the localized
 * grade. UpdateInfo is static and reaches the panel through Instance, so other code can refresh it
 * without a reference. Start calls it once.
 */
using UnityEngine;
using FenbeNia;

public class UI_Top : MonoBehaviour
{
    private static UI_Top instance;
    public static UI_Top Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UI_Top)) as UI_Top;
                if (instance != null)
                {
                    Debug.Log(instance.name + "(GameObject) instance found.");
                }
                else
                {
                    Debug.LogError(typeof(UI_Top) + "(GameObject) instance not found.");
                }
            }
            return instance;
        }
    }


    #region state
    enum State
    {
        Idle,
        Run
    }
    State state;
    #endregion

    int _idx = -1;

    public UISprite sp;
    public UILabel[] lblInfo;


    //========================================
    void Start()
    {
        Init();
        InitUI();
    }


    //========================================
    void Init()
    {
    }
    

    void InitUI()
    {
        UpdateInfo();
    }

    
    /// <summary>
    /// A PData.CurPotion of -1 means no potion: the sprite becomes "none" and the labels keep their
    /// last text. Otherwise CurPotion is used as the index into both PData.potion and
    /// XMLTableManager.potionTable, so the two lists must be in the same order.
    /// </summary>
    public static void UpdateInfo()
    {
        if (PData.CurPotion == -1)
        {
            Instance.sp.spriteName = "none";
            return;
        }

        // Unlike the shop row, this uses the stored Lv unchanged, so grade 1 at Lv 3 gives the
        // style name followed by "2_3".
        Instance.sp.spriteName = PData.CurPotionData.tbl.Style.ToString() + (PData.CurPotionData.tbl.grade + 1) + "_" + PData.CurPotionData.Lv;
        Instance.lblInfo[0].text = "Lv." + PData.potion[PData.CurPotion].Lv;
        Instance.lblInfo[1].text = XMLTableManager.potionTable[PData.CurPotion].name;

        Instance.lblInfo[2].text = Localization.Get(XMLTableManager.potionTable[PData.CurPotion].Grade.ToString(), true);        
    }



    //========================================
    void OnClick(GameObject gui)
    {
        if (gui.name == string.Empty)
        {
        }
        //========================================
        //Request
        else if (gui.name.Contains("asdf"))
        {
        }
    }


    //========================================
    void StartRequest_Name()
    {
    }
}
