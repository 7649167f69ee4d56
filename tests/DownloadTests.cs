using System.Collections.Generic;
using System.Linq;
using FenbeNia;
using StandIn;
using UnityEngine;
using XMLTable;
using Xunit;

public class DownloadTests : World
{
    static AssetBundleManager Bundles => Singleton<AssetBundleManager>.Instance;

    // The UIManager has started (consent stored, so on logo) and the main menu is on top.
    static void AtMain()
    {
        PlayerPrefs.SetInt("ES2ID_pData_PermissionKey", 1);
        new GameObject("UIManager").AddComponent<UIManager>();
        Simulation.Frame();
        // Replacing the stack leaves main as its only scene, which the later tests expect to stay
        // beneath download.
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, UIManager.Scene.main);
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    // The download screen's script and the widgets it uses, on the scene on top.
    static Scene_download DownloadScreen()
    {
        Transform root = BCSceneManager.Instance.CurrentScene().scene.transform;
        var s = root.gameObject.AddComponent<Scene_download>();
        s.sp2d = Add<UI2DSprite>("image", root);
        s.bar = Add<UISlider>("bar", root);
        s.lblCnt = Add<UILabel>("lblCnt", root);
        // Index 1 is the potion ball whose material the press test drains and refills.
        s.ball = new[] { Add<MeshRenderer>("idle", root), Add<MeshRenderer>("ball", root) };
        s.lblPotionDesc = Add<UILabel>("lblPotionDesc", root);
        s.lblPotionDesc.gameObject.AddComponent<TweenAlpha>();
        s.lblCatMent = Add<UILabel>("lblCatMent", Add<UISprite>("bubble", root).transform);
        s.trCatpawParent = new GameObject("catpaw").transform;
        s.trCatpawParent.parent = root;
        for (int i = 0; i < 3; i++) Add<UISprite>("paw" + i, s.trCatpawParent).gameObject.AddComponent<TweenAlpha>();
        return s;
    }

