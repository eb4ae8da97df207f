/*
 * Plays the four seat-belt levels end to end with simulated drags and button holds, checking
 * animations, sounds, camera moves and scene changes. The constructor registers one builder per
 * scene and builds the singletons. Each builder stores what it makes in the fields, which the
 * tests read after loading, so a field refers to the latest load of its scene. Victory checks the
 * shared win effects and waits for the next scene. The last level saves LevelIndex before
 * returning to the map.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;
using static Host;

public class SeatBeltTests : GameTest
{
    SeatBeltCtrl[] belts = new SeatBeltCtrl[2];
    UnityArmatureComponent[] pax = new UnityArmatureComponent[2], shades = new UnityArmatureComponent[3];
    GameObject[] tips = new GameObject[3];
    Transform[] backs = new Transform[2];
    SpriteRenderer[] lines = new SpriteRenderer[2];
    ParticleSystem[] fx = new ParticleSystem[2];
    GameObject ui, hearts;
    Transform bj, plane, wheel, takeOff;

    public SeatBeltTests()
    {
        Engine.RegisterScene("1扣安全带", Belts);
        Engine.RegisterScene("2打开遮阳板", Shades);
        Engine.RegisterScene("3调整座椅靠背", Seats);
        Engine.RegisterScene("4飞机起飞", TakeOff);
        Engine.Build(Scenes.Singletons);
    }

    static ParticleSystem Ps(GameObject go) { var p = go.Add<ParticleSystem>(); var m = p.main; m.maxParticles = 10; return p; }

    // The heart UI: mission banner, heart particle, slots
    void Hearts(Component parent = null)
    {
        hearts = Go("爱心", parent, 960, 1000, true, true);
        // The heart is a particle system nested under another particle system beneath ps. Its
        // ParMove is KindheartUI's particle source, and Victory later finds a clone of ps under
        // hearts.
        GameObject ps = Go("粒子", hearts.transform), heart = Ps(Go("心", Ps(ps))).gameObject;
        var slots = new RectTransform[3];
        // Three UI slots 100 apart, each with its own collider.
        for (int i = 0; i < 3; i++) (slots[i] = Go("槽" + i, hearts.transform, 100 * i, 0, true, true).GetComponent<RectTransform>()).gameObject.Add<BoxCollider2D>();
        hearts.Add<KindheartUI>("_missionDBName", "任务", "_kindheartPS", heart.Add<ParMove>("minSpeed", .1f, "maxSpeed", .2f),
            "_kindheartUIs", slots, "_missionDB", Go("任务", hearts.transform).Armature("任务"));
    }

    void Belts()
    {
        LevelBasics();
        for (int i = 0; i < 2; i++)
        {
            GameObject b = Go("安全带" + i, null, 11.5f * i, -1);
            // Two disabled colliders sit 1.5 left and right of the belt centre; Pull starts its
            // drags at these x offsets.
            foreach (int x in new[] { -1, 1 }) b.Add<BoxCollider2D>("offset", new Vector2(1.5f * x, 0), "size", new Vector2(1, 2)).enabled = false;
            Go("带子", b.transform).Armature("Left", "Right");
            (belts[i] = b.Add<SeatBeltCtrl>()).enabled = i == 0;
            pax[i] = Go("旅客" + i, null, 11.5f * i, 2).Armature("Happy", "Idle");
        }
        // The UI starts inactive; the test expects it to be active once the first voice line
        // plays.
        ui = Go("UI", null, 0, 0, false);
        Hearts(ui.transform);
        Go("BuckleSeatBeltMgr").Add<BuckleSeatBeltMgr>("_seatBelts", belts, "_passengers", pax, "_ui", ui);
    }

    void Shades()
    {
        LevelBasics();
        Hearts();
        for (int i = 0; i < 3; i++)
        {
            GameObject w = Go("遮阳板" + i, null, 4 * i - 4, 0);
            w.Add<BoxCollider2D>("size", new Vector2(3, 4));
            shades[i] = Go("板", w.transform).Armature("Shut");
            (tips[i] = Go("提示", w.transform, 0, -1)).Add<SpriteRenderer>();
            w.Add<WindowCtrl>();
        }
        Go("WindowMgr", null, 0, 3).Add<WindowMgr>();
    }

    void Seats()
    {
        LevelBasics();
        Hearts();
        bj = Go("背景").transform;
        for (int i = 0; i < 2; i++)
        {
            (backs[i] = Go("靠背" + i, bj, 13 * i, 0).transform).localRotation = Quaternion.Euler(0, 0, -10 - 10 * i);
            lines[i] = Go("虚线" + i, bj, 13 * i, 0).Add<SpriteRenderer>();
        }
        // The up button is at (6,1) and the down button at (6,-2); Hold finds them by name.
        foreach (string n in new[] { "向上", "向下" }) Go(n, null, 6, n == "向上" ? 1 : -2).Add<BoxCollider2D>().gameObject.Add<SpriteRenderer>();
        Go("AdjustSeatCtrl").Add<AdjustSeatCtrl>("_bj", bj, "_backSeatCtrl", backs, "_dottedLine", lines);
    }

    void TakeOff()
    {
        LevelBasics();
        GameObject p = Go("PlaneTakeOff", null, -10, -2);
        plane = Go("飞机", p.transform).transform;
        wheel = Go("轮子", plane, 0, -1).transform;
        Go("轮胎", wheel);
        for (int i = 0; i < 2; i++) fx[i] = Ps(Go("特效" + i, plane));
        // takeOff is the root's transform, whose position the test follows along the flight path.
        takeOff = p.Add<PlaneTakeOff>("_plane", plane, "_wheel", wheel, "_texiao", fx).transform;
    }

    static void Until(Func<bool> c, float s) => Assert.True(Engine.RunUntil(c, s));
    /// <summary>
    /// Maps an angle in [0,360) to [-180,180): 350 gives (350+180)%360-180 = -10.
    /// </summary>
    static float Z(Transform t) => (t.localEulerAngles.z + 180) % 360 - 180;
    /// <summary>
    /// Drags horizontally from x off the belt centre by the amount given; Pull(0,-1.5f,2) goes from
    /// (-1.5,-1) to (0.5,-1).
    /// </summary>
    void Pull(int i, float x, float by)
    {
        Vector2 b = belts[i].transform.position;
        Engine.Drag(b + new Vector2(x, 0), b + new Vector2(x + by, 0));
    }
    /// <summary>
    /// Steps a frame after release so the release is seen before the next assert.
    /// </summary>
    static void Hold(string button, float s)
    {
        Engine.MouseTo(GameObject.Find(button).transform.position);
        Engine.MouseDown();
        Engine.Run(s);
        Engine.MouseUp();
        Engine.Step();
    }
    void Victory(string next)
    {
        // Waits up to 3 s for the win sound. It then checks the correct sound, one of victory
        // voices 4 to 6, the heart particle clone and the ribbon effect, and finally waits up to
        // 4.1 s for the next scene.
        Until(() => Playing("砰"), 3);
        Assert.True(Playing("正确1") && Enumerable.Range(4, 3).Any(i => Playing("胜利" + i)));
        Assert.NotNull(hearts.transform.Find("粒子(Clone)"));
        Assert.True(GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().isPlaying);
        Until(() => Engine.Scenes.Contains(next), 4.1f);
    }

    [Fact]
    public void BeltsShadesSeatsAndTakeOff()
    {
        Engine.LoadScene("1扣安全带");
        Until(() => Engine.Log.Contains("帮旅客扣上安全带吧"), 7);
        Assert.True(Playing("帮旅客扣上安全带吧") && ui.activeSelf);
        for (int i = 0; i < 2; i++)
        {
            // Before each belt, waits for the finger tip and the zoomed camera at x 0 and then at
            // x 11.5.
            Until(() => Finger && Camera.main.orthographicSize == 4, 8);
            Assert.Equal(11.5f * i, Camera.main.transform.position.x);
            // Pulling the left side right by 2 plays Left; pulling the right side left by 2 plays
            // Right and makes that passenger happy.
            Pull(i, -1.5f, 2);
            Assert.False(Finger);
            Assert.Equal("Left", Anim(belts[i]));
            Until(() => Finger, 2);
            Pull(i, 1.5f, -2);
            Assert.Equal("Right", Anim(belts[i]));
            Until(() => Playing("寄上"), 2);
            Assert.Equal("Happy", Anim(pax[i]));
        }
        Victory("2打开遮阳板");
        Assert.Equal("Idle Idle", string.Join(" ", pax.Select(Anim)));

        Until(() => Playing("飞机起飞啦帮忙打开遮阳板"), 1);
        for (int i = 0; i < 3; i++)
        {
            Vector2 w = shades[i].transform.position;
            // An upward drag of 3 plays the shade's animation and hides its tip; the win sound
            // starts only on the third shade.
            Engine.Drag(w, w + new Vector2(0, 3), 0.1f);
            Assert.Equal("Shut", Anim(shades[i]));
            Assert.False(tips[i].activeSelf);
            Assert.Equal(i == 2, Playing("砰"));
        }
        Victory("3调整座椅靠背");

        Until(() => Playing("点击按钮调整座椅靠背"), 1);
        // The back turns about 10 degrees a second: -10 to 0 in 1 s, then to between 14.5 and 15
        // after 1.5 s more.
        Hold("向上", 1);
        Assert.Equal(0, Z(backs[0]), 1);
        Hold("向上", 1.5f);
        Assert.InRange(Z(backs[0]), 14.5f, 15);
        // Once the first back is set, the dotted line changes colour. The background then slides
        // to x -13 to show the second seat, and the line is hidden.
        Until(() => lines[0].color.r == 0, 1.5f);
        Assert.Equal(1, lines[0].color.a);
        Until(() => bj.position.x == -13, 3);
        Assert.Equal(0, lines[0].color.a);
        Hold("向下", 2);
        // The second back starts at -20. Holding down for 2 s leaves it at -30, and holding up for
        // 5 s stops it between 14.5 and 15.
        Assert.Equal(-30, Z(backs[1]), 1);
        Hold("向上", 5);
        Assert.InRange(Z(backs[1]), 14.5f, 15);
        Victory("4飞机起飞");

        // The flight path goes to x 30 with the nose up 3 to 15 degrees and the first effect on.
        // It then reaches (60,22.5) with the second effect, and finally x 110 level, with the
        // wheel at 111 degrees.
        Until(() => takeOff.position.x == 30, 3.5f);
        Assert.InRange(Z(plane), 3, 15);
        Assert.True(fx[0].isPlaying);
        Until(() => takeOff.position == new Vector3(60, 22.5f, 0), 2.5f);
        Assert.True(fx[1].isPlaying);
        Until(() => takeOff.position.x == 110, 3.5f);
        Assert.Equal(0, Z(plane), 1);
        Assert.Equal(111, Z(wheel), 1);
        Engine.Run(3.9f);
        // LevelIndex is still 0 after 3.9 s more and becomes 3 once the map has loaded.
        Assert.Equal(0, PlayerPrefs.GetInt("LevelIndex"));
        Until(() => Engine.Scenes.Contains("关卡选择"), 0.5f);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelIndex"));
        // Every level change passes through SceneLoading.
        Assert.Equal(new[] { "1扣安全带", "SceneLoading", "2打开遮阳板", "SceneLoading", "3调整座椅靠背", "SceneLoading", "4飞机起飞", "SceneLoading", "关卡选择" }, Engine.Scenes);
    }

    [Fact]
    public void WrongPullsAreRefused()
    {
        Engine.LoadScene("1扣安全带");
        Until(() => Finger && Camera.main.orthographicSize == 4, 9);
        // A leftward pull and a pull of only 0.6 are both refused, so no animation plays.
        Pull(0, -1.5f, -2);
        Pull(0, -1.5f, 0.6f);
        Assert.Null(Anim(belts[0]));
        Pull(0, -1.5f, 2);
        Until(() => Finger, 2);
        // Pulling the right side the wrong way keeps Left as the last animation and leaves the
        // passenger without one.
        Pull(0, 1.5f, 2);
        Engine.Run(3);
        Assert.Equal("Left", Anim(belts[0]));
        Assert.Null(Anim(pax[0]));

        Engine.LoadScene("2打开遮阳板");
        Vector2 w = shades[0].transform.position;
        // Dragging a shade down plays nothing.
        Engine.Drag(w, w - new Vector2(0, 3), 0.1f);
        Assert.Null(Anim(shades[0]));
    }

    [Fact]
    public void TakingOffNeverLowersTheLevelReached()
    {
        // Starting from 5, the take-off level leaves it at 5 rather than setting it to 3.
        PlayerPrefs.SetInt("LevelIndex", 5);
        Engine.LoadScene("4飞机起飞");
        Until(() => Engine.Scenes.Contains("关卡选择"), 13);
        Assert.Equal(5, PlayerPrefs.GetInt("LevelIndex"));
    }
}
