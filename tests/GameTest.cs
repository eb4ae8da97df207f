/*
 * What the job tests share: one test at a time (they share the engine and the game's static state),
 * a new run of the game before each with Chinese chosen, and the level scenes' common objects.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        Engine.RegisterScene("SceneLoading", Scenes.Loading);
    }

    /// <summary>
    /// The level intro panel every level scene holds: it sends "OnStart" six seconds in.
    /// </summary>
    public static GameStartTipsMgr TipsPanel(string title = "用餐时间")
    {
        RectTransform panel = Go("开始提示", null, 960, 540, true, true).GetComponent<RectTransform>();
        RectTransform bg = Go("背景", panel, 0, -1200, true, true).GetComponent<RectTransform>();
        var items = new GameObject[2];
        var scores = new Text[2];
        var skills = new Text[2];
        string[] skillNames = { "观察力", "耐心" };
        for (int i = 0; i < 2; i++)
        {
            items[i] = Go("能力" + i, bg, 0, -100 * i, false, true);
            Go("圆", items[i].transform, 0, 0, true, true).Add<Image>("fillAmount", 0f);
            scores[i] = Go("分数", items[i].transform, 50, 0, true, true).Add<Text>();
            skills[i] = Go(skillNames[i], items[i].transform, -50, 0, true, true).Add<Text>();
        }
        return panel.gameObject.Add<GameStartTipsMgr>("Message", "OnStart", "_mask", Go("遮罩", panel, 0, 0, false, true),
            "_goBg", bg.gameObject, "_txtTitle", Go("标题", bg, 0, 200, true, true).Add<Text>(), "_items", items,
            "_txtScores", scores, "_txtSkill", skills, "Scores", new[] { 80, 60 }, "Title", title);
    }

    /// <summary>
    /// What every level scene holds besides its own parts: camera, intro panel and the confetti.
    /// </summary>
    public static void LevelBasics(float cameraX = 0, float cameraY = 0)
    {
        MainCamera(cameraX, cameraY);
        TipsPanel();
        ParticleSystem.MainModule confetti = Go("通关彩带特效").Add<ParticleSystem>().main;
        confetti.maxParticles = 10;
    }

    /// <summary>
    /// Whether the hint finger shows.
    /// </summary>
    public static bool Finger => Finger_Tips.Instance.GetComponent<SpriteRenderer>().enabled;

    /// <summary>
    /// The animation last played on the armature at or under c.
    /// </summary>
    public static string Anim(Component c) => c.GetComponentInChildren<UnityArmatureComponent>().animation.lastAnimationState?.name;

    /// <summary>
    /// Whether an effect or voice of that name is playing now.
    /// </summary>
    public static bool Playing(string clip) =>
        AudioManager.Instance.GetComponentsInChildren<AudioSource>().Concat(VoiceManager.Instance.GetComponentsInChildren<AudioSource>())
            .Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
}
