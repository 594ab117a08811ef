/*
 * Tracks which gravity bodies are inside each center's trigger range from enter and exit events,
 * and each physics step pushes lower-level visitors toward their center. Subscriptions exist only
 * while the component is enabled. FixedUpdate iterates a copy of the center keys, so dead centers
 * can be removed during the loop. ReplaceGravityCenter moves a center's visitor set to another
 * body.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引力管理：进入引力范围的低等级天体被拉向中心天体
/// </summary>
public class GravityManager : SceneSingleton<GravityManager>
{
    public float gravityForce = 5f;

    // 中心 -> 范围内的访客
    private Dictionary<GravityBody, HashSet<GravityBody>> visitorsByCenter = new Dictionary<GravityBody, HashSet<GravityBody>>();
    private List<GravityBody> centers = new List<GravityBody>();
    /// <summary>
    /// Scratch list cleared in each PullVisitors call; removals wait until after the loop because a
    /// HashSet cannot change while it is enumerated.
    /// </summary>
    private List<GravityBody> removeVisitors = new List<GravityBody>();

    private void OnEnable()
    {
        EventManager.Instance.Subscribe<EnterGravityRangeEvent>(OnEnterGravityRange);
        EventManager.Instance.Subscribe<ExitGravityRangeEvent>(OnExitGravityRange);
    }

    private void OnDisable()
    {
        EventManager.Instance.Unsubscribe<EnterGravityRangeEvent>(OnEnterGravityRange);
        EventManager.Instance.Unsubscribe<ExitGravityRangeEvent>(OnExitGravityRange);
    }

    private void OnEnterGravityRange(EnterGravityRangeEvent e)
    {
        if (e.center == null || e.visitor == null)
        {
            return;
        }
        GravityBody center = e.center.gravityBody;
        GravityBody visitor = e.visitor.gravityBody;
        // Events where either side has no gravity body are ignored, and a body never becomes its
        // own visitor.
        if (center == null || visitor == null || center == visitor)
        {
            return;
        }
        if (!visitorsByCenter.TryGetValue(center, out HashSet<GravityBody> visitors))
        {
            visitors = new HashSet<GravityBody>();
            visitorsByCenter[center] = visitors;
        }
        // Using a set makes repeated enter events for the same pair harmless.
        visitors.Add(visitor);
    }

    private void OnExitGravityRange(ExitGravityRangeEvent e)
    {
        if (e.center == null || e.visitor == null || e.center.gravityBody == null)
        {
            return;
        }
        if (visitorsByCenter.TryGetValue(e.center.gravityBody, out HashSet<GravityBody> visitors))
        {
            visitors.Remove(e.visitor.gravityBody);
        }
    }

    /// <summary>
    /// 天体变换后，旧中心的访客交给新中心
    /// </summary>
    public void ReplaceGravityCenter(GravityBody oldCenter, GravityBody newCenter)
    {
        if (oldCenter == null || newCenter == null || oldCenter == newCenter)
        {
            return;
        }
        if (!visitorsByCenter.TryGetValue(oldCenter, out HashSet<GravityBody> oldVisitors))
        {
            return;
        }
        // The old center is removed before merging, so it no longer pulls anyone.
        visitorsByCenter.Remove(oldCenter);

        if (!visitorsByCenter.TryGetValue(newCenter, out HashSet<GravityBody> newVisitors))
        {
            newVisitors = new HashSet<GravityBody>();
            visitorsByCenter[newCenter] = newVisitors;
        }
        foreach (GravityBody visitor in oldVisitors)
        {
            // Skips both centers so neither ends up as a visitor of the new center.
            if (visitor != null && visitor != newCenter && visitor != oldCenter)
            {
                newVisitors.Add(visitor);
            }
        }
    }

    private void FixedUpdate()
    {
        centers.Clear();
        // Iterates a copy because removing keys while enumerating the dictionary itself would
        // throw.
        centers.AddRange(visitorsByCenter.Keys);
        foreach (GravityBody center in centers)
        {
            // 已销毁或回收的中心
            if (center == null || !center.gameObject.activeInHierarchy)
            {
                visitorsByCenter.Remove(center);
                continue;
            }
            PullVisitors(center, visitorsByCenter[center]);
        }
    }

    private void PullVisitors(GravityBody center, HashSet<GravityBody> visitors)
    {
        // A disabled or non-gravity center pulls nothing but still prunes its visitor set.
        bool canPull = center.enabled && center.useGravity;
        float range = GetRange(center);
        Vector3 centerPosition = center.transform.position;

        removeVisitors.Clear();
        foreach (GravityBody visitor in visitors)
        {
            if (visitor == null || !visitor.gameObject.activeInHierarchy)
            {
                removeVisitors.Add(visitor);
                continue;
            }
            Vector3 offset = centerPosition - visitor.transform.position;
            // Only the XY plane counts, for both the distance test and the force direction.
            offset.z = 0f;
            // 远在范围外：中心被回收复用后留下的旧访客
            if (range > 0f && offset.magnitude > range * 2f)
            {
                removeVisitors.Add(visitor);
                continue;
            }
            if (!canPull || !visitor.isGravityReceiver || !visitor.useGravity || !visitor.enabled)
            {
                continue;
            }
            // Only strictly lower levels are pulled; bodies of equal level leave each other alone.
            if (visitor.gravityRigidbody == null || visitor.gravityLevel >= center.gravityLevel)
            {
                continue;
            }
            // Example: gravityForce 5, center level 3 and visitor level 1 give a force of 10 along
            // the unit offset.
            float force = gravityForce * (center.gravityLevel - visitor.gravityLevel);
            visitor.gravityRigidbody.AddForce(offset.normalized * force);
        }
        foreach (GravityBody visitor in removeVisitors)
        {
            visitors.Remove(visitor);
        }
    }

    // 引力范围的世界半径
    private float GetRange(GravityBody center)
    {
        SphereCollider trigger = center.gravityTrigger;
        if (trigger == null)
        {
            return 0f;
        }
        Vector3 scale = trigger.transform.lossyScale;
        // Sphere colliders scale by the largest absolute axis, so radius 2 under scale (1, 3, -2)
        // gives 6.
        float maxScale = Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
        return trigger.radius * maxScale;
    }
}
