/*
 * Sizes celestial bodies relative to the player's type, using each enum member's position as its
 * level: size = sizeRatio ^ (player level − body level). GetSizeByType works from the current
 * player, or from 陨石 when there is no player. OnPlayerLevelUp resizes every body in the scene for
 * the new type.
 */
using UnityEngine;

/// <summary>
/// 单位缩放：天体大小相对玩家当前等级，每低一级乘以 sizeRatio，每高一级除以 sizeRatio
/// </summary>
public class UnitScaleManager : SceneSingleton<UnitScaleManager>
{
    public float sizeRatio = 0.5f;

    public float GetSizeByType(CelestialType type)
    {
        return GetSize(type, GetPlayerType());
    }

    /// <summary>
    /// 玩家升级后按新等级重新缩放所有天体
    /// </summary>
    public void OnPlayerLevelUp(CelestialType newType)
    {
        CelestialEntity[] entities = FindObjectsOfType<CelestialEntity>();
        foreach (CelestialEntity entity in entities)
        {
            // 附着在其他天体上的随父物体缩放
            Transform parent = entity.transform.parent;
            if (parent != null && parent.GetComponentInParent<CelestialEntity>() != null)
            {
                continue;
            }
            entity.SetScale(GetSize(entity.celestialType, newType));
        }
    }

    private float GetSize(CelestialType type, CelestialType playerType)
    {
        // With sizeRatio 0.5 and the player at level 3, a level-1 body gets 0.5^2 = 0.25, a
        // level-4 body gets 0.5^-1 = 2, and a body of the same level gets 1.
        return Mathf.Pow(sizeRatio, (int)playerType - (int)type);
    }

    private CelestialType GetPlayerType()
    {
        if (PlayerController.HasInstance)
        {
            CelestialController player = PlayerController.Instance.celestial;
            if (player != null)
            {
                return player.celestialType;
            }
        }
        return CelestialType.陨石;
    }
}
