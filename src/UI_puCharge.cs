/*
 * Fills in and refreshes the labels and purchase markers of a charge screen, and handles its
 * button clicks. On Start it writes three wing labels from StringTable and then runs UpdateUI.
 * UpdateUI reads purchase state from PDataBase and PData, finds the matching scene object by name,
 * and turns on child 0 and off child 1. OnClick either selects the tab2 toggle and reruns
 * UpdateUI, or looks up a ChargeTable row by button name and grants it if the player can pay.
 */
using System.Collections.Generic;
using UnityEngine;

using XMLTable;
using FenbeNia;

using static Enums;

public class UI_puCharge : MonoBehaviour
{
    private static UI_puCharge instance;
    /// <summary>
    /// The scene is searched only while the cache is null. If the component is missing, each access
    /// searches again, logs an error and returns null.
    /// </summary>
    public static UI_puCharge Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UI_puCharge)) as UI_puCharge;

                if (instance != null)
                    Debug.Log(instance.name + "(GameObject) instance found.");
                else
                    Debug.LogError(typeof(UI_puCharge) + "(GameObject) instance not found.");
            }

            return instance;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    void Start()
    {
        Init();
        InitUI();
    }
    
    void Init()
    {
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so puChargeTab0Wing must be active when Start runs,
    /// or .transform throws. Its third child and that child's two children get chargePuWing entries
    /// 1, 0 and 2.
    /// </summary>
    void InitUI()
    {
        Transform t = GameObject.Find("puChargeTab0Wing").transform.GetChild(2);
        t.GetComponent<UILabel>().text = StringTable.GetMent(StringTableType.chargePuWing, 1);
        t.GetChild(0).GetComponent<UILabel>().text = StringTable.GetMent(StringTableType.chargePuWing, 0);
        t.GetChild(1).GetComponent<UILabel>().text = StringTable.GetMent(StringTableType.chargePuWing, 2);

        UpdateUI();
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    enum State { idle, otherUI, Focus};
    State state;

    int _idx = 0;

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    private void OnEnable()
    {
        // 전투 부스터 힐 포션 0/1
        transform.GetChild(1).GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetChild(4).gameObject.SetActive(true);

        // 전투 부스터 팩 0/1
        transform.GetChild(1).GetChild(0).GetChild(1).GetChild(2).GetChild(0).GetChild(5).gameObject.SetActive(false);
    }

    public GameObject go;
    /// <summary>
    /// Each marker is only ever switched to the owned look (child 0 on, child 1 off). Nothing here
    /// switches it back, so repeated calls can only add markers.
    /// </summary>
    public void UpdateUI()
    {
        // 루비
        for (int i = 0; i < PDataBase.buyPkg.Length; i++)
        {
            if (PDataBase.buyPkg[i])
            {
                // The object name is built from the index; for example, buyPkg[2] being true
                // targets puChargeTab0Pkg2. A missing object just skips that index.
                if (GameObject.Find("puChargeTab0Pkg" + i) == null) continue;
                Transform _t = GameObject.Find("puChargeTab0Pkg" + i).transform;
                if (_t != null)
                {
                    _t.GetChild(0).gameObject.SetActive(true);
                    _t.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
        // 이벤트
        for (int i = 0; i < PData.cat.specialItem.Length; i++)
        {
            if (PData.cat.specialItem[i])
            {
                if (GameObject.Find("puChargeTab0Pkg3") == null) continue;
                Transform _t = GameObject.Find("puChargeTab0Pkg3").transform;
                _t.GetChild(0).gameObject.SetActive(true);
                _t.GetChild(1).gameObject.SetActive(false);
                // Every specialItem entry maps to the same object, so the first true one is
                // enough.
                break;
            }
        }
        // 칼세이브 추가 상품
        foreach (KeyValuePair<string, bool> person in PDataBase.buyPkgExtra)
        {
            // Only this one extra SKU has a marker; other keys in buyPkgExtra are ignored whatever
            // their value.
            if (person.Key == ANDROID_SKU.rental_glo_package_confession.ToString() && person.Value)
            {
                if (GameObject.Find("puChargeTab0Pkg_"+person.Key) == null) continue;
                Transform _t = GameObject.Find("puChargeTab0Pkg_"+person.Key).transform;
                if (_t != null)
                {
                    _t.GetChild(0).gameObject.SetActive(true);
                    _t.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
        
        // 월정액
        if(PData.WingState != 0 )
        {
            if(GameObject.Find("puChargeTab0Wing") == null) return;
            Transform _t = GameObject.Find("puChargeTab0Wing").transform;
            if (_t == null) return;
            _t.GetChild(0).gameObject.SetActive(true);
            _t.GetChild(1).gameObject.SetActive(false);
        }

    }

    public void OnClickFreeCharge()
    {
        BecomeOfferwallAds.Instance.ShowOfferwall2();        
        UIManager.isClickBtn = true;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    void OnClick(GameObject gui)
    {
        if (gui.name == System.String.Empty)
        {
            return;
        }
        
        // Turns on the first toggle in group 10 that is named tab2, then refreshes the markers.
        if (gui.name == "tab2")
        {
            foreach (UIToggle t in UIToggle.list)
            {
                if (t.group == 10)
                {
                    if (t.name == "tab2")
                    {
                        t.value = true;
                        break;
                    }
                }
            }
            
            UpdateUI();
        }
        else if (gui.name.Contains("charge"))
        {
            // The table key is derived from the button name by StringRemove0UptoWord with the word
            // charge.
            XMLTable.ChargeTable _item = XMLTableManager.chargeTable[gui.name.StringRemove0UptoWord("charge")];
            // Wealth is added only when CheckWealth returns S_OK. Any other code shows the text35
            // popup and leaves wealth and isClickBtn unchanged.
            if (WealthInfo.CheckWealth(_item.PriceInfo, true) == Enums.ErrorCode.S_OK)
            {
                PDataBase.AddWealth(_item.ChargeInfo);
                // chargeValue must parse as an int, or int.Parse throws. The n0 format adds group
                // separators; for example, 1500 becomes 1,500 in a culture that groups with
                // commas.
                UIFramework.Instance.OpenPopup(int.Parse(_item.chargeValue).ToString("n0") + Localization.Get("text37"), "Notice");
                UIManager.isClickBtn = true;
            }
            else
            {
                UIFramework.Instance.OpenPopup(Localization.Get("text35"), "Notice");
            }
        }
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    void StartRequest_Name()
    {
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

}
