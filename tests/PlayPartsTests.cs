/*
 * Drives the shared drag-and-drop gameplay components with simulated mouse input and single frame
 * steps, and checks their timing, positions, sounds and broadcast messages. A static set of
 * MessageCenter listeners records the named messages into _heard, and the per-test constructor
 * empties it, so each test sees only its own messages. Press and Glide keep the cursor position in
 * _at, so a Glide starts where the last Press or Glide ended. The last test checks JSON config
 * parsing instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;
using static UnityEngine.Engine;

public class PlayPartsTests : GameTest
{
    // Messages heard for the whole run, cleared before each test.
    static readonly List<string> _heard = new();
    static PlayPartsTests()
    {
        // Registered once in the static constructor, so every test shares the same listeners; each
        // lambda captures its own n because C# foreach gives a fresh loop variable per pass.
        foreach (string n in "FinishOne OnAddItem FINISH_STEP OnClean OnVictory".Split())
            MessageCenter.AddMsgListener(n, _ => _heard.Add(n));
    }
    /// <summary>
    /// xUnit creates a new instance for each test, so this constructor runs before every test and
    /// clears what earlier tests heard.
    /// </summary>
    public PlayPartsTests() => _heard.Clear();
    Vector3 _at;

    /// <summary>
    /// Steps one frame after pressing so components see the press before the next call; _at becomes
    /// the start point for the next Glide.
    /// </summary>
    void Press(float x, float y) { MouseTo(_at = V(x, y)); MouseDown(); Step(); }
    void Glide(float x, float y, bool release = false)
    {
        Vector3 from = _at;
        _at = V(x, y);
        // Moves in 20 equal steps with a frame each, so drag handlers see a continuous path; from
        // (-4,0) to (0,3) the first step lands at (-3.8,0.15).
        for (int i = 1; i <= 20; i++) { MouseTo(Vector3.Lerp(from, _at, i / 20f)); Step(); }
        if (release) { MouseUp(); Step(); }
    }
    static Vector3 V(float x, float y) => new(x, y, 0);
    static GameObject Box(float x, float y, Component parent = null) => Go("Box", parent, x, y).Add<BoxCollider2D>().gameObject;
    static GameObject Piece(float x, float y)
    {
        // Also sets up the main camera and the singletons; the kinematic body lets the piece be
        // moved by script rather than by physics.
        MainCamera(); Scenes.Singletons();
        return Box(x, y).Add<Rigidbody2D>("bodyType", RigidbodyType2D.Kinematic).gameObject;
    }
    /// <summary>
    /// Capped at 2 particles and placed 4 below its parent; the tests check only whether it plays
    /// or has stopped.
    /// </summary>
    static ParticleSystem Ps(Component parent) { var ps = Go("Ps", parent, 0, -4).Add<ParticleSystem>(); var m = ps.main; m.maxParticles = 2; return ps; }

    [Fact]
    public void PieceLandsOnTargetOrGoesHome()
    {
        GameObject piece = null, seat = null;
        SpriteRenderer sr = null;
        Build(() =>
        {
            piece = Piece(-4, 0);
            sr = piece.Add<SpriteRenderer>("sortingOrder", 2);
            piece.Add<MoveToTarget_Base>("Target", seat = Box(4, 0), "AudioEffect", "放背包", "Offset", V(0, 0.5f));
        });
        Transform t = piece.transform;
        var finger = Finger_Tips.Instance.GetComponent<SpriteRenderer>();
        // Checks the intro scaling: at 0.1 s the scale is not yet one, and by 0.6 s it has settled
        // at one.
        Run(0.1f); Assert.NotEqual(Vector3.one, t.localScale);
        Run(0.5f); Assert.Equal(Vector3.one, t.localScale);
        Press(-4, 0);
        // While held, the sorting order rises from 2 to 12 and the finger tip is shown.
        Assert.True(finger.enabled && sr.sortingOrder == 12);
        // After a 1.5 s hold the finger tip points at (4,-0.5), which is the seat at (4,0) shifted
        // down by the 0.5 offset.
        Run(1.5f); Assert.Equal(V(4, -0.5f), finger.transform.position);
        // Release at (0,3) misses the seat, so the finger hides, the order drops back to 2, and
        // within 0.35 s the piece is home at (-4,0).
        Glide(0, 3, true);
        Assert.True(!finger.enabled && sr.sortingOrder == 2);
        Run(0.35f); Assert.Equal(V(-4, 0), t.position);
        Press(-4, 0);
        // Release at (5,0) lies inside the seat box, so the piece is parented to the seat and its
        // sound plays. FinishOne comes only 0.3 s later, with the piece at seat plus offset,
        // (4,0.5).
        Glide(5, 0, true);
        Assert.Equal(seat.transform, t.parent);
        Assert.True(Playing("放背包") && sr.sortingOrder == 12 && _heard.Count == 0 && t.localScale.x > 1);
        Run(0.3f); Assert.Equal(new[] { "FinishOne" }, _heard);
        Assert.True(sr.sortingOrder == 2 && t.position == V(4, 0.5f));
        Run(0.25f); Assert.Equal(Vector3.one, t.localScale);
    }

    [Fact]
    public void ToolSnapsOnTargetThenGoesHome()
    {
        GameObject tool = null;
        ParticleSystem ps = null;
        Build(() =>
        {
            tool = Piece(-4, -2);
            ps = Ps(tool.transform);
            // Landing on target (4,3) places the tool at target plus Offset: (4,3)+(-1,1)=(3,4).
            tool.Add<ItemCtrlBase>("Targets", new[] { Box(0, 3), Box(4, 3) }, "DelayTime", 2f, "PsDelayTime", 0.5f,
                "RotateAngle", 30f, "AudioEffect2", "喝水", "Offset", V(-1, 1));
        });
        Transform t = tool.transform;
        var col = tool.GetComponent<Collider2D>();
        Press(-4, -2);
        Glide(0, -2, true);
        Run(0.35f); Assert.True(col.enabled && t.position == V(-4, -2));
        Press(-4, -2);
        Glide(4, 3, true);
        Assert.Equal(V(3, 4), t.position);
        // Right after the snap the collider is off and the effects wait PsDelayTime, 0.5 s. The
        // particles and sound then start and the tool turns to 30 degrees. OnAddItem arrives at
        // DelayTime, 2 s, with the particles stopped, and 0.5 s later the tool is home, collider
        // on and unrotated.
        Assert.False(col.enabled || ps.isPlaying || Playing("喝水"));
        Run(0.5f); Assert.True(ps.isPlaying && Playing("喝水") && _heard.Count == 0);
        Assert.Equal(30, t.eulerAngles.z, 2);
        Run(1.5f); Assert.Equal(new[] { "OnAddItem" }, _heard); Assert.True(ps.isStopped);
        Run(0.5f); Assert.True(col.enabled && t.position == V(-4, -2));
        Assert.Equal(0, t.eulerAngles.z, 2);
    }

    [Fact]
    public void EraserWipesStainsThenFadesIn()
    {
        GameObject cup = null, dirt = null;
        var stains = new GameObject[3];
        Material clean = null;
        ParticleSystem stars = null;
        Build(() =>
        {
            GameObject eraser = Piece(-6, 0);
            cup = Box(-3, 0);
            dirt = Go("Dirt");
            // Three tagged stains at x -1, 1 and 3 under dirt, matching stainCount 3.
            for (int i = 0; i < 3; i++) (stains[i] = Box(2 * i - 1, 0, dirt.transform)).tag = "ItemCol";
            var sr = Go("Clean").Add<SpriteRenderer>();
            clean = sr.material;
            eraser.Add<ItemCtrlBase>("Targets", new GameObject[0]);
            eraser.Add<HandlerCollider>("stainCount", 3, "postFinished", "OnClean", "sr", sr, "DestroyOnOver", true,
                "DestroyObj", dirt, "AudioEffect", "撕开", "TargetPs", stars = Ps(null));
        });
        Press(-6, 0);
        // Gliding to x 1.5 passes over the first two stains, which are deactivated, while the
        // third at x 3 stays.
        Glide(1.5f, 0);
        Assert.True(cup.activeSelf && stains[2].activeSelf && Playing("撕开") && stars.isPlaying && clean.color.a == 0);
        Assert.False(stains[0].activeSelf || stains[1].activeSelf);
        Glide(4, 0, true);
        Run(0.5f); Assert.True(!stains[2].activeSelf && _heard.Count == 0);
        // After the last stain the clean sprite fades in from alpha 0: at 0.5 s alpha is between
        // 0.6 and 0.95. The messages wait until alpha reaches 1, FINISH_STEP first and then the
        // postFinished name, OnClean.
        Assert.InRange(clean.color.a, 0.6f, 0.95f);
        Assert.True(RunUntil(() => _heard.Count > 0, 0.5f) && clean.color.a >= 1);
        Assert.Equal(new[] { "FINISH_STEP", "OnClean" }, _heard);
        // DestroyObj goes between 0.9 and 1.05 s after the messages; Unity's overloaded == makes a
        // destroyed object equal null.
        Run(0.9f); Assert.True(dirt != null);
        Run(0.15f); Assert.True(dirt == null);
    }

    [Fact]
    public void BarGrowsTowardTargetAndWins()
    {
        // Texture sizes give the full bar: 500 wide for the UI image and 200 high for the world
        // sprite, against MaxProgress 10.
        Texture2D uiTex = new(500, 50), srTex = new(40, 200);
        Image img = null;
        SpriteRenderer sr = null;
        var b = new Button[3];
        Build(() =>
        {
            Sprite S(Texture2D x) => Sprite.Create(x, new Rect(0, 0, x.width, x.height), Vector2.zero);
            img = Go("Bar", null, 0, 0, true, true).Add<Image>("sprite", S(uiTex));
            var ui = img.gameObject.Add<CommonProgress>("IsUI", true, "MaxProgress", 10f, "_img", img);
            sr = Go("Thermo").Add<SpriteRenderer>("sprite", S(srTex));
            var bar = sr.gameObject.Add<CommonProgress>("MaxProgress", 10f, "_sr", sr);
            for (int i = 0; i < 3; i++) b[i] = Go("Btn", null, 0, 0, true, true).Add<Button>();
            b[0].onClick.AddListener(() => { ui.SetProgress(6); bar.SetProgress(6); });
            b[1].onClick.AddListener(() => { ui.ResetProgress(); bar.ResetProgress(); });
            b[2].onClick.AddListener(() => { ui.StartProgress(); bar.StartProgress(); });
        });
        // The UI sprite is cut in width and its RectTransform follows, while the world sprite is
        // cut in height at a fixed width of 40; each size must lie between the expected value and
        // tol above it.
        void Shows(float w, float h, float tol)
        {
            Rect u = img.sprite.rect, s = sr.sprite.rect;
            Assert.True(img.sprite.texture == uiTex && sr.sprite.texture == srTex && s.width == 40);
            Assert.Equal(new Vector2(u.width, 50), img.rectTransform.sizeDelta);
            Assert.InRange(u.width, w, w + tol);
            Assert.InRange(s.height, h, h + tol);
        }
        Step(); Shows(1, 1, 0);
        Click(b[0]);
        // SetProgress(6) animates toward 6/10 of full, which is 300 of 500 and 120 of 200: partway
        // at 0.6 s and reached by 2.1 s.
        Run(0.6f); Shows(145, 58, 10);
        Run(1.5f); Shows(300, 120, 5);
        // ResetProgress drops both bars straight back to the 1-pixel minimum without animating.
        Click(b[1]); Shows(1, 1, 0);
        int n = 0;
        // Each click calls StartProgress and then a frame passes. About 120 clicks fill both bars,
        // each bar sends OnVictory once, and both end at full size. The 200 cap stops the loop if
        // no message ever comes.
        while (_heard.Count == 0 && n++ < 200) { Click(b[2]); Step(); }
        Assert.InRange(n, 120, 121);
        Assert.Equal(new[] { "OnVictory", "OnVictory" }, _heard);
        Shows(500, 200, 0);
    }

    [Fact]
    public void JsonFillsSpreadUIData()
    {
        // SpreadUI yields two entries. A blank path logs a warning and returns null, and an
        // unknown name throws with the shown message.
        Func<string, SpreadUIData> json = ConfigManagerByJson.AnalysisJson<SpreadUIData>;
        var list = json("SpreadUI").SpreadUIList;
        // Concatenating the count and three strings checks four values in one assert.
        Assert.Equal("2abc", list.Count + list[0].Name + list[0].Sprite + list[1].Name);
        Assert.Null(json(""));
        Assert.Contains("Warning: jsonPath IsNullOrEmpty", Log);
        Assert.Equal("JSon解析出错！ConfigManagerByJson/AnalysisJson", Assert.Throws<Exception>(() => json("NoSuchFile")).Message);
    }
}
