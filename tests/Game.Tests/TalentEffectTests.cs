/*
 * Tests each talent's behaviour effect end to end: a helper launches a game, clears the field,
 * jumps to a level taking the talent, and returns the one effect object that talent creates. Each
 * test then places NPC bodies beside the player or catches them, advances game time through
 * Session.Do, and checks masses, stats or the HP text on screen. A level-up earned by mass then
 * shows where the effect ends, and every test ends by asserting the engine logged no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 10: each talent's behaviour effect, reached by choosing its talent, and where a later level-up ends it.</summary>
public class TalentEffectTests
{
    /// <summary>
    /// Talent taken on level-ups that only serve to end an earlier effect.
    /// </summary>
    const string Abandon = "talent_1_abandon_common";

    /// <summary>A new game levelled by the hidden jump to that digit's level with that talent, spawners off and the field cleared.</summary>
    static T Begin<T>(int digit, string talentID) where T : BehaviorEffect
    {
        // Clear comes after the launch so the spawners are already running and can be switched
        // off, and before the jump so the level-up starts on an empty field.
        Session.LaunchToGame();
        World.Clear();
        World.LevelTo(digit, talentID);
        // Single throws unless exactly one effect of that type exists, so a leftover or duplicate
        // effect fails the test here.
        return Object.FindObjectsOfType<T>().Single();
    }

    /// <summary>A level-up earned by mass (the way that fires onPlayerTriggerLevelUp), taking that talent.</summary>
    static void Grow(string talentID = Abandon)
    {
        // Adding a full maxMass fills the bar, so the level-up comes from mass gain rather than
        // the hidden jump.
        World.Player.AddMass(World.Player.maxMass);
        World.Choose(talentID);
    }

    /// <summary>An NPC body to the player's right, with that gap between the surfaces (negative: touching).</summary>
    static CelestialEntity Beside(CelestialType type, float gap = -0.1f)
    {
        CelestialEntity e = World.Spawn(type, Vector3.zero);
        // Both local scales are added as radii, so with gap -0.1 the surfaces overlap by 0.1 and a
        // collision follows on the next physics steps.
        float distance = World.Body.transform.localScale.x + e.transform.localScale.x + gap;
        e.transform.position = World.Body.transform.position + Vector3.right * distance;
        return e;
    }

    static CelestialEntity Catch(CelestialType type)
    {
        // A 4-unit gap keeps the body out of contact, so catching it does not also start a
        // collision.
        CelestialEntity e = Beside(type, 4f);
        CelestialSystemFactory.Instance.PlayerCatchCelestial(e);
        return e;
    }

    static CelestialStat Stat(CelestialEntity e) => e.controller.celestialStat;

    /// <summary>Each later change of that body's mass, as new minus old.</summary>
    static List<int> Changes(CelestialEntity e)
    {
        var changes = new List<int>();
        // The handler stays subscribed for the rest of the test, so the list keeps growing as the
        // body's mass changes.
        e.controller.onMassChange += v => changes.Add(v.newValue - v.oldValue);
        return changes;
    }


    [Fact]
    public void Ring_AddsHalfTheDamageTheOtherBodyTakes_UntilLeavingDwarfPlanet()
    {
        RingEffect fx = Begin<RingEffect>(2, "talent_3_dwarfplanet_1");
        CelestialEntity npc = Beside(CelestialType.矮行星);
        Session.Do("wait 0.1");
        // The player's hit costs the dwarf planet 75; the ring adds half of that, 37.5, which the
        // screen shows as 38.
        Assert.Contains("Panel_Play/HPTexts/HPText: 38", Session.Screen());
        // 900 - 75 - 38 = 787: the collision damage and the ring's extra damage both come off the
        // NPC.
        Assert.Equal(900 - 75 - 38, npc.controller.mass);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void Effects_EndWithTheirGameOnRestart()
    {
        Begin<RingEffect>(2, "talent_3_dwarfplanet_1");
        Session.Do("press Escape\nwait 1\nclick ButtonRestart\nwait 0.2\nclick ButtonSubmit\nwait 3");
        // After a restart no handler should stay on the static collision event, which shows the
        // effect unsubscribed when its game ended.
        Assert.Null(CollisionManager.OnAfterApplyCollision);
        Session.NoExceptions();
    }

    [Fact]
    public void LavaPlanet_CutsThePlayersLossByAFifthOfTheDamageDealt_UntilLeavingDwarfPlanet()
    {
        LavaPlanetEffect fx = Begin<LavaPlanetEffect>(2, "talent_3_dwarfplanet_2");
        Beside(CelestialType.矮行星);
        Session.Do("wait 0.1");
        Assert.Contains("Panel_Play/HPTexts/HPText: +15", Session.Screen());
        // The player loses 75 in the collision and gets back a fifth of the 75 dealt, so 900 - 75
        // + 15 = 840.
        Assert.Equal(900 - 75 + 15, World.Player.mass);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void RareOre_ShipShootsBodiesInRange_UntilLeavingDwarfPlanet()
    {
        RareOreEffect fx = Begin<RareOreEffect>(1, "talent_2_asteroid_1");
        CelestialEntity npc = Beside(CelestialType.小行星, 5f);
        Session.Do("wait 1.5");
        // A 5-unit gap keeps the asteroid out of contact, so any lost mass comes from the ship's
        // shots; 23 is the lowest loss the test accepts.
        Assert.InRange(300 - npc.controller.mass, 23, 200);
        Assert.Matches(@"Panel_Play/HPTexts/HPText: 2\d", Session.Screen());
        Grow();
        // The first level-up only reaches the dwarf planet stage, so the effect stays; the second
        // leaves that stage and ends it.
        Assert.True(fx.gameObject.activeSelf);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void Invincible_CaughtBodiesTakeAFifthOfTheDamage_UntilLeavingGiant()
    {
        InvincibleEffect fx = Begin<InvincibleEffect>(3, "talent_4_planet_3");
        CelestialEntity moon = Catch(CelestialType.矮行星);
        moon.controller.LoseMass(100);
        // Of the 100 lost, the caught body takes a fifth: 900 - 20 = 880.
        Assert.Equal(900 - 20, moon.controller.mass);
        // Jumping to level 7 first means the mass level-up in Grow is the one that leaves the
        // giant stage.
        World.LevelTo(7);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void Unbreakable_CaughtBodiesGetDoubleDefense_UntilLeavingGiant()
    {
        Begin<UnbreakableEffect>(4, "talent_5_gasgiant_2");
        Assert.Equal(2f, Stat(Catch(CelestialType.岩石行星)).currentDefense, 3);
        World.LevelTo(7);
        Grow();
        // A body caught after the effect ended keeps the plain defense of 1.
        Assert.Equal(1f, Stat(Catch(CelestialType.巨星)).currentDefense, 3);
        Session.NoExceptions();
    }

    [Fact]
    public void GravityNet_EachCaughtBodyWidensGravityBy5Percent_UntilLeavingGiant()
    {
        Begin<GravityNetEffect>(3, "talent_4_planet_2");
        Catch(CelestialType.矮行星);
        Catch(CelestialType.小行星);
        Assert.Equal(1.1f, World.Player.celestialStat.currentGravityRadius, 3);
        // Two catches at 5% each give 1.1, and the trigger radius 9.9 is 9 × 1.1.
        Assert.Equal(9.9f, World.Body.gravityBody.gravityTrigger.radius, 3);
        World.LevelTo(7);
        Grow();
        Catch(CelestialType.巨星);
        Assert.Equal(1.1f, World.Player.celestialStat.currentGravityRadius, 3);
        Session.NoExceptions();
    }

    [Fact]
    public void AsteroidBelt_StrikesABodyInGravityRangeEvery10s_UntilLeavingGiant()
    {
        AsteroidBeltEffect fx = Begin<AsteroidBeltEffect>(5, "talent_6_dwarfstar_2");
        List<int> changes = Changes(Beside(CelestialType.矮星, 4f));
        Session.Do("wait 9");
        // The range is 2500 ± 10%, and the first change is the strike's loss, negated.
        Assert.InRange(-changes.First(), 2250, 2750);
        World.LevelTo(7);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void KuiperBelt_AGasGiantJoinsTheSystemEvery10s_UntilLeavingGiant()
    {
        Begin<KuiperBeltEffect>(6, "talent_7_star_1");
        CelestialSystem system = World.Player.celestialSystem;
        // At the start the system holds exactly one gas giant.
        Assert.Single(system.members, m => m.celestialType == CelestialType.气态行星);
        Session.Do("wait 10");
        Assert.Equal(2, system.members.Count);
        World.LevelTo(7);
        Grow();
        Session.Do("wait 11");
        // With the effect gone, 11 seconds pass and the system ends up with no members.
        Assert.Empty(system.members);
        Session.NoExceptions();
    }

    [Fact]
    public void SolitaryGiant_ReleasesTheSystemBlocksCatchingAndAdds30Percent_WhileAGasGiant()
    {
        Session.LaunchToGame();
        World.LevelTo(3);
        World.Clear();
        CelestialEntity moon = Catch(CelestialType.矮行星);
        World.LevelTo(4, "talent_5_gasgiant_1");
        Assert.False(moon.isActiveAndEnabled);
        Assert.Empty(World.Player.celestialSystem.members);
        Assert.False(CelestialSystemFactory.Instance.canPlayerCatch);
        // 975 is 750 × 1.3; after the next level-up the attack is 2500 and defense is back to 1.
        Assert.Equal(975, World.Body.attack);
        Assert.Equal(1.3f, World.Player.celestialStat.currentDefense, 3);
        Grow();
        Assert.True(CelestialSystemFactory.Instance.canPlayerCatch);
        Assert.Equal(2500, World.Body.attack);
        Assert.Equal(1f, World.Player.celestialStat.currentDefense, 3);
        Session.NoExceptions();
    }

    [Fact]
    public void BrownDwarf_MassGainPlus30Percent_WhileADwarfStar()
    {
        Begin<BrownDwarfEffect>(5, "talent_6_dwarfstar_1");
        List<int> changes = Changes(World.Body);
        World.Player.AddMass(1000);
        // 1000 gained becomes 1300 while a dwarf star; after Grow the same 1000 stays 1000.
        Assert.Equal(1300, changes.Last());
        Grow();
        World.Player.AddMass(1000);
        Assert.Equal(1000, changes.Last());
        Session.NoExceptions();
    }

    [Fact]
    public void OortCloud_ACometBringsMassEvery10s_UntilBecomingSupergiant()
    {
        OortCloudEffect fx = Begin<OortCloudEffect>(7, "talent_8_giant_1");
        List<int> changes = Changes(World.Body);
        Session.Do("wait 10");
        // Exactly one change in 10 seconds, in 45000 ± 10%.
        Assert.InRange(Assert.Single(changes), 40500, 49500);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.Do("wait 12");
        // With the effect ended, 12 more seconds leave the mass unchanged at 900000.
        Assert.Equal(900000, World.Player.mass);
        Session.NoExceptions();
    }

    [Fact]
    public void YellowSupergiant_FlareAddsHalfToTheDamageDealt_UntilBecomingNeutronStar()
    {
        YellowSupergiantEffect fx = Begin<YellowSupergiantEffect>(8, "talent_9_supergiant_1");
        CelestialEntity npc = null;
        // The flare does not show up on every collision, so up to ten supergiants are placed until
        // the screen shows the +37500 bonus; npc ends as the body that took it.
        for (int i = 0; i < 10 && !Session.Screen().Contains("HPText: +37500"); i++)
        {
            npc = Beside(CelestialType.超巨星);
            Session.Do("wait 0.1");
        }
        // 37500 is half of the 75000 collision damage, and both come off the NPC.
        Assert.Equal(900000 - 75000 - 37500, npc.controller.mass);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void BlueSupergiant_StartsTheStageWith20PercentMoreMass_Once()
    {
        Session.LaunchToGame();
        World.LevelTo(8, "talent_9_supergiant_2");
        // 900000 × 1.2 = 1080000; the bonus is applied once, so no effect object stays behind.
        Assert.Equal(1080000, World.Player.mass);
        Assert.Empty(Object.FindObjectsOfType<BlueSupergiantEffect>());
        Session.NoExceptions();
    }

    [Fact]
    public void GiantKiller_DrainsTheNearestGiantEverySecond_UntilLeavingNeutronStar()
    {
        GiantKillerEffect fx = Begin<GiantKillerEffect>(9, "talent_10_neutronstar_1");
        CelestialEntity giant = Beside(CelestialType.巨星, 4f);
        giant.gravityBody.isGravityReceiver = false; // held in range, not pulled into a collision
        Session.Do("wait 1.5");
        int drained = 300000 - giant.controller.mass;
        // One drain tick in 1.5 seconds, expected as 100000 ± 10%.
        Assert.InRange(drained, 90000, 110000);
        // Whatever the giant lost goes to the player.
        Assert.Equal(3000000 + drained, World.Player.mass);
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void QuarkStar_CollisionsFireFragmentsForHalfTheAttack_UntilLeavingNeutronStar()
    {
        QuarkStarEffect fx = Begin<QuarkStarEffect>(9, "talent_10_neutronstar_2");
        // The bystander sits 6 units above the player, away from the collision, so only fragments
        // can reach it.
        CelestialEntity bystander = World.Spawn(CelestialType.中子星, World.Body.transform.position + new Vector3(0f, 6f, 0f));
        Beside(CelestialType.中子星);
        Session.Do("wait 1");
        // The bystander loses 125000, half of a 250000 attack.
        Assert.Equal(3000000 - 125000, bystander.controller.mass);
        Assert.Contains("Panel_Play/HPTexts/HPText: 125000", Session.Screen());
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void QuarkStar_FragmentsHitOnlyAfterTheCollisionThatFiredThemIsApplied()
    {
        Begin<QuarkStarEffect>(9, "talent_10_neutronstar_2");
        int before = World.Player.mass;
        // The exceptions are checked before the mass assertion, so a thrown exception is reported
        // ahead of a mass mismatch.
        Beside(CelestialType.超巨星).controller.mass = 556180;
        Session.Do("wait 0.1");
        Session.NoExceptions();
        // The player loses exactly 75000 here, with no extra loss.
        Assert.Equal(before - 75000, World.Player.mass);
    }

    [Fact]
    public void StrangeStar_SpilledRockBecomesStrangeMatterDrawnBackAsMass_UntilLeavingNeutronStar()
    {
        StrangeStarEffect fx = Begin<StrangeStarEffect>(9, "talent_10_neutronstar_3");
        List<int> changes = Changes(World.Body);
        Beside(CelestialType.中子星);
        Session.Do("wait 0.1");
        StrangeStarRock[] rocks = Object.FindObjectsOfType<StrangeStarRock>();
        Assert.Equal(10, rocks.Length);
        // Ten rocks share twice the 250000: 500000 / 10 = 50000 each.
        Assert.All(rocks, r => Assert.Equal(2 * 250000 / 10, r.mass));
        Session.Do("wait 3");
        // At least five mass gains of 45000 or more are expected within 3 seconds, and the message
        // lists every change if not.
        Assert.True(changes.Count(c => c >= 45000) >= 5, string.Join(",", changes));
        Grow();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    /// <summary>A new game grown from a neutron star into a black hole by mass, taking that talent.</summary>
    static T BeginBlackHole<T>(string talentID) where T : BehaviorEffect
    {
        Session.LaunchToGame();
        World.Clear();
        World.LevelTo(9);
        // A neutron star at level 9 that levels up by mass becomes a black hole, and the talent is
        // picked on that level-up.
        Grow(talentID);
        return Object.FindObjectsOfType<T>().Single();
    }

    /// <summary>Leaving the black hole stage ends the game.</summary>
    static void GrowPastBlackHole()
    {
        World.Player.AddMass(World.Player.maxMass);
        // One second of play lets the end of the game take effect.
        Session.Do("wait 1");
    }

    [Fact]
    public void AccretionDisk_WhileMovingGains1PercentEvery3s_UntilLeavingBlackHole()
    {
        AccretionDiskEffect fx = BeginBlackHole<AccretionDiskEffect>("talent_11_blackhole_1");
        Session.Do("wait 6.5");
        // Standing still for 6.5 seconds brings no gain.
        Assert.Equal(9000000, World.Player.mass);
        Session.Do("hold D 6.5");
        // Each 1% tick compounds: 90000 on 9000000, then 90900 on 9090000, then 91809 on 9180900;
        // 6.5 seconds allows two or three ticks.
        Assert.InRange(World.Player.mass, 9000000 + 90000 + 90900, 9000000 + 90000 + 90900 + 91809);
        GrowPastBlackHole();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void BigBoss_SwallowsABlackHoleWholeAtNoLoss_UntilLeavingBlackHole()
    {
        BigBossEffect fx = BeginBlackHole<BigBossEffect>("talent_11_blackhole_2");
        CelestialEntity other = Beside(CelestialType.黑洞);
        Session.Do("wait 1.5");
        // The other black hole's 750000 is added whole, and the player loses nothing.
        Assert.Equal(9000000 + 750000, World.Player.mass);
        Assert.False(other.isActiveAndEnabled);
        GrowPastBlackHole();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }

    [Fact]
    public void MaterialUniverse_TwiceAsManyBodiesSpawn_UntilLeavingBlackHole()
    {
        MaterialUniverseEffect fx = BeginBlackHole<MaterialUniverseEffect>("talent_11_blackhole_3");
        // Begin switched the spawner off, so it is turned back on to count what spawns.
        UnitSpawner.Instance.enabled = true;
        Session.Do("wait 30");
        // Between 11 and 20 NPCs are expected after 30 seconds.
        Assert.InRange(Object.FindObjectsOfType<NpcFSM>().Length, 11, 20);
        GrowPastBlackHole();
        Assert.False(fx.gameObject.activeSelf);
        Session.NoExceptions();
    }
}
