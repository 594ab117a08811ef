/*
 * Each activation restarts every child particle system and schedules its own return to the pool
 * after lifeTime seconds.
 */
using UnityEngine;

/// <summary>
/// 星云爆炸特效：激活时播放粒子，lifeTime 秒后回收到对象池
/// </summary>
public class NebulaExplosion : MonoBehaviour
{
    public float lifeTime = 6f;

    private void OnEnable()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
        {
            particle.Play();
        }
        GameObjectPool.Instance.RecycleObject(gameObject, lifeTime);
    }
}
