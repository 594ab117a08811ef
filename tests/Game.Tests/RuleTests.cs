/*
 * Checks the rules behind the play tests: stat modifier order and naming, level thresholds, state
 * transitions with time scale, setting ranges, event dispatch and panel caching. Tests that need
 * no scene call Engine.Reset and build objects directly. The rest launch to the hall or a game and
 * call managers through their Instance.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: stat modifiers, level checks, game states, setting values, events, panel lookup.</summary>
public class RuleTests
{
    static CelestialStat NewStat(float baseDamage)
    {
        // Reset gives each stat test a fresh engine. RecalculateStats makes currentDamage reflect
        // the new base before any modifier is applied.
        Engine.Reset();
        CelestialStat stat = new GameObject("stat").AddComponent<CelestialStat>();
        stat.baseDamage = baseDamage;
        stat.RecalculateStats();
        return stat;
    }

    [Fact]
    public void Stat_PercentThenMultiplyThenOverrideThenAdd()
    {
        CelestialStat stat = NewStat(2f);
        stat.ApplyModifier(new StatModifier(StatType.Damage, 50f, ModifierType.AddPercentage));
        // 2 + 50% = 3.
        Assert.Equal(3f, stat.currentDamage, 4);
        stat.ApplyModifier(new StatModifier(StatType.Damage, 0.5f, ModifierType.Multiply));
        // Multiply 0.5 scales the value by 1.5: 3 × 1.5 = 4.5.
        Assert.Equal(4.5f, stat.currentDamage, 4);
        stat.ApplyModifier(new StatModifier(StatType.Damage, 1f, ModifierType.Add));
        // Add applies after the others: 4.5 + 1 = 5.5.
        Assert.Equal(5.5f, stat.currentDamage, 4);
        stat.ApplyModifier(new StatModifier(StatType.Damage, 10f, ModifierType.Override));
        // Override replaces the percent and multiply result, but the Add still applies: 10 + 1 =
        // 11.
        Assert.Equal(11f, stat.currentDamage, 4);
        stat.ApplyModifier(new StatModifier(StatType.Damage, -20f, ModifierType.Add));
        // 10 + 1 - 20 = -9 is clamped to 0. Defense was never modified and stays at its default of
        // 1.
        Assert.Equal(0f, stat.currentDamage);
        Assert.Equal(1f, stat.currentDefense);
    }

    [Fact]
    public void Stat_NamedModifiersAreSkippedOrReplacedAndRemovedBySource()
    {
        CelestialStat stat = NewStat(1f);
        object source = new object();
        stat.ApplyModifier(new StatModifier(StatType.Damage, 1f, ModifierType.Add, "a", source));
        stat.ApplyModifier(new StatModifier(StatType.Damage, 5f, ModifierType.Add, "a", source));
        // The second modifier with the same name was skipped, so damage stays 1 + 1 = 2.
        Assert.Equal(2f, stat.currentDamage, 4);
        stat.ApplyModifier(new StatModifier(StatType.Damage, 5f, ModifierType.Add, "a", source), true);
        // Passing true replaces the named modifier: 1 + 5 = 6.
        Assert.Equal(6f, stat.currentDamage, 4);
        stat.ApplyModifier(new StatModifier(StatType.Defense, 100f, ModifierType.AddPercentage, null, source));
        // Removing by source drops both the damage and the defense modifiers from that source.
        stat.RemoveModifiersBySource(source);
        Assert.Equal(1f, stat.currentDamage, 4);
        Assert.Equal(1f, stat.currentDefense, 4);
        // With the old modifier removed, the name is free again, even for a modifier without a
        // source.
        stat.ApplyModifier(new StatModifier(StatType.Damage, 1f, ModifierType.Add, "a"));
        Assert.Equal(2f, stat.currentDamage, 4);
    }

    [Fact]
    public void Levels_LevelUpAtMaxMassDeathUnderMinAndNoLevelPastTheTop()
    {
        Session.LaunchToGame();
        LevelManager levels = LevelManager.Instance;
        LevelData meteorite = levels.GetLevel(CelestialType.陨石);
        Assert.Equal(CelestialType.小行星, levels.GetNextLevel(meteorite).celestialType);
        // 陨石 levels up at exactly 200 and dies below 20. The top level, 超大质量黑洞, never levels up,
        // and a null level never counts as death.
        Assert.False(levels.CanLevelUp(meteorite, 199));
        Assert.True(levels.CanLevelUp(meteorite, 200));
        Assert.False(levels.CanLevelUp(levels.GetLevel(CelestialType.超大质量黑洞), float.MaxValue));
        Assert.True(levels.CheckDeath(meteorite, 19));
        Assert.False(levels.CheckDeath(meteorite, 20));
        Assert.False(levels.CheckDeath(null, 0));
    }

    [Fact]
    public void GameState_TimeScaleFollowsStateAndPauseOnlyFromPlay()
    {
        Session.LaunchToGame();
        GameController game = GameController.Instance;
        int changes = 0;
        // Counts every real state change; setting the current state again must fire nothing.
        game.onGameStateChanged += (from, to) => changes++;
        game.SetGameState(GameController.GameState.InGame);
        Assert.Equal(0, changes);

        World.Player.AddMass(150);
        Session.Do("wait 0.2");
        Assert.Equal(GameController.GameState.LevelSelection, game.currentState);
        // Pause is refused during LevelSelection, whose time stays frozen at 0.
        game.PauseGame();
        Assert.Equal(GameController.GameState.LevelSelection, game.currentState);
        Assert.Equal(0f, Time.timeScale);
        game.OnConfirmLevelUp();
        // Confirming starts the transformation with time running again; CancelPause then has
        // nothing to cancel.
        Assert.Equal(GameController.GameState.Transformer, game.currentState);
        Assert.Equal(1f, Time.timeScale);
        game.CancelPause();
        Assert.Equal(GameController.GameState.Transformer, game.currentState);
        game.CompleteTransformer();
        game.PauseGame();
        Assert.Equal(GameController.GameState.Paused, game.currentState);
        Assert.Equal(0f, Time.timeScale);
        // QuitGame restores time scale 1. The five counted changes are to LevelSelection, to
        // Transformer, the one CompleteTransformer makes, to Paused, and the one QuitGame makes.
        game.QuitGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(5, changes);
    }

    [Fact]
    public void Settings_HandlersRefuseValuesOutOfRange()
    {
        Session.LaunchToHall();
        SettingManager settings = SettingManager.Instance;
        // Each tuple is a setting, a value just outside its range and one inside it. The bad value
        // must leave the previous value in place.
        foreach (var (type, bad, good) in new[] { (SettingType.抗锯齿, 4, 3), (SettingType.亮度, 101, 0), (SettingType.语言, 10, 9), (SettingType.垂直同步, 2, 0), (SettingType.画质, -1, 0), (SettingType.单位, 2, 1), (SettingType.分辨率, 99, 0) })
        {
            int before = settings.GetValue(type);
            settings.SetValue(type, bad);
            Assert.Equal(before, settings.GetValue(type));
            settings.SetValue(type, good);
            Assert.Equal(good, settings.GetValue(type));
        }
        settings.SetValue(SettingType.抗锯齿, 2);
        // Anti-aliasing index 2 is applied as 4 samples.
        Assert.Equal(4, QualitySettings.antiAliasing);
        settings.SetValue(SettingType.音乐, 30);
        // Any change sets needSave, and RestoreSettings clears it.
        Assert.True(settings.needSave);
        settings.RestoreSettings();
        Assert.False(settings.needSave);
    }

    [Fact]
    public void Language_FirstLaunchFollowsTheSystemLanguage()
    {
        var culture = System.Globalization.CultureInfo.CurrentUICulture;
        try
        {
            // A launch with no saved language takes it from the UI culture. The finally block
            // restores the culture for later tests.
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");
            Session.Launch();
            Assert.Equal(Language.ro, LanguageManager.Instance.currentLanguage);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void Events_OneCallPerHandlerAndAFailingHandlerStopsNoOther()
    {
        Engine.Reset();
        EventManager events = EventManager.Instance;
        int calls = 0;
        Action<CelestialInitEvent> counter = e => calls++;
        Action<CelestialInitEvent> failing = e => throw new InvalidOperationException();
        // failing is subscribed first so the test shows that its exception does not stop later
        // handlers.
        events.Subscribe(failing);
        events.Subscribe(counter);
        events.Subscribe(counter);
        events.Publish(new CelestialInitEvent());
        // Subscribing the same delegate twice still gives a single call.
        Assert.Equal(1, calls);
        events.Publish(new CelestialDeadEvent());
        // A different event type does not reach handlers of CelestialInitEvent.
        Assert.Equal(1, calls);
        events.Unsubscribe(counter);
        events.Publish(new CelestialInitEvent());
        Assert.Equal(1, calls);
    }

    [Fact]
    public void Panels_LoadedOnceUnderThePanelBoxAndUnknownOnesAreNull()
    {
        Engine.Reset();
        PanelManager panels = PanelManager.Instance;
        Panel_Hall hall = panels.GetPanel<Panel_Hall>();
        // Getting the same instance on a second call shows the panel is loaded once and cached.
        Assert.Same(hall, panels.GetPanel<Panel_Hall>());
        Assert.Same(panels.panelBox, hall.transform.parent);
        Assert.False(hall.isOpen);
        Assert.Null(panels.GetPanel<Panel_Devour>());
        // Closing a panel type that cannot be loaded must not throw.
        panels.ClosePanel<Panel_Devour>();
    }
}
