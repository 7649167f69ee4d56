/*
 * A shop row for one upgrade of a booster, cat paw or accessory, as chosen by mainType, with
 * subType parsed from the object's own name. tbl picks the table row for the level after the
 * stored one in PData, capped at position 10. UpdateUpgradeItem writes the description and price
 * from that row and passes the stored level to UpdateBtn, which sets the caption and, from level
 * 10, the max-level look. OnEnable also parses the name and lights the glow when the player's cash
 * or BP covers the price.
 */
using UnityEngine;
using XMLTable;
using System.Linq;

public class UI_ShopUpgradeItem : MonoBehaviour
{
    private static UI_ShopUpgradeItem instance;
    /// <summary>
    /// Finds and stores an instance with FindObjectOfType on first read, or again after it is
    /// destroyed, and logs the result.
    /// </summary>
    public static UI_ShopUpgradeItem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UI_ShopUpgradeItem)) as UI_ShopUpgradeItem;
                if (instance != null)
                {
                    Debug.Log(instance.name + "(GameObject) instance found.");
                }
                else
                {
                    Debug.LogError(typeof(UI_ShopUpgradeItem) + "(GameObject) instance not found.");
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
    /// Picks which PData table and level array tbl and UpdateUpgradeItem read.
    /// </summary>
    public Enums.UpgradeMainType mainType;
    public int subType;

    public GameObject go;
    public UISprite[] sprite;
    public UILabel[] label;    
    public GameObject goPrice;


    /// <summary>
    /// Filters the chosen table to rows with this subType and takes the one at position stored
    /// level + 1, capped at 10. Level 3 gives position 4, and levels 9 and 12 both give 10. Any
    /// other mainType returns null. The query runs again on every access.
    /// </summary>
    public ShopUpgradeTable tbl
    {
        get
        {
            switch (mainType)
            {
                case Enums.UpgradeMainType.booster:
                    return PData.boosterTable.Where(t => t.subType == subType).ElementAt(PData.BoosterLv[subType] >= 10 ? 10 : PData.BoosterLv[subType] + 1);
                case Enums.UpgradeMainType.catPaw:
                    return PData.cat.catPawTable.Where(t => t.subType == subType).ElementAt(PData.cat.catPawLv[subType] >= 10 ? 10 : PData.cat.catPawLv[subType] + 1);
                case Enums.UpgradeMainType.accessory:
                    return PData.accTable.Where(t => t.subType == subType).ElementAt(PData.AccLv[subType] >= 10 ? 10 : PData.AccLv[subType] + 1);
            }
            return null;
        }
    }


    void OnEnable()
    {
        // OnEnable runs before Start, so subType is read from the name here too.
        Init();
        // Find returns null when no child is named btnAni, and the glow step is then skipped.
        Transform ani = sprite[1].transform.Find("btnAni");
        if (ani)
        {
            // Accessories are priced in cash alone. Other types compare against the stored BP
            // plus PData.BallBP. priceValue must parse as an unsigned integer.
            ani.gameObject.SetActive(ulong.Parse(tbl.priceValue) <= (mainType == Enums.UpgradeMainType.accessory ? PDataBase.wealth[(int)FenbeNia.WealthInfo.Type.cash].Value : (ulong)((long)PDataBase.wealth[(int)FenbeNia.WealthInfo.Type.BP].Value + PData.BallBP)));
        }
    }

    //========================================
    void Start()
    {
        Init();
        InitUI();
    }
    

    void Init()
    {
        // int.Parse throws unless the object's name is a plain integer.
        subType = int.Parse(name);
    }
    
    
    void InitUI()
    {
        UpdateUpgradeItem();
    }
    

    public void UpdateUpgradeItem()
    {   
        // Replaces every "$value" in the description with the row's value string.
        label[1].text = tbl.desc.Replace("$value", tbl.value);
        label[2].text = "-" + tbl.priceValue;

        // UpdateBtn gets the raw stored level, not the tbl position.
        switch (mainType)
        {
            case Enums.UpgradeMainType.booster:
                UpdateBtn(PData.BoosterLv[subType]);
                break;
            case Enums.UpgradeMainType.catPaw:
                UpdateBtn(PData.cat.catPawLv[subType]);
                break;
            case Enums.UpgradeMainType.accessory:
                UpdateBtn(PData.AccLv[subType]);
                break;
        }
    }   


    void UpdateBtn(int lv)
    {
        // Shows stored level + 1 capped at 10, so a stored 0 reads "Lv.1" and a stored 10 reads
        // "Lv.10".
        label[0].text = "Lv." + (lv >= 10 ? 10 : lv + 1) + " " + tbl.name;
        sprite[0].spriteName = tbl.nameImg;
        label[3].text = Localization.Get("text57", true);

        // Level 0 keeps the text57 caption, and levels 1 to 9 show LEVEL UP. Level 10 or more
        // switches to the max-level look: it hides the caption, disables the button and collider,
        // hides the price and destroys the button's third child.
        if (lv != 0)
        {
            if (lv <= 9)
            {
                sprite[1].GetComponent<UIButton>().normalSprite = "btn_p4_6";

                label[3].text = "LEVEL UP";
            }
            else
            {
                sprite[1].GetComponent<UIButton>().normalSprite = "btn_p4_7";
                label[3].text = Localization.Get(string.Empty, true);
                label[3].gameObject.SetActive(false);
                sprite[1].GetComponent<UIButton>().enabled = false;
                sprite[1].GetComponent<BoxCollider>().enabled = false;
                goPrice.SetActive(false);
                Destroy(sprite[1].transform.GetChild(2).gameObject);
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
