/*
 * Runs the example host with three target positions for 500 frames, then expects two bullet clones
 * and one hit effect within a unit of (-6, 0, 2).
 */
using UnityEngine;
using Xunit;

public class TowerTests
{
    [Fact]
    public void TowerFiresAtNearestTargetAndBulletsBurstThere()
    {
        Example.Main(["-6,2", "3,8", "0,-120"]);
        Assert.Equal(2, Engine.objects.Count(o => o.name == "Bullet(Clone)"));
        GameObject effect = Assert.Single(Engine.objects, o => o.name == "HitEffect(Clone)");
        Assert.True(Vector3.Distance(effect.transform.position, new(-6, 0, 2)) < 1);
    }
}
