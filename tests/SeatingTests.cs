/*
 * Builds the seating and luggage scenes in code and plays them with clicks and drags. Seating
 * makes one passenger prefab per index and hands them to TakeSeatMgr with the steward armature,
 * ticket, sprites and UI. Luggage gives each of four lockers a bag below it. The fields keep the
 * built objects so the tests can read positions and animations after each load; Open builds the
 * singletons before loading a scene.
 */
using DragonBones;
using UnityEngine;
using Xunit;
using static Host;

public class SeatingTests : GameTest
{
    Sprite[] _tickets = { new Sprite(), new Sprite() };
    SpriteRenderer _ticket;
    UnityArmatureComponent _stew, _banner;
    Transform[] _seats = new Transform[3], _bags = new Transform[4], _lids = new Transform[4];

    // names ending in * loop
    static UnityArmatureComponent Arm(Component c, string names)
    {
        var a = c.gameObject.Armature();
        // The trailing * is stripped and turns the last argument to 0; "Happy Idle*" adds Happy
        // with 1 and Idle with 0.
        foreach (string n in names.Split(' ')) a.armatureData.Add(n.TrimEnd('*'), 1, n.EndsWith("*") ? 0 : 1);
        return a;
    }

    static Transform T(string n, Component p = null, float x = 0, float y = 0, bool on = true, bool ui = false) => Go(n, p, x, y, on, ui).transform;

    /// <summary>
    /// A 0.01 tolerance absorbs float drift from movement over time.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < .01f;
    /// <summary>
    /// Each bag is built as a child of its locker, so its parent's position is where it should be
    /// stowed.
    /// </summary>
    Vector3 Locker(int i) => _bags[i].parent.position;

    void Seating()
    {
        LevelBasics();
        GameObject P(int i)
        {
            // Each passenger starts at (-12,-1) with the front and seated views hidden and the
            // side view walking; the boarding pass on the front view is scaled to 0.3.
            Transform p = T("旅客" + i, null, -12, -1), f = T("正面", p, 0, 0, false), t = T("登机牌", f, 1, .5f);
            Arm(T("坐着", p, 0, 0, false), "Happy Idle*");
            Arm(f, "StretchOut1 StretchOut2 StretchOutIdle* HappyFinish1 HappyFinish2");
            Arm(T("侧面", p), "Walk*");
            t.localScale = Vector3.one * .3f;
            Arm(t, "Split2");
            t.gameObject.Add<BoxCollider2D>();
            t.gameObject.Add<AirTicketCtrl>("TargetPos", new Vector3(0, 1));
            p.gameObject.Add<PassengerCtrl>("_passengerIndex", i);
            // The test later finds the instances by their "(Clone)" names.
            return Engine.Prefab(p.gameObject);
        }
        Transform u = T("UI", null, 960, 540, false, true), ps = T("爱心特效", u, 0, 0, true, true);
        // The array is built before the loop, so it holds the outer particle object and then the
        // inner one that ps now names; each gets a 5-particle system.
        foreach (var s in new[] { ps, ps = T("爱心粒子", ps, 0, 0, true, true) }) { var m = s.gameObject.Add<ParticleSystem>().main; m.maxParticles = 5; }
        var h = new RectTransform[2];
        for (int i = 0; i < 2; i++)
            h[i] = (RectTransform)Go("爱心" + i, u, -800 + 120 * i, 450, true, true).Add<BoxCollider2D>().transform;
        u.gameObject.Add<KindheartUI>("_missionDBName", "MissionSeat", "_kindheartPS", ps.gameObject.Add<ParMove>("minSpeed", .1f, "maxSpeed", .2f),
            "_kindheartUIs", h, "_missionDB", Arm(T("任务", u, 0, 800, true, true), "MissionSeat"));
        _ticket = Go("票", T("机票", null, 6, 3)).Add<SpriteRenderer>();
        // The ticket holder starts at zero scale; the test expects it to reach 1 after a pass is
        // torn.
        _ticket.transform.parent.localScale = Vector3.zero;
        var g = T("TakeSeatMgr");
        for (int i = 0; i < 3; i++)
        {
            // Seats start inactive and 2.5 apart from x 3, each with its index.
            var s = Go("座位" + i, g, 3 + 2.5f * i, -2, false);
            T("箭头", s.transform, 0, 2);
            s.Add<BoxCollider2D>();
            _seats[i] = s.Add<ChooseSeatCtrl>("_index", i).transform;
        }
        _stew = Arm(T("空姐", null, -6, -1), "Idle2* Happy1 Happy2 ShakeHead Wrong");
        g.gameObject.Add<TakeSeatMgr>("_passengers", new[] { P(0), P(1) }, "_stewardessDB", _stew,
            "_ticket", _ticket.transform, "_ticketSprite", _tickets, "_ui", u.gameObject);
    }

