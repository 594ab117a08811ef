/*
 * Tracks bodies that enter the controller's gravity range and, every interval seconds, fires a
 * pooled asteroid from near the screen border at one of them, dealing mass damage on contact.
 * Gravity-range events add to and remove from the celestials list. Timer prunes that list and
 * picks a target with FindTarget, and each Attack coroutine moves one asteroid per frame until it
 * hits or is deactivated. The effect stops once the player levels up from CelestialType.巨星.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 小行星带效果
/// </summary>
public class AsteroidBeltEffect : BehaviorEffect
{
    /// <summary>
    /// Asteroid pool; entry 0 is the template that Attack clones, so it must be assigned.
    /// </summary>
    [SerializeField] private List<GameObject> asteroids;
    [SerializeField] private float interval = 10f;
    [SerializeField] private float moveSpeed = 10f;
    private Panel_Play panel;

    [SerializeField] private List<CelestialEntity> celestials;
    public override void StartEffect()
    {
        celestials = new List<CelestialEntity>();
        asteroids[0].gameObject.SetActive(false);
        panel = PanelManager.Instance.GetPanel<Panel_Play>();
        EventManager.Instance.Subscribe<EnterGravityRangeEvent>(OnEnterGravityRange);
        EventManager.Instance.Subscribe<ExitGravityRangeEvent>(OnExitGravityRange);
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
        StartCoroutine(Timer());
    }

    public override void StopEffect()
    {
        EventManager.Instance.Unsubscribe<EnterGravityRangeEvent>(OnEnterGravityRange);
        EventManager.Instance.Unsubscribe<ExitGravityRangeEvent>(OnExitGravityRange);
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator Timer()
    {
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(interval);
            // Iterates backwards so RemoveAt skips nothing; drops disabled bodies and bodies that
            // have since joined this controller's own celestial system.
            for (int i = celestials.Count - 1; i >= 0; i--)
            {
                if (celestials[i].isActiveAndEnabled == false)
                {
                    celestials.RemoveAt(i);
                }
                else if (celestials[i].controller.celestialSystem != null && celestials[i].controller.celestialSystem.mainCelestial == controller)
                {
                    celestials.RemoveAt(i);
                }
            }
            var target = FindTarget();
            if (target != null)
            {
                StartCoroutine(Attack(target));
            }
        }
    }

    private IEnumerator Attack(CelestialEntity target)
    {
        // Reuses the first inactive asteroid; when all are in flight, a copy of entry 0 is made
        // under the same parent and added to the pool.
        GameObject asteroid = asteroids.Where(go => go.activeSelf == false).FirstOrDefault();
        //小于开始物体列表中活跃物体，则再次生成
        if (asteroid == null)
        {
            asteroid = Instantiate(asteroids[0], asteroids[0].transform.parent);
            asteroids.Add(asteroid);
        }
        // The camera's absolute z is passed as the depth for the border point, and z is then
        // zeroed so the asteroid moves in the z = 0 plane.
        float depth = Mathf.Abs(Camera.main.transform.localPosition.z);
        Vector3 startPos = ScreenTool.GetWorldPointOnBorder(0.3f, depth);
        startPos.z = 0;
        asteroid.transform.position = startPos;

        asteroid.gameObject.SetActive(true);
        while (asteroid.activeSelf)
        {
            Vector3 lastPos = asteroid.transform.position;
            asteroid.transform.position = Vector3.MoveTowards(lastPos, target.transform.position, moveSpeed * Time.deltaTime);
            Vector3 offsetPos = target.transform.position - asteroid.transform.position;
            // A hit is either being within about 0.22 units (squared distance under 0.05) or a
            // linecast over this frame's step meeting the target's collider, which catches steps
            // that pass through the target.
            if (offsetPos.sqrMagnitude < 0.05f || Physics.Linecast(lastPos, asteroid.transform.position, out RaycastHit hit) && hit.collider == target.entityCollider)
            {
                EffectManager.Instance.PlayTinyExplosion(lastPos);
                // Attack 50 yields damage from 45 to 55, rounded up.
                int damage = Mathf.CeilToInt(controller.celestialEntity.attack * Random.Range(0.9f, 1.1f));
                target.controller?.LoseMass(damage);
                string text = damage.ToString();
                panel.ShowHPText(lastPos, text, new Color(1, 1, 0, 1));
                RockManager.Instance.CreateRocks(lastPos, damage, 15);
                asteroid.gameObject.SetActive(false);
            }
            yield return null;
        }
        asteroid.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first body of the controller's own CelestialType at once; otherwise the last
    /// body one type above, then one type below, then the first listed. With types 3 and 1 present
    /// and the controller at 2, the type 3 body is chosen.
    /// </summary>
    private CelestialEntity FindTarget()
    {
        if (celestials.Count == 0)
        {
            return null;
        }
        CelestialEntity nextCelestial = null;
        CelestialEntity lastCelestial = null;
        foreach (var celestial in celestials)
        {
            if (celestial.celestialType == controller.celestialType)
            {
                return celestial;
            }
            if (celestial.celestialType == controller.celestialType + 1)
            {
                nextCelestial = celestial;
            }
            else if (celestial.celestialType == controller.celestialType - 1)
            {
                lastCelestial = celestial;
            }
        }
        if (nextCelestial != null)
        {
            return nextCelestial;
        }
        if (lastCelestial != null)
        {
            return lastCelestial;
        }
        return celestials[0];
    }

    private void OnEnterGravityRange(EnterGravityRangeEvent e)
    {
        // Skips other centers, visitors without a controller, and bodies already in this
        // controller's system; Contains avoids duplicates.
        if (e.center != controller.celestialEntity || e.visitor.controller == null)
        {
            return;
        }
        if (e.visitor.controller.celestialSystem != null && e.visitor.controller.celestialSystem.mainCelestial == controller)
        {
            return;
        }
        if (!celestials.Contains(e.visitor))
        {
            celestials.Add(e.visitor);
        }
    }
    /// <summary>
    /// 当离开引力范围
    /// </summary>
    /// <param name="e"></param>
    private void OnExitGravityRange(ExitGravityRangeEvent e)
    {
        if (e.center == controller.celestialEntity)
        {
            if (celestials.Contains(e.visitor))
            {
                celestials.Remove(e.visitor);
            }
        }
    }
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (oldLevel.celestialType == CelestialType.巨星)
        {
            StopEffect();
        }
    }
}
