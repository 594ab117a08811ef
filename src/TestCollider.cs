/*
 * Logs as errors every trigger entry, with the other collider's name and isTrigger flag, and every
 * collision entry, for checking physics setups.
 */
using UnityEngine;

public class TestCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
        {
            Debug.LogError(name + " 进入 " + other.gameObject.name + " 的触发器，触发器 isTrigger = " + other.isTrigger);
        }
        else if (!other.isTrigger)
        {
            Debug.LogError(name + " 进入 " + other.gameObject.name + " 触发器，触发器 isTrigger = " + other.isTrigger);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.LogError(name + " 进入 " + collision.gameObject.name + " 的碰撞体 ");
    }
}
