// The game's two scenes, built in code from the project's own classes as the scene files would
// build them: fields set before Awake, private [SerializeField] ones by reflection.
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.SceneUtils;

public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Title", Title);
        Engine.AddScene("Arena", Arena);
    }

    static void Title()
    {
        // LoadSceneIndex 1 is the Arena, by the order in which Register adds the scenes.
        Set(Make("Title").AddComponent<anykey>(), "LoadSceneIndex", 1);
        var checker = Make("EventSystemChecker");
        checker.AddComponent<EventSystemChecker>();
        checker.AddComponent<DontDestroy>();
    }

    static void Arena()
    {
        // Taking sizes as full edge lengths, the floor's top is at y 0: it is centred at −0.5 with
        // height 1. The walls at ±20.5 with thickness 1 have their inner faces at ±20, the floor's
        // edges. Their length of 42 covers the corners, and height 10 centred at 5 spans y 0 to
        // 10.
        Box(Make("Floor", new Vector3(0, -0.5f, 0)), new Vector3(40, 1, 40));
        Box(Make("WallNorth", new Vector3(0, 5, 20.5f)), new Vector3(42, 10, 1));
        Box(Make("WallSouth", new Vector3(0, 5, -20.5f)), new Vector3(42, 10, 1));
        Box(Make("WallEast", new Vector3(20.5f, 5, 0)), new Vector3(1, 10, 42));
        Box(Make("WallWest", new Vector3(-20.5f, 5, 0)), new Vector3(1, 10, 42));
        Box(Make("JumpWall", new Vector3(1.4f, 2.5f, -10)), new Vector3(1, 5, 4));
        // Each colour goes to both PlayerScript and BulletScript: fast to both fast colours,
        // wallJump to the bouncy bullet colour and highJump to the penetrating one. Changing one
        // here changes the pair.
        Color fast = new Color(1, 0.8f, 0), wallJump = new Color(0, 0.5f, 1), highJump = new Color(0.3f, 1, 0.3f);

        var player = Make("Player", new Vector3(0, 1, -10));
        player.tag = "Player";
        // No FirstPersonController is added by name. The one read next can only come from
        // AddComponent<PlayerScript> adding its [RequireComponent] types.
        var ps = player.AddComponent<PlayerScript>();
        Set(player.GetComponent<FirstPersonController>(), "m_WalkSpeed", 5f, "m_RunSpeed", 10f, "m_RunstepLenghten", 0.7f,
            "m_JumpSpeed", 8f, "m_StickToGroundForce", 10f, "m_GravityMultiplier", 2f, "m_UseFovKick", true, "m_UseHeadBob", true,
            "m_StepInterval", 5f, "m_FootstepSounds", new[] { Clip("step1"), Clip("step2") }, "m_JumpSound", Clip("jump"), "m_LandSound", Clip("land"));
        // Local (0, 0.8, 0) under the player at (0, 1, −10) puts the camera at (0, 1.8, −10). Its
        // MainCamera tag makes it Camera.main while the tagged Overview stays inactive.
        var camera = Make("PlayerCamera", new Vector3(0, 0.8f, 0), player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var hud = Make("HUD").transform;
        var bar = Make("HealthBar", Vector3.zero, hud);
        bar.AddComponent<Slider>().value = 1;
        // Public fields are set directly. During the build, Engine.building holds Awake back until
        // Load activates the scene, so the scripts see these values when they wake.
        ps.init_Health = 100;
        ps.static_FastColor = fast;
        ps.static_WallJumpColor = wallJump;
        ps.static_HighJumpColor = highJump;
        Set(ps, "m_HealthBar", bar, "m_leftImage", Make("LeftImage", Vector3.zero, hud).AddComponent<Image>(),
            "m_rightImage", Make("RightImage", Vector3.zero, hud).AddComponent<Image>(), "m_leftText", Make("LeftText", Vector3.zero, hud).AddComponent<Text>(),
            "m_rightText", Make("RightText", Vector3.zero, hud).AddComponent<Text>(), "jumpClip", Clip("jump"));

        // The bullet is a prefab: it stays outside the scene and gets no messages. The enemy
        // receives it through m_Bullet_Prefab, and Instantiate copies its serialized fields into
        // each new bullet.
        var bullet = Engine.Prefab("Bullet");
        var bs = bullet.AddComponent<BulletScript>();
        bullet.AddComponent<Renderer>();
        bullet.GetComponent<Rigidbody>().useGravity = false;
        bullet.GetComponent<SphereCollider>().radius = 0.25f;
        Set(bs, "static_FastColor", fast, "static_BouncyColor", wallJump, "static_PenetratingColor", highJump, "static_EmissiveMultiplier", 2f,
            "static_PhysicMaterialNormal", new PhysicMaterial(), "static_PhysicMaterialBouncy", new PhysicMaterial { bounciness = 1 },
            "static_MaxBounces", 3, "static_MaxLivetimeSinceCollision", 3f, "static_SpeedNormal", 10f, "static_SpeedFast", 20f,
            "static_BulletDamage", 25f, "m_Hit", Clip("hit"), "m_Absorb", Clip("absorb"), "m_Bounce", Clip("bounce"));
        var target = Engine.Prefab("Target");
        target.AddComponent<TrackPlayer>();
        var moveTarget = Engine.Prefab("MoveTarget");
        moveTarget.AddComponent<EnemyMoveTargetScript>();

        // LookRotation(back) turns the enemy half round about y so that it faces −z, toward the
        // player's start at z −10.
        var enemy = Make("Enemy", new Vector3(0, 3, 10));
        enemy.tag = "Enemy";
        enemy.transform.rotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
        var es = enemy.AddComponent<EnemyScript>();
        var cannons = new Transform[2];
        var spawners = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // Make keeps each new object's world rotation when parenting, so the cannons keep an
            // identity world rotation. Their local positions are still read in the enemy's turned
            // frame: Cannon0 at local (−1.5, 0, 0) lands at world (1.5, 3, 10), Cannon1 at (−1.5,
            // 3, 10), and each spawner sits one unit along world +z from its cannon.
            cannons[i] = Make("Cannon" + i, new Vector3(3 * i - 1.5f, 0, 0), enemy.transform).transform;
            spawners[i] = Make("Spawner" + i, new Vector3(0, 0, 1), cannons[i]).transform;
        }
        var waves = Make("Waves", Vector3.zero, enemy.transform);
        waves.AddComponent<Wave_generate>();
        es.m_smoothTargetFollow = 2;
        es.m_ShootVolume = 1;
        Set(es, "m_WaveContainer", waves, "m_BulletSpawners", spawners, "m_Cannons", cannons, "m_Bullet_Prefab", bullet,
            "m_Target_Prefab", target, "m_MoveTarget_Prefab", moveTarget, "m_TimeBetweenWaves", 2f, "m_shootSound", Clip("shoot"));
        var docking = Make("Docking", new Vector3(-2.5f, 3, 10));
        docking.tag = "Docking";
        Box(docking, new Vector3(3, 6, 4), true);

        var goal = Make("Goal", new Vector3(-4, 1, -10));
        Box(goal, new Vector3(2, 2, 2), true);
        var end = goal.AddComponent<EndGame>();
        end.winSound = Clip("win");
        // Winning at the goal calls the enemy's die through the event's listener list.
        end.OnWin.AddListener(es.die);
        // This trigger lies 20 units below the floor and is 200 across, far wider than the 40 by
        // 40 floor, so anything that falls off meets it.
        var pit = Make("Killer", new Vector3(0, -20, 0));
        Box(pit, new Vector3(200, 2, 200), true);
        pit.AddComponent<killer>();

        var light = Make("PulseLight", new Vector3(-10, 4, 0)).AddComponent<AnimatePulseLight>();
        Set(light, "m_start", 0.5f, "m_end", 1.5f, "m_animationSpeed", 1f);
        Set(Make("PulseEmission", new Vector3(10, 4, 0)).AddComponent<AnimatePulseEmission>(), "m_startEmission", 0f, "m_endEmission", 2f, "m_animationSpeed", 1f);
        var both = Make("PulseLightAndEmission", new Vector3(0, 4, 18));
        both.AddComponent<Renderer>();
        var lamp = Make("PulseLamp", new Vector3(0, 1, 0), both.transform);
        lamp.AddComponent<Light>();
        Set(both.AddComponent<AnimatePulseLightAndEmission>(), "m_startLight", 0f, "m_endLight", 2f,
            "m_emissionColorScale", new Vector3(1, 0.5f, 0.2f), "LightSource", lamp, "m_animationSpeed", 1f);
        Set(Make("PulseGeneric").AddComponent<AnimatePulseGeneric>(), "m_PropertyName", "m_ShootVolume", "m_AnimateObject", es,
            "m_start", 0.5f, "m_end", 1f, "m_animationSpeed", 0.5f);
        Make("Marker", new Vector3(0, 1.5f, 0)).AddComponent<PlaceTargetWithMouse>();

        // From (0, 30, −25), looking along (0, −1, 1), the overview camera looks down at 45°
        // toward +z. It starts inactive, and CameraSwitch lists it after the player camera.
        var overview = Make("Overview", new Vector3(0, 30, -25));
        overview.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, 1), Vector3.up);
        overview.tag = "MainCamera";
        overview.AddComponent<Camera>();
        overview.SetActive(false);
        // Menu and its children CameraName and Reset are prefabs outside the scene, so their
        // scripts get no messages and FindObjectOfType cannot see them unless the menu is copied
        // in. MenuSceneLoader holds the menu in menuUI.
        var menu = Engine.Prefab("Menu");
        menu.AddComponent<PauseMenu>();
        menu.AddComponent<SceneAndURLLoader>();
        menu.AddComponent<QuitApplication>();
        // The mixer exposes musicVol and sfxVol, both starting at 0; Status reads these same
        // names.
        menu.AddComponent<SetAudioLevels>().mainMixer = new AudioMixer("musicVol", "sfxVol");
        var cameraName = Engine.Prefab("CameraName");
        cameraName.transform.SetParent(menu.transform);
        var cameraSwitch = menu.AddComponent<CameraSwitch>();
        cameraSwitch.objects = new[] { camera, overview };
        cameraSwitch.text = cameraName.AddComponent<Text>();
        var reset = Engine.Prefab("Reset");
        reset.transform.SetParent(menu.transform);
        reset.AddComponent<LevelReset>();
        Make("MenuSceneLoader").AddComponent<MenuSceneLoader>().menuUI = menu;
    }

    static GameObject Make(string name) => Make(name, Vector3.zero);

    /// <summary>
    /// SetParent runs before localPosition is set, so the position is taken in the parent's frame.
    /// The rotation kept from the new object is identity in world space, not in the parent's frame.
    /// </summary>
    static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    static void Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<Collider>();
        box.size = size;
        box.isTrigger = trigger;
    }

    /// <summary>
    /// Each call makes a new clip object with that name, so two Clip("jump") calls give separate
    /// clips.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>Sets fields by name, private ones and those of base classes included: name, value, name, value…</summary>
    static void Set(object target, params object[] pairs)
    {
        // Pairs alternate name and value. The lookup walks from the target's type through its base
        // types. A name found nowhere ends with a NullReferenceException once BaseType runs out,
        // and a value of the wrong type makes SetValue throw.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            FieldInfo field = null;
            for (var t = target.GetType(); field == null; t = t.BaseType)
                field = t.GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, pairs[i + 1]);
        }
    }
}
