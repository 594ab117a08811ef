/*
 * Drives the end of a run: the pause menu, both victory and failure endings, and the result panel,
 * checking game state, screen text and achievement save data. Tests reach an ending either by
 * growing the player with World helpers or by setting the talent list directly and calling
 * GameVictory. They then wait long enough for the ending sequence and the result panel's fade-in
 * to finish. The talents held at victory decide which single ending achievement is unlocked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12, 15 and 16: the pause menu, the endings and the result panel.</summary>
public class EndingJobTests
{
    /// <summary>From wherever the player is: jump to 中子星, grow into 黑洞, then grow past it.</summary>
    static void GrowPastBlackHole(string neutronTalent = "talent_1_abandon_common")
    {
        // Level 9 is used as the jump that lands the player on 中子星, with the given talent chosen
        // on the way.
        World.LevelTo(9, neutronTalent);
        // Adding a full maxMass crosses the level-up threshold whatever mass the body has now. The
        // 0.2 s wait lets the selection open before a talent is chosen.
        World.Player.AddMass(World.Player.maxMass);
        Session.Do("wait 0.2");
        World.Choose("talent_1_abandon_common");
        Assert.Equal(CelestialType.黑洞, World.Player.celestialType);
        // A second full maxMass pushes the new 黑洞 past its own maximum, which the calling test
        // expects to start the ending.
        World.Player.AddMass(World.Player.maxMass);
    }

    [Fact]
    public void Pause_StopsTimeAndItsButtonsAskBeforeRestartHallAndQuit()
    {
        Session.LaunchToGame();
        Session.Do("press Escape\nwait 1");
        // Escape opens the pause menu and sets the time scale to 0; a second Escape resumes play.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("[click ButtonRestart]", Session.Screen());
        Session.Do("press Escape\nwait 0.2");
        Assert.Equal(GameController.GameState.InGame, GameController.Instance.currentState);

        // Opening settings from the pause menu and pressing Back must return to the pause menu,
        // not to the hall.
        Session.Do("press Escape\nwait 0.5\nclick ButtonSettings\nwait 0.5\nclick ButtonBack\nwait 0.5");
        Assert.Contains("[click ButtonRestart]", Session.Screen());
        Session.Do("click ButtonHall\nwait 0.2");
        // Hall asks for confirmation in the tips box first. Cancel dismisses it so that Restart
        // can be tried next.
        Assert.Matches("Panel_Pause/TipsBox/TipsText: .+", Session.Screen());
        Session.Do("click ButtonCancel\nwait 0.2\nclick ButtonRestart\nwait 0.2\nclick ButtonSubmit\nwait 3");
        Assert.Equal(GameController.GameState.InGame, GameController.Instance.currentState);
        // A confirmed restart begins a fresh run, so the mass is back at the starting 60.
        Assert.Contains("Panel_Play/MainCelestial/Mass: 60", Session.Screen());

        Session.Do("press Escape\nwait 0.5\nclick ButtonHall\nwait 0.2\nclick ButtonSubmit\nwait 3");
        Assert.Contains("[click ButtonNewGame]", Session.Screen());
        Session.NoExceptions();
    }

    [Fact]
    public void BlackHoleEnding_AfterGrowingPastTheBlackHoleWithATalent()
    {
        Session.LaunchToGame();
        GrowPastBlackHole("talent_10_neutronstar_2");
        // 12 s covers the ending sequence and the result panel's appearance. ACH_GOD is the
        // achievement this path must unlock.
        Session.Do("wait 12");
        Assert.Matches("Panel_Result/.*VictoryText: You devoured the universe", Session.Screen());
        Assert.True(AchievementManager.Instance.GetAchievement(AchievementID.ACH_GOD).saveData.isAchieved);
        Session.NoExceptions();
    }

    [Theory]
    [InlineData(new[] { "talent_4_planet_1", "talent_1_abandon_common", "talent_6_dwarfstar_3" }, AchievementID.ACH_LIFE)]
    [InlineData(new[] { "talent_1_abandon_common", "talent_1_abandon_common" }, AchievementID.ACH_ATOM)]
    [InlineData(new[] { "talent_4_planet_1", "talent_1_abandon_common" }, AchievementID.ACH_GOD)]
    public void Endings_GalaxyBeforeAtomBeforeBlackHole(string[] talents, AchievementID expected)
    {
        Session.LaunchToGame();
        // Talents are loaded by ID from Resources and replace the list outright, so the ending
        // depends only on this row and not on anything picked during play.
        PlayerController.Instance.talentManager.talents = talents.Select(id => Resources.Load<TalentData>("Talents/" + id)).ToList();
        GameController.Instance.GameVictory();
        Session.Do("wait 25");
        // Single also fails if more than one achievement is marked achieved, so exactly one ending
        // may unlock per victory.
        Assert.Equal(expected, AchievementManager.Instance.GetAchievements().Single(a => a.saveData.isAchieved).achievementID);
        Session.NoExceptions();
    }

    [Fact]
    public void GalaxyEnding_ThePlayersBodyStaysToShrinkIntoTheGalaxy()
    {
        Session.LaunchToGame();
        PlayerController.Instance.talentManager.talents = new[] { "talent_4_planet_1", "talent_6_dwarfstar_3" }.Select(id => Resources.Load<TalentData>("Talents/" + id)).ToList();
        CelestialEntity body = World.Body;
        GameController.Instance.GameVictory();
        Session.Do("wait 12");
        // 12 s into the ending the player's body is still active but smaller than half a 陨石; by 15
        // s it is gone.
        Assert.True(body.gameObject.activeInHierarchy);
        Assert.True(body.transform.localScale.x < 0.5f * UnitScaleManager.Instance.GetSizeByType(CelestialType.陨石));
        Session.Do("wait 3");
        Assert.False(body.gameObject.activeInHierarchy);
        Session.NoExceptions();
    }

    [Fact]
    public void Endings_UnlockOnceAndKeepTheFirstDate()
    {
        Session.LaunchToGame();
        AchievementConfig life = AchievementManager.Instance.GetAchievement(AchievementID.ACH_LIFE);
        // Pre-marking the achievement as unlocked with a fixed date lets the test see whether a
        // new victory overwrites it.
        life.saveData.isAchieved = true;
        life.saveData.unlockDate = "2000-01-01";
        PlayerController.Instance.talentManager.talents = new[] { "talent_4_planet_1", "talent_6_dwarfstar_3" }.Select(id => Resources.Load<TalentData>("Talents/" + id)).ToList();
        GameController.Instance.GameVictory();
        // A second GameVictory call must neither change the stored date nor open a second result
        // panel.
        GameController.Instance.GameVictory();
        Session.Do("wait 25");
        Assert.Equal("2000-01-01", life.saveData.unlockDate);
        Assert.Single(Object.FindObjectsOfType<Panel_Result>());
        Session.NoExceptions();
    }

    [Fact]
    public void Result_ButtonsWorkOnceFadedInAndIconsShowTheirState()
    {
        Session.LaunchToGame();
        // 60 - 50 = 10 is under the 陨石 minimum of 20, so the player dies.
        World.Player.LoseMass(50);
        Session.Do("wait 0.5\nclick ButtonRetry\nwait 0.5");
        // At 0.5 s the result panel is still fading in, so Retry is ignored and the state stays
        // Ended.
        Assert.Equal(GameController.GameState.Ended, GameController.Instance.currentState);

        Session.Do("wait 10\nhover Achievement_ACH_FAILED");
        // ACH_FAILED has just been unlocked by this death, so its tip shows a date. ACH_BORDER is
        // still locked and shows the lock text.
        Assert.Matches(@"Panel_Result/.*AchievementTips/Achieved: Achieved on \d{4}-\d\d-\d\d", Session.Screen());
        Session.Do("hover Achievement_ACH_BORDER");
        Assert.Matches("Panel_Result/.*AchievementTips/Lock: .+", Session.Screen());

        // Retry restarts at mass 60; a second death followed by Hall returns to the main menu.
        Session.Do("click ButtonRetry\nwait 3");
        Assert.Contains("Panel_Play/MainCelestial/Mass: 60", Session.Screen());
        World.Player.LoseMass(50);
        Session.Do("wait 10\nclick ButtonHall\nwait 3");
        Assert.Contains("[click ButtonNewGame]", Session.Screen());
        Session.NoExceptions();
    }
}
