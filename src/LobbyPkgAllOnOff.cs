/*
 * Each enable shows child 4 and hides child 5 of a nested UITable, then calls Reposition so the
 * table rearranges its children.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;

public class LobbyPkgAllOnOff : MonoBehaviour
{
	void OnEnable()
	{
            transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(4).gameObject.SetActive(true);
            transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(5).gameObject.SetActive(false);
            transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<UITable>().Reposition();

    }
}
