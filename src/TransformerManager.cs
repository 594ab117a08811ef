/*
 * Keeps a pool of idle BaseTransformer components for reuse. GetTransformer takes the most
 * recently returned one of the requested type, or of a subclass of it, and drops destroyed entries
 * as it scans. When none fits, it builds a new GameObject under this manager. ReturnTransformer
 * adds an instance back only once and neither resets nor deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 变换器管理：复用空闲的变换器
/// </summary>
public class TransformerManager : SceneSingleton<TransformerManager>
{
    private List<BaseTransformer> idleTransformers = new List<BaseTransformer>();

    public T GetTransformer<T>() where T : BaseTransformer
    {
        for (int i = idleTransformers.Count - 1; i >= 0; i--)
        {
            BaseTransformer transformer = idleTransformers[i];
            // Unity's overloaded equality also counts destroyed components as null, so dead
            // entries are removed here.
            if (transformer == null)
            {
                idleTransformers.RemoveAt(i);
                continue;
            }
            if (transformer is T idle)
            {
                idleTransformers.RemoveAt(i);
                return idle;
            }
        }

        T newTransformer = new GameObject(typeof(T).Name).AddComponent<T>();
        newTransformer.transform.SetParent(transform);
        return newTransformer;
    }

    public void ReturnTransformer(BaseTransformer transformer)
    {
        if (transformer != null && !idleTransformers.Contains(transformer))
        {
            idleTransformers.Add(transformer);
        }
    }
}