    void Luggage()
    {
        LevelBasics();
        _banner = Arm(T("任务", null, 0, 8), "MissionLugage");
        Go("LuggageMgr").Add<LuggageMgr>("_TipsDB", _banner);
        for (int i = 0; i < 4; i++)
        {
            var l = Go("行李架" + i, null, -6 + 4 * i, 3);
            l.Add<BoxCollider2D>("size", new Vector2(3, 2));
            // _lids keeps the lid transform whose rotation Stow watches; the armature sits under
            // the lid.
            Arm(T("行李架DB", _lids[i] = T("盖子", l.transform)), "Happy* ShakeHead");
            // The bag starts 5 below its locker, at y -2.
            var b = Go("行李" + i, l.transform, 0, -5);
            b.Add<SpriteRenderer>(); b.Add<CircleCollider2D>(); b.Add<Rigidbody2D>("bodyType", RigidbodyType2D.Kinematic);
            _bags[i] = b.Add<LuggageCtrl>().transform;
            l.Add<LockersCtrl>();
        }
    }

    // after what the first scene set up
    static void Open(string scene)
    {
        Engine.Build(Scenes.Singletons);
        Engine.LoadScene(scene);
    }

    void Stow(int i)
    {
        // Waits up to 1 s for the lid's up vector to point down (y below -0.7, turned more than
        // about 134 degrees). After 1.6 s more it expects the bag 0.1 under the locker and the lid
        // upright again.
        Engine.Drag(_bags[i].position, Locker(i));
        Assert.True(Engine.RunUntil(() => (_lids[i].rotation * Vector3.up).y < -.7f, 1));
        Engine.Run(1.6f);
        Assert.True(Near(_bags[i].position, Locker(i) + new Vector3(0, -.1f)) && Near(_lids[i].rotation * Vector3.up, Vector3.up));
    }

