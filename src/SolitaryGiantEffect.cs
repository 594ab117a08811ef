/*
 * Talent effect that turns off the player's catching, recycles the current system members and
 * applies its stat modifiers tagged with itself as source. StopEffect removes exactly those
 * modifiers by that source. Catching stays off while the player becomes 气态行星. It is restored, and
 * the effect ends, once the player levels up out of that level.
 */
using UnityEngine;

public class SolitaryGiantEffect : BehaviorEffect
{
    public StatModifier[] statModifiers;

    public override void StartEffect()
    {
        LevelManager.Instance.onPlayerLevelUpCompleted += OnPlayerLevelUpCompleted;
        CelestialSystemFactory.Instance.canPlayerCatch = false;
        var system = PlayerController.Instance.celestial.celestialSystem;
        if (system != null)
        {
            // Iterates a copy so recycling members does not enumerate the live collection.
            foreach (var member in system.members.ToArray())
            {
                member.Recycle();
            }
        }
        for (int i = 0; i < statModifiers.Length; i++)
        {
            // Indexed assignment edits the struct inside the array, so the source tag persists.
            statModifiers[i].source = this;
            controller.celestialStat.ApplyModifier(statModifiers[i]);
        }
    }

    public override void StopEffect()
    {
        controller.celestialStat.RemoveModifiersBySource(this);
        LevelManager.Instance.onPlayerLevelUpCompleted -= OnPlayerLevelUpCompleted;
        gameObject.SetActive(false);
    }

    private void OnPlayerLevelUpCompleted(LevelData oldLevel, LevelData newLevel)
    {
        if (newLevel.celestialType == CelestialType.气态行星)
        {
            CelestialSystemFactory.Instance.canPlayerCatch = false;
        }
        else if (oldLevel.celestialType == CelestialType.气态行星)
        {
            CelestialSystemFactory.Instance.canPlayerCatch = true;
            StopEffect();
        }
    }
}
