/*
 * Generic base for persistent MonoBehaviour singletons. Instance resolves lazily: first an
 * existing object in the scene, then a prefab loaded from Resources at Singletons/ plus the type
 * name, and otherwise a new empty GameObject. Awake registers a copy placed in the scene and
 * destroys any later duplicate. Both paths go through InitializedSingleton, which runs Init once
 * and keeps the root object alive across scene loads.
 */
using UnityEngine;

public class BaseSingleton<T> : MonoBehaviour where T : BaseSingleton<T> {
    private static T instance;
    private static string prefabPath => "Singletons/" + typeof(T).Name;

    public static T Instance {
        get {
            if(instance == null) {
                instance = GameObject.FindObjectOfType<T>();
                if(instance == null) {
                    T prefab = Resources.Load<T>(prefabPath);
                    if(prefab != null) {
                        instance = GameObject.Instantiate<T>(prefab);
                        instance.name = "[" + typeof(T).Name + "]";
                    }
                    else {
                        instance = new GameObject("[" + typeof(T).Name + "]").AddComponent<T>();
                    }
                }
                // If Awake already ran for this object, the isInitialized flag turns this call
                // into a no-op.
                instance.InitializedSingleton();
            }
            return instance;
        }
    }

    private bool isInitialized = false;

    protected virtual void Awake() {
        if(instance != null && instance != this) {
            Debug.LogError("已有单例，直接删除当前物体 " + gameObject.name);
            Destroy(gameObject);
            return;
        }
        instance = this as T;
        instance.InitializedSingleton();
    }

    protected virtual void OnDestroy() {
        if(instance == this) {
            instance = null;
        }
    }

    private void InitializedSingleton() {
        if(isInitialized) {
            return;
        }
        isInitialized = true;
        Init();
        // Applies to the root object, so a singleton nested under another object keeps its whole
        // hierarchy across scene loads.
        DontDestroyOnLoad(instance.transform.root.gameObject);
    }

    protected virtual void Init() { }
}
