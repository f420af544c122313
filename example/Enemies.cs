using System;
using System.Reflection;
using UnityEngine;

// The enemy prefab: a UniversalEnemy on the "Enemy" tag and layer with a rigidbody and one solid box (walls turn
// it; bullets, grenades and a player's hitbox meet it with their triggers; rays hit it once), the model child it
// shows on waking (animator, skinned mesh), a bullet prefab with SimpleEnemyBullet and an explosion prefab.
public static class Enemies
{
    // Settings are the inspector's: a UniversalEnemy field name and its value, e.g. ("health", 3f).
    public static GameObject Prefab(UniversalEnemy.AttackType attack = UniversalEnemy.AttackType.NONE,
        params (string field, object value)[] settings)
    {
        return EngineHost.BuildPrefab(() =>
        {
            var enemy = new GameObject("Codeblob") { tag = "Enemy", layer = LayerMask.NameToLayer("Enemy") };
            enemy.AddComponent<Rigidbody>().useGravity = false;
            enemy.AddComponent<BoxCollider>();

            var model = new GameObject("Model");
            model.transform.SetParent(enemy.transform, false);
            model.AddComponent<Animator>();
            model.AddComponent<SkinnedMeshRenderer>();

            var explosion = new GameObject("Explosion");
            explosion.AddComponent<ParticleSystem>();

            var script = enemy.AddComponent<UniversalEnemy>();
            Set(script, "attackType", attack);
            Set(script, "shootSound", "SFX_Enemy_Shoot_OneShot");
            Set(script, "bulletPrefab", Bullet());
            Set(script, "explosionPrefab", explosion);
            foreach (var (field, value) in settings) Set(script, field, value);
            return enemy;
        });
    }

    static GameObject Bullet()
    {
        var bullet = new GameObject("EnemyBullet") { tag = "EnemyBullet" };
        bullet.AddComponent<Rigidbody>().useGravity = false;
        var sphere = bullet.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 0.15f;
        bullet.AddComponent<MeshRenderer>();
        bullet.AddComponent<SimpleEnemyBullet>().speed = 3f;
        return bullet;
    }

    // Sets a serialized field as the inspector does, private ones too.
    public static void Set(object target, string field, object value)
    {
        var info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new ArgumentException(target.GetType().Name + " has no field " + field);
        info.SetValue(target, value is IConvertible && info.FieldType.IsPrimitive ? Convert.ChangeType(value, info.FieldType) : value);
    }
}
