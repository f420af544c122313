using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the pieces every scene of the game shares, as the editor's prefabs held them: the "Player Tracker Cam"
/// rig with its hot join and mid-game UI, the player class prefabs, their Classes entries and the AudioManager.
/// Call Tracker and Audio inside a scene builder or EngineHost.Build; the prefab builders work anywhere.
/// </summary>
public static class Rig
{
    // Up, Down, Left, Right, Fire, Jump of each seat (the keys the title and results screens also listen to).
    public static readonly KeyCode[][] Keys =
    {
        new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.Alpha1, KeyCode.BackQuote },
        new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Slash, KeyCode.Period },
        new[] { KeyCode.I, KeyCode.K, KeyCode.J, KeyCode.L, KeyCode.H, KeyCode.G },
        new[] { KeyCode.Keypad8, KeyCode.Keypad5, KeyCode.Keypad4, KeyCode.Keypad6, KeyCode.Keypad2, KeyCode.Keypad1 },
    };

    public const string Select = "SFX_UI_Select", Scroll = "SFX_UI_Scroll", Cancel = "SFX_UI_Cancel", Confirm = "SFX_UI_Confirm";
    public const string RifleShot = "SFX_Rifle_Shot", ShotgunShot = "SFX_Shotgun_Shot", Reload = "SFX_Reload";
    public const string EnemyShot = "SFX_Enemy_Shoot_OneShot";

    public static readonly string[] Sounds =
    {
        "SFX_Player_Jump", "SFX_Player_Die", "SFX_Player_Respawn_Oneshot", "SFX_Water_Splash_Oneshot",
        "SFX_Enemy_Detonator_Explosion_OneShot", "SFX_Enemy_Hurt_OneShot", "SFX_Enemy_Die_OneShot", EnemyShot,
        RifleShot, ShotgunShot, Reload, Select, Scroll, Cancel, Confirm,
    };
    public static readonly string[] Music = { "BGM_Title", "BGM_Level", "BGM_Boss" };

    /// <summary>
    /// "ObdatraGetsThingsRight" (the root the SingletonEnforcer tags "God", so that loading a level keeps it) holding
    /// "Player Tracker Cam" (PlayerManager, InputManager, CameraFollow and its cameras, walls and trigger), "HotJoin"
    /// and "Mid-Game UI"; gives the PlayerManager. select may be null in a level.
    /// </summary>
    public static PlayerManager Tracker(Classes[] classes, PlayerSelect select = null)
    {
        var system = new GameObject("ObdatraGetsThingsRight");
        var tracker = Child(system, "Player Tracker Cam");
        tracker.tag = "Tracker";

        var input = tracker.AddComponent<InputManager>();
        input.schemes = new scheme[Keys.Length];
        for (int i = 0; i < Keys.Length; i++) input.schemes[i].keys = Keys[i];

        var follow = tracker.AddComponent<CameraFollow>();
        follow.mainCam = Child(tracker, "Main Camera", new Vector3(0, 1, -10));
        follow.mainCam.AddComponent<Camera>();
        follow.bossCam = Child(tracker, "Boss Camera", new Vector3(0, 2, -14));
        follow.bossCam.AddComponent<Camera>();
        follow.bossCam.SetActive(false);
        // The project's layer collision matrix: the camera's walls hold only the players, and the players' bullets
        // pass through the players.
        int bounds = LayerMask.NameToLayer("Bounds"), bullets = LayerMask.NameToLayer("Bullet");
        for (int layer = 0; layer < 32; layer++)
            Physics.IgnoreLayerCollision(bounds, layer, layer != LayerMask.NameToLayer("Player"));
        Physics.IgnoreLayerCollision(bullets, LayerMask.NameToLayer("Player"));
        follow.backCollider = Wall(tracker, "Back Collider", -4.5f);
        follow.frontCollider = Wall(tracker, "Front Collider", 4.5f);
        // The back of the screen: while a player lags in it, the camera waits.
        var lag = tracker.AddComponent<BoxCollider>();
        lag.isTrigger = true;
        lag.center = new Vector3(-3.5f, 2, 0);
        lag.size = new Vector3(1, 10, 4);

        var hotJoin = Child(system, "HotJoin").AddComponent<HotJoinUI>();
        hotJoin.sfxSelect = Select;
        hotJoin.sfxScroll = Scroll;
        hotJoin.sfxCancel = Cancel;
        hotJoin.sfxConfirm = Confirm;
        var ui = Child(system, "Mid-Game UI");
        ui.AddComponent<MidGameUI>();
        for (int n = 1; n <= 4; n++)
        {
            Child(hotJoin.gameObject, "JoinPlayer" + n).AddComponent<TextMeshProUGUI>().text = "Press to join";
            var panel = Child(hotJoin.gameObject, n + "PlayerPanel");
            Child(panel, "ClassTex").AddComponent<TextMeshProUGUI>();
            Child(panel, "IconImg").AddComponent<Image>();
            panel.SetActive(false);
            hotJoin.transform.Find("JoinPlayer" + n).gameObject.SetActive(false);

            // Each seat's panel: its children show while the seat is taken.
            var seat = Child(ui, "Player " + n + " UI");
            var background = Child(seat, "Background");
            background.AddComponent<Image>();
            Child(background, "Avatar").AddComponent<Image>();
            Child(seat, "Lives").AddComponent<TextMeshProUGUI>();
            var slider = Child(seat, "Special");
            slider.tag = "p" + n + " UI";
            slider.AddComponent<Slider>();
            var border = Child(slider, "Border");
            border.AddComponent<Image>();
            Child(border, "Fill").AddComponent<Image>();
            foreach (Transform part in seat.transform) part.gameObject.SetActive(false);
        }
        var alert = Child(hotJoin.gameObject, "HotjoinAlert");
        alert.AddComponent<TextMeshProUGUI>().text = "Hot join";
        alert.SetActive(false);

        var manager = tracker.AddComponent<PlayerManager>();
        manager.StartPos = tracker.transform;
        manager.InputManager = input;
        manager.HotJoinUI = hotJoin;
        manager.PlayerSelect = select;
        manager.playerClasses = classes;
        manager.singletonEnforcer = EngineHost.BuildPrefab(() => new GameObject("SingletonEnforcer", typeof(SingletonEnforcer)));
        return manager;
    }

    /// <summary>
    /// A player class prefab named className: a root with one child tagged "Player" (layer Player) that carries
    /// the controller, weapon, lives, special points, semisolid helper and the special T, each set up as its
    /// Start needs. The Dragon breath class fires a "Shotgun", the others a "Rifle".
    /// </summary>
    public static GameObject PlayerClass<T>(string className) where T : SpecialWeapon
    {
        return EngineHost.BuildPrefab(() =>
        {
            var root = new GameObject(className);
            var body = Child(root, "Player", new Vector3(-2, 0.5f, 0));
            body.tag = "Player";
            body.layer = LayerMask.NameToLayer("Player");
            var controller = body.AddComponent<CharacterController>();
            controller.radius = 0.15f;
            controller.height = 0.3f;
            var hitbox = body.AddComponent<BoxCollider>();
            hitbox.isTrigger = true;
            hitbox.size = new Vector3(0.3f, 0.3f, 0.3f);

            var model = Child(body, "Model");
            model.AddComponent<SkinnedMeshRenderer>();
            var fireRotation = Child(body, "FireRotation", new Vector3(0, 0.1f, 0));
            var bulletSpawn = Child(fireRotation, "BulletSpawn", new Vector3(0.45f, 0, 0));
            // A bullet flies along the spawn's forward, which this turn points along +x.
            bulletSpawn.transform.localRotation = Quaternion.Euler(0, 90, 0);

            var points = ScriptableObject.CreateInstance<SpecialWeaponPointsScriptable>();
            var player = body.AddComponent<PlayerController>();
            player.fireRotation = fireRotation;
            player.playerHitbox = hitbox;
            player.animator = model.AddComponent<Animator>();

            var weapon = body.AddComponent<WeaponBehavior>();
            weapon.weaponType = MakeWeapon(typeof(T) == typeof(DragonBreatheShotgunBehavour) ? "Shotgun" : "Rifle", points);
            weapon.bulletSpawn = bulletSpawn;
            weapon.muzzleFlash = Child(bulletSpawn, "MuzzleFlash").AddComponent<ParticleSystem>();

            body.AddComponent<LivePlayerData>();
            var meter = body.AddComponent<SpecialWeaponPoints>();
            meter.SWPS = points;
            meter.maxPointsNeeded = 10;
            body.AddComponent<Semisolid>();

            int enemies = LayerMask.GetMask("Enemy");
            switch (body.AddComponent<T>())
            {
                case Overcharge o:
                    o.fireRateMultiplier = 2;
                    o.reloadMultiplier = 2;
                    o.overChargedTime = 5;
                    o.overchargeSound = new AudioClip("Overcharge", 1);
                    o.normalRateSound = new AudioClip("Normal Rate", 1);
                    break;
                case DragonBreatheShotgunBehavour d:
                    d.bulletAmount = 5;
                    d.maxDistance = 8;
                    d.bulletDamage = 25;
                    d.yAxisSpread = 0.3f;
                    d.enemyLayer = enemies;
                    d.groundLayer = LayerMask.GetMask("Ground");
                    d.dragonBreathSound = new AudioClip("Dragon Breath", 1);
                    break;
                case PiercingSniperBehavour s:
                    s.origin = bulletSpawn.transform;
                    s.enemyLayer = enemies;
                    s.shotSound = new AudioClip("Piercing Shot", 1);
                    body.AddComponent<ParticleSystem>();
                    break;
                case PlayerGrenade g:
                    g.grenade = MakeGrenade();
                    g.grenadeSpawnPoint = Child(fireRotation, "GrenadeSpawn", new Vector3(0.45f, 0, 0));
                    g.grenadeSpawnPoint.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    g.throwSound = new AudioClip("Grenade Throw", 0.5f);
                    g.explosionSound = new AudioClip("Grenade Blast", 1);
                    break;
            }
            return root;
        });
    }

    /// <summary>The Classes entry for a class prefab; the name defaults to the prefab's.</summary>
    public static Classes Class(GameObject playerClass, string className = null)
    {
        className ??= playerClass.name;
        return new Classes { playerClass = playerClass, className = className, classTexture = new Sprite(className + " Icon") };
    }

    /// <summary>"AudioManager" with every name of Sounds and Music, each one short clip; plays music at once.</summary>
    public static AudioManager Audio(string music = "")
    {
        var go = new GameObject("AudioManager");
        var manager = go.AddComponent<AudioManager>();
        manager.BGMtoPlay = music;
        manager.musicSource = Child(go, "Music").AddComponent<AudioSource>();
        manager.sfxSource = Child(go, "SFX").AddComponent<AudioSource>();
        manager.sfxTempObj = EngineHost.BuildPrefab(() => new GameObject("SFX 3D").AddComponent<AudioSource>());
        manager.sfxClips = Named(Sounds, 0.5f);
        manager.musicClips = Named(Music, 60);
        return manager;
    }

    static Sound[] Named(string[] names, float length)
    {
        var sounds = new Sound[names.Length];
        for (int i = 0; i < names.Length; i++)
            sounds[i] = new Sound { name = names[i], clip = new List<AudioClip> { new AudioClip(names[i], length) } };
        return sounds;
    }

    static Weapon MakeWeapon(string name, SpecialWeaponPointsScriptable points)
    {
        var bullet = ScriptableObject.CreateInstance<Bullet>();
        bullet.specialWeaponPointAmount = 1;
        bullet.bulletTimeAlive = 2;
        bullet.bulletSpeed = 1000;
        bullet.bulletDamage = 10;

        var shot = new GameObject(name + " Bullet");
        shot.tag = "bullet";
        shot.layer = LayerMask.NameToLayer("Bullet");
        var behavior = shot.AddComponent<BulletBehavior>();
        behavior.bulletType = bullet;
        behavior.SWPS = points;
        behavior.trailDeadTime = 0.1f;
        // The trigger meets enemies; the small solid box meets the ground.
        var trigger = shot.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.1f;
        shot.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.05f);
        shot.AddComponent<Rigidbody>().useGravity = false;
        shot.AddComponent<MeshRenderer>();
        bullet.bulletPrefab = shot;

        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.name = name;
        weapon.weaponName = name;
        weapon.fireRate = name == "Shotgun" ? 2 : 10;
        weapon.ammoAmount = name == "Shotgun" ? 6 : 30;
        weapon.reloadTime = 1;
        weapon.bulletType = bullet;
        weapon.shotSound = name == "Shotgun" ? ShotgunShot : RifleShot;
        weapon.reloadSound = Reload;
        return weapon;
    }

    static Grenade MakeGrenade()
    {
        var grenade = ScriptableObject.CreateInstance<Grenade>();
        grenade.grenadeTimer = 3;
        grenade.grenadeDamage = 100;
        grenade.throwForce = 300;
        grenade.throwAngle = 45;
        grenade.grenadeParticle = new GameObject("Grenade Blast").AddComponent<ParticleSystem>();

        var thrown = new GameObject("Grenade");
        var behaviour = thrown.AddComponent<GrenadeBehavour>();
        behaviour.grenade = grenade;
        behaviour.groundLayer = LayerMask.GetMask("Ground");
        behaviour.SphereCollider = thrown.AddComponent<SphereCollider>();
        behaviour.SphereCollider.isTrigger = true;
        behaviour.SphereCollider.radius = 2;
        behaviour.SphereCollider.enabled = false;
        thrown.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        thrown.AddComponent<Rigidbody>();
        thrown.AddComponent<MeshRenderer>();
        grenade.grenadePrefab = thrown;
        return grenade;
    }

    static GameObject Wall(GameObject tracker, string name, float x)
    {
        var wall = Child(tracker, name, new Vector3(x, 2, 0));
        wall.layer = LayerMask.NameToLayer("Bounds");
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 10, 4);
        return wall;
    }

    /// <summary>A new object under parent at the local position at.</summary>
    public static GameObject Child(GameObject parent, string name, Vector3 at = default)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = at;
        return child;
    }
}
