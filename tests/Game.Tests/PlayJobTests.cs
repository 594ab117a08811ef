/*
 * Covers a run from loading to death: spawning, the player's start state, camera follow, gravity
 * merges, NPC behaviour, NPC explosion, death by low mass and death at the map border. Most tests
 * clear the world after launch so that only the bodies they spawn affect the result. They then
 * read masses, screen text and achievement saves after fixed waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7, 8, 13 and 14: new game, play, death and the border.</summary>
public class PlayJobTests
{
    [Fact]
    public void NewGame_LoadsThenPlaysAsMeteoriteWithSpawnsAndFollowingCamera()
    {
        Session.LaunchToHall();
        Session.Do("click ButtonNewGame");
        string loading = Session.Screen();
        // While the scene loads, progress is shown with one decimal alongside a tip.
        Assert.Matches(@"Panel_Loading/.*Progress: \d+\.\d %", loading);
        Assert.Matches(@"Panel_Loading/.*Tips: .+", loading);

        Session.Do("wait 3");
        string screen = Session.Screen();
        Assert.Contains("Panel_Play/MainCelestial/Name: Meteorite", screen);
        Assert.Contains("Panel_Play/MainCelestial/Mass: 60", screen);
        // A fill of 0.30 is 60 out of the 陨石's level-up mass of 200.
        Assert.Contains("Panel_Play/MainCelestial/MassBar/MassFill: [fill 0.30]", screen);
        Assert.Equal(CelestialType.陨石, World.Player.celestialType);

        Session.Do("wait 5");
        Assert.True(World.Count(CelestialType.碎石) > 20);
        Assert.Contains(Object.FindObjectsOfType<CelestialEntity>(), e => e.controller != null && !e.controller.isPlayer);
        Camera camera = Camera.main;
        Vector3 view = camera.WorldToViewportPoint(Object.FindObjectsOfType<CelestialEntity>().First(e => e.celestialType == CelestialType.碎石).transform.position);
        // Rocks spawn near the screen edge, so the first one found must lie outside the central
        // 60% of the viewport.
        Assert.False(view.x > 0.2f && view.x < 0.8f && view.y > 0.2f && view.y < 0.8f, "rocks appear at the screen's border");

        Session.Do("hold D 2\nwait 1");
        Assert.True(World.Body.transform.position.x > 5f);
        float cameraX = CameraController.Instance.transform.position.x;
        // The camera trails the body on x by at most 10 units behind and 1 ahead.
        Assert.InRange(cameraX, World.Body.transform.position.x - 10f, World.Body.transform.position.x + 1f);
        Session.NoExceptions();
    }

    [Fact]
    public void Play_GravityPullsRocksThatMergeOntoTheMeteoriteAndTheMassFollows()
    {
        Session.LaunchToGame();
        World.Clear();
        // A rock of mass 3 placed 6 units away must be pulled in and merged within 3 s, raising
        // the mass from 60 to 63.
        CelestialEntity rock = World.Rock(World.Body.transform.position + new Vector3(6f, 0f, 0f), 3);
        Session.Do("wait 3");
        Assert.Equal(63, World.Player.mass);
        Assert.Contains("Panel_Play/MainCelestial/Mass: 63", Session.Screen());
        Assert.Equal(World.Body, rock.topEntity);
        Session.NoExceptions();
    }

    [Fact]
    public void Play_NpcsShowHpBarsWanderAndAttack()
    {
        Session.LaunchToGame();
        World.Clear();
        CelestialEntity npc = World.Spawn(CelestialType.陨石, World.Body.transform.position + new Vector3(20f, 0f, 0f));
        NpcFSM fsm = npc.controller.GetComponent<NpcFSM>();
        // An attack chance of 1 and a stronger move force make the NPC head for the player every
        // time within the wait.
        fsm.attackChance = 1f;
        fsm.moveForce = 20f;
        fsm.enabled = true;
        Session.Do("wait 0.1");
        // The NPC 陨石 starts at 60 of 200, the same 0.30 fill as the player's bar.
        Assert.Contains("Panel_HP/HPBar/Fill: [fill 0.30]", Session.Screen());
        Session.Do("wait 3");
        Assert.True(npc.transform.position.x < World.Body.transform.position.x + 18f, "the NPC heads for the player");
        Session.NoExceptions();
    }

    [Fact]
    public void Play_NpcUnderItsMinimumExplodesIntoRocks()
    {
        Session.LaunchToGame();
        World.Clear();
        // The NPC is placed far from the player so that the explosion cannot reach it.
        CelestialEntity npc = World.Spawn(CelestialType.小行星, new Vector3(100f, 100f, 0f));
        int rocks = World.Count(CelestialType.碎石);
        // Losing 200 puts the 小行星 under its minimum, so it explodes and the rock count rises above
        // the count taken just before.
        npc.controller.LoseMass(200);
        Session.Do("wait 1.5");
        Assert.False(npc.isActiveAndEnabled);
        Assert.True(World.Count(CelestialType.碎石) > rocks);
        Session.NoExceptions();
    }

    [Fact]
    public void Death_UnderMinimumMassShowsFailureAndUnlocksAchievement()
    {
        Session.LaunchToGame();
        // 60 - 50 = 10 is below the 陨石 minimum of 20.
        World.Player.LoseMass(50);
        Session.Do("wait 12");
        Assert.Equal(GameController.GameState.Ended, GameController.Instance.currentState);
        string screen = Session.Screen();
        Assert.Matches("Panel_Result/.*FailedText: Your body exploded", screen);
        Assert.True(AchievementManager.Instance.GetAchievement(AchievementID.ACH_FAILED).saveData.isAchieved);
        Session.NoExceptions();
    }

    [Fact]
    public void Border_ArrowWarnsThenTheBlackHoleDevoursThePlayer()
    {
        Session.LaunchToGame();
        // At x = 450 the border arrow shows as a warning; at x = 520 the body is past the border.
        World.Body.transform.position = new Vector3(450f, 0f, 0f);
        Session.Do("wait 1.5");
        Assert.True(PanelManager.Instance.GetPanel<Panel_Play>().transform.Find("Arrow").gameObject.activeInHierarchy);
        World.Body.transform.position = new Vector3(520f, 0f, 0f);
        Session.Do("wait 15");
        Assert.Matches("Panel_Result/.*FailedText: Devoured by the black hole", Session.Screen());
        Assert.True(AchievementManager.Instance.GetAchievement(AchievementID.ACH_BORDER).saveData.isAchieved);
        Session.NoExceptions();
    }
}
