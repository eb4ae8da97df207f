/*
 * Drives the three emergency scenes: a storm intro, putting an oxygen mask and its straps on a
 * passenger, and a flight where taps lift the plane through gaps between obstacles. The
 * constructor registers all three builders, and each builder stores the parts it makes in fields
 * that the tests read afterwards. The long test loads the storm and follows the game on by polling
 * until mask and then rb are set by the next builders. The two shorter tests open a single scene
 * directly.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;
using static Host;

public class EmergencyTests : GameTest
{
    SpriteRenderer sky, jet, ui, red, bj;
    GameObject[] ps;
    Transform holder, tips, obs, dark, mask;
    Transform[] thunder = new Transform[2];
    UnityArmatureComponent pas, put, banner, hit;
    Rigidbody2D rb;
    LineRenderer line;
    static void T(bool b) => Assert.True(b);
    static Vector2 V(float x, float y) => new Vector2(x, y);
    /// <summary>
    /// Returns a grey of level v with alpha a. For example, C(1, .5f) is half-transparent white.
    /// </summary>
    static Color C(float v, float a) => new Color(v, v, v, a);
    static void Run(float s) => Engine.Run(s);
    static void Tap() => Engine.Click(V(0, 0));
    static void Until(System.Func<bool> c, float s) => T(Engine.RunUntil(c, s));
    /// <summary>
    /// Reads the alpha of the material under the hit armature, which drops below 1 while the plane
    /// blinks.
    /// </summary>
    float Blink => hit.GetComponentInChildren<MeshRenderer>().material.color.a;

    /// <summary>
    /// Registered in each test's constructor, after GameTest has reset the engine.
    /// </summary>
    public EmergencyTests()
    {
        Engine.RegisterScene("紧急情况", Storm);
        Engine.RegisterScene("1佩戴氧气面罩", Oxygen);
        Engine.RegisterScene("2飞机脱险", Flight);
    }

    static void Open(string scene)
    {
        Engine.Build(Scenes.Singletons);
        Engine.LoadScene(scene);
        Engine.Step();
    }

    void Storm()
    {
        LevelBasics();
        // The sky starts fully transparent and the rain inactive. The storm test checks that the
        // sky fades in and that the sun and rain swap.
        sky = Go("bg").Add<SpriteRenderer>("color", C(0, 0));
        jet = Go("plane", Go("jet").transform).Add<SpriteRenderer>();
        ps = new[] { Go("sun"), Go("rain", null, 0, 0, false) };
        Go("EmergencyMgr").Add<EmergencyMgr>("_plane", jet, "_bj", sky, "_ps", ps);
    }

    void Oxygen()
    {
        LevelBasics();
        holder = Go("o2", null, -5, 7).transform;
        // The mask hangs 1.15 below the holder, which starts at y 7.
        GameObject m = Go("mask", holder, 0, -1.15f), rope = Go("tube", holder), p = Go("strap", null, -.5f, .5f);
        mask = m.transform;
        // The child order matters: child 0 is shown before the mask is worn and child 1, inactive
        // here, after. The main test checks that the two swap.
        Go("氧气面罩", mask);
        Go("戴上氧气", mask, 0, 0, false);
        m.Add<BoxCollider2D>();
        m.Add<Rigidbody2D>("bodyType", RigidbodyType2D.Kinematic);
        m.Add<OxygenCtrl>();
        // Three rope points 0.4 apart. The rope's line position 2 is later expected to sit at the
        // mask.
        for (int i = 0; i < 3; i++) Go("p" + i, rope.transform, 0, -.4f * i);
        line = rope.Add<LineRenderer>();
        rope.Add<OxygenRope>("_endPos", mask);
        Go("sw", holder).Add<OxygenSwitch>("Pos", mask);
        pas = Go("man", null, -1, .85f).Armature("Happy", "Celebrate");
        pas.gameObject.Add<BoxCollider2D>("size", V(2, 2));
        // Two disabled strap colliders at x offsets -0.5 and 0.5, one for each side.
        for (int i = 0; i < 2; i++) p.Add<BoxCollider2D>("size", V(.6f, .6f), "offset", V(i - .5f, 0)).enabled = false;
        put = p.Armature("Moose_Left", "Moose_Right");
        p.Add<PutOnOxygen>();
        ui = Go("ui").Add<SpriteRenderer>("color", C(1, 0));
        tips = Go("tips").transform;
        red = Go("red", Go("alarm").transform).Add<SpriteRenderer>();
        Go("OxygenMgr").Add<OxygenMgr>("_oxygen", holder, "_oxygenUI", ui, "_passengerDB", pas, "_tips", tips, "_redLight", red);
    }

    void Flight()
    {
        LevelBasics();
        bj = Go("sky").Add<SpriteRenderer>("color", C(1, 0));
        GameObject plane = Go("plane", null, -4, 0), ob = Go("obs", null, 10, 0, false), d = Go("des", null, -13, 0);
        // The plane starts unsimulated, with gravity 3, and its PlaneCtrl is disabled.
        rb = plane.Add<Rigidbody2D>("simulated", false, "gravityScale", 3f);
        plane.Add<BoxCollider2D>("size", V(1, .6f));
        hit = Go("db", plane.transform).Armature("Hit");
        Go("mesh", hit.transform).Add<MeshRenderer>();
        plane.Add<PlaneCtrl>("_bj", bj).enabled = false;
        // Builds a prefab of colliders of height h centred at each y. Height 6 at y ±5 covers 2 to
        // 8 and -8 to -2. Height 8 at y ±6 covers 2 to 10 and -10 to -2. Both leave a gap from -2
        // to 2.
        GameObject P(string tag, float h, params float[] ys)
        {
            GameObject o = Go("ob");
            foreach (float y in ys) Go("c", o.transform, 0, y).Add<BoxCollider2D>("size", V(1.5f, h)).tag = tag;
            return Engine.Prefab(o);
        }
        dark = Go("dark").transform;
        for (int i = 0; i < 2; i++)
        {
            GameObject t = Go("t" + i, null, 4 * i, 3);
            // The two borders sit at y -6 and y 6 and carry the obstacle tag.
            Go("边界", null, 0, 12 * i - 6).Add<BoxCollider2D>("size", V(20, 1)).tag = "PlaneObstacle";
            Go("d" + i, dark, 6 * i - 3, 3).Add<SpriteRenderer>("color", C(.3f, 1));
            Go("c" + i, null, 8 * i - 4, 4).Add<CloudCtrl>();
            UnityArmatureComponent a = Go("db", t.transform).Armature();
            a.armatureData.Add("Idle1", 3);
            ParticleSystem.MainModule light = Go("light", t.transform).Add<ParticleSystem>().main;
            light.maxParticles = 3;
            t.Add<ThunderCtrl>("_thunderDB", new[] { a });
            thunder[i] = t.transform;
        }
        obs = ob.transform;
        ob.Add<PlaneObstacle>("_obstacles", new[] { P("PlaneObstacle", 6, 5, -5), P("PlaneObstacle", 8, 6, -6), P("PlaneSky", 20, 0) },
            "_victory", P("PlaneEnd", 20, 0), "_raindrops", Go("rain").Add<ParticleSystem>(), "_darkClouds", dark, "_thunder", thunder);
        banner = Go("tip", null, 0, 8).Armature("MissionDrive");
        Go("tap").Add<OnClickCtrl>("PlayerRb", rb, "_TipsDB", banner, "Obstacle", ob);
        d.Add<BoxCollider2D>("size", V(1, 10));
        d.Add<Rigidbody2D>("bodyType", RigidbodyType2D.Kinematic);
        d.Add<ThunderDes>();
    }

    [Fact]
    public void TheStormTheOxygenMaskAndTheEscapePlayThrough()
    {
        Open("紧急情况");
        T(Playing("风") && Playing("飞机"));
        Run(7.1f);
        // At 7.1 s the voice plays and the sky is partway through its fade. By 10.6 s the sky is
        // opaque, the storm sound plays, the sun is off and the rain is on.
        T(Playing("飞机遇上气流了") && sky.color.a is > .1f and < .9f);
        Run(3.5f);
        T(sky.color.a == 1 && Playing("打雷下雨声") && !ps[0].activeSelf && ps[1].activeSelf);
        Run(2.1f);
        // The plane has faded out and its parent has dropped below y -0.5.
        T(jet.color.a == 0 && jet.transform.parent.position.y < -.5f);
        // Waits for the oxygen scene's builder to run.
        Until(() => mask != null, 14);

        Engine.Step();
        T(Playing("帮忙戴上氧气罩吧"));
        Run(7);
        // The holder has come down to y 2, and the warning and hint finger are on before the mask
        // is dragged.
        Assert.Equal(2, holder.position.y, 3);
        T(Playing("警告") && Finger);
        Engine.Drag(mask.position, pas.transform.position);
        T(!Finger && Playing("盖上") && mask.GetChild(1).gameObject.activeSelf && !mask.GetChild(0).gameObject.activeSelf);
        Run(2.6f);
        // After 2.6 s the mask sits on the passenger, the rope's end follows it, and the camera
        // zooms in to size 2.
        Assert.Equal(pas.transform.position, mask.position);
        Assert.Equal(mask.position, line.GetPosition(2));
        Assert.Equal(new Vector3(-1, .85f, -10), Camera.main.transform.position);
        T(Camera.main.orthographicSize == 2 && ui.color.a == 1 && Finger);
        Assert.Equal(Vector3.one * .4f, tips.localScale);
        // The left strap is dragged left and the right strap right, each played in turn.
        Engine.Drag(V(-1, .5f), V(-2, .5f), .3f);
        Assert.Equal("Moose_Left", Anim(put));
        Run(1.1f);
        T(Finger);
        Engine.Drag(V(0, .5f), V(1, .5f), .3f);
        Assert.Equal("Moose_Right", Anim(put));
        Run(1.1f);
        Assert.Equal("Happy", Anim(pas));
        Run(1.1f);
        Assert.Equal("Celebrate", Anim(pas));
        // The red light is unparented, the warning stops and the UI fades out. About 2.1 s later
        // the camera is back at size 5.
        T(red.transform.parent == null && !Playing("警告") && ui.color.a == 0);
        Run(2.1f);
        T(Camera.main.orthographicSize == 5 && Playing("砰"));
        // Waits for the flight scene's builder to run.
        Until(() => rb != null, 6);

        Run(7);
        T(Finger && Playing("打雷下雨声") && Anim(banner) == "MissionDrive");
        Transform p = rb.transform;
        Tap();
        // The first tap activates the obstacles and turns on physics.
        T(obs.gameObject.activeSelf && rb.simulated && !Finger);
        Run(.3f);
        float y = p.position.y, x;
        Tap();
        Run(.2f);
        // After 0.3 s of falling, a tap lifts the plane again.
        T(y < 0 && p.position.y > y);
        // With no more taps a failure follows, and the plane plays its hit animation.
        Until(() => Playing("失败"), 3);
        Assert.Equal("Hit", Anim(hit));
        x = obs.position.x;
        Run(2.1f);
        // About 2.1 s after the failure, the obstacles are held, the plane is back at y 0 and the
        // finger shows. The next tap restarts the run with the plane blinking.
        T(obs.position.x == x && p.position.y == 0 && Finger);
        Tap();
        Run(.3f);
        T(!Finger && Blink < .9f && obs.position.x < x);
        // Returns the y of the first obstacle child right of x -5.6, which is ahead of the plane
        // at x -4, or 0 if there is none. The prefab colliders are symmetric about that y, so it
        // is the centre of the gap.
        float Gap()
        {
            for (int i = 0; i < obs.childCount; i++)
                if (obs.GetChild(i).position.x > -5.6f) return obs.GetChild(i).position.y;
            return 0;
        }
        // Taps only when the plane falls more than 0.5 below the gap centre and is moving down,
        // and otherwise steps. The loop is capped at 5000 frames and fails on any failure sound.
        for (int f = 0; f < 5000 && !Playing("谢谢你的帮忙"); f++)
        {
            Assert.False(Playing("失败"));
            if (p.position.y < Gap() - .5f && rb.velocity.y < 0) Tap();
            else Engine.Step();
        }
        T(Playing("谢谢你的帮忙") && new[] { 4, 5, 6 }.Any(i => Playing("胜利" + i)) && bj.color.a == 1);
        Assert.False(Playing("打雷下雨声") || thunder.Any(t => t.gameObject.activeSelf));
        // At victory the dark clouds are half-transparent white, and the storm sound and thunder
        // are off.
        Assert.Equal(C(1, .5f).ToString(), dark.GetComponentInChildren<SpriteRenderer>().color.ToString());
        Until(() => Engine.Scenes.Last() == "关卡选择", 5);
        Assert.Equal(5, PlayerPrefs.GetInt("LevelIndex"));
    }

    [Fact]
    public void TheMaskWaitsForItsDropAndTheStrapsGoOneWayInTurn()
    {
        Open("1佩戴氧气面罩");
        // A drag at 0.3 s comes before the mask has dropped, so the mask stays at its local start.
        Engine.Drag(mask.position, pas.transform.position, .3f);
        Run(1);
        Assert.Equal(new Vector3(0, -1.15f, 0), mask.localPosition);
        Engine.Drag(mask.position, pas.transform.position);
        Run(2.6f);
        // The first drag moves the left strap rightward, the opposite way from the main test. The
        // second reaches the right strap before the left is done. Anim(put) stays null, so neither
        // strap animation ran.
        Engine.Drag(V(-1, .5f), V(0, .5f), .3f);
        Engine.Drag(V(0, .5f), V(1, .5f), .3f);
        Run(1.1f);
        Assert.Null(Anim(put));
    }

    [Fact]
    public void ABlinkingPlaneIsStillStoppedByTheBorder()
    {
        Open("2飞机脱险");
        Run(7);
        Tap();
        // After the first failure and the restart tap, a second failure comes within 1.2 s while
        // the plane is still blinking, and physics is off again.
        Until(() => Playing("失败"), 3);
        Run(2.1f);
        Tap();
        Until(() => Playing("失败"), 1.2f);
        T(Blink < 1 && !rb.simulated);
    }
}
