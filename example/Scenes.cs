/*
 * The scenes the example starts, built as their scene files hold them: the start screen, the
 * loading scene and the level map.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host;

public static class Scenes
{
    public static readonly string[] Levels = { "换装游戏", "1安排座位", "1扣安全带", "用餐时间", "紧急情况", "降落准备" };

    /// <summary>
    /// What the first scene holds for the whole run: the sound, voice and hint finger singletons.
    /// </summary>
    public static void Singletons()
    {
        Go("AudioManager").Add<AudioManager>();
        Go("VoiceManager").Add<VoiceManager>();
        GameObject finger = Go("Finger_Tips");
        finger.Add<SpriteRenderer>();
        finger.Add<Finger_Tips>();
    }

    /// <summary>
    /// The start screen without its LanguageMgr: the title in both languages, the start button, the
    /// stewardess walking across and the intro cartoon of two voiced steps.
    /// </summary>
    public static void Start()
    {
        MainCamera();
        Go("EventSystem").Add<EventSystem>();
        Singletons();
        Go("语言").Add<EntranceItemLangMgr>("CNItems", new[] { Go("标题CN", null, 0, 3) }, "ENGItems", new[] { Go("标题ENG", null, 0, 3) });

        RectTransform intro = Go("开场漫画", null, 960, 540, false, true).GetComponent<RectTransform>();
        GameObject skip = Go("跳过", intro, 850, 450, true, true);
        skip.Add<Image>();
        Image mask = Go("遮罩", intro, 0, 0, true, true).Add<Image>("color", new Color(0, 0, 0, 0));
        mask.rectTransform.sizeDelta = new Vector2(1920, 1080);
        intro.gameObject.Add<GameStartAnim>(
            "_btnSkip", skip.Add<Button>(),
            "_mask", mask,
            "_txtSubtitle", Go("字幕", intro, 0, -450, true, true).Add<Text>(),
            "_subtitleKey", new[] { "漫画1", "漫画2" },
            "Voices", new[] { "漫画1", "漫画2" },
            "_boneArr", new[] { Go("第1幕", intro, 0, 0, false).Armature("Step"), Go("第2幕", intro, 0, 0, false).Armature("Step") });

        GameObject button = Go("开始按钮", null, 0, -2);
        button.Add<BoxCollider2D>("size", new Vector2(3, 1.5f));
        Go("按钮", button.transform).Armature("Hit");
        button.Add<StartBtn>("Anim", intro.gameObject);

        Go("空姐", null, -6, -3).Add<StewardessCtrl>("_targetPos", Go("空姐目标", null, 6, -3).transform);
    }

    public static void Loading()
    {
        Go("SceneLoading").Add<SceneLoading>();
    }

    /// <summary>
    /// The level map: a button for each level, whose armature unlocks and then idles, and the plane
    /// with a clip that flies it to each level.
    /// </summary>
    public static void LevelMap()
    {
        MainCamera();
        Go("EventSystem").Add<EventSystem>();
        var buttons = new LevelBtnCtrl[Levels.Length];
        var plane = Go("飞机", null, -8, 3).Add<Animation>();
        for (int i = 0; i < Levels.Length; i++)
        {
            GameObject button = Go(Levels[i], null, -7.5f + 3 * i, 0);
            button.Add<BoxCollider2D>("size", new Vector2(2, 2));
            Go("按钮", button.transform).Armature().armatureData.Add("Idle", 1, 0).Add("Unlock", 1, 1, (1f, "OnIdle"));
            buttons[i] = button.Add<LevelBtnCtrl>("_levelName", Levels[i]);
            plane.AddClip(new AnimationClip { length = 1.5f }, Levels[i]);
        }
        plane.gameObject.Add<LevelPlaneCtrl>();
        Go("LevelMgr").Add<LevelMgr>("_levelBtns", buttons);
    }
}
