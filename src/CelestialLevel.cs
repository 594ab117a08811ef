/*
 * Tracks the level a celestial body holds and moves it between levels as its mass changes.
 * InitLevel subscribes to the controller's mass-change event and applies the starting level
 * without any transformation. After that, each mass change asks LevelManager whether to level up
 * or die. For the player, reaching the threshold only stores the next level in pendingLevelUp and
 * raises an availability event. ConfirmLevelUp later applies that level, possibly swapped by a
 * talent, runs the appearance transformer and reports completion; ApplyLevelData copies level
 * values onto the controller and its entity.
 */
using UnityEngine;
public class CelestialLevel : MonoBehaviour
{
    public CelestialEntity overrideEntity;

    private CelestialController controller;
    private bool isInitialized = false;

    // 当前等级数据
    public LevelData levelData { get; private set; }
    
    // 待升级的数据
    public LevelData pendingLevelUp { get; private set; }

    private void OnDestroy()
    {
        if (controller != null)
        {
            controller.onMassChange -= HandleMassChange;
        }
    }

    // 初始化等级系统
    public void InitLevel(CelestialController celestialController)
    {
        controller = celestialController;
        // Removing before adding keeps a repeated InitLevel call from subscribing HandleMassChange
        // twice, which would evaluate every mass change twice.
        controller.onMassChange -= HandleMassChange;
        controller.onMassChange += HandleMassChange;
        
        CelestialType type = controller.celestialType;
        LevelData levelData = LevelManager.Instance.GetLevel(type);
        if (levelData != null)
        {
            // Passing false skips the transformer and the scale-manager call, so the starting
            // level is set without any visual transition.
            ApplyLevelData(levelData, false);
        }
    }

    // 确认等级变更
    public void ConfirmLevelUp(TalentData talentData = null)
    {
        // With no stored pending level there is nothing to confirm, so extra confirm calls do
        // nothing.
        if (pendingLevelUp == null)
        {
            return;
        }                

        if (talentData != null && talentData.overriddeLevelData != null)
        {
            pendingLevelUp = talentData.overriddeLevelData;
        }
        if (talentData != null)
        {
            // Any talent replaces overrideEntity, even with null, so a talent without an entity
            // clears an earlier override before the transformer reads it.
            overrideEntity = talentData.overriddeEntity;
        }

        LevelData oldLevel = levelData;
        LevelData newLevel = pendingLevelUp;
        // Cleared before ApplyLevelData runs, so a pending level stored while applying is not
        // wiped afterwards.
        pendingLevelUp = null;

        ApplyLevelData(newLevel, true);

        // oldLevel was captured before ApplyLevelData replaced levelData, so listeners receive
        // both the previous and the new level.
        LevelManager.Instance.LevelUpCompleted(controller, oldLevel, newLevel);
    }

    // 处理质量变化
    private void HandleMassChange(GameValue massChange)
    {
        float currentMass = massChange.newValue;
        // Level-up is tested first and returns, so a mass that satisfies both checks never reaches
        // CheckDeath.
        if (LevelManager.Instance.CanLevelUp(levelData, currentMass))
        {
            LevelUp();
            return;
        }

        if (LevelManager.Instance.CheckDeath(levelData, currentMass))
        {
            Death();
            return;
        }
    }

    // 等级提升
    private void LevelUp()
    {
        // Only the player levels up through this path; for other bodies a threshold crossing
        // changes nothing here.
        if (!controller.isPlayer)
        {
            return;
        }

        LevelData nextLevelData = LevelManager.Instance.GetNextLevel(levelData);

        // 触发升级事件
        LevelManager.Instance.TriggerLevelUp(controller, levelData, nextLevelData);

        // 检查是否为最高级别（黑洞）
        if (nextLevelData.celestialType == CelestialType.超大质量黑洞)
        {
            // Reaching 超大质量黑洞 ends the game with victory instead of storing a pending level;
            // TriggerLevelUp has already fired, but the level-up-available event does not.
            GameController.Instance.GameVictory();
            return;
        }

        // 如果有下一级数据，设置为待升级状态
        if (nextLevelData != null)
        {
            if (!controller.isPlayer)
            {
                LevelData oldLevel = levelData;
                ApplyLevelData(nextLevelData, true);
                LevelManager.Instance.LevelUpCompleted(controller, oldLevel, nextLevelData);
            }
            else
            {
                // The player keeps the current levelData until ConfirmLevelUp is called,
                // optionally with a TalentData that swaps the level or entity.
                pendingLevelUp = nextLevelData;
                LevelManager.Instance.TriggerLevelUpAvailable(controller, levelData, nextLevelData);
            }
        }
    }

    // 死亡
    private void Death()
    {

    }

    // 应用等级数据
    private void ApplyLevelData(LevelData newLevel, bool updateEntity)
    {
        // Mass is reset to the level's defaultMass rather than carried over, so a body that
        // crossed the threshold with surplus mass starts the new level at that default.
        levelData = newLevel;
        controller.celestialType = levelData.celestialType;
        
        // 更新基础属性
        controller.mass = levelData.defaultMass;
        controller.minMass = levelData.minMass;
        controller.maxMass = levelData.maxMass;
        
        // 更新天体实体
        if (controller.celestialEntity != null)
        {
            // Entity fields are updated only when an entity exists; the controller values above
            // are set either way.
            controller.celestialEntity.celestialType = levelData.celestialType;
            controller.celestialEntity.collisionLevel = levelData.collisionLevel;
            controller.celestialEntity.attack = levelData.attack;
            controller.celestialEntity.mass = levelData.defaultMass;
            controller.celestialEntity.gravityBody.gravityLevel = levelData.gravityLevel;
            controller.celestialEntity.ResetRigidbody();            
        }
        
        // 如果需要更新外观
        if (updateEntity)
        {
            UpdateCelestialEntity();
        }

        // Scale changes happen only on a real player level change, not from InitLevel, which
        // passes false.
        if (updateEntity && controller.isPlayer)
        {
            // 需要在玩家等级更新后调用UnitScaleManager的方法
            UnitScaleManager.Instance.OnPlayerLevelUp(newLevel.celestialType);
        }
    }

    // 更新天体实体
    private void UpdateCelestialEntity()
    {
        // 优先使用变换器
        var transformer = GetTransformer();
        // With no transformer, the fallback runs and no completion callback is registered, so
        // GameController.CompleteTransformer is not called.
        if (transformer == null)
        {
            Debug.LogError($"获取变换器失败: {transformer}");
            UpdateAppearanceDirectly();
            return;
        }

        transformer.StartTransformer(controller, overrideEntity);
        // The callback both signals GameController and hands the transformer back to
        // TransformerManager, so a borrowed transformer is returned when it finishes.
        transformer.onCompleteOnce = () =>
        {
            GameController.Instance.CompleteTransformer();
            TransformerManager.Instance.ReturnTransformer(transformer);
        };
    }

    // 从变换器管理器获取变换器
    private BaseTransformer GetTransformer()
    {
        return TransformerManager.Instance.GetTransformer<GeneralTransformer>();
    }

    // 备用方案 直接更新外观
    private void UpdateAppearanceDirectly()
    {
        // 直接更新预制体
        Debug.LogError("请在此完善 直接更新外观的备用方案");
    }

    public void LanmenexLevelUp(LevelData nextLevel)
    {
        // Stores the given level as pending without the mass threshold check or the player-only
        // guard in LevelUp; ConfirmLevelUp then applies it.
        pendingLevelUp = nextLevel;
        LevelManager.Instance.TriggerLevelUpAvailable(controller, levelData, nextLevel);
    }
}
