/*
 * Tests the landing level. The scene builder makes a plane with a body and landing gear, a ladder
 * group moved by turning a roller, a chain end to drag onto a fixed point, a kindheart panel, and
 * two passengers who walk to their places. The constructor builds the shared objects and loads the
 * scene, so each test starts at the scene's first frame. Turn moves the mouse round the roller in
 * 6-degree steps and keeps the running angle in field a across calls. Hearts counts the children
 * the panel gains. The tests follow the whole landing to the level map and check when the chain
 * end may be taken.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;
using static Host;

public class LandingTests : GameTest
{
    Transform plane, body, wheel, holder, ladder, end, kh, door;
    GameObject group, elevator, down;
    AnimalCtrl[] pas = new AnimalCtrl[2];
    Transform[] places = new Transform[2];
    UnityArmatureComponent[] front = new UnityArmatureComponent[2], side = new UnityArmatureComponent[2];
    /// <summary>
    /// Angle in radians of the pointer around the roller. At its start value of 0 the pointer is
    /// 0.4 right of the roller, the same spot where Turn first presses.
    /// </summary>
    float a;

    public LandingTests()
    {
        Engine.Build(Scenes.Singletons);
        Engine.RegisterScene("降落准备", Scene);
        Engine.LoadScene("降落准备");
    }

    void Scene()
    {
        LevelBasics();
        plane = Go("飞机", null, -30, 3).transform;
        body = Go("机身", plane).transform;
        wheel = Go("起落架", plane, 2, -1).transform;
        Go("轮", wheel);
        plane.gameObject.Add<LandingPlane>("_plane", body, "_wheel", wheel);
        // The ladder group starts inactive and is shown once the plane has landed.
        Transform g = (group = Go("楼梯组", null, 0, 0, false)).transform, c = Go("铁链", g, 2, -1).transform;
        holder = Go("滚轮架", g, -6, -2).transform;
        GameObject r = Go("滚轮", holder), e = Go("铁链2 (4)", c, -1);
        r.Add<CircleCollider2D>();
        r.Add<ContactRoller>("_guestLadder", ladder = Go("楼梯", g, -6).transform);
        e.Add<BoxCollider2D>();
        e.Add<Rigidbody2D>("bodyType", RigidbodyType2D.Kinematic);
        end = e.Add<IronChainEnd>("IronChainStart", Go("铁链2 (0)", c).transform).transform;
        Go("固定点", g, 5, -1).Add<BoxCollider2D>();
        kh = Go("提示", null, 0, 0, false).transform;
        GameObject ps = Go("爱心", kh), pm = Go("粒子", ps.transform);
        foreach (GameObject o in new[] { ps, pm }) { var m = o.Add<ParticleSystem>().main; m.maxParticles = 5; }
        // Four heart targets, at x 800, 860, 920 and 980.
        kh.gameObject.Add<KindheartUI>("_missionDBName", "任务", "_missionDB", Go("任务", kh).Armature("任务"), "_kindheartPS", pm.Add<ParMove>(),
            "_kindheartUIs", Enumerable.Range(0, 4).Select(i => (RectTransform)Go("心", kh, 800 + 60 * i, 1000, true, true).Add<BoxCollider2D>().transform).ToArray());
        elevator = Go("电梯", null, 0, 0, false);
        door = Go("门", (down = Go("下楼梯", null, 0, 0, false)).transform).transform;
        for (int i = 0; i < 2; i++)
        {
            Transform p = Go("乘客", door.parent, -2).transform; // left of x 0: each walk crosses it
            (front[i] = Go("正面", p).Armature("HappyFinish1", "HappyFinish2")).armatureData.Add("Walk", 1, 0);
            side[i] = Go("侧面", p).Armature("Walk");
            // i = 0 gives x scale 1 and i = 1 gives -1.
            side[i].transform.localScale = new Vector3(1 - 2 * i, 1, 1); // the second is drawn mirrored
            pas[i] = p.gameObject.Add<AnimalCtrl>();
            places[i] = Go("位置", door.parent, 4 + 3 * i, -3.5f).transform;
        }
        down.Add<DownstairsCtrl>("_door", door, "_players", pas, "_pos", places);
        Go("LandingMgr").Add<LandingMgr>("_guestLadder", group, "_tipsUI", kh.gameObject, "_elevator", elevator, "_downstairs", down);
    }

    /// <summary>
    /// The builder gives kh six children: the heart effect, the mission armature and four heart
    /// targets. Each child beyond those six counts as one earned heart.
    /// </summary>
    int Hearts() => kh.childCount - 6;

    // Drags round the roller (pressing first if asked), clockwise for deg < 0, till the chain's hint shows.
    void Turn(float deg, bool press = false)
    {
        if (press) { Engine.MouseTo(holder.position + new Vector3(0.4f, 0)); Engine.MouseDown(); Engine.Step(); }
        // Runs |deg| / 6 steps and stops early once the finger shows. For example, -180 gives 30
        // steps of -6 degrees.
        for (float n = Math.Abs(deg) / 6; n-- > 0 && !Finger; Engine.Step())
        {
            a += Math.Sign(deg) * 6 * Mathf.Deg2Rad;
            Engine.MouseTo(holder.position + new Vector3(MathF.Cos(a), MathF.Sin(a)) * 0.4f);
        }
    }

    [Fact]
    public void TheLandingPlaysThroughToTheLevelMap()
    {
        Assert.True(Engine.RunUntil(() => Playing("飞机降落啦"), 9));
        // The plane reaches (30, -2) with its body tilted 15 degrees. When the ladder group
        // appears, the plane is at x -18 and level.
        Assert.True(Engine.RunUntil(() => plane.position == new Vector3(30, -2), 3));
        Assert.Equal(15, body.eulerAngles.z, 0.1);
        Assert.True(Engine.RunUntil(() => group.activeSelf, 5));
        Assert.Equal(-18, plane.position.x, 0.01);
        Assert.Equal(0, body.eulerAngles.z, 0.1);
        Assert.True(Playing("旋转滚轮移动楼梯") && kh.gameObject.activeSelf);
        float z = wheel.GetChild(0).eulerAngles.z, x = ladder.position.x;
        Engine.Step();
        // The gear's wheel does not turn between frames without input.
        Assert.Equal(z, wheel.GetChild(0).eulerAngles.z);
        Assert.True(Finger);
        Assert.Equal(holder.position, Finger_Tips.Instance.transform.position);

        Turn(-180, true); // the lower half, both ways, then the upper half
        Assert.False(Finger);
        // Checks that the ladder moved right by more than 1, and stores its new x in the same
        // expression.
        Assert.True(x + 1 < (x = ladder.position.x));
        Turn(180);
        Assert.True(ladder.position.x < x - 1);
        Turn(180);
        Assert.True(ladder.position.x < x - 2);
        // A long clockwise turn runs until the chain's hint appears.
        Turn(-900);
        Engine.MouseUp();
        Engine.Step();
        // The ladder stops between x -3.6 and -3.5, the first heart is earned, and a second later
        // the roller's holder has moved to y -20.
        Assert.InRange(ladder.position.x, -3.6f, -3.5f);
        Assert.True(Playing("正确9") && Playing("拖动铁链固定楼梯") && Finger);
        Assert.Equal(1, Hearts());
        Engine.Run(1);
        Assert.Equal(-20, holder.position.y, 0.01);

        // Dragging the chain end to the fixed point at (5, -1) pins it at local (3, -1.2) and
        // earns the second heart.
        Engine.Drag(end.position, new Vector2(5, -1));
        Assert.False(Finger);
        Assert.True(Engine.RunUntil(() => Engine.Log.Contains("胜利"), 3));
        Assert.Equal(new Vector3(3, -1.2f), end.localPosition);
        Assert.Equal(2, Hearts());
        // The ladder group hides and the elevator shows. The stair view follows, with the camera
        // at y -0.5 and the door moved to local x 1.25.
        Assert.True(Engine.RunUntil(() => !group.activeSelf, 2.1f));
        Assert.True(elevator.activeSelf && Engine.Log.Contains("乘客下楼梯"));
        Assert.True(Engine.RunUntil(() => down.activeSelf, 1.1f));
        Assert.Equal(-0.5, Camera.main.transform.position.y, 0.01);
        Engine.Run(0.6f);
        Assert.Equal(1.25, door.localPosition.x, 0.01);
        for (int i = 0; i < 2; i++)
        {
            Transform p = pas[i].transform;
            Assert.Equal("Walk", Anim(front[i]));
            Assert.True(Engine.RunUntil(() => side[i].gameObject.activeSelf, 3.1f));
            // The expected walk time is the distance to the place divided by 4, so passengers walk
            // at 4 units per second, to within 0.05 s.
            float start = Time.time, walk = Math.Abs(places[i].position.x - p.position.x) / 4;
            Assert.Equal(1.9, p.localScale.x, 0.001);
            Assert.Equal(-3.5, p.localPosition.y, 0.01);
            Assert.True(!front[i].gameObject.activeSelf && Anim(side[i]) == "Walk");
            Assert.Equal(new Vector3(-1, 1, 1), side[i].transform.localScale); // faces right, upright
            Assert.True(Engine.RunUntil(() => front[i].gameObject.activeSelf, 3));
            Assert.Equal(walk, Time.time - start, 0.05);
            Assert.Equal(places[i].position.x, p.position.x, 0.01);
            Assert.StartsWith("HappyFinish", Anim(front[i]));
            // Each passenger ends on a HappyFinish animation and plays its own thank-you voice.
            // After both, four hearts are earned and the clear effects and scene change follow.
            Assert.True(Playing(i == 0 ? "谢谢" : "欢迎您乘坐我们的飞机"));
        }
        Assert.Equal(4, Hearts());
        Assert.True(Engine.RunUntil(() => Playing("砰"), 2.1f));
        Assert.True(GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(5.1f);
        Assert.Equal(new[] { "降落准备", "SceneLoading", "关卡选择" }, Engine.Scenes);
    }

    [Fact]
    public void TheChainEndIsTakenOnlyOnItsTurnFromItselfAndWithinReach()
    {
        Assert.True(Engine.RunUntil(() => group.activeSelf, 14));
        Vector2 at = end.position, place = new Vector2(5, -1);
        // Before the roller is turned, dragging the chain end does not move it.
        Engine.Drag(at, place);
        Assert.Equal(at, (Vector2)end.position);
        Turn(-1440, true);
        Engine.MouseUp();
        Engine.Step();
        Assert.True(Playing("拖动铁链固定楼梯"));
        // A click on the fixed point without dragging from the chain end leaves the end where it
        // was.
        Engine.Click(place);
        Assert.Equal(at, (Vector2)end.position);
        // The mouse is held while dragging 6 units up, and the end stops between y 2 and 2.21.
        Engine.Drag(at, at + new Vector2(0, 6), 0.5f, false);
        Assert.InRange(end.position.y, 2, 2.21f);
        Engine.MouseUp();
        Engine.Run(0.5f);
        // On release the end falls more than 5 below where it started.
        Assert.True(end.position.y < at.y - 5);
    }
}
