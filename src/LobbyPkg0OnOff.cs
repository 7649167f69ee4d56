/*
 * Each enable shows the first child under child 1 and hides the second.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;

public class LobbyPkg0OnOff : MonoBehaviour
{
	void OnEnable()
	{
            transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
    }
}
