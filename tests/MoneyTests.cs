using System;
using System.Linq;
using System.Reflection;
using FenbeNia;
using GoogleMobileAds.Api;
using IgaworksUnityAOS;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The world of the service jobs: every rewarded video is watched to its end unless a test says otherwise.
public abstract class ServiceWorld : World
{
    protected ServiceWorld()
    {
        RewardBasedVideoAd.WatchToEnd = true;
    }

    protected static UIManager UI => UIManager.Instance;
    protected static ulong BP => PDataBase.wealth[0].Value;
    protected static ulong Cash => PDataBase.wealth[1].Value;

    // The children along a path of child indices, made where missing; returns the last one.
    protected static GameObject Grow(GameObject go, params int[] path)
    {
        foreach (int i in path)
        {
            // Adds unnamed children until index i exists, then steps into it; existing children
            // are reused, so path 1, 0 on an empty object makes two children at the first level
            // and one below the second.
            while (go.transform.childCount <= i)
            {
                new GameObject("").transform.parent = go.transform;
            }
            go = go.transform.GetChild(i).gameObject;
        }
        return go;
    }

    // The message of the framework's popup while it is open.
    protected static string Popup()
    {
        Transform msg = UIFramework.Instance.transform.Find("popup/lblMsg");
        // Null when the label is missing or hidden, so a test can assert that no popup is open
        // with Assert.Null.
        return msg != null && msg.gameObject.activeInHierarchy ? msg.GetComponent<UILabel>().text : null;
    }

    protected static void PressOk()
    {
        UIFramework.Instance.OnClick(new GameObject("btnOk"));
    }

    protected static T OpenScene<T>(UIManager.Scene scene) where T : Component
    {
        // Replaces the top scene first, so T is added to the root of the newly loaded scene.
        UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_REPLACE, scene);
        return BCSceneManager.Instance.CurrentScene().scene.AddComponent<T>();
    }
}

public class MoneyTests : ServiceWorld
{
    [Fact]
    public void ChargeTradesCandyForBPAndMarksBoughtPackages()
    {
        GameObject pu = new GameObject("Panel_puCharge");
        Grow(pu, 1, 0, 1, 2, 0, 5);
        UI_puCharge charge = pu.AddComponent<UI_puCharge>();
        GameObject slot = new GameObject("puChargeTab0Pkg1");
        Grow(slot, 1);

        Tap(charge, "charge0");
        Assert.Equal(Localization.Get("text35"), Popup());
        Assert.Equal(0UL, BP);
        // Ten cash trades for 1000 BP and leaves cash at 0.
        PDataBase.AddWealth(10, WealthInfo.Type.cash);
        Tap(charge, "charge0");
        Assert.Equal((1000UL, 0UL), (BP, Cash));
        Assert.EndsWith(Localization.Get("text37"), Popup());

        // With package 1 bought, the tab2 slot hides its child 1, and a pkg1 face built afterwards
        // gets its collider disabled and its child 2 shown.
        PData.BuyInappPackage(1);
        Tap(charge, "tab2");
        Assert.False(slot.transform.GetChild(1).gameObject.activeSelf);
        GameObject face = Grow(new GameObject("pkg1"), 0);
        Grow(face, 2);
        face.AddComponent<BoxCollider>();
        face.AddComponent<UIButton>();
        // UI_Package goes on last, on the face's parent, after the face already has its children,
        // collider and button.
        face.transform.parent.gameObject.AddComponent<UI_Package>();
        Assert.False(face.GetComponent<BoxCollider>().enabled);
        Assert.True(face.transform.GetChild(2).gameObject.activeSelf);
        Assert.Empty(Simulation.Errors);
    }

