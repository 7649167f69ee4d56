/*
 * On enable, shows child 5 and hides child 6 under a fixed child path, then repositions that
 * UITable.
 */
using UnityEngine;
public class SpecialShopItemOnOff : MonoBehaviour
{
    void OnEnable()
    {
        transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).gameObject.SetActive(true);
        transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).gameObject.SetActive(false);
        transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UITable>().Reposition();
    }
}
