/*
 * Tests the dress-up scene and PlayerClothes. The scene builder makes three category buttons, each
 * opening a wardrobe of three item buttons wired to WorkClothes. It also makes a player armature
 * with six slots, each showing a distinct display index per type. V maps slot s and type t to
 * s*3+t+1, so every pair shows a different index, and Dressed checks both slots of a category
 * against it. The tests cover the full dress-up path, presses made before the hint has faded in,
 * and players that wear a fixed uniform or read the saved choice.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;
using A = DragonBones.UnityArmatureComponent;

public class DressUpTests : GameTest
{
    // slot "s"+s (0,1 clothes, 2,3 hat, 4,5 hand piece) shows V(s, type)
    static int V(int s, int t) => s * 3 + t + 1;
    static float Y(Component c) => c.transform.localPosition.y;
    WorkClothes wc; Button enter; GameObject tips; A arm; CMTipHand hand; ParticleSystem fx;
    Button[] kinds = new Button[3], items = new Button[9];
    Transform[] ward = new Transform[3];

    /// <summary>
    /// The pairs in f are appended after the clothing data, so callers can add flags such as a
    /// uniform choice.
    /// </summary>
    static A Player(Component c, params object[] f)
    {
        GameObject go = Go("Player", c);
        var a = go.Armature("Happy3");
        for (int s = 0; s < 6; s++) a.armatureData.slots.Add("s" + s);
        var m = Go("Fx", go.transform).Add<ParticleSystem>().main; m.maxParticles = 9;
        // Builds category k's two entries, for slots 2k and 2k+1. Name[..^4] drops the last four
        // characters of the type name: ClothesData gives ClothesName, HatData gives HatName and
        // HandpiecesData gives HandpiecesName. Cook, Worker and Teacher receive V(s, t) for t = 0,
        // 1 and 2.
        T[] D<T>(int k) where T : new() => new[] { 2 * k, 2 * k + 1 }.Select(s =>
        {
            var d = new T();
            Set(d, typeof(T).Name[..^4] + "Name", "s" + s);
            for (int t = 0; t < 3; t++) Set(d, new[] { "Cook", "Worker", "Teacher" }[t], V(s, t));
            return d;
        }).ToArray();
        go.Add<PlayerClothes>(new object[] { "_clothesDatas", D<ClothesData>(0), "_hatData", D<HatData>(1), "_handpiecesData", D<HandpiecesData>(2) }.Concat(f).ToArray());
        return a;
    }

    static void Dressed(A a, int k, int t) =>
        Assert.All(new[] { 2 * k, 2 * k + 1 }, s => Assert.Equal(V(s, t), a.armature.GetSlot("s" + s).displayIndex));

    void Scene()
    {
        MainCamera();
        Scenes.Singletons();
        var m = (fx = Go("通关彩带特效").Add<ParticleSystem>()).main; m.maxParticles = 9;
        hand = Go("Hand").Add<SpriteRenderer>().gameObject.Add<CMTipHand>("IsPlayTips", true);
        var root = Go("WorkClothes", ui: true).transform;
        arm = Player(root);
        tips = Go("Tips", root);
        enter = Go("Enter", root, 0, 1000, ui: true).Add<Button>();
        var ct = Go("ClothingType", root, ui: true).transform;
        for (int k = 0; k < 3; k++)
        {
            kinds[k] = Go("Kind", ct, ui: true).Add<Button>();
            Go("Icon", kinds[k], ui: true);
            ward[k] = Go("Wardrobe", ct, 0, 1000, false, true).transform;
        }
        for (int i = 0; i < 9; i++)
        {
            // i / 3 is the category and i % 3 is the type. For example, i = 7 gives k = 2 and t =
            // 1, the Worker hand piece.
            int k = i / 3, t = i % 3;
            Button b = items[i] = Go("Item", ward[k], ui: true).Add<Button>();
            // The listener reads wc only when it is clicked, so it may refer to wc before wc is
            // assigned a few lines below.
            b.onClick.AddListener(() => { new Action<int>[] { wc.SetClothesBtn, wc.SetHatBtn, wc.SetHandpiecesBtn }[k](t); wc.BtnAnim(b.transform); });
        }
        ct.gameObject.Add<ClothingType>("_clothes", kinds[0], "_hat", kinds[1], "_handpieces", kinds[2], "_wardrobe", ward);
        wc = root.gameObject.Add<WorkClothes>("_playerClothes", arm.GetComponent<PlayerClothes>(), "_tips", tips, "_enterBtn", enter);
    }

    void Open()
    {
        Engine.RegisterScene("关卡选择", () => { });
        Engine.RegisterScene("换装游戏", Scene);
        Engine.LoadScene("换装游戏");
    }

    [Fact]
    public void AChildDressesUpAndGoesToTheMap()
    {
        Open();
        string voice = "挑选一套你喜欢的空姐制服吧";
        // The voice starts between 5.9 and 6.1 s. Within a further second, every category icon has
        // grown past a scale of 1.29.
        Engine.Run(5.9f);
        Assert.False(Playing(voice));
        Engine.Run(.2f);
        Assert.True(Playing(voice));
        Assert.True(Engine.RunUntil(() => kinds.All(b => b.transform.GetChild(0).localScale.x > 1.29f), 1));
        int[] pick = { 2, 0, 1 };
        for (int k = 0; k < 3; k++)
        {
            Engine.Click(kinds[k]); Engine.Run(.6f);
            Assert.Equal(400, arm.transform.localPosition.x, 2);
            Assert.Equal(new Vector3(-2.5f, -.2f), hand.transform.position);
            // The chosen category button moves to x 30, and only its own wardrobe is active.
            for (int j = 0; j < 3; j++) Assert.True(kinds[j].transform.localPosition.x == (j == k ? 30 : 0) && ward[j].gameObject.activeSelf == (j == k));
            Assert.Equal(-30, Y(ward[k]), 2);
            Engine.Click(items[3 * k + pick[k]]); Engine.Step();
            Dressed(arm, k, pick[k]);
            // The tips object is gone after the first pick.
            Assert.False(tips);
        }
        Assert.True(Playing("闪亮4"));
        Engine.Run(1.1f);
        Assert.Equal(0, Y(enter), 2);
        Engine.Click(enter); Engine.Step();
        // Pressing enter saves each category's picked type to PlayerPrefs and removes the
        // ClothingType panel.
        Assert.Equal(pick, new[] { "Clothes", "Hat", "Handpieces" }.Select(n => PlayerPrefs.GetInt(n)));
        Assert.Null(wc.GetComponentInChildren<ClothingType>());
        Assert.Equal("Happy3", arm.animation.lastAnimationState.name);
        Assert.True(fx.isPlaying && new[] { 4, 5, 6 }.Any(i => Playing("胜利" + i)));
        Engine.Run(1);
        // One second later, each wardrobe has either shrunk below 0.01 or dropped below y -999.
        Assert.All(ward, w => Assert.True(w.localScale.x < .01f || Y(w) < -999));
        Engine.Run(2.8f);
        // The level map is not loaded 2.8 s later, but it is 0.3 s after that, with LevelIndex set
        // to 1.
        Assert.Single(Engine.Scenes);
        Engine.Run(.3f);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelIndex"));
        Assert.Equal(new[] { "换装游戏", "SceneLoading", "关卡选择" }, Engine.Scenes);
    }

    [Fact]
    public void TooEarlyPressesAreRefused()
    {
        Open(); Engine.Run(.25f); // halfway through the hint's fade-in
        Engine.Click(kinds[0]); Engine.Click(kinds[1]); Engine.Run(.6f);
        // The first category press takes effect, so wardrobe 0 is open.
        Assert.True(ward[0].gameObject.activeSelf);
        Engine.Click(items[0]); Engine.Click(kinds[1]); Engine.Run(.6f);
        Engine.Click(items[4]); Engine.Click(enter);
        float was = 1.2f; // one hint loop: the hand shrinks only once it has faded in
        // was holds the previous frame's scale. The condition fires when the scale drops while the
        // hand is still partly transparent, and it must not fire within five seconds.
        Assert.False(Engine.RunUntil(() => { float s = hand.transform.localScale.x; bool off = s < was && hand.GetComponent<SpriteRenderer>().color.a < 1; was = s; return off; }, 5));
        // None of the early presses saved a choice or changed the scene.
        Assert.Equal(-1, PlayerPrefs.GetInt("Clothes", -1));
        Assert.Single(Engine.Scenes);
    }

    [Fact]
    public void PlayersReadTheSavedClothesOrWearTheirUniform()
    {
        PlayerPrefs.SetInt("Clothes", 2);
        PlayerPrefs.SetInt("Handpieces", 1);
        var p = new A[4];
        Engine.Build(Scenes.Singletons);
        Engine.Build(() => { for (int i = 0; i < 4; i++) p[i] = Player(null, "_is" + new[] { "Cook", "Worker", "Teacher", "ReadClothes" }[i], true); });
        Engine.Step();
        for (int k = 0; k < 3; k++)
        {
            // The ReadClothes player reads the saved Clothes 2 and Handpieces 1, and the unset Hat
            // becomes type 0. (k + 2) % 3 yields 2, 0 and 1 for k = 0, 1 and 2. Players 0 to 2
            // wear type t in every category.
            Dressed(p[3], k, (k + 2) % 3);
            for (int t = 0; t < 3; t++) Dressed(p[t], k, t);
        }
    }
}
