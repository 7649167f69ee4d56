/*
 * Boots with and without a stored consent key and expects, after one simulated second, that case's
 * first scene, no errors, an initialised ad library and a server time.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

public class BootTests : World
{
    [Theory]
    [InlineData(0, "Permission")]
    [InlineData(1, "logo")]
    public void FirstSceneFollowsStoredConsent(int permissionKey, string expected)
    {
        if (permissionKey > 0) PlayerPrefs.SetInt("ES2ID_pData_PermissionKey", permissionKey);
        Simulation.Run(1f);

        Assert.Empty(Simulation.Errors);
        Assert.Equal(expected, Top());
        Assert.True(Day7ADLib.Instance.isInitSuccess);
        Assert.NotEqual(DateTime.MinValue, PDataBase.serverTime);
    }
}
