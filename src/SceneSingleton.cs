/*
 * Gives each subclass one static instance. Instance uses an existing object if one is found, else
 * a Resources prefab at "Singletons/" plus the type name, else a new empty object with the
 * component, and runs Init once. Awake registers objects placed in the scene and destroys later
 * duplicates. OnDestroy clears the static only for the registered instance, so the next access
 * after a scene change builds a fresh one.
 */
using UnityEngine;

/// <summary>
/// 场景单例：与 BaseSingleton 相同，但属于当前场景，切换场景时随场景销毁
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
{
    private static T instance;
    private static string prefabPath => "Singletons/" + typeof(T).Name;

    /// <summary>
    /// 当前是否存在实例（不会创建实例）
    /// </summary>
    public static bool HasInstance => instance != null;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    T prefab = Resources.Load<T>(prefabPath);
                    if (prefab != null)
                    {
                        instance = Instantiate<T>(prefab);
                        instance.name = "[" + typeof(T).Name + "]";
                    }
                    else
                    {
                        instance = new GameObject("[" + typeof(T).Name + "]").AddComponent<T>();
                    }
                }
                instance.InitializedSingleton();
            }
            return instance;
        }
    }

    /// <summary>
    /// Per-object flag, so Init runs once even when both Instance and Awake reach the same object.
    /// </summary>
    private bool isInitialized = false;

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.LogError("已有场景单例，直接删除当前物体 " + gameObject.name);
            Destroy(gameObject);
            return;
        }
        instance = this as T;
        instance.InitializedSingleton();
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void InitializedSingleton()
    {
        if (isInitialized)
        {
            return;
        }
        isInitialized = true;
        Init();
    }

    protected virtual void Init() { }
}
