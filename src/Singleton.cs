using UnityEngine;

/// <summary>
/// 放在第一个场景里的组件单例，Awake 时赋值，切换场景不销毁；再次进入该场景时多出的一份被销毁
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this as T;
        DontDestroyOnLoad(gameObject);
    }
}
