/*
 * Runs the asset bundle download screen: Start begins the download through the AssetBundleManager
 * singleton, plays the main music, hides the banner and sets the ball renderers' sorting layer.
 * The manager reports back through onDownLoadProgress, which fills the slider and count label, and
 * onDownLoadComplete, which hands the result to UIManager and shows the banner again. While
 * waiting, pressing the "ball" object plays cat sounds, lights the paw sprites one by one, drains
 * the potion shader's _Progress and picks a random image, potion text and cat line. Releasing it
 * refills _Progress and restarts the paw tweens.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using FenbeNia;
using System.Collections.Generic;
using XMLTable;

public class Scene_download : MonoBehaviour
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
    /// <summary>
    /// Current position in spRes, moved by RotImage.
    /// </summary>
    int idx;
    int totalCnt;
    #endregion Private_Variables -----------------------------------------------------------------------------------------

    #region < Public_Variables > ---------------------------------------------------------------------------------------
    // GameObject ============================
    public Sprite[] spRes;
    public UI2DSprite sp2d;
    public UISlider bar;
    public UILabel lblCnt;
    public MeshRenderer[] ball;

    public UILabel lblCatMent;
    public UILabel lblPotionDesc;

    public Transform trCatpawParent;
    #endregion

    #region < Unity_Method > -------------------------------------------------------------------------------------------

    private void Start()
    {
        Init();
        InitUI();
    }

    private void Update()
    {

    }

    private void Init()
    {
        // 다운로드 시작
        StartDownload(null);

        // 캣닙캣 테마곡으로 변경
        UIManager.AudioPlayMusic(Constants.mainBGM);

    }

    /// <summary>
    /// Loops until the coroutine is stopped or the object is destroyed: every 5 seconds it moves
    /// idx with Prisalin.GetCircularIdx (bounds 0 and 4) and shows spRes[idx].
    /// </summary>
    IEnumerator RotImage()
    {
        while (true)
        {
            yield return new WaitForSeconds(5.0f);

            idx = Prisalin.GetCircularIdx(idx, false, 0, 4);
            sp2d.sprite2D = spRes[idx];
        }

    }

    private void InitUI()
    {        
        // Hidden while downloading; onDownLoadComplete shows it again.
        PrinoToSingletonGameObject<UIFramework>.Instance.SetActiveBanner(false);

        // 다운로드 중 포션이 Idle_potion 위에 렌더링 되는 이슈 수정 2018-08-23
        ball[0].sortingLayerName = "cat_mesh";
        ball[1].sortingLayerName = "cat_mesh";

        // 츄르의 말 번역
        lblCatMent.text = Localization.Get("text0", true);
    }

    #region clickfunc

    void OnClick(GameObject gui)
    {
    }
    void OnDragOver(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;
    }


    public void OnPress(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;

        // Only the object named "ball" reacts; OnRelease matches on the same name, so the two
        // handlers work as a pair.
        if (gui.name == "ball")
        {
            StartCoroutine(CatpawPress());

            // Stops any refill still running, so only the draining repeat changes _Progress; the
            // drain then ticks every 0.02 s, starting at once.
            CancelInvoke("PotionRelease");
            InvokeRepeating("PotionPress", 0.0f, 0.02f);

            // Random.Range with ints excludes the upper bound, so this gives 0 to 15; the sprite
            // name uses 1 to 16, and PData.potion is indexed with the same 0 to 15 value, which
            // keeps image and description matched.
            int randomSpriteNum = Random.Range(0, 16);
            sp2d.sprite2D = Resources.Load<Sprite>("image/download/download_image1_" + (randomSpriteNum + 1));

            // 포션 이펙트
            lblPotionDesc.GetComponent<TweenAlpha>().Toggle();
            lblPotionDesc.text = PData.potion[randomSpriteNum].tbl.desc;

            // 츄르의 말
            var strTable = XMLTableManager.stringTable.Where(t => t.type == (int)Enums.StringTableType.catMent);
            // Picks a uniformly random catMent row; at least one such row must exist, since with
            // zero matches Range(0, 0) gives 0 and ElementAt(0) throws on an empty sequence.
            lblCatMent.text = strTable.ElementAt(Random.Range(0, strTable.Count())).ment;

            // 텍스트가 튜팅 될 때마다 말풍선 위치 갱신 되도록 끄고 켰다.
            lblCatMent.transform.parent.gameObject.SetActive(false);
            lblCatMent.transform.parent.gameObject.SetActive(true);
        }
    }
    

    public void OnRelease(GameObject gui)
    {
        Debug.Log("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;
        if (gui.name == "ball")
        {
            StartCoroutine(CatpawRelease());

            // The refill ticks every 0.01 s, twice as often as the drain, with the same 0.05 step,
            // so emptying from 1 takes about 20 ticks (0.4 s), while refilling takes about 0.2 s.
            CancelInvoke("PotionPress");
            InvokeRepeating("PotionRelease", 0.0f, 0.01f);

            // Toggle runs once on press and once here, which reverses the description fade, so the
            // two calls must stay paired.
            lblPotionDesc.GetComponent<TweenAlpha>().Toggle();
        }
    }
    #endregion

    void PotionPress()
    {
        // Lowers the potion shader's _Progress by 0.05 per tick and cancels its own repeat once
        // the value is 0 or less.
        if (ball[1].material.GetFloat("_Progress") <= 0f)
        {
            CancelInvoke("PotionPress");
        }

        ball[1].material.SetFloat("_Progress", ball[1].material.GetFloat("_Progress") - 0.05f);
    }

    void PotionRelease()
    {
        // Mirror of PotionPress: raises _Progress by 0.05 per tick and cancels once it reaches 1
        // or more.
        if (ball[1].material.GetFloat("_Progress") >= 1f)
        {
            CancelInvoke("PotionRelease");
        }

        ball[1].material.SetFloat("_Progress", ball[1].material.GetFloat("_Progress") + 0.05f);
    }

    IEnumerator CatpawPress()
    {
        // Range(0, 4) picks one of the four moods; then each paw child under trCatpawParent is lit
        // in turn, 0.05 s apart, with its fade tween stopped and its alpha forced to 1.
        string[] catSounds = { "cat_angry", "cat_curious", "cat_gloomy", "cat_soft" };
        UIManager.AudioPlay(catSounds[Random.Range(0, 4)]);
        for(int i = 0; i < trCatpawParent.childCount; i++)
        {
            UIManager.AudioPlay("touch_catfoot");
            trCatpawParent.GetChild(i).GetComponent<TweenAlpha>().enabled = false;
            trCatpawParent.GetChild(i).GetComponent<UISprite>().alpha = 1f;
            yield return new WaitForSeconds(0.05f);
        }
    }

    IEnumerator CatpawRelease()
    {
        for (int i = 0; i < trCatpawParent.childCount; i++)
        {
            // Restarts each paw's tween in child order, 0.05 s apart, mirroring the staggered
            // lighting in CatpawPress.
            Prisalin.TweenResetStart(trCatpawParent.GetChild(i).gameObject);
            yield return new WaitForSeconds(0.05f);
        }
    }

    #endregion Unity_Method ----------------------------------------------------------------------------------------------

    #region < Private_Method > -----------------------------------------------------------------------------------------
    /// <summary>
    /// 게임 스타트 
    /// </summary>
    void StartDownload(object o)
    {
        // 다운로드 진행~~~
        Singleton<AssetBundleManager>.Instance.downloadProgress = new AssetBundleManager.OnDownLoadProgress(onDownLoadProgress);
        // Both callbacks are assigned before the request, so progress and completion reported by
        // the manager reach this screen; plain assignment replaces any delegates set earlier.
        Singleton<AssetBundleManager>.Instance.downloadComplete = new AssetBundleManager.OnDownLoadNotification(onDownLoadComplete);
        Singleton<AssetBundleManager>.Instance.assetBundleRequestArray(Constants.GetABUrls(), Constants.GetABVersion());
    }

    #endregion Private_Method --------------------------------------------------------------------------------------------

    #region < Callback_Method > ----------------------------------------------------------------------------------------
    /// <summary>
    /// AB파일 다운로드 프로그래스
    /// </summary>
    /// <param name="progress"></param>
    void onDownLoadProgress(float progress, int index, int totalSize)
    {
        // progress goes straight into the slider, so it is taken to be in the 0..1 range.
        bar.value = progress;
        // Shows the count as index/total, for example 3/10.
        lblCnt.text = index + "/" + totalSize;
    }

    /// <summary>
    /// AB파일 다운로드 완료
    /// </summary>
    /// <param name="isSuccess"></param>
    void onDownLoadComplete(bool isSuccess)
    {
        // The result is forwarded whether or not the download succeeded, and UIManager decides
        // what follows; the banner hidden in InitUI comes back either way.
        UIManager.onABDownloadComplete(isSuccess);
        PrinoToSingletonGameObject<UIFramework>.Instance.SetActiveBanner(true);
    }
    #endregion Callback_Method -------------------------------------------------------------------------------------------
}
