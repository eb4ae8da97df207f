using UnityEngine;

/// <summary>
/// 组件单例，第一次使用时创建物体，切换场景不销毁
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
}
