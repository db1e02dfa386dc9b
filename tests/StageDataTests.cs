/*
 * Checks that an upgraded power level survives Game.Restart into a new StageData, and that each
 * left power hit compounds by 0.98 on top of 8 + 1, leaving the right side at 9.
 */
using UnityEngine;
using Xunit;

public class StageDataTests
{
    [Fact]
    public void UpgradeIsSavedAndPowerHitsCompound()
    {
        Game.Start();
        StageData.instance.SetUpgradePart(EUpgradePart.Power, EUpgradeSet.Upgrade);
        var before = StageData.instance;

        Game.Restart();
        var stage = StageData.instance;
        Assert.NotSame(before, stage);
        Assert.Equal(1, stage.GetAddPower());
        for (int i = 0; i < 3; i++) stage.GotLeftPowerDamage();
        Assert.Equal((8f + 1f) * 0.98f * 0.98f * 0.98f, stage.GetLeftTotalPower(), 4);
        Assert.Equal(9f, stage.GetRightTotalPower());
    }
}
