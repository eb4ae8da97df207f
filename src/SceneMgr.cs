/*
 * Saves the target scene name in SceneName, opens the loading scene, then stops pending coroutines
 * and all sound effects and voices.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景加载管理器
/// </summary>
public class SceneMgr : SingletonNormal<SceneMgr>
{
    //场景名
    public string SceneName;

    /// <summary>
    /// 切换场景
    /// </summary>
    public void LoadNextScene(string sceneName)
    {
        SceneName = sceneName;
        SceneManager.LoadScene("SceneLoading");

        // LoadScene only switches scenes at frame end, so these stops still run first.
        SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
        Singleton<AudioManager>.Instance.StopAllEffectAndVoice();
    }
}
