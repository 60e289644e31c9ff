// The game's jobs and the rules they rest on, played through the start's scenes, frame loop and commands.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a scene with Program.Begin, drives it with text commands through Program.Do and
/// checks the live objects; the tests share the static Engine state, which is why the assembly
/// turns off parallel runs.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Commands used below: wait N, press Name, hold Axis value, send Object Method argument, click
    /// Name and mouse x y.
    /// </summary>
    static void Do(string line) => Program.Do(line);
    static void Run(int frames) => Do("wait " + frames);
    static GameObject Find(string name) => Engine.Find(name);
    static PlayerScript Player => Object.FindObjectOfType<PlayerScript>();
    static EnemyScript Enemy => Object.FindObjectOfType<EnemyScript>();
    static string Label(string name) => Find(name).GetComponent<Text>().text;
    static float Health => Find("HealthBar").GetComponent<Slider>().value;
    static Color Emission(string name) => Find(name).GetComponent<Renderer>().material.GetColor("_EmissionColor");
    /// <summary>
    /// A name that GetField does not find gives null, and the call then throws a
    /// NullReferenceException.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    /// <summary>A bullet from the enemy's prefab, made and set as the enemy makes it.</summary>
    static BulletScript Fire(BulletScript.Mode mode, Vector3 position, Vector3 direction)
    {
        // Takes the prefab from the enemy's non-public field and turns it so the bullet's z axis
        // points along direction; the mode is set only after init has run.
        var go = Object.Instantiate(Field<GameObject>(Enemy, "m_Bullet_Prefab"), position, Quaternion.LookRotation(direction, Vector3.up));
        var bullet = go.GetComponent<BulletScript>();
        bullet.init().m_Mode = mode;
        return bullet;
    }

    [Fact]
    public void EachBulletKindSparesOnlyItsOwnPlayerMode()
    {
        Program.Begin(1);
        Run(1);
        var modes = new[] { PlayerScript.Mode.WALLJUMP, PlayerScript.Mode.FAST, PlayerScript.Mode.HIGHJUMP };
        var spared = new[] { BulletScript.Mode.BOUNCY, BulletScript.Mode.FAST, BulletScript.Mode.PENETRATING };
        // The player starts in WALLJUMP and each Next steps WALLJUMP, FAST, HIGHJUMP; takeDamage
        // returns false only for the bullet kind at the same index, so in FAST a FAST bullet gives
        // false while BOUNCY and PENETRATING give true.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(modes[i], Player.m_Mode);
            foreach (var kind in spared)
                Assert.Equal(kind != spared[i], Player.takeDamage(kind, 1));
            Do("press Next");
        }
    }

    [Fact]
    public void BulletsHurtThePlayerOfAnotherModeUntilDeathOnce()
    {
        Program.Begin(1);
        Run(1);
        int deaths = 0;
        Player.OnDeath.AddListener(() => deaths++);
        Vector3 ahead = Player.transform.position + new Vector3(0, 0, 2);
        Fire(BulletScript.Mode.FAST, ahead, Vector3.back);
        Run(12);
        // The FAST bullet hurts the player, who is in WALLJUMP, leaving the bar at 0.75; the
        // BOUNCY one after it leaves the bar unchanged, and no bullet is left.
        Assert.Equal(0.75f, Health);
        Fire(BulletScript.Mode.BOUNCY, ahead, Vector3.back);
        Run(12);
        Assert.Equal(0.75f, Health);
        Assert.Empty(Engine.All<BulletScript>());
        // The bar is read only after all four PENETRATING shots; it must be 0 with deaths still 1,
        // so OnDeath fires once even if a shot lands after the bar is empty.
        for (int i = 0; i < 4; i++)
        {
            Fire(BulletScript.Mode.PENETRATING, ahead, Vector3.back);
            Run(12);
        }
        Assert.Equal(0f, Health);
        Assert.True(Player.IsDead);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void EachBulletModeHasItsColourSpeedLayerBouncesAndLifetime()
    {
        Program.Begin(1);
        Run(1);
        foreach (var x in new[] { -1.5f, 1.5f })
        {
            // Walls at x -1.5 and 1.5, each 1 wide, leave inner faces at x -1 and 1 around the
            // bullets' start at (0, 12, 0).
            var wall = new GameObject("TestWall");
            wall.transform.position = new Vector3(x, 12, 0);
            wall.AddComponent<Collider>().size = new Vector3(1, 2, 4);
        }
        // Each case holds the mode, light colour, speed, layer and the number of x-velocity
        // changes seen: three for BOUNCY between the walls, one for the others.
        var cases = new[] { (BulletScript.Mode.FAST, Player.static_FastColor, 20f, 9, 1),
            (BulletScript.Mode.BOUNCY, Player.static_WallJumpColor, 10f, 9, 3), (BulletScript.Mode.PENETRATING, Player.static_HighJumpColor, 10f, 10, 1) };
        foreach (var (mode, color, speed, layer, hits) in cases)
        {
            var bullet = Fire(mode, new Vector3(0, 12, 0), Vector3.right);
            var body = bullet.GetComponent<Rigidbody>();
            Run(1);
            Assert.Equal(color, bullet.GetComponent<Light>().color);
            Assert.Equal(new Color(color.r * 2, color.g * 2, color.b * 2), bullet.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
            Assert.Equal(speed, body.velocity.magnitude, 3);
            Assert.Equal(layer, bullet.gameObject.layer);
            int turns = 0;
            // A turn is a frame in which velocity.x changes; the loop ends once the bullet is
            // destroyed, which makes it false, or at 10 turns so a bullet that never dies cannot
            // loop forever.
            for (float vx = body.velocity.x; bullet && turns < 10; vx = body.velocity.x)
            {
                Run(1);
                if (body.velocity.x != vx) turns++;
            }
            Assert.Equal(hits, turns);
        }
        // Fired straight up, away from both walls, a FAST bullet is alive after 140 frames and
        // gone by 160, which bounds its lifetime.
        var lasting = Fire(BulletScript.Mode.FAST, new Vector3(0, 12, 0), Vector3.up);
        Run(140);
        Assert.True(lasting);
        Run(20);
        Assert.False(lasting);
    }

    [Fact]
    public void MoveTargetIsPushedBackOnlyWhenThePlayerIsNearInXAndZ()
    {
        Program.Begin(1);
        Player.transform.position = new Vector3(0, 3, 70);
        Run(5);
        var body = Find("MoveTarget").GetComponent<Rigidbody>();
        Assert.Equal(0f, body.velocity.x);
        // At z 70 the body had no x velocity; at height 60 but z 10 the push starts within one
        // frame, so height does not prevent it.
        Player.transform.position = new Vector3(0, 60, 10);
        Run(1);
        Assert.True(body.velocity.x < 0);
    }

    [Fact]
    public void NextAndPreviousSwitchModes()
    {
        Program.Begin(1);
        Run(1);
        var controller = Player.GetComponent<FirstPersonController>();
        // One Next from WALLJUMP gives FAST with these labels, the fast colour, walk 10 and run
        // 16; the second gives HIGHJUMP with walk 5 and jump 12, and Previous returns to FAST.
        Do("press Next");
        Assert.Equal(("High Jump", "Wall Jump"), (Label("LeftText"), Label("RightText")));
        Assert.Equal(Player.static_FastColor, Player.GetComponent<Light>().color);
        Assert.Equal((10f, 16f), (controller.m_WalkSpeed, controller.m_RunSpeed));
        Do("press Next");
        Assert.Equal(("Wall Jump", "Fast!"), (Label("LeftText"), Label("RightText")));
        Assert.Equal((5f, 12f), (controller.m_WalkSpeed, controller.m_JumpSpeed));
        Do("press Previous");
        Assert.Equal(PlayerScript.Mode.FAST, Player.m_Mode);
    }

    [Fact]
    public void EnemyFiresItsWavesAfterTheTimeBetweenThem()
    {
        Program.Begin(1);
        // Adds a wave of one bullet at 1000 a second, numbered -1; shots are counted as clips
        // named shoot played at a point.
        var burst = Find("Waves").AddComponent<Wave>();
        (burst.m_WaveNumber, burst.m_AmountOfBullets, burst.m_BulletsPerSecond) = (-1, 1, 1000);
        int Shots() => AudioSource.playedAtPoint.Count(c => c.name == "shoot");
        // No shot within 95 frames but some by 110 puts the first wait between them.
        Run(95);
        Assert.Equal(0, Shots());
        Run(15);
        Assert.True(Shots() > 0);
        Assert.DoesNotContain(burst, Field<System.Collections.Generic.List<Wave>>(Enemy, "m_Waves"));
        int last = Shots(), quiet = 0;
        // Waits for 95 frames in a row with no new shot, capped at 1000 frames; quiet resets to 0
        // on any frame that adds one, and the next shot must follow within 15 frames.
        for (int frame = 0; quiet < 95 && frame < 1000; frame++, last = Shots())
        {
            Run(1);
            quiet = Shots() == last ? quiet + 1 : 0;
        }
        Assert.Equal(95, quiet);
        Run(15);
        Assert.True(Shots() > last);
    }

    [Fact]
    public void PlayerWalksJumpsAndWallJumpsOnlyBesideTheWall()
    {
        Program.Begin(1);
        Run(5);
        var body = Player.transform;
        // Presses Jump twice, 8 frames apart, then samples for 80 frames and returns the highest
        // y.
        float Jump()
        {
            float top = 0;
            Do("press Jump");
            Run(8);
            Do("press Jump");
            for (int i = 0; i < 80; i++, Run(1)) top = System.Math.Max(top, body.position.y);
            return top;
        }
        float plain = Jump();
        Assert.InRange(plain, 2.3f, 2.9f);
        Assert.Contains(Player.GetComponent<AudioSource>().played, c => c.name == "jump");
        Assert.Equal(1f, body.position.y, 3);
        // Turning for 45 frames and backing off 15 leaves the player away from the wall, where the
        // same presses give the plain height to 2 decimals.
        Do("hold Mouse X 1");
        Run(45);
        Do("hold Mouse X 0");
        Do("hold Vertical -1");
        Run(15);
        Do("hold Vertical 0");
        Assert.Equal(plain, Jump(), 2);
        // Walking forward 60 frames stops the player at x 0.4 against the wall; there the jump
        // tops the plain one by more than 0.5 and ends below x -1.
        Do("hold Vertical 1");
        Run(60);
        Assert.Equal(0.4f, body.position.x, 3);
        Do("hold Vertical 0");
        Assert.True(Jump() > plain + 0.5f);
        Assert.True(body.position.x < -1);
    }

    [Fact]
    public void TitleLoadsTheArenaOnlyAfterFiveSecondsAndAKey()
    {
        Program.Begin(0);
        Run(50);
        // A key at frame 50 is ignored and the title is still loaded at frame 260; a key after
        // that loads Arena.
        Do("press X");
        Assert.Equal("Title", Application.loadedLevelName);
        Run(210);
        Assert.Equal("Title", Application.loadedLevelName);
        Do("press X");
        Assert.Equal("Arena", Application.loadedLevelName);
    }

    [Fact]
    public void ReachingTheGoalKillsTheEnemy()
    {
        Program.Begin(1);
        // Holding Horizontal at -1 for 40 frames kills the enemy, which then keeps sinking over
        // the next 10 frames.
        Do("hold Horizontal -1");
        Run(40);
        Assert.True(Enemy.isDead);
        float y = Enemy.transform.position.y;
        Run(10);
        Assert.True(Enemy.transform.position.y < y);
    }

    [Fact]
    public void KillerRemovesWhatFallsIn()
    {
        Program.Begin(1);
        Run(1);
        var player = Player;
        // Placed at (30, 1, 0), the player is destroyed within 150 frames, which makes the
        // reference false.
        player.transform.position = new Vector3(30, 1, 0);
        Run(150);
        Assert.False(player);
    }

    [Fact]
    public void PulseScriptsChangeLightAndEmissionOverTime()
    {
        Program.Begin(1);
        Run(10);
        // Two light intensities, an emission red and green, and the enemy's shoot volume, each of
        // which must differ between frame 10 and frame 25.
        float[] Pulses() => new[] { Find("PulseLight").GetComponent<Light>().intensity, Emission("PulseEmission").r,
            Find("PulseLamp").GetComponent<Light>().intensity, Emission("PulseLightAndEmission").g, Enemy.m_ShootVolume };
        var before = Pulses();
        Run(15);
        var after = Pulses();
        for (int i = 0; i < before.Length; i++) Assert.NotEqual(before[i], after[i]);
        Assert.InRange(after[0], 1f, 2f);
        Assert.InRange(after[4], 0.5f, 1f);
    }

    [Fact]
    public void CameraSwitchShowsOneCameraAtATime()
    {
        Program.Begin(1);
        Do("send Menu NextCamera");
        Assert.Equal("Overview", Label("CameraName"));
        Assert.True(Find("Overview").activeSelf);
        Assert.False(Find("PlayerCamera").activeSelf);
        Do("send Menu NextCamera");
        Assert.Equal("PlayerCamera", Label("CameraName"));
    }

    [Fact]
    public void SceneLoadTurnsTheMenuOffAndLoads()
    {
        Program.Begin(1);
        var menu = Find("Menu");
        Do("send Menu SceneLoad Title");
        Assert.False(menu.activeSelf);
        Assert.Equal("Title", Application.loadedLevelName);
    }

    [Fact]
    public void LevelResetReloadsOnClickOnlyWithAnEventSystem()
    {
        Program.Begin(1);
        var player = Player;
        // Reset does nothing in a scene begun directly; entered through the title after 260 frames
        // and a key, the same click destroys the player and loads Arena again.
        Do("click Reset");
        Assert.True(player);
        Program.Begin(0);
        Run(260);
        Do("press X");
        player = Player;
        Do("click Reset");
        Assert.False(player);
        Assert.Equal("Arena", Application.loadedLevelName);
    }

    [Fact]
    public void AudioLevelsGoToTheMixer()
    {
        Program.Begin(1);
        Do("send Menu SetMusicLevel -20");
        Do("send Menu SetSfxLevel -5");
        var mixer = Object.FindObjectOfType<SetAudioLevels>().mainMixer;
        Assert.True(mixer.GetFloat("musicVol", out float music) && mixer.GetFloat("sfxVol", out float sfx) && music == -20 && sfx == -5);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Program.Begin(1);
        Do("send Menu Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ClickPlacesTheMarkerAboveTheFloor()
    {
        Program.Begin(1);
        Run(20);
        // A click at screen point (400, 100) after 20 frames puts the marker at height 1.5, x 0
        // and z between -9 and 0.
        Do("mouse 400 100");
        var marker = Find("Marker").transform.position;
        Assert.Equal(1.5f, marker.y, 3);
        Assert.Equal(0f, marker.x, 3);
        Assert.InRange(marker.z, -9f, 0f);
    }

    [Fact]
    public void TargetTrailsThePlayer()
    {
        Program.Begin(1);
        Do("hold Vertical 1");
        Run(50);
        float target = Find("Target").transform.position.z, player = Player.transform.position.z;
        Assert.True(target > -10 && target < player - 1);
    }

    [Fact]
    public void MoveTargetDocksAndIsPushedNoMore()
    {
        Program.Begin(1);
        // After 10 frames the x velocity holds steady for 5 more and the body sits below x -1.
        Run(10);
        var body = Find("MoveTarget").GetComponent<Rigidbody>();
        float speed = body.velocity.x;
        Run(5);
        Assert.Equal(speed, body.velocity.x);
        Assert.True(body.transform.position.x < -1);
    }
}
