/*
 * The Test flag works as an inspector button. Each edit sets the frame rate cap, and when the flag
 * is set it spawns 100 empty objects, each scaled every frame by a coroutine.
 */
using System.Collections;
using UnityEngine;

public class TestCoroutine : MonoBehaviour
{
    [Range(20, 500)]
    [SerializeField] private int targetFPS = 60;
    [SerializeField] private int index;

    [SerializeField] private GameObject prefab;
    [SerializeField] private bool Test;

    void Create()
    {
        for (int i = 0; i < 100; i++)
        {
            ++index;
            GameObject obj = new GameObject(i.ToString());
            StartCoroutine(TestScale(obj));
        }
    }

    /// <summary>
    /// Scale follows sin(Time.time), so it swings between -1 and 1 and passes through zero; the
    /// loop ends once the object is inactive.
    /// </summary>
    IEnumerator TestScale(GameObject obj)
    {
        while (obj.activeInHierarchy)
        {
            obj.transform.localScale = Mathf.Sin(Time.time) * Vector3.one;
            yield return null;
        }
    }


    void OnValidate()
    {
        Application.targetFrameRate = targetFPS;
        if (Test)
        {
            Test = false;
            Create();
        }
    }
}
