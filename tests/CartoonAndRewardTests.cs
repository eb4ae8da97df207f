/*
 * Runs the comic, level-panel and heart-reward scripts through the stub engine. Each test builds a
 * scene with the host helpers, advances game time and checks timing windows, subtitles, playing
 * voices, posted messages and requested scenes. Cartoon<T> and Hearts build the shared hierarchies
 * and keep handles to their parts in fields, which the assertions then read. Until turns a
 * condition into the game time it took to become true. Most checks are ranges of seconds rather
 * than exact values.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;

public class CartoonAndRewardTests : GameTest
{
    /// <summary>
    /// The same two keys name the subtitle keys, the voices and the step armatures, so
    /// Playing(Keys[i]) checks the voice of step i.
    /// </summary>
    static readonly string[] Keys = { "漫画1", "漫画2" };
    GameObject anim; UnityArmatureComponent[] steps; Button skip; Image mask; Text sub;

    /// <summary>
    /// The fields are overwritten on every build, so after a scene reload they point at the new
    /// scene's objects.
    /// </summary>
    void Cartoon<T>() where T : GameOverAnim
    {
        Transform a = (anim = Go("漫画", null, 960, 540, true, true)).transform;
        skip = Go("跳过", a, 850, 450, true, true).Add<Button>();
        skip.gameObject.Add<Image>();
        mask = Go("遮罩", a, 0, 0, true, true).Add<Image>("color", new Color(0, 0, 0, 0));
        sub = Go("字幕", a, 0, -450, true, true).Add<Text>();
        steps = Keys.Select(k => Go(k, a, 0, 0, false).Armature("Step")).ToArray();
        // The name–value pairs wire the parts into the comic script. The steps go in inactive, and
        // the script shows them one at a time.
        anim.Add<T>("_btnSkip", skip, "_mask", mask, "_txtSubtitle", sub, "_subtitleKey", Keys, "Voices", Keys, "_boneArr", steps);
    }

    /// <summary>
    /// Fails the test if the condition isn't met within 12 seconds of game time; otherwise returns
    /// the seconds that passed.
    /// </summary>
    static float Until(Func<bool> done) { float t = Time.time; Assert.True(Engine.RunUntil(done, 12)); return Time.time - t; }

    /// <summary>
    /// Reads activeSelf, not activeInHierarchy, so a child counts as shown even while its parent is
    /// hidden.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeSelf;

    /// <summary>
    /// Assert.Same works because Resources.Load caches by path and type, so the script's load and
    /// this one give the same Sprite.
    /// </summary>
    void SkipShows(string lang) =>
        Assert.Same(Resources.Load<Sprite>("LanguageLocalization/Sprites/" + lang + "Sprite/跳过"), skip.GetComponent<Image>().sprite);

    [Fact]
    public void EndingStepsLastTheirVoiceWithSubtitlesThenLoadHighRisers()
    {
        LanguageLocalization.SetLanguage("English", true);
        // An empty builder lets the scene switch succeed instead of logging that the scene isn't
        // in the build.
        Engine.RegisterScene("HighRisers", () => { });
        Engine.Build(() => { Scenes.Singletons(); Cartoon<GameOverAnim>(); });
        // One step so Start runs before the first checks.
        Engine.Step();
        SkipShows("ENG");
        string[] lines = { "Today I am a flight attendant.", "Let us get the plane ready for the passengers." };
        for (int i = 0; i < 2; i++)
        {
            Assert.False(On(steps[1 - i]));
            Assert.Equal("Step", steps[i].animation.lastAnimationState.name);
            Assert.True(Playing(Keys[i]));
            Engine.Run(1.5f);
            Assert.Equal(0, mask.color.a);
            // After 1.5 s the subtitle is partly typed: at least 10 characters and at least 10
            // short of the full line.
            Assert.InRange(sub.text.Length, 10, lines[i].Length - 10);
            // xUnit's StartsWith takes the expected start first, so this checks that the typed
            // text is a prefix of the full line.
            Assert.StartsWith(sub.text, lines[i]);
            // The mask starts to darken about 2 s into step 0 and about 3 s into step 1, counted
            // from the step's start: 1.5 s already run plus the measured wait.
            Assert.InRange(1.5f + Until(() => mask.color.a > 0), i + 1.9f, i + 2.1f);
            Assert.Equal("", sub.text);
            // About one second after the fade starts, the step hides with the mask fully opaque.
            Assert.InRange(Until(() => !On(steps[i])), .9f, 1.1f);
            Assert.Equal(1, mask.color.a, 3);
        }
        Engine.Run(.1f);
        Assert.Contains("完成小漫画", Engine.Log);
        // Engine.Scenes records every LoadScene name in order.
        Assert.Equal(new[] { "SceneLoading", "HighRisers" }, Engine.Scenes);
    }

    [Fact]
    public void InChineseSkipLeavesForHighRisersOnceThenTheLevelMap()
    {
        LanguageLocalization.SetLanguage("Chinese");
        string[] next = { "HighRisers", "关卡选择" };
        foreach (string s in next) Engine.RegisterScene(s, () => { });
        // Building the comic through a registered scene gives each iteration a fresh comic.
        Engine.RegisterScene("漫画", Cartoon<GameOverAnim>);
        Engine.Build(Scenes.Singletons);
        foreach (string s in next)
        {
            Engine.LoadScene("漫画");
            Engine.Run(1.5f);
            SkipShows("CN");
            // In Chinese the subtitle is still empty after 1.5 s.
            Assert.Equal("", sub.text);
            Assert.True(Playing("漫画1"));
            Engine.Click(skip);
            // The click stops the voice at once, before any further step.
            Assert.False(Playing("漫画1"));
            Engine.Run(.1f);
            // Scenes accumulates across iterations, so only the last two requests are compared:
            // HighRisers on the first skip, the level map on the second.
            Assert.Equal(new[] { "SceneLoading", s }, Engine.Scenes.TakeLast(2));
            // The play count is 1 after both skips.
            Assert.Equal(1, PlayerPrefs.GetInt("GamePlayTimes"));
        }
    }

    [Fact]
    public void IntroSkipJumpsOneStepAndTheEndSendsTheStewardessWalking()
    {
        LanguageLocalization.SetLanguage("English", true);
        string sent = "";
        foreach (string m in new[] { "ShowMoreGameItem", "OnStewardess" }) MessageCenter.AddMsgListener(m, e => sent += m + ";");
        Engine.Build(() =>
        {
            Scenes.Singletons();
            Cartoon<GameStartAnim>();
            Go("空姐", null, -6, -3).Add<StewardessCtrl>("_targetPos", Go("空姐目标", null, 6, -3).transform);
        });
        Engine.Step();
        for (int i = 0; i < 2; i++)
        {
            Assert.True(On(skip));
            Assert.True(Playing(Keys[i]));
            Engine.Run(.5f);
            Engine.Click(skip);
            // A click hides the skip button at once, and the step hides about a second later.
            Assert.False(On(skip));
            Assert.InRange(Until(() => !On(steps[i])), .9f, 1.1f);
        }
        Assert.False(anim.activeSelf);
        Assert.False(Playing("漫画2"));
        // Both messages are posted, in this order, by the end of the intro.
        Assert.Equal("ShowMoreGameItem;OnStewardess;", sent);
        // the skip dropped her pending walk; only OnStewardess starts a new one
        Assert.True(Engine.RunUntil(() => Engine.Log.Contains("空姐"), 9));
    }

    [Fact]
    public void LevelPanelShowsTextsAndRingsThenLeavesAndSendsItsMessage()
    {
        LanguageLocalization.SetLanguage("English");
        int sent = 0;
        MessageCenter.AddMsgListener("OnStart", e => sent++);
        Transform bg = null, m = null;
        Engine.Build(() => { Scenes.Singletons(); var t = TipsPanel(); t.Voice = "谢谢"; bg = t.transform.Find("背景"); m = t.transform.Find("遮罩"); });
        Engine.Step();
        Func<string, string> text = p => bg.Find(p).GetComponent<Text>().text;
        Func<int, Image> ring = i => bg.Find("能力" + i + "/圆").GetComponent<Image>();
        Assert.True(On(m));
        Assert.Equal(new[] { "Dinner Time", "Observation", "Patience" }, new[] { "标题", "能力0/观察力", "能力1/耐心" }.Select(text));
        Assert.True(Playing("谢谢"));
        // The first ability row appears after about 1 s with the background at y 0. The second
        // follows about 0.2 s later, and the first ring starts filling 0.2 to 0.4 s after that.
        Assert.InRange(Until(() => On(bg.Find("能力0"))), .9f, 1.1f);
        Assert.Equal(0, bg.localPosition.y);
        Assert.InRange(Until(() => On(bg.Find("能力1"))), .15f, .25f);
        Assert.InRange(Until(() => ring(0).fillAmount > 0), .2f, .4f);
        Assert.Equal("80", text("能力0/分数"));
        Engine.Run(.5f);
        Assert.InRange(ring(0).fillAmount, .2f, .7f);
        Engine.Run(1.5f);
        Assert.Equal("60", text("能力1/分数"));
        // Scores 80 and 60 end as fills of 0.8 and 0.6.
        Assert.Equal(.8f, ring(0).fillAmount, 3);
        Assert.Equal(.6f, ring(1).fillAmount, 3);
        Until(() => sent == 1);
        // The absolute game time is checked, so OnStart is posted about 6 s after the build, when
        // the mask also hides.
        Assert.InRange(Time.time, 6, 6.1f);
        Assert.False(On(m));
        Engine.Run(1.1f);
        // 1.1 s after the message the background has moved to y 1200.
        Assert.Equal(1200, bg.localPosition.y);
    }

    Transform ui; RectTransform[] slots; UnityArmatureComponent banner;

    void Hearts(bool all) => Engine.Build(() =>
    {
        Scenes.Singletons();
        // The holder is made a prefab with a particle child; both systems are capped at 3
        // particles.
        GameObject holder = Engine.Prefab(Go("爱心粒子")), par = Go("粒子", holder.transform);
        foreach (GameObject g in new[] { holder, par }) { var main = g.Add<ParticleSystem>().main; main.maxParticles = 3; }
        banner = Go("任务", null, 960, 1400, true, true).Armature("任务");
        ui = Go("爱心", null, 1700, 1000, true, true).transform;
        slots = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            slots[i] = Go("心" + i, ui, 100 * i - 100, 0, true, true).GetComponent<RectTransform>();
            // Each slot gets an 80×80 collider, which Hit reads, and an image child that the
            // reward scales.
            slots[i].gameObject.Add<BoxCollider2D>("size", new Vector2(80, 80)).gameObject.Add<kindheartCtrl>();
            Go("图", slots[i], 0, 0, true, true).Add<Image>();
        }
        ui.gameObject.Add<KindheartUI>("IsAddAll", all, "_missionDBName", "任务", "_missionDB", banner,
            "_kindheartUIs", slots, "_kindheartPS", par.Add<ParMove>("minSpeed", .05f, "maxSpeed", .1f));
    });

    bool Hit(int i) => slots[i].GetComponent<Collider2D>().enabled;

    /// <summary>
    /// Posts a heart-reward message carrying the world point (x, -1), where the flying heart
    /// starts.
    /// </summary>
    static void Send(float x) => MessageCenter.DispatchMessage("OnAddKindheartUI", new MessageEntity(null, new Vector3(x, -1)));

    [Fact]
    public void MissionDropsAndEachHeartFliesFromItsPositionToTheNextSlot()
    {
        Hearts(false);
        Engine.Step();
        Assert.InRange(Until(() => banner.animation.lastAnimationState != null), .9f, 1.1f);
        // About 1 s after the build the banner's animation starts with the banner at local y 300.
        // It then takes about 1.5 s to reach y 800.
        Assert.Equal(300, banner.transform.localPosition.y);
        Assert.Equal("任务", banner.animation.lastAnimationState.name);
        Assert.InRange(Until(() => banner.transform.localPosition.y == 800), 1.4f, 1.6f);
        for (int i = 0; i < 2; i++)
        {
            Send(2 * i);
            Assert.True(Playing("正确1"));
            // Each message adds one flyer after the three slots: child 3 for the first message,
            // child 4 for the second.
            Assert.Equal(4 + i, ui.childCount);
            Assert.Equal(new Vector3(2 * i, -1), ui.GetChild(3 + i).position);
            // Slot 0's collider is enabled right after the first message but not right after the
            // second.
            Assert.Equal(i == 0, Hit(0));
            Transform img = slots[i].GetChild(0);
            Assert.InRange(Until(() => img.localScale.x == 2), .3f, 1.5f);
            Assert.True(Playing("咚"));
            Engine.Run(.2f);
            Assert.Equal(Vector3.one, img.localScale);
            // The slot's image reaches scale 2 as the heart lands, then is back to 1 within 0.2 s
            // with its collider enabled.
            Assert.True(Hit(i));
            Engine.Run(1);
        }
    }

    [Fact]
    public void WithAddAllOneMessageFillsAllThreeSlots()
    {
        Hearts(true);
        Engine.Step();
        Send(0);
        Assert.Equal(6, ui.childCount);
        int grew = 0;
        // Bit i is set once slot i's image has grown past 1.5; 7 means all three bits, 1 + 2 + 4,
        // were seen within 2 s.
        Assert.True(Engine.RunUntil(() => (grew |= slots.Select((s, i) => s.GetChild(0).localScale.x > 1.5f ? 1 << i : 0).Sum()) == 7, 2));
        Send(1); // a later message's hearts go to the last slot
        Assert.Equal(9, ui.childCount);
        // The three flyers of a second message all aim at the last slot; child 8 is the last of
        // them.
        Assert.Same(slots[2], ui.GetChild(8).GetComponentInChildren<ParMove>().target);
    }
}
