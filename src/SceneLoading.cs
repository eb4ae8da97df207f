using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 加载场景 "SceneLoading" 的脚本：打开后加载 SceneMgr 保存的目标场景
/// </summary>
public class SceneLoading : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene(SceneMgr.Instance.SceneName);
    }
}
