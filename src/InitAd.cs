/*
 * Starts ad setup for the 7-day domain using the device's system language.
 */
using UnityEngine;

public class InitAd : MonoBehaviour {
	
	void Start () {
		Debug.Log("==================AdLog : InitAd : Start CAll!!");
		Singleton<BecomeAdPlugin>.Instance.initAd(BecomeAdPlugin.DOMAIN_7DAY, Application.systemLanguage);
	}
}
