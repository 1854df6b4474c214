/*
 * Lazily creates the singleton. The first access makes a GameObject named after T, keeps it across
 * scene loads and adds T to it. m_instance is static per T, so each subclass has its own. The
 * check uses Unity's == null, so a destroyed instance is replaced with a fresh one on the next
 * access.
 */
using UnityEngine;

/// <summary>
/// 单例基类：第一次取Instance时创建一个以T命名的GameObject并挂上组件，切换场景时保留
/// </summary>
public class SingletonCS<T> : MonoBehaviour where T : SingletonCS<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<T>();
            }
            return m_instance;
        }
    }
}
