/*
 * Drives the logo scene as a chain of coroutines: a 4 second brand cover, one frame, then a 4
 * second intro. After that, a LoginFlag of 0 opens the login panel, and any other value fades out
 * and loads the main scene. Start also hooks UIManager's scene change handlers onto
 * BCSceneManager's events. OnClick handles the login panel: guest shows an alert, google and apple
 * both start the cloud login, and goGuest sets LoginFlag to 2 and loads main.
 */
using UnityEngine;
using System.Collections;
using FenbeNia;

public class Scene_logo : MonoBehaviour
{
    private enum State
    {
        None,
        Ready,
        Start,
        Ing,
        End,
    }

    #region < Private_Variables > --------------------------------------------------------------------------------------
    // 기타변수 ==========================================
    State state;
    int idx;
    #endregion Private_Variables -----------------------------------------------------------------------------------------

    #region < Public_Variables > ---------------------------------------------------------------------------------------
    public GameObject pnlBrandCover;
    public GameObject go; // intro
    public GameObject loginPanel;
    public GameObject guestAlertPanel;
    #endregion

    #region < Unity_Method > -------------------------------------------------------------------------------------------

    private void Start()
    {
        Init();
        InitUI();
    }

    private void Init()
    {
        // Scene move 함수 커스터마이징 -------------------------
        BCSceneManager.Instance.SceneChageStart += PrinoToSingletonNewGameObject<UIManager>.Instance.OnSceneChangeStart;
        BCSceneManager.Instance.SceneChageEnd += PrinoToSingletonNewGameObject<UIManager>.Instance.OnSceneChangeEnd;


        // 개발사 로고 -----------------------------------------
        StartCoroutine(BrandCoverAni());
    }

    IEnumerator BrandCoverAni()
    {
        
        yield return new WaitForSeconds(4);

        // Runs as a separate coroutine, so this one ends right after starting it.
        StartCoroutine(LoadIntro());
    }

    IEnumerator LoadIntro()
    {
        // Waits one frame before the intro timer starts.
        yield return null;
        StartCoroutine(IntroAni());

    }

    IEnumerator IntroAni()
    {
        yield return new WaitForSeconds(4);

        if (PDataBase.LoginFlag == 0)
        {   // 로그인
            loginPanel.SetActive(true);
            guestAlertPanel.SetActive(false);
            // Within the login panel, the first child under child 1 is shown and the second is
            // hidden.
            loginPanel.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            loginPanel.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
        else
            StartCoroutine(LoadMain());
    }

    IEnumerator LoadMain()
    {
        // 인트로 화면을 페이드 아웃 후 메인으로 간다.
        yield return new WaitForSeconds(PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(false, 2f) - 0.1f);
        go.SetActive(false);
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.main);

        // UIManager init main
        PrinoToSingletonNewGameObject<UIManager>.Instance.InitSceneMain();
    }

    private void InitUI()
    {
    }

    void OnClick(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;

        if (gui.name == "brandCover")
        {

        }
        if (gui.name == "intro")
        {

        }

        if (gui.name == "guest")
        {
            loginPanel.SetActive(false);
            guestAlertPanel.SetActive(true);
            // Shows the second child under child 2 of the alert panel.
            guestAlertPanel.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
        }
        if (gui.name == "google")
        {
            // Both sign-in buttons share this path: clear settingPopupFlag, then call the same
            // CloudSaveManager login.
            CloudDataManager.settingPopupFlag = false;
            Singleton<CloudSaveManager>.Instance.Login();
        }
        if (gui.name == "apple")
        {
            CloudDataManager.settingPopupFlag = false;
            Singleton<CloudSaveManager>.Instance.Login();
        }

        if (gui.name == "goGuest")
        {
            // LoginFlag 2 marks the guest choice; this path loads main directly, without the fade
            // or the InitSceneMain call that LoadMain makes.
            PDataBase.LoginFlag = 2;
            UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.main);
        }
    }
    void OnDragOver(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;
    }

    #endregion Unity_Method ----------------------------------------------------------------------------------------------
}