    [Fact]
    public void SeatsTwoPassengersThenStowsFourBagsAndOpensTheMap()
    {
        Engine.RegisterScene("1安排座位", Seating);
        Engine.RegisterScene("2放置行李", Luggage);
        Open("1安排座位");
        Engine.Run(6.1f);
        for (int i = 0; i < 2; i++)
        {
            Transform p = GameObject.Find($"旅客{i}(Clone)").transform, f = p.Find("正面"), t = f.Find("登机牌");
            Assert.True(Engine.RunUntil(() => Playing("你好这是我的登机牌"), 6));
            // Each passenger stops at x 0 with the finger tip shown.
            Assert.Equal(0, p.position.x, 3);
            Assert.True(Finger);
            Engine.Click(t.position);
            Assert.True(Engine.RunUntil(() => Playing("点击登机牌撕下票根"), 2));
            // The first click brings the pass to a world scale of 2.5. The second click plays
            // Split2, and once the right seat appears the pass is back at 0.3.
            Assert.Equal(2.5f, t.lossyScale.x, 3);
            Engine.Click(t.position);
            Assert.Equal("Split2", Anim(t));
            Assert.True(Engine.RunUntil(() => _seats[i].gameObject.activeSelf, 3));
            Assert.True(Near(t.localScale, Vector3.one * .3f) && Anim(f) == "StretchOut2");
            // The ticket sprite follows the passenger index, and the holder grows to full scale
            // within 0.5 s.
            Assert.Same(_tickets[i], _ticket.sprite);
            Engine.Run(.5f);
            Assert.Equal(1, _ticket.transform.parent.localScale.x, 3);
            if (i == 0)
            {
                // A wrong seat for passenger 0 gets one of two refusals from the steward, and the
                // passenger stays at x 0.
                Engine.Click(_seats[1].position);
                string no = Anim(_stew);
                Assert.True(no == "ShakeHead" && Playing("不是这个座位哦") || no == "Wrong" && Playing("不对哦"), no);
                Engine.Run(1.1f);
                Assert.Equal(0, p.position.x, 3);
            }
            float x = _seats[i].position.x;
            Engine.Click(_seats[i].position);
            Assert.True(Playing("太棒了") && Playing("正确8") && Playing("正确1"));
            Assert.StartsWith("Happy", Anim(_stew));
            Assert.StartsWith("HappyFinish", Anim(f));
            // The chosen seat object is destroyed, and the passenger ends 1.5 left of it, seated
            // and happy.
            Assert.True(Engine.RunUntil(() => _seats[i] == null, 4));
            Assert.Equal(x - 1.5f, p.position.x, 3);
            Assert.Equal("Happy", Anim(p.Find("坐着")));
        }
        Assert.True(Playing("砰") && GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(4.2f);
        Assert.Equal(new[] { "1安排座位", "SceneLoading", "2放置行李" }, Engine.Scenes);

        Assert.True(Playing("帮忙把行李放到行李架上"));
        Engine.Run(6.1f);
        Assert.Equal("MissionLugage", Anim(_banner));
        Vector3 home = _bags[0].position;
        // The drag is left unreleased over the wrong locker. That locker shakes its head, and the
        // bag returns home while the mouse is still down.
        Engine.Drag(home, Locker(1), .5f, false);
        Assert.True(Playing("不对哦") && Anim(_bags[1].parent) == "ShakeHead");
        Engine.Run(.6f);
        Assert.True(Near(home, _bags[0].position));
        Engine.MouseUp();
        Engine.Run(.6f);
        // Stowing all four bags wins, and 4.2 s later the map is open with LevelIndex 2.
        for (int i = 0; i < 4; i++) Stow(i);
        Assert.True(Playing("砰"));
        Engine.Run(4.2f);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelIndex"));
        Assert.Equal("关卡选择", Engine.Scenes[^1]);
    }

    [Fact]
    public void ABagLetGoBelowTheLockersOrOnAnotherBagSlidesHomeAndCanBeStowedAfter()
    {
        Engine.RegisterScene("2放置行李", Luggage);
        Open("2放置行李");
        Engine.Run(6);
        Vector3 home = _bags[2].position;
        // The release is at y 1, under the locker box that spans y 2 to 4. The bag slides home
        // with the bag sound and no wrong-move voice.
        Engine.Drag(home, home + Vector3.up * 3);
        Assert.True(_bags[2].position.y > 0);
        Engine.Run(.6f);
        Assert.True(Near(home, _bags[2].position) && Playing("放背包"));
        Assert.DoesNotContain("不对哦", Engine.Log);
        Vector3 home0 = _bags[0].position, home1 = _bags[1].position;
        // Dropping bag 0 on bag 1 sends both home with the wrong-move voice, and bag 2 can still
        // be stowed afterwards.
        Engine.Drag(home0, home1);
        Engine.Run(.6f);
        Assert.True(Near(home0, _bags[0].position) && Near(home1, _bags[1].position) && Playing("不对哦"));
        Stow(2);
    }
}
