/*
 * Opens the play screen and feeds it approved purchases and fully watched rewarded videos. It
 * checks what each product changes on the screen: the toast, which package buttons count as owned,
 * the dress, the share popup, the fever and the booster timers.
 */
using System;
using System.Linq;
using FenbeNia;
using GoogleMobileAds.Api;
using UnityEngine;
using XMLTable;
using Xunit;
using static Build;
using static StandIn.Simulation;
using static Xunit.Assert;

// Billing and rewarded videos answered while the play screen is open.
public class IngamePurchaseTests : World, IDisposable
{
    public IngamePurchaseTests()
    {
        RewardBasedVideoAd.WatchToEnd = true;
        PDataBase.ClearTutorial(1);
    }

    /// <summary>
    /// xUnit disposes the test class after each test, so every test also asserts that no errors
    /// were reported.
    /// </summary>
    public void Dispose() => Empty(Errors);

    static string Toast(Scene_ingame g) => g.puToast.GetComponent<UILabel>().text;

    // A shop package button; UI_Package switches its face (child 0) off once the package is owned.
    static UI_Package Pkg(int i, object parent)
    {
        GameObject face = Go("face", Go("pkg" + i, parent), typeof(BoxCollider), typeof(UIButton));
        for (int j = 0; j < 3; j++) Go("c" + j, face);
        return face.transform.parent.gameObject.AddComponent<UI_Package>();
    }

    [Theory]
    [InlineData("rental_glo_gem_11000", 9, -1)]
    [InlineData("hero_glo_catfoot3", 0, -1)]
    [InlineData("rental_glo_package_witch", -1, 0)]
    [InlineData("rental_glo_package_bigcat", -1, 1)]
    public void AnApprovedPurchaseReachesThePlayScreenAsItsProduct(string sku, int toastRow, int pkg)
    {
        // Gives the share popup its label before the screen opens, then wires four package buttons
        // and a share player onto the open screen.
        Scene_ingame g = IngameTests.Ingame(ui => Add<UILabel>("snsShareMent", Panel("Panel_snsShare", ui)));
        (g.pkg, g.playerSNS) = (Enumerable.Range(0, 4).Select(i => Pkg(i, g)).ToArray(), Player("playerSNS", g));
        g.specialTabGoWing = Go("wing", Go("table", g, typeof(UITable)));
        string toast = Toast(g);
        int dress = PData.CurDress;

        Tap(UIManager.Instance, "IAB" + (int)Enum.Parse<Enums.ANDROID_SKU>(sku));
        Day7InappManager.StandInApprove(sku, 4400, 9.99);
        // A toastRow of -1 means the toast is left unchanged; otherwise it shows that special item
        // row's message. pkg is the package whose face collider turns off. Only the package at
        // index 0 sets dress 16 and opens the share popup.
        Equal(toastRow < 0 ? toast : XMLTableManager.specialItemTable[toastRow].puMent, Toast(g));
        Equal(Enumerable.Range(0, 4).Select(i => i != pkg), g.pkg.Select(p => p.transform.GetChild(0).GetComponent<BoxCollider>().enabled));
        Equal(pkg == 0 ? 16 : dress, PData.CurDress);
        Equal(pkg == 0, Shown("Panel_snsShare"));
    }

    [Fact]
    public void WatchedVideosStartTheFeverAndTheCatAndTapBoosters()
    {
        Scene_ingame g = IngameTests.Ingame();
        // Video 1, from the fever popup, starts the fever and closes the popup.
        UIManager.OpenPu("Panel_feverAD");
        Tap(UIManager.Instance, "videoAD_1");
        Run(1f);
        True(g.goFeverBg.activeSelf && !Shown("Panel_feverAD"));

        // Videos 5 and 6 each start a three-minute booster timer, shown as 00:03:00 with a lock
        // sprite. The saved timers end at 180 seconds in all four slots.
        Tap(UIManager.Instance, "videoAD_5");
        Run(1f);
        Equal((XMLTableManager.specialItemTable[5].puMent, "00:03:00", "btn_p0_6_lock"), (Toast(g), g.lblTimer[0].text, g.spTimer[2].spriteName));
        Tap(UIManager.Instance, "videoAD_6");
        Run(1f);
        Equal((XMLTableManager.specialItemTable[6].puMent, "00:03:00", "btn_p0_6_lock"), (Toast(g), g.lblTimer[1].text, g.spTimer[3].spriteName));
        Equal(new[] { 180, 180, 180, 180 }, PData.SpecialItemTimer);
    }
}
