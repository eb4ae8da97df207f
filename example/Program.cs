/*
 * Starts the game as the Unity player would: opens the start screen (with its LanguageMgr set to
 * Chinese), runs the intro cartoon, taps Start, and runs until the level map has unlocked the first
 * level. The game's log is printed as it runs, then each scene it loaded.
 */
using System;
using DragonBones;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.RegisterScene("开始", () =>
        {
            Scenes.Start();
            Host.Go("LanguageMgr").Add<LanguageMgr>("CurrentLanguage", LanguageMgr.Language.Chinese);
        });
        Engine.RegisterScene("SceneLoading", Scenes.Loading);
        Engine.RegisterScene("关卡选择", Scenes.LevelMap);

        Engine.LoadScene("开始");
        Engine.Step();
        GameObject intro = GameObject.Find("开场漫画");
        Engine.RunUntil(() => !intro.activeSelf, 30);
        Console.WriteLine("The intro has ended; tapping Start.");
        Engine.Click(GameObject.Find("开始按钮").transform.position);
        Engine.RunUntil(() => GameObject.Find("换装游戏") != null, 5);
        UnityArmatureComponent first = GameObject.Find("换装游戏").GetComponentInChildren<UnityArmatureComponent>();
        Engine.RunUntil(() => first.animation.lastAnimationState?.name == "Idle", 30);

        Console.WriteLine("The first level is unlocked: " + (PlayerPrefs.GetInt("换装游戏") == 1));
        Console.WriteLine("Scenes loaded: " + string.Join(" -> ", Engine.Scenes));
    }
}
