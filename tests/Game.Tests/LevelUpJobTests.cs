/*
 * Drives a level-up from 陨石 through the tips panel, the talent list and the transformation back to
 * play, and checks that the hidden level jump reaches the same panels. Time stays frozen from
 * LevelSelection until the transformation finishes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 and 17: level-up with its talent choice, and the hidden level jump.</summary>
public class LevelUpJobTests
{
    [Fact]
    public void LevelUp_FreezesShowsTipsAndTalentsThenTransformsAndResumes()
    {
        Session.LaunchToGame();
        // The rock is placed before the level-up so that its rescale afterwards can be checked.
        CelestialEntity rock = World.Rock(new Vector3(200f, 0f, 0f));
        // 60 + 150 = 210 passes the 陨石 threshold of 200.
        World.Player.AddMass(150);
        Session.Do("wait 0.2");
        Assert.Equal(GameController.GameState.LevelSelection, GameController.Instance.currentState);
        Assert.Equal(0f, Time.timeScale);
        Assert.Matches("Panel_UpgradeTips/.*: .*asteroid", Session.Screen());

        Session.Do("click ButtonUpgrade\nwait 0.2");
        string screen = Session.Screen();
        int options = System.Text.RegularExpressions.Regex.Matches(screen, @"\[click ButtonSelect\]").Count;
        Assert.InRange(options, 2, 5);
        Assert.Contains("Tumbling Rock", screen);

        // The third option is expected to be talent_2_asteroid_3. Its effect sets the move speed
        // to 1.2 at once, while the transformation is still running.
        Session.Do("click ButtonSelect 3\nwait 0.1");
        Assert.Equal(1.2f, World.Player.celestialStat.currentMoveSpeed, 3);
        Assert.Equal(GameController.GameState.Transformer, GameController.Instance.currentState);
        Session.Do("wait 5");
        Assert.Equal(GameController.GameState.InGame, GameController.Instance.currentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CelestialType.小行星, World.Body.celestialType);
        Assert.Contains("Panel_Play/MainCelestial/Name: Asteroid", Session.Screen());
        // After the player becomes 小行星, existing rocks are shown at a local scale of 0.25.
        Assert.Equal(0.25f, rock.transform.localScale.x, 3);
        Assert.Contains(PlayerController.Instance.talentManager.talents, t => t.talentID == "talent_2_asteroid_3");
        Session.NoExceptions();
    }

    [Fact]
    public void HiddenJump_XCJThenDigitLevelsUpThroughThePanels()
    {
        Session.LaunchToGame();
        // A digit key alone, without the preceding key sequence, must leave the level unchanged.
        Session.Do("press Alpha5\nwait 0.2");
        Assert.Equal(GameController.GameState.InGame, GameController.Instance.currentState);

        World.Jump(5);
        Assert.Equal(GameController.GameState.LevelSelection, GameController.Instance.currentState);
        World.Choose("talent_1_abandon_common");
        Assert.Equal(CelestialType.矮星, World.Player.celestialType);
        Assert.Equal(CelestialType.矮星, World.Body.celestialType);
        Assert.Equal(GameController.GameState.InGame, GameController.Instance.currentState);
        Session.NoExceptions();
    }
}
