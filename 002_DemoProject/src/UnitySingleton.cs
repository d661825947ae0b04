/*
 * Component singleton base: Instance finds an existing component in the scene or creates a host
 * object for one, and Awake registers the first instance that wakes. The cached reference is
 * checked with Unity's == null, so a destroyed instance is looked up again.
 */
using UnityEngine;

/// <summary>
/// 组件单例基类：第一次访问 Instance 时查找场景中的实例，没有就新建一个同名物体挂上组件
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // 物体被销毁后 == null 成立，下次访问会重新查找或创建
            if (_instance == null)
            {
                // FindObjectOfType returns only active objects, so an inactive T in the scene is
                // not found and a new one is created.
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // The new host object is named after the component type.
                    GameObject obj = new GameObject(typeof(T).Name);
                    _instance = obj.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public virtual void Awake()
    {
        if (_instance == null)
        {
            // Only the first Awake registers itself; a later instance leaves the cached one in
            // place.
            _instance = this as T;
        }
    }
}