    /// <summary>
    /// Columns: cash the store grants, index of the package marked bought (-1 for none), expected
    /// cash, and whether ads end.
    /// </summary>
    [Theory]
    [InlineData("rental_glo_package_witch", 0UL, 0, 15000UL, true)]
    [InlineData("hero_glo_catfoot3", 0UL, 3, 0UL, true)]
    [InlineData("rental_glo_package_confession", 0UL, -1, 2000UL, true)]
    [InlineData("rental_glo_gem_5500", 2100UL, -1, 2100UL, false)]
    public void ApprovedPurchaseDeliversItsProduct(string sku, ulong giveCash, int pkg, ulong cash, bool adFree)
    {
        // The button name is IAB followed by the sku's enum value.
        Tap(UI, "IAB" + (int)Enum.Parse<Enums.ANDROID_SKU>(sku));
        Assert.Equal(0UL, Cash);
        Assert.Equal(-1, Array.IndexOf(PDataBase.buyPkg, true));

        Day7InappManager.StandInApprove(sku, giveCash, 1.99);
        Assert.Equal(cash, Cash);
        // IndexOf returns the first true slot, so -1 means no package was marked.
        Assert.Equal(pkg, Array.IndexOf(PDataBase.buyPkg, true));
        Assert.Equal(pkg == 3, PData.cat.DidBuySpecialItem());
        Assert.Equal(sku.EndsWith("confession"), PDataBase.buyPkgExtra.ContainsKey(sku));
        Assert.Equal(adFree, PDataBase.IsADFree);
        Assert.Equal(Enums.ItemState.wearing, PData.WingState);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void RestoreReturnsAnEarlierPackageToTheOpenScene()
    {
        // Opening the lobby first gives the restore a goWing to hide.
        Scene_lobby lobby = OpenScene<Scene_lobby>(UIManager.Scene.lobby);
        lobby.goWing = Grow(new GameObject("table"), 0);
        lobby.goWing.transform.parent.gameObject.AddComponent<UITable>();

        Tap(UI, "restore");
        Assert.False(PDataBase.buyPkg[3]);
        Day7InappManager.StandInApproveRestore("hero_glo_catfoot3");
        Assert.True(PDataBase.buyPkg[3]);
        Assert.True(PData.cat.DidBuySpecialItem());
        Assert.True(PDataBase.IsADFree);
        Assert.False(lobby.goWing.activeSelf);
        Assert.Empty(Simulation.Errors);
    }

    [Theory]
    [InlineData(true, true, 100UL)]
    [InlineData(false, true, 0UL)]
    [InlineData(true, false, 0UL)]
    public void WatchedVideoPaysTheRewardOfItsButton(bool watched, bool online, ulong cash)
    {
        // Cash reaches 100 only when the video is watched and the device is online.
        RewardBasedVideoAd.WatchToEnd = watched;
        if (!online) Application.internetReachability = NetworkReachability.NotReachable;

        Tap(UI, "videoAD_0");
        Simulation.Run(1f);
        Assert.Equal(cash, Cash);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void OfferwallPointsReachCashOncePerRewardKey()
    {
        Simulation.Run(1.1f);
        IgaworksUnityPluginAOS.Adpopcorn.StandInAddPendingReward("c1", "Install", 30, "cv1", "key1");
        // The same reward key is reported twice and pays 30 once.
        IgaworksUnityPluginAOS.Adpopcorn.StandInAddPendingReward("c1", "Install", 30, "cv1", "key1");
        BecomeOfferwallAds.Instance.ShowOfferwallAdpopcorn();
        Assert.Equal(30UL, Cash);

        Object.FindObjectOfType<TapjoyHandler>().StandInEarn(20);
        // The 20 earned on the wall is paid when free charge is clicked, bringing cash to 50.
        new GameObject("free").AddComponent<UI_FreeCharge>().OnClickFreeCharge();
        Assert.Equal(50UL, Cash);
        Assert.Empty(Simulation.Errors);
    }

    [Fact]
    public void PermissionIsExplainedOnceBeforeTheOfferwallOpens()
    {
        Simulation.Run(1.1f);
        TapjoyHandler wall = Object.FindObjectOfType<TapjoyHandler>();
        wall.StandInEarn(10);

        Singleton<BasePermissionChecker>.Instance.PermissionCheckTNK();
        // The first check explains the permission in a popup; after OK the 10 earned reaches cash
        // only after another 0.6 seconds.
        Assert.Equal(XMLTable.StringTable.GetMent(Enums.StringTableType.permissionCheck, 0), Popup());
        PressOk();
        Assert.Equal(0UL, Cash);
        Simulation.Run(0.6f);
        Assert.Equal(10UL, Cash);

        wall.StandInEarn(10);
        Singleton<BasePermissionChecker>.Instance.PermissionCheckTNK();
        // The second check shows no popup and pays at once.
        Assert.Null(Popup());
        Assert.Equal(20UL, Cash);
        Assert.Empty(Simulation.Errors);
    }
}