    [Fact]
    public void DownloadShowsEveryBundleThenRoutesOnWithTheBanner()
    {
        AtMain();
        // With the prologue not cleared, the route after the download is expected to be the
        // prologue.
        PDataBase.IsClearProlog = false;
        UIFramework.Instance.SetActiveBanner(true);
        GameObject banner = UIFramework.Instance.transform.Find("banner").gameObject;
        Assert.True(banner.activeSelf);
        UIManager.DownloadAssetBundle();
        Assert.Equal("download", Top());
        Scene_download s = DownloadScreen();
        // The download screen's first frame hides the banner that was just shown.
        Simulation.Frame();
        Assert.False(banner.activeSelf);
        var labels = new HashSet<string>();
        // The loop runs for at most 500 frames. A label is recorded only once the bar has moved,
        // so every count from 1/17 to 17/17 must show up while the download runs.
        for (int i = 0; i < 500 && Top() == "download"; i++)
        {
            Simulation.Frame();
            if (s.bar.value > 0f) labels.Add(s.lblCnt.text);
        }

        Assert.Empty(Simulation.Errors);
        Assert.All(Enumerable.Range(1, 17), n => Assert.Contains(n + "/17", labels));
        Assert.Equal("prolog", Top());
        Assert.True(BCSceneManager.Instance.IsContainsScene("main"));
        Assert.True(banner.activeSelf);
        // Every bundle URL is now in the Caching record at the current bundle version.
        Assert.True(Bundles.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BatchEndsUnsuccessfulWhenABundleFailsOrItIsStopped(bool stop)
    {
        AtMain();
        UIManager.DownloadAssetBundle();
        Scene_download s = DownloadScreen();
        Simulation.Frame();
        bool? result = null;
        // The screen's own completion handler is kept and called from the wrapper, so the screen
        // still reacts while the test captures the result.
        AssetBundleManager.OnDownLoadNotification screen = Bundles.downloadComplete;
        Bundles.downloadComplete = ok => { result = ok; screen(ok); };
        // Waits up to 100 frames for the count to reach 3 of 17 before breaking the batch.
        for (int i = 0; i < 100 && s.lblCnt.text != "3/17"; i++) Simulation.Frame();
        if (stop) Bundles.isStop = true;
        else Application.internetReachability = NetworkReachability.NotReachable;
        Simulation.Run(1f);

        Assert.Empty(Simulation.Errors);
        Assert.False(result);
        string[] urls = Constants.GetABUrls();
        // A bundle finished before the break stays loaded, one after it is never loaded, and the
        // batch is not recorded as fully cached.
        Assert.NotNull(Bundles.getAssetBundle(urls[1]));
        Assert.Null(Bundles.getAssetBundle(urls[3]));
        Assert.False(Bundles.isCashedFileArray(urls, Constants.GetABVersion()));
    }

    [Theory]
    [InlineData(false, false, Enums.StartType.스토리진행, "prolog")]
    [InlineData(true, false, Enums.StartType.앨범, "ingame")]
    [InlineData(true, true, Enums.StartType.렌탈샵방문, "ingame")]
    [InlineData(true, true, Enums.StartType.스토리진행, "lobby")]
    [InlineData(true, true, Enums.StartType.앨범, "album")]
    public void RouteAfterDownloadFollowsPrologueTutorialAndStartType(bool prolog, bool tutorial, Enums.StartType start, string expected)
    {
        AtMain();
        PDataBase.IsClearProlog = prolog;
        if (tutorial) PDataBase.ClearTutorial(0);
        Scene_main.startType = start;
        // The download scene is pushed over main and its completion is called directly, so only
        // the routing runs and no bundle is fetched. The route leaves main below the target scene,
        // two scenes in all.
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.download);
        UIManager.onABDownloadComplete(true);

        Assert.Equal(expected, Top());
        Assert.Equal(2, BCSceneManager.Instance.SceneCount());
        Assert.True(BCSceneManager.Instance.IsContainsScene("main"));
    }

    [Fact]
    public void SecondStartWithEverythingCachedSkipsTheDownloadScene()
    {
        AtMain();
        UIManager.DownloadAssetBundle();
        DownloadScreen();
        // Three seconds let the whole first batch download and be recorded as cached.
        Simulation.Run(3f);
        PDataBase.IsClearProlog = true;
        PDataBase.ClearTutorial(0);

        Simulation.Reset();
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("UIFramework").AddComponent<UIFramework>();
        Reload();
        AtMain();
        var scenes = new List<string>();
        // Collects every scene change from here on; the move to the lobby must be the only one.
        BCSceneManager.Instance.SceneChageStart += scenes.Add;
        Scene_main.startType = Enums.StartType.스토리진행;
        UIManager.DownloadAssetBundle();
        // With every bundle cached, the download scene is never pushed, so main is still on top
        // right after the call.
        Assert.Equal("main", Top());
        Simulation.Run(2f);

        Assert.Empty(Simulation.Errors);
        Assert.Equal(new[] { "lobby" }, scenes);
        Assert.Equal("lobby", Top());
        Assert.All(Constants.GetABUrls(), u => Assert.NotNull(Bundles.getAssetBundle(u)));
    }

    [Fact]
    public void PotionBallDrainsWhilePressedAndRefillsOnRelease()
    {
        AtMain();
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.download);
        Scene_download s = DownloadScreen();
        // _Progress is the material value the ball drains and refills; the test sets it to full
        // first.
        Material potion = s.ball[1].material;
        potion.SetFloat("_Progress", 1f);
        Simulation.Frame();
        // Pressing must drain the ball to empty within half a second and show a potion picture,
        // that potion's description and a cat line.
        s.SendMessage("OnPress", new GameObject("ball"));
        Simulation.Run(0.5f);

        Assert.True(potion.GetFloat("_Progress") <= 0f);
        // The sprite name ends in a one-based potion number, so download_image1_3 would stand for
        // PData.potion[2].
        int n = int.Parse(s.sp2d.sprite2D.name.Substring("download_image1_".Length));
        Assert.Equal(PData.potion[n - 1].tbl.desc, s.lblPotionDesc.text);
        // The cat line must be one of the string table rows of type 28.
        Assert.Contains(s.lblCatMent.text, XMLTableManager.stringTable.Where(t => t.type == 28).Select(t => t.ment));

        s.SendMessage("OnRelease", new GameObject("ball"));
        Simulation.Run(0.3f);
        // Releasing must refill the ball to full within 0.3 seconds.
        Assert.True(potion.GetFloat("_Progress") >= 1f);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void LoadAssetGivesArtOnlyFromALoadedBundle()
    {
        // Before any bundle is loaded, the lookup gives null rather than a placeholder.
        Assert.Null(UIManager.LoadAsset<Sprite>("image/char/player/", "hair_1", true, "player0"));
        // Requests the fifth bundle URL at version 1, and half a second is expected to let it
        // finish. The test expects this to be the bundle named player0, so the same asset asked of
        // player1 stays null.
        Bundles.assetBundleRequest(Constants.GetABUrls()[4], 1);
        Simulation.Run(0.5f);

        Assert.Equal("hair_1", UIManager.LoadAsset<Sprite>("image/char/player/", "hair_1", true, "player0").name);
        Assert.Null(UIManager.LoadAsset<Sprite>("image/char/player/", "hair_1", true, "player1"));
        Assert.Empty(Simulation.Errors);
    }
}
