/*
 * Deactivates its GameObject in Awake or Start, depending on the flags; hiding in Start lets every
 * Awake and OnEnable run first.
 */
using UnityEngine;

public class HideTool : MonoBehaviour
{
    [SerializeField] bool hideOnAwake;
    [SerializeField] bool hideOnStart;

    void Awake()
    {
        if (hideOnAwake)
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        if (hideOnStart)
        {
            gameObject.SetActive(false);
        }
    }
}
