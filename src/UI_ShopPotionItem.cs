/*
 * A shop row for one potion. It takes its style from its grandparent object's name and its grade
 * from its own name, then looks up the matching PotionTable row. It shows the next level's icon,
 * name, grade and price, based on the player's stored level in PData.potion. Start runs Init and
 * then InitUI. UpdateUpgradeBtn sets the button collider from the previous potion's level,
 * UpdateUI sets sprites and text and can switch to a max-level look, and CheckPriceBtnAni then
 * lights the glow when the collider is on and the price is affordable. OnEnable repeats only the
 * glow check, and only once idx is set.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;
using System.Linq;

public class UI_ShopPotionItem : MonoBehaviour
{
    private static UI_ShopPotionItem instance;
    /// <summary>
    /// Finds an instance with FindObjectOfType on first read, stores it in the static field and
    /// logs whether one was found. Unity treats a destroyed object as equal to null, so the next
    /// read after that searches the scene again.
    /// </summary>
    public static UI_ShopPotionItem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UI_ShopPotionItem)) as UI_ShopPotionItem;
                if (instance != null)
                {
                    Debug.Log(instance.name + "(GameObject) instance found.");
                }
                else
                {
                    Debug.LogError(typeof(UI_ShopPotionItem) + "(GameObject) instance not found.");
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

    /// <summary>
    /// Stays -1 until Init runs in Start. OnEnable and CheckPriceBtnAni skip their work while it is
    /// -1.
    /// </summary>
    public int idx = -1;
    public int style;
    public int grade;

    public GameObject go;
    public UISprite[] sprite;
    public UILabel[] label;
    
    public GameObject goPrice;

    /// <summary>
    /// The next level to show, from 1 to 3. A stored Lv of 0, 1 or 2 becomes 1, 2 or 3, and any Lv
    /// of 3 or more stays 3. Callers use lv - 1 as the PriceValue index, so a stored Lv of 1 reads
    /// PriceValue[1].
    /// </summary>
    public int lv { get { return PData.potion[idx].Lv >= 3 ? 3 : PData.potion[idx].Lv + 1; } }
    /// <summary>
    /// Keeps the rows with a matching style in table order and returns the one at position grade.
    /// ElementAt throws when that style has grade or fewer rows. The query runs again on every
    /// access.
    /// </summary>
    public PotionTable tbl { get { return XMLTableManager.potionTable.Where(t => t.style == style).ElementAt(grade); } }


    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, while idx is still -1. The glow
    /// check here therefore only has an effect on later re-enables.
    /// </summary>
    void OnEnable()
    {

        if (idx != -1)
        {
            CheckPriceBtnAni();
        }
    }

    //========================================
    void Start()
    {
        Init();
        InitUI();
    }
   

    /// <summary>
    /// style and grade must be set before tbl is read, because idx comes from the row they select.
    /// int.Parse throws unless this object's name is a plain integer.
    /// </summary>
    void Init()
    {
        style = Prisalin.StringRemove0UptoWord(transform.parent.parent.name, "Content");
        grade = int.Parse(gameObject.name);
        idx = tbl.idx;
    }
    
    
    void InitUI()
    {
        // Grade-0 items skip the lock check. This also keeps UpdateUpgradeBtn from reading
        // PData.potion[idx - 1] when idx is 0.
        if (grade > 0)
        {
            UpdateUpgradeBtn();
        }

        string gradeName = Localization.Get(((Enums.GradeType)grade).ToString(), true);
        label[1].text = Localization.Get("text1", true) + ": " + gradeName;
       
        // UpdateUI must run before CheckPriceBtnAni, because it sets the max-level sprite that the
        // glow check tests.
        UpdateUI();

        CheckPriceBtnAni();
    }
    

    public void UpdateUI()
    {
        // For example, grade 0 at lv 2 gives the style name followed by "1_2".
        sprite[0].spriteName = ((Enums.StyleType)style).ToString() + (grade + 1) + "_" + lv;
        sprite[2].spriteName = "image_lv_" + lv;

        label[0].text = tbl.name;
        label[2].text = "-" + tbl.PriceValue[lv - 1];
        label[3].text = Localization.Get("text136", true);
        
        // A stored Lv of 0 keeps the text136 caption, and Lv 1 or 2 shows LEVEL UP. Lv 3 or more
        // switches to the max-level look and turns off the button, collider, price and glow.
        if (PData.potion[idx].Lv != 0)
        {
            if (PData.potion[idx].Lv <= 2)
            {
                sprite[1].GetComponent<UIButton>().normalSprite = "btn_p4_6";
                label[3].text = "LEVEL UP";
            }
            else
            {
                sprite[1].GetComponent<UIButton>().normalSprite = "btn_p4_7";
                label[3].text = string.Empty;
                sprite[1].GetComponent<UIButton>().enabled = false;
                sprite[1].GetComponent<BoxCollider>().enabled = false;
                goPrice.SetActive(false);
                sprite[1].transform.Find("btnAni").gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// The collider is on only when the entry just before this one in PData.potion is at Lv 3, so
    /// this button can't be pressed until that potion is maxed. SetState redraws the button as
    /// Normal at once.
    /// </summary>
    public void UpdateUpgradeBtn()
    {
        sprite[1].GetComponent<BoxCollider>().enabled = PData.potion[idx - 1].Lv == 3 ? true : false;
        sprite[1].GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
    }


    public void CheckPriceBtnAni()
    {
        if (idx != -1)
        {
            // While the collider is off, whether locked or maxed, the glow keeps its current
            // state.
            if (sprite[1].GetComponent<BoxCollider>().enabled)
            {
                // The glow shows only when the next level's price fits within the stored BP
                // plus PData.BallBP. A max-level button never glows.
                if (sprite[1].GetComponent<UIButton>().normalSprite != "btn_p4_7" && (ulong)tbl.PriceValue[lv - 1] <= (ulong)((long)PDataBase.wealth[(int)WealthInfo.Type.BP].Value + PData.BallBP))
                {
                    sprite[1].transform.Find("btnAni").gameObject.SetActive(true);
                }
                else
                {
                    sprite[1].transform.Find("btnAni").gameObject.SetActive(false);
                }
            }
        }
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
