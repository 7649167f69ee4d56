/*
 * Builds single components on bare objects and checks how they behave when shown. Localized images
 * pick their art by system language, a click tester spawns a short-lived particle where its ray
 * hits, shop panels reset which list entry they show, and a contents controller created after ads
 * are turned off hides itself.
 */
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

public class ComponentTests : ScreenWorld
{
    [Fact]
    public void ImagesFollowTheSystemLanguageEachTimeTheyShow()
    {
        // Setting the language before each Image call gives the 2D sprite the Japanese art and the
        // atlas sprite the Traditional Chinese name.
        Application.systemLanguage = SystemLanguage.Japanese;
        UI2DSprite sprite = Image<UI2DSprite>("title", ImageLocalization.eImageType.Sprite2D, "spriteImage");
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        UISprite atlas = Image<UISprite>("icon", ImageLocalization.eImageType.AtlasSprite, "atlasSprite");
        Assert.Same(Resources.Load<Sprite>("LocalizationImage/JP/title"), sprite.sprite2D);
        Assert.Equal("icon_TW", atlas.spriteName);

        // Switching to Korean, then hiding and showing the object, must change the atlas name to
        // the English one, so the lookup runs again on each enable and not just once.
        Application.systemLanguage = SystemLanguage.Korean;
        atlas.gameObject.SetActive(false);
        atlas.gameObject.SetActive(true);
        Assert.Equal("icon_EN", atlas.spriteName);
    }

    // The inspector's part: the component's private serialized fields.
    static T Image<T>(string file, ImageLocalization.eImageType type, string field) where T : UIWidget
    {
        // The object is created inactive so its private fields can be set through reflection
        // before it first runs; it is shown only after that.
        ImageLocalization image = Add<ImageLocalization>(file, null, false);
        T widget = image.gameObject.AddComponent<T>();
        foreach (var (name, value) in new (string, object)[] { (field, widget), ("imageType", type), ("imageFileName", file) })
            typeof(ImageLocalization).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(image, value);
        image.gameObject.SetActive(true);
        return widget;
    }

    [Fact]
    public void OneShotTesterSpawnsItsParticleWhereAClickHitsForOneSecond()
    {
        Add<Camera>("camera").gameObject.tag = "MainCamera";
        GameObject target = Add("target");
        target.AddComponent<BoxCollider>().size = new Vector3(50, 50, 1);
        target.transform.position = new Vector3(0, 0, 10);
        OneShotTester tester = Add<OneShotTester>("tester");
        tester.ParticleA = Resources.Load<GameObject>("ParticleA");

        // The click in the screen corner is expected to miss the box, so no particle may appear.
        Simulation.Click(new Vector2(0, 0));
        Simulation.Frame();
        Assert.Null(GameObject.Find("ParticleA(Clone)"));
        // Ten pixels right of the screen centre must land at x 10 on the box face at depth 10,
        // which is the particle's expected position.
        Simulation.Click(new Vector2(Screen.width / 2 + 10, Screen.height / 2));
        Simulation.Frame();
        GameObject particle = GameObject.Find("ParticleA(Clone)");
        Assert.Equal(new Vector3(10, 0, 10), particle.transform.position);
        // After one second the particle has destroyed itself, so Unity's null comparison on it is
        // true.
        Simulation.Run(1f);
        Assert.True(particle == null);
    }

    [Fact]
    public void PanelsResetWhatTheyShowAndAdOnlyContentsHideWithoutAds()
    {
        // Each tuple holds a panel, the depth of its list below child 1, and the index of the
        // entry the panel should show.
        var panels = new (MonoBehaviour, int, int)[]
        {
            (Add<LobbyPkg0OnOff>("pkg0", null, false), 1, 0),
            (Add<LobbyPkgAllOnOff>("pkgAll", null, false), 4, 4),
            (Add<SpecialShopItemOnOff>("specialShop", null, false), 3, 5),
        };
        foreach (var (panel, depth, on) in panels)
        {
            Add("0", panel.gameObject);
            GameObject list = Add("1", panel.gameObject);
            // With depth 1, child 1 itself is the list; with depth 4, the list is three levels of
            // child 0 below it. Only nested lists get a UITable.
            for (int i = 1; i < depth; i++) list = Add("0", list);
            if (depth > 1) list.AddComponent<UITable>();
            // Entries 0 to on+1 are made, and all are active except entry on. For the special shop
            // (on 5) that is entries 0 to 6 with entry 5 off, so showing the panel must turn entry
            // 5 on, turn entry 6 off and place entry 5 at x 500.
            for (int i = 0; i <= on + 1; i++) Add<UILabel>(i.ToString(), list, i != on);

            panel.gameObject.SetActive(true);
            Assert.True(list.transform.GetChild(on).gameObject.activeSelf);
            Assert.False(list.transform.GetChild(on + 1).gameObject.activeSelf);
            Assert.Equal(on * 100f, list.transform.GetChild(on).localPosition.x);
        }

        // A controller that starts before ads are removed stays visible; one created after
        // SetAdFree hides itself on its first frame.
        IOSContentsController shown = Add<IOSContentsController>("shown");
        Simulation.Frame();
        Day7ADLib.Instance.SetAdFree();
        IOSContentsController hidden = Add<IOSContentsController>("hidden");
        Simulation.Frame();
        Assert.True(shown.gameObject.activeSelf);
        Assert.False(hidden.gameObject.activeSelf);
    }
}
