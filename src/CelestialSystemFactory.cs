/*
 * Builds and fills the player's CelestialSystem when the player catches a body, and sets
 * canPlayerCatch from the player's level. Init subscribes one handler to both the level-up trigger
 * and completion events of LevelManager, and OnDestroy removes it while LevelManager still exists.
 * PlayerCatchCelestial makes a pooled system on first use, then adds a same-type target as the
 * single sub body and a target of any other type as a member.
 */
using UnityEngine;
using System;
using TMPro;

public class CelestialSystemFactory : SceneSingleton<CelestialSystemFactory>
{
    public static event Action<CelestialSystem, CelestialEntity> OnCatchCelestial;

    public CelestialSystem prefab;
    public TrailRenderer trailPrefab;

    protected override void Init()
    {
        base.Init();

        LevelManager.Instance.onPlayerLevelUpCompleted += OnPlayerTriggerLevelUp;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerTriggerLevelUp;
        // Catching starts disabled until a qualifying level event arrives, overriding the field's
        // true initialiser.
        canPlayerCatch = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerTriggerLevelUp;
            LevelManager.Instance.onPlayerLevelUpCompleted -= OnPlayerTriggerLevelUp;
        }
    }

    private void OnPlayerTriggerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        CelestialType type = newLevel.celestialType;
        switch (type)
        {
            case CelestialType.大型侏儒星:
            case CelestialType.巨型恒星:
            case CelestialType.超巨星:
            case CelestialType.高级恒星:
            case CelestialType.超新星:
                canPlayerCatch = true;
                break;
            default:
                canPlayerCatch = false;
                break;
        }

        // At 超巨星 every member is recycled; iterating a copy keeps the loop valid if recycling
        // changes the list.
        if (newLevel.celestialType == CelestialType.超巨星)
        {
            var system = PlayerController.Instance.celestial.celestialSystem;
            if (system != null)
            {
                var arr = system.members.ToArray();
                foreach (CelestialEntity celestial in arr)
                    celestial.Recycle();
            }
        }
    }

    public void PlayerCatchCelestial(CelestialEntity target)
    {
        CelestialController mainCelestial = PlayerController.Instance.celestial;

        if (mainCelestial.celestialSystem == null)
        {
            mainCelestial.celestialSystem =
                GameObjectPool.Instance.CreateObject(prefab);
            mainCelestial.celestialSystem.Create(mainCelestial.celestialEntity);
        }

        if (target.celestialType == mainCelestial.celestialType)
        {
            // Only one sub body is allowed; a second same-type target is ignored and no catch
            // event fires.
            if (mainCelestial.celestialSystem.subCelestial != null)
            {
                return;
            }
            mainCelestial.celestialSystem.AddSubCelestial(target);
        }
        else
        {
            mainCelestial.celestialSystem.AddMember(target);
            // OnCatchCelestial fires only for members, never for sub bodies.
            OnCatchCelestial?.Invoke(mainCelestial.celestialSystem, target);
        }
    }

    public void NpcCatchCelestial(CelestialSystem system, CelestialEntity target)
    {

    }

    public bool canPlayerCatch = true;

}
