// The example host: it sets up what a Unity scene would hold and runs its frames.
using UnityEngine;

public static class Example
{
    public static void Main(string[] args)
    {
        var tower = new GameObject("Tower").AddComponent<Tower>();
        // Platform and launch point share the tower's own transform, which stays at the origin.
        tower.platformTransform = tower.launchPointTransform = tower.transform;
        tower.gearTransform = new GameObject("Gear").transform;
        tower.catapultPivotAnim = tower.armPivotAnim = tower.crankAnim = tower.gameObject.AddComponent<Animation>();
        tower.bulletPrefab = new GameObject("Bullet");
        tower.bulletPrefab.AddComponent<Rigidbody>();
        tower.bulletPrefab.AddComponent<Bullet>().bulletHitEffectPrefab = new GameObject("HitEffect");
        // Bit 8 matches the layer given to each target below.
        tower.targetingLayerMask = new LayerMask(1 << 8);
        foreach (string arg in args)
        {
            // Each argument is an "x,z" pair, such as "-6,2", placed at y 0.
            string[] xz = arg.Split(',');
            var target = new GameObject("Target") { layer = 8 };
            target.transform.position = new Vector3(float.Parse(xz[0]), 0, float.Parse(xz[1]));
            target.AddComponent<Collider>();
        }
        // 500 steps of 0.02 s make ten seconds of game time.
        for (int frame = 0; frame < 500; frame++) Engine.Step(0.02f);
    }
}
