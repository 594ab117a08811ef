/*
 * Reuses inactive instances per prefab, with everything keyed by instance ID. CreateObject takes a
 * free instance for the prefab and only instantiates when none is usable, registering new
 * instances against their prefab. RecycleObject deactivates an instance, parents it under the pool
 * and adds it to its prefab's free list. The use count rises each time an instance leaves the
 * pool, and a delayed recycle compares it with the count saved when it was scheduled. Objects not
 * created here are deactivated on recycle but never become free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：按预制体复用已回收的实例
/// </summary>
public class GameObjectPool : SceneSingleton<GameObjectPool>
{
    // 预制体 -> 空闲实例
    private Dictionary<int, List<GameObject>> freeObjects = new Dictionary<int, List<GameObject>>();
    // 实例 -> 预制体
    private Dictionary<int, int> prefabOfObject = new Dictionary<int, int>();
    // 已回收（在池中）的实例
    private HashSet<int> recycledObjects = new HashSet<int>();
    // 实例被取出的次数，用于忽略过期的延时回收
    private Dictionary<int, int> useCounts = new Dictionary<int, int>();

    public T CreateObject<T>(T prefab) where T : Component
    {
        if (prefab == null)
        {
            Debug.LogError("GameObjectPool.CreateObject => prefab == null");
            return null;
        }

        // A reused instance keeps the position it had when recycled; TakeFreeObject only restores
        // the prefab's local scale.
        GameObject obj = TakeFreeObject(prefab.gameObject);
        if (obj == null)
        {
            T instance = Instantiate(prefab);
            obj = instance.gameObject;
            Register(obj, prefab.gameObject);
            obj.SetActive(true);
            return instance;
        }

        obj.SetActive(true);
        return obj.GetComponent<T>();
    }

    public GameObject CreateObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            Debug.LogError("GameObjectPool.CreateObject => prefab == null");
            return null;
        }

        GameObject obj = TakeFreeObject(prefab);
        if (obj == null)
        {
            obj = Instantiate(prefab, position, rotation);
            Register(obj, prefab);
        }
        else
        {
            obj.transform.SetPositionAndRotation(position, rotation);
        }

        obj.SetActive(true);
        return obj;
    }

    public void RecycleObject(Component component, float delay = 0f)
    {
        if (component == null)
        {
            return;
        }
        RecycleObject(component.gameObject, delay);
    }

    public void RecycleObject(GameObject obj, float delay = 0f)
    {
        if (obj == null)
        {
            return;
        }
        // Delays run as coroutines on the pool itself, so while the pool object is inactive the
        // instance is recycled at once.
        if (delay > 0f && gameObject.activeInHierarchy)
        {
            StartCoroutine(RecycleLater(obj, delay, GetUseCount(obj.GetInstanceID())));
            return;
        }
        Recycle(obj);
    }

    private IEnumerator RecycleLater(GameObject obj, float delay, int useCount)
    {
        yield return new WaitForSeconds(delay);
        // 期间已被回收并重新取出的实例不再回收
        if (obj != null && GetUseCount(obj.GetInstanceID()) == useCount)
        {
            Recycle(obj);
        }
    }

    private void Recycle(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        int id = obj.GetInstanceID();
        // 已在池中的实例不重复回收
        if (recycledObjects.Contains(id) && !obj.activeSelf)
        {
            return;
        }
        recycledObjects.Add(id);

        obj.SetActive(false);
        obj.transform.SetParent(transform);

        if (prefabOfObject.TryGetValue(id, out int prefabId))
        {
            if (!freeObjects.TryGetValue(prefabId, out List<GameObject> list))
            {
                list = new List<GameObject>();
                freeObjects[prefabId] = list;
            }
            // Stops a second list entry when an instance still in the list is reactivated
            // elsewhere and recycled again.
            if (!list.Contains(obj))
            {
                list.Add(obj);
            }
        }
    }

    private GameObject TakeFreeObject(GameObject prefab)
    {
        if (!freeObjects.TryGetValue(prefab.GetInstanceID(), out List<GameObject> list))
        {
            return null;
        }
        // Pops from the end, so the most recently recycled instance is reused first; destroyed
        // entries are dropped along the way.
        while (list.Count > 0)
        {
            GameObject obj = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            if (obj == null)
            {
                continue;
            }
            int id = obj.GetInstanceID();
            recycledObjects.Remove(id);
            // 被其他代码重新激活的实例已在使用中
            if (obj.activeSelf)
            {
                continue;
            }
            // Example: an instance taken for the third time gets count 3, so a delayed recycle
            // scheduled while it held 2 does nothing.
            useCounts[id] = GetUseCount(id) + 1;
            // Detaching from the pool puts the instance back at the scene root.
            obj.transform.SetParent(null);
            obj.transform.localScale = prefab.transform.localScale;
            return obj;
        }
        return null;
    }

    private void Register(GameObject obj, GameObject prefab)
    {
        int id = obj.GetInstanceID();
        prefabOfObject[id] = prefab.GetInstanceID();
    }

    private int GetUseCount(int id)
    {
        return useCounts.TryGetValue(id, out int count) ? count : 0;
    }
}
