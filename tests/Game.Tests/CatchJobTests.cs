/*
 * Drives the game end to end for the catch feature through Session scripts of key presses and
 * waits, then checks Time.timeScale, panel visibility and the player's CelestialSystem.
 * RockyPlanet starts a new game, raises the player to level 3 and clears the world, so only bodies
 * spawned through Near are around. Play and Catch fetch their panel from the PanelManager
 * singleton on every read. Every fact ends with Session.NoExceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 11: catching bodies into the player's system, its levels, and its tutorial.</summary>
public class CatchJobTests
{
    const string TutorialKey = "FINISH_TUTORIAL";

    static Panel_Play Play => PanelManager.Instance.GetPanel<Panel_Play>();
    static Panel_Catch Catch => PanelManager.Instance.GetPanel<Panel_Catch>();
    /// <summary>
    /// Transform.Find returns null for a missing path, so a wrong path throws here rather than
    /// reading as hidden.
    /// </summary>
    static bool Shown(Component panel, string path) => panel.transform.Find(path).gameObject.activeInHierarchy;

    /// <summary>A new game as a 岩石行星 with only the bodies placed by the test; the tutorial done unless asked for.</summary>
    static void RockyPlanet(bool tutorial = false)
    {
        Session.LaunchToHall();
        // Marking the tutorial finished before the new game starts keeps its arrows from showing.
        if (!tutorial) PlayerPrefs.SetInt(TutorialKey, 1);
        Session.Do("click ButtonNewGame\nwait 3");
        World.LevelTo(3);
        World.Clear();
    }

    /// <summary>
    /// Places the body x units along world x from World.Body, so Near(type, -6f) lands 6 units on
    /// the other side.
    /// </summary>
    static CelestialEntity Near(CelestialType type, float x = 4f) => World.Spawn(type, World.Body.transform.position + new Vector3(x, 0f, 0f));

    [Fact]
    public void Catch_QSlowsTimeAndMarksSmallerBodies_ECastsThenTheBodyOrbits_EscapeCancels()
    {
        RockyPlanet();
        CelestialEntity target = Near(CelestialType.小行星);
        CelestialEntity peer = Near(CelestialType.岩石行星, -6f);
        // Q enters catch mode: time slows to 0.2 and ButtonBox hides. The peer, of the player's
        // own type, gets no slot, so exactly one active slot is left, and it is aimed at the 小行星.
        Session.Do("press Q\nwait 0.1");
        Assert.Equal(0.2f, Time.timeScale);
        Assert.False(Shown(Play, "ButtonBox"));
        Panel_Catch_Slot[] slots = Catch.GetComponentsInChildren<Panel_Catch_Slot>().Where(s => s.isActiveAndEnabled).ToArray();
        Assert.Equal(target, Assert.Single(slots).target);

        // 2.3 s after E the cast is still running, with a timer that reads under one second. By
        // 2.8 s the target is a member of the player's system.
        Session.Do("press E\nwait 2.3");
        Assert.Null(target.controller.celestialSystem);
        Assert.Matches(@"Panel_Catch/Content/Casting/Time: 0\.\ds", Session.Screen());
        Session.Do("wait 0.5");
        CelestialSystem system = World.Player.celestialSystem;
        Assert.Same(system, target.controller.celestialSystem);
        Assert.Contains(target, system.members);
        // One second later catch mode has ended on its own: ButtonBox is back and time is at 1
        // again.
        Session.Do("wait 1");
        Assert.True(Shown(Play, "ButtonBox"));
        Assert.Equal(1f, Time.timeScale);

        // Escape leaves catch mode with the same restored state and GameState.InGame.
        Session.Do("press Q\nwait 0.1\npress Escape\nwait 0.1");
        Assert.False(Catch.gameObject.activeSelf);
        Assert.True(Shown(Play, "ButtonBox"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameController.GameState.InGame, GameController.Instance.currentState);
        Session.NoExceptions();
    }

    [Fact]
    public void Catch_ABodyBackInRangeIsMarkedAgain_AMarkerReusedAtOnceStaysShown()
    {
        RockyPlanet();
        CelestialEntity first = Near(CelestialType.小行星);
        Session.Do("press Q\nwait 0.1");
        // Moving 30 units away takes the first body out of range. The single active slot then
        // shows the second body. Moving the first back within 4 units marks it again.
        first.transform.position += new Vector3(30f, 0f, 0f);
        Session.Do("wait 0.1");
        CelestialEntity second = Near(CelestialType.小行星, -4f);
        Session.Do("wait 1.5");
        Assert.Equal(second, Assert.Single(Catch.GetComponentsInChildren<Panel_Catch_Slot>(), s => s.isActiveAndEnabled).target);
        first.transform.position = World.Body.transform.position + new Vector3(0f, 4f, 0f);
        Session.Do("wait 0.5");
        Assert.Contains(first, Catch.GetComponentsInChildren<Panel_Catch_Slot>().Where(s => s.isActiveAndEnabled).Select(s => s.target));
        Session.NoExceptions();
    }

    [Fact]
    public void LevelUp_WhileCatching_FreezesTimeUntilTheTalentIsChosen()
    {
        RockyPlanet();
        Session.Do("press Q\nwait 0.1");
        // A level-up during catch mode stops time completely. Choosing a talent sets it to 1, not
        // back to catch mode's 0.2.
        World.Jump(4);
        Assert.Equal(0f, Time.timeScale);
        World.Choose("talent_1_abandon_common");
        Assert.Equal(1f, Time.timeScale);
        Session.NoExceptions();
    }

    [Fact]
    public void CatchLevels_LockedAsMeteorite_OpenAtRockyPlanet()
    {
        // A fresh game without level-ups keeps catching locked, and Q then opens nothing.
        Session.LaunchToGame();
        Assert.False(CelestialSystemFactory.Instance.canPlayerCatch);
        Assert.True(Shown(Play, "ButtonBox/ButtonCatch/Lock"));
        Session.Do("press Q\nwait 0.1");
        Assert.False(Catch.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        World.LevelTo(3);
        Assert.True(CelestialSystemFactory.Instance.canPlayerCatch);
        Assert.False(Shown(Play, "ButtonBox/ButtonCatch/Lock"));
        Session.NoExceptions();
    }

    [Fact]
    public void CatchLevels_ClosedAgainAtTheGiant()
    {
        Session.LaunchToGame();
        World.LevelTo(5);
        Assert.True(CelestialSystemFactory.Instance.canPlayerCatch);
        // Level 7 makes the player a 巨星, and catching locks again.
        World.LevelTo(7);
        Assert.Equal(CelestialType.巨星, World.Player.celestialType);
        Assert.False(CelestialSystemFactory.Instance.canPlayerCatch);
        Assert.True(Shown(Play, "ButtonBox/ButtonCatch/Lock"));
        Session.Do("press Q\nwait 0.1");
        Assert.False(Catch.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void CatchChoice_SameTypeIsTheOneCompanion_OtherTypesAreMembers()
    {
        RockyPlanet();
        CelestialEntity first = Near(CelestialType.岩石行星, 6f), second = Near(CelestialType.岩石行星, -6f);
        CelestialEntity member = Near(CelestialType.矮行星, 0f);
        member.transform.position += new Vector3(0f, 5f, 0f);
        // Called directly, with no cast. The first same-type body becomes subCelestial and the
        // second same-type body is refused. The 矮行星, 5 units above the player body, joins members.
        CelestialSystemFactory.Instance.PlayerCatchCelestial(first);
        CelestialSystemFactory.Instance.PlayerCatchCelestial(second);
        CelestialSystemFactory.Instance.PlayerCatchCelestial(member);
        Session.Do("wait 0.5");
        CelestialSystem system = World.Player.celestialSystem;
        Assert.Same(first, system.subCelestial);
        Assert.Equal(new[] { member }, system.members);
        Assert.Same(system, member.controller.celestialSystem);
        Assert.Null(second.controller.celestialSystem);
        Assert.NotSame(World.Player.transform, second.transform.parent);
        Session.NoExceptions();
    }

    [Fact]
    public void Cast_BrokenWhenTheTargetIsRecycled_CatchesNothing()
    {
        RockyPlanet();
        CelestialEntity target = Near(CelestialType.小行星);
        Session.Do("press Q\nwait 0.1\npress E\nwait 1");
        // Recycling the target one second into the cast means no system forms, and catch mode
        // still ends.
        target.Recycle();
        Session.Do("wait 3");
        Assert.Null(World.Player.celestialSystem);
        Assert.True(Shown(Play, "ButtonBox"));
        Assert.Equal(1f, Time.timeScale);
        Session.NoExceptions();
    }

    [Fact]
    public void Tutorial_PointsAtQ_ThenQ_ThenE_OnceOnly()
    {
        RockyPlanet(tutorial: true);
        Session.Do("wait 0.1");
        Assert.True(Shown(Play, "ButtonArrow"));
        Session.Do("press Q\nwait 0.1");
        Transform arrow = Catch.transform.Find("Content/ButtonArrow"), keys = Catch.transform.Find("Content/Keys");
        Assert.True(arrow.gameObject.activeInHierarchy);
        Assert.False(Shown(Play, "ButtonArrow"));
        // xUnit's precision argument compares the x positions rounded to one decimal place.
        Assert.Equal(keys.Find("ButtonQ").position.x, arrow.position.x, 1);
        Session.Do("press Q\nwait 0.1");
        Assert.Equal(keys.Find("ButtonE").position.x, arrow.position.x, 1);
        Session.Do("press E\nwait 0.1");
        Assert.False(arrow.gameObject.activeInHierarchy);
        Assert.Equal(1, PlayerPrefs.GetInt(TutorialKey));
        Session.NoExceptions();

        // keepData keeps the FINISH_TUTORIAL preference, so the next game at level 3 shows no
        // arrow and has no CatchTutorial.
        Session.Launch(keepData: true);
        Session.Do("wait 5\nclick ButtonNewGame\nwait 3");
        World.LevelTo(3);
        Session.Do("wait 0.1");
        Assert.False(Shown(Play, "ButtonArrow"));
        Assert.Empty(Object.FindObjectsOfType<CatchTutorial>());
        Session.NoExceptions();
    }
}
