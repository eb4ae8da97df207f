/*
 * Plays one dinner level from its first frame to the level map. The scene builder wires four
 * drinks, four snacks, four quilts and four passengers with armatures into a HaveDinnerMgr. The
 * test then serves three rounds in a fixed order: drinks, then snacks, then quilts. In each serve
 * the good is matched to its passenger by comparing the good's sprite with that passenger's bubble
 * sprite. Local helpers find the passenger whose armature last began a given animation, read a
 * passenger's animation, and drag the mouse over thirty frames. A message listener counts
 * kindheart messages across the rounds and is removed at the end.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;
using static Host;

public class DinnerTests : GameTest
{
    [Fact]
    public void TwelveServesEndTheDinnerAndOpenTheLevelMap()
    {
        // These locals are filled only when LoadScene runs the builder below, so they stay null
        // until then.
        Transform plane = null, menu = null;
        SpriteRenderer planeSprite = null;
        GameObject effect = null, tips = null;
        var drinks = new GoodsCtrl[4];
        var snacks = new SnackCtrl[4];
        var quilts = new QuiltCtrl[4];
        var covers = new Transform[4];
        var people = new HDPassengerCtrl[4];
        var arms = new UnityArmatureComponent[4];
        var bubbles = new SpriteRenderer[4];
        var places = new Transform[4];
        // The quilt round compares bubbles against this exact instance with Assert.Same, so the
        // manager must be handed this same sprite object.
        var sleepy = new Sprite { name = "困" };
        // Registered empty so that the scene change at the end of the level has a scene to load.
        Engine.RegisterScene("关卡选择", () => { });
        Engine.RegisterScene("用餐时间", () =>
        {
            LevelBasics();
            Camera.main.orthographicSize = 8;
            plane = Go("飞机").transform;
            planeSprite = Go("机身", plane).Add<SpriteRenderer>();
            menu = Go("菜单", null, 0, 10, false).transform;
            // Good i sits at x - 4.5 + 3i. An offset of 0 gives x -4.5, -1.5, 1.5 and 4.5 for the
            // drinks, -24.5 gives -29 to -20 for the snacks, and -49 gives -53.5 to -44.5 for the
            // quilts.
            T Good<T>(string n, int i, float x, params object[] f) where T : GoodsCtrl
            {
                GameObject g = Go(n + i, menu, x - 4.5f + 3 * i, 1.5f);
                g.Add<SpriteRenderer>("sprite", new Sprite { name = n + i });
                g.Add<BoxCollider2D>().enabled = false;
                g.Add<Rigidbody2D>("bodyType", RigidbodyType2D.Kinematic);
                return g.Add<T>(f);
            }
            for (int i = 0; i < 4; i++)
            {
                // The DBName matches the slot name added to every armature below, and the drink
                // round later looks that slot up by it.
                drinks[i] = Good<GoodsCtrl>("饮料", i, 0, "DBName", "饮料" + i);
                snacks[i] = Good<SnackCtrl>("零食", i, -24.5f);
                quilts[i] = Good<QuiltCtrl>("被子", i, -49);
                // The hidden cover is the part that ends up active and parented to the passenger's
                // quilt place in the quilt round.
                Set(quilts[i], "_quilt", covers[i] = Go("盖被", quilts[i], 0, 0, false).transform);
                // Passengers stand at the same x as the drinks, at y -4.5.
                GameObject p = Go("乘客" + i, null, -4.5f + 3 * i, -4.5f);
                p.Add<CircleCollider2D>().enabled = false;
                places[i] = Go("被子位置", p.transform, 0, -0.5f).transform;
                bubbles[i] = Go("图", Go("菜单浮窗框", p.transform, 0, 1.5f).transform).Add<SpriteRenderer>();
                var a = arms[i] = Go("人物", p.transform).Armature("Idle", "Happy", "Drink", "AfterDrink", "OpenMouth", "Eat", "AfterEat", "Sleepy", "Sleep");
                Go("手外", a);
                // Every armature gets all four drink slots, hidden with displayIndex -1. Whichever
                // drink a passenger asks for then has a slot, which shows index 0 while drinking
                // and goes back to -1 afterward.
                for (int j = 0; j < 4; j++) a.armatureData.slots.Add("饮料" + j);
                for (int j = 0; j < 4; j++) a.armature.GetSlot("饮料" + j).displayIndex = -1;
                people[i] = p.Add<HDPassengerCtrl>("_quiltPos", places[i]);
            }
            // The manager is added last, after every part it is given already exists.
            Go("HaveDinnerMgr").Add<HaveDinnerMgr>("_tipsUi", tips = Go("提示UI", null, 960, 900, false, true), "_teXiao", effect = Go("特效"),
                "_planeSprite", planeSprite, "_plane", plane, "_menu", menu, "_drinks", drinks, "_snacks", snacks, "_quilts", quilts,
                "_sleepy", sleepy, "_passengers", people);
        });
        int hearts = 0;
        Action<MessageEntity> heart = e => hearts++;
        MessageCenter.AddMsgListener("OnAddKindheartUI", heart);
        // Returns null until the armature has played any animation.
        string A(int i) => arms[i].animation.lastAnimationState?.name;
        // Polls for up to 15 seconds until some armature's last animation is s, then returns that
        // passenger's index. If none gets there, the test fails.
        int Ask(string s)
        {
            int k = -1;
            Assert.True(Engine.RunUntil(() => (k = Array.FindIndex(arms, a => a.animation.lastAnimationState?.name == s)) >= 0, 15));
            return k;
        }
        // One step is taken after the press so that held can check state while the button is down.
        // The move then takes 30 frames: Lerp with f/30 reaches b exactly at f = 30.
        void Drag(Vector3 a, Vector3 b, Action held = null)
        {
            Engine.MouseTo(a);
            Engine.MouseDown();
            Engine.Step();
            held?.Invoke();
            for (int f = 1; f <= 30; f++) { Engine.MouseTo(Vector3.Lerp(a, b, f / 30f)); Engine.Step(); }
            Engine.MouseUp();
            Engine.Step();
        }
        Engine.Build(Scenes.Singletons);
        Engine.LoadScene("用餐时间");
        Engine.Step();
        SpriteRenderer finger = Finger_Tips.Instance.GetComponent<SpriteRenderer>();
        // The intro plays the wind clip, and 6.5 seconds in the plane has risen above y 0.3.
        Assert.True(Playing("风"));
        Engine.Run(6.5f);
        Assert.True(plane.position.y > 0.3f);

        for (int n = 0; n < 4; n++)
        {
            int k = Ask("Happy");
            // The g check skips drinks that were destroyed in earlier passes. Of those left, the
            // one whose sprite equals the asking passenger's bubble sprite is the drink to serve.
            GoodsCtrl d = drinks.First(g => g && g.GetComponent<SpriteRenderer>().sprite == bubbles[k].sprite);
            Vector3 home = d.transform.position, to = people[k].transform.position;
            Assert.True(finger.enabled);
            Assert.Equal(home, finger.transform.position);
            // On the first pass only, the test checks the scene state after the intro and two
            // wrong moves. A drink that was not asked for, dragged to the passenger, stays where
            // it was. The right drink dropped away from the passenger returns home within 0.6 s.
            if (n == 0)
            {
                Assert.Equal(0, planeSprite.color.a);
                Assert.Equal(0, plane.position.y, 3);
                Assert.False(effect.activeSelf || Playing("风"));
                Assert.Equal(5, Camera.main.orthographicSize, 3);
                Assert.Equal(-1.7f, Camera.main.transform.position.y, 3);
                Assert.True(tips.activeSelf && menu.gameObject.activeSelf);
                Assert.Equal(0, menu.position.y, 3);
                Transform other = drinks.First(g => g != d).transform;
                Vector3 at = other.position;
                Drag(at, to);
                Assert.Equal(at, other.position);
                Drag(home, new Vector3(0, -1));
                Assert.True(d.transform.position.y < 0);
                Engine.Run(0.6f);
                Assert.Equal(home, d.transform.position);
                Assert.Equal("Happy", A(k));
            }
            Drag(home, to);
            Assert.False(finger.enabled);
            // A scale below 1 right after the drop shows that the drink has begun to shrink.
            Assert.True(d.transform.localScale.x < 1);
            Assert.True(Engine.RunUntil(() => A(k) == "Drink", 1));
            // The drink object is destroyed once drinking starts.
            Assert.False(d);
            Slot slot = arms[k].armature.GetSlot(d.DBName);
            Assert.Equal(0, slot.displayIndex);
            Assert.True(Engine.RunUntil(() => A(k) == "AfterDrink", 2));
            Assert.Equal(-1, slot.displayIndex);
        }

        for (int n = 0; n < 4; n++)
        {
            int k = Ask("Happy");
            // Checked on every pass, so the count stays at the one message sent after the drink
            // round.
            Assert.Equal(1, hearts);
            SnackCtrl s = snacks.First(g => g && g.GetComponent<SpriteRenderer>().sprite == bubbles[k].sprite);
            Assert.Equal(s.transform.position, finger.transform.position);
            // The held check runs during the press, before any movement, and expects the passenger
            // to open its mouth.
            Drag(s.transform.position, people[k].transform.position, () => Assert.Equal("OpenMouth", A(k)));
            Assert.True(Engine.RunUntil(() => A(k) == "Eat", 1));
            Assert.False(s);
            Assert.True(Engine.RunUntil(() => A(k) == "AfterEat", 2));
        }
        // After the fourth snack, the clip asking for quilts plays and is logged, and a second
        // kindheart message has been sent.
        Assert.True(Engine.RunUntil(() => Playing("给旅客盖上被子吧"), 2));
        Assert.Contains("给旅客盖上被子吧", Engine.Log);
        Assert.Equal(2, hearts);

        for (int n = 0; n < 4; n++)
        {
            int k = Ask("Sleepy");
            Assert.Same(sleepy, bubbles[k].sprite);
            // The snoring clip is off before the first quilt and on after it.
            Assert.Equal(n > 0, Playing("打呼声"));
            // Takes the first quilt that is still alive.
            int j = Array.FindIndex(quilts, q => q);
            Drag(quilts[j].transform.position, people[k].transform.position);
            Assert.Equal("Sleep", A(k));
            Assert.True(covers[j].gameObject.activeSelf && covers[j].parent == places[k]);
            Assert.Equal(places[k].position, covers[j].position);
            Assert.True(Playing("打呼声"));
        }
        // The last quilt logs the level clear and sends the third kindheart message.
        Assert.Contains("成功通关", Engine.Log);
        Assert.Equal(3, hearts);
        // About 2.1 s later the clear sound and the confetti start. LevelIndex is still 0 at 5.5 s
        // and becomes 4 by 6.2 s, and by then the game has passed through SceneLoading to the
        // level map.
        Engine.Run(2.1f);
        Assert.True(Playing("砰") && GameObject.Find("通关彩带特效").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(3.4f);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelIndex"));
        Engine.Run(0.7f);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelIndex"));
        Assert.False(Playing("打呼声"));
        Assert.Equal(new[] { "用餐时间", "SceneLoading", "关卡选择" }, Engine.Scenes);
        // The listener added at the start of the test is removed here.
        MessageCenter.RemoveMsgListener("OnAddKindheartUI", heart);
    }
}
