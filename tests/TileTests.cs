/*
 * Checks two tile behaviours on a started scene: running a tile's bad side plays its trigger
 * feedback once, and tower upgrades push the levelToDamage and levelToSpeed curve values into each
 * of its archers.
 */
using System.Linq;
using MoreMountains.Feedbacks;
using Xunit;

public class TileTests
{
    [Fact]
    public void ATriggeredSidePlaysItsTriggerFeedback()
    {
        var scene = Play.Start();
        var plains = Play.Install<PlainsTile>(scene, 39);
        int played = 0;
        // The feedback is reached only through its private field; its completions are counted.
        Play.Field<MMFeedbacks>(plains, "OnTriggerBadFeedback").Events.OnCompleteAction += () => played++;

        plains.StartCoroutine(plains.TriggerBadSide());
        Play.Wait(0.5f);

        Assert.Equal(1, played);
    }

    [Fact]
    public void UpgradesGiveTheTowersArchersTheCurvesStats()
    {
        var scene = Play.Start();
        var tower = Play.Install<BasicTowerTile>(scene, 39);
        // true includes the archers, which stay inactive during the day.
        var archers = tower.GetComponentsInChildren<Archer>(true);
        var damage = Play.Field<UnityEngine.AnimationCurve>(tower, "levelToDamage");
        var speed = Play.Field<UnityEngine.AnimationCurve>(tower, "levelToSpeed");

        tower.UpgradeDamage();
        Assert.All(archers, a => Assert.Equal((int)damage.Evaluate(1), Play.Field<int>(a, "damage")));
        // A damage upgrade leaves the cooldown at the level 0 speed value.
        Assert.All(archers, a => Assert.Equal(speed.Evaluate(0), Play.Field<float>(a, "cooldown")));

        tower.UpgradeSpeed();
        Assert.All(archers, a => Assert.Equal(speed.Evaluate(1), Play.Field<float>(a, "cooldown")));
        // The speed upgrade leaves damage at 4, the value the level 1 damage check above accepted.
        Assert.Equal(4, Play.Field<int>(archers[0], "damage"));
    }
}
