/*
 * Checks the start scene and the level map. The intro comic shows only on the first start, and a
 * tap on the start button goes through SceneLoading to the map. On the map, the plane flies to the
 * newly unlocked level, and only unlocked levels open.
 */
using DragonBones;
using UnityEngine;
using Xunit;

public class StartAndMapTests : GameTest
{
    /// <summary>
    /// Returns the name of the last animation on the named object's armature, or null if none has
    /// played.
    /// </summary>
    static string Anim(string obj) => GameObject.Find(obj).GetComponentInChildren<UnityArmatureComponent>().animation.lastAnimationState?.name;

    [Fact]
    public void StartPlaysTheIntroOnceAndATapGoesThroughLoadingToTheMap()
    {
        Engine.RegisterScene("开始", Scenes.Start);
        Engine.LoadScene("开始");
        Engine.Step();
        Assert.True(GameObject.Find("开场漫画") != null);
        Assert.True(Playing("BGM1"));

        Engine.Click(GameObject.Find("开始按钮").transform.position);
        // While the comic is showing, a tap on the start button plays nothing.
        Assert.Null(Anim("开始按钮"));
        Engine.RunUntil(() => GameObject.Find("开场漫画") == null, 20);

        Engine.Click(GameObject.Find("开始按钮").transform.position);
        Assert.True(Playing("Click"));
        Assert.Equal("Hit", Anim("开始按钮"));
        // The map loads between 0.9 and 1.1 s after the tap.
        Engine.Run(0.9f);
        Assert.Equal(new[] { "开始" }, Engine.Scenes);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "开始", "SceneLoading", "关卡选择" }, Engine.Scenes);

        Engine.LoadScene("开始");
        Engine.Step();
        Assert.Null(GameObject.Find("开场漫画"));
    }

    [Fact]
    public void TheMapUnlocksTheNextLevelAfterThePlaneAndOpensOnlyUnlockedLevels()
    {
        // With LevelIndex 2 and the first two levels marked, the plane flies on to "1扣安全带". That
        // level is then saved as 1 and plays Unlock and then Idle.
        PlayerPrefs.SetInt("LevelIndex", 2);
        PlayerPrefs.SetInt("换装游戏", 1);
        PlayerPrefs.SetInt("1安排座位", 1);
        Engine.RegisterScene("关卡选择", Scenes.LevelMap);
        Engine.LoadScene("关卡选择");
        Engine.Step();
        var plane = GameObject.Find("飞机").GetComponent<UnityEngine.Animation>();
        Assert.True(plane.IsPlaying("换装游戏"));
        Assert.True(Playing("BGM2"));
        Assert.Equal("Idle", Anim("1安排座位"));
        Assert.Null(Anim("1扣安全带"));

        Engine.Run(0.6f);
        Assert.True(plane.IsPlaying("1扣安全带"));
        Engine.Run(1.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("1扣安全带"));
        Assert.Equal("Unlock", Anim("1扣安全带"));
        Engine.Run(1.1f);
        Assert.Equal("Idle", Anim("1扣安全带"));

        // A locked level ignores the tap, while an unlocked one plays Start and loads within a
        // second.
        Engine.Click(GameObject.Find("用餐时间").transform.position);
        Engine.Run(1);
        Assert.Equal(new[] { "关卡选择" }, Engine.Scenes);
        Engine.Click(GameObject.Find("1扣安全带").transform.position);
        Assert.True(Playing("Start"));
        Engine.Run(1);
        Assert.Equal(new[] { "关卡选择", "SceneLoading", "1扣安全带" }, Engine.Scenes);
    }
}
