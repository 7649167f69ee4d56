/*
 * Agreement screen: the toggle enables the start button, and NextScene records the permission flag
 * in PlayerPrefs, waits half a second, then replaces the current scene with the logo scene.
 */
using UnityEngine;
using System.Collections;
using FenbeNia;

public class Scene_Permission : MonoBehaviour {

    public UIButton mGoStartBtn;


	// Use this for initialization
	void Start () {
	
	}
	
	public void OpenPopup()
    {
    }

    public void NextScene()
    {
        StartCoroutine(this.DelayNextScene());
    }
    IEnumerator DelayNextScene()
    {
        PlayerPrefs.SetInt("ES2ID_pData_PermissionKey", 1);
        yield return new WaitForSeconds(0.5f);

        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.logo);
    }

    public void GoPrivacy()
    {
        Application.OpenURL("http://admin.provision.example/provision/provision.php?lang=" + Day7ADLib.Instance.GetLanguageCode(Application.systemLanguage));
    }

    public void CheckAgree(UIToggle toggle)
    {
        // The button follows the toggle both ways, so unticking disables it again.
        mGoStartBtn.isEnabled = toggle.value;
    }
}
