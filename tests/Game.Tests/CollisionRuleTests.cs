/*
 * Checks what happens when two bodies meet by spawning real entities, pushing them into contact
 * and reading masses and active flags after short waits. Spawn and Touch both use the fixed Place
 * and force scale 1, so collider radii and the overlap are the same in every test. Start must run
 * first so that each test begins in a running game with an empty world.
 */
using UnityEngine;
using Xunit;

/// <summary>CollisionManager's branches, reached through real contacts between bodies placed side by side.</summary>
public class CollisionRuleTests
{
    /// <summary>
    /// Every body is spawned at this one point, so a second Spawn lands on top of the first until
    /// Touch or a position change separates them.
    /// </summary>
    static readonly Vector3 Place = new Vector3(300f, 300f, 0f);

    static CelestialEntity Spawn(CelestialType type)
    {
        CelestialEntity e = World.Spawn(type, Place);
        // Scale 1 keeps the collider radius at its unscaled value, which Touch relies on to
        // compute the contact distance.
        e.SetScale(1f);
        return e;
    }

    /// <summary>Puts b against a's right side, slightly overlapping.</summary>
    static void Touch(CelestialEntity a, CelestialEntity b)
    {
        // The sum of both radii is the centre distance at which the spheres just touch. The casts
        // assume both colliders are spheres.
        float reach = ((SphereCollider)a.entityCollider).radius + ((SphereCollider)b.entityCollider).radius;
        // Subtracting 0.1 leaves the spheres overlapping by 0.1 units so that a contact is
        // reported. The 0.1 s wait gives physics time to handle it before the caller asserts.
        b.transform.position = a.transform.position + Vector3.right * (reach - 0.1f);
        Session.Do("wait 0.1");
    }

    static void Start()
    {
        Session.LaunchToGame();
        // Clearing removes the bodies the game has already spawned, so only the test's own bodies
        // can collide.
        World.Clear();
    }

    [Fact]
    public void Food_RockIsEatenWithinTheTargetsGainRange()
    {
        Start();
        CelestialEntity asteroid = Spawn(CelestialType.小行星);
        CelestialEntity rock = World.Rock(Place + Vector3.left * 1.2f, 10);
        rock.SetScale(1f);
        Session.Do("wait 1.5");
        Assert.Equal(303, asteroid.controller.mass);
        Assert.False(rock.isActiveAndEnabled);
        Session.NoExceptions();
    }

    [Fact]
    public void Meteorites_KnockOffTheRocksMergedOnThem()
    {
        Start();
        CelestialEntity meteorite = Spawn(CelestialType.陨石);
        CelestialEntity rock = World.Rock(Place + Vector3.right * 1.1f, 4);
        rock.SetScale(1f);
        Session.Do("wait 3");
        // The meteorite's 60 plus the rock's 4 gives 64. topEntity pointing at the meteorite shows
        // that the rock merged onto it rather than being consumed.
        Assert.Equal(64, meteorite.controller.mass);
        Assert.Equal(meteorite, rock.topEntity);

        CelestialEntity other = Spawn(CelestialType.陨石);
        other.transform.position = rock.transform.position + Vector3.right * 1.2f;
        Session.Do("wait 0.1");
        // The second meteorite's contact strips the rock: it no longer has a top entity, the first
        // meteorite drops back to 60, and the second gains nothing.
        Assert.Null(rock.topEntity);
        Assert.Equal(60, meteorite.controller.mass);
        Assert.Equal(60, other.controller.mass);
        Session.NoExceptions();
    }

    [Fact]
    public void Meteorite_ShattersOnAnAsteroidThatLosesItsShare()
    {
        Start();
        CelestialEntity meteorite = Spawn(CelestialType.陨石);
        CelestialEntity asteroid = Spawn(CelestialType.小行星);
        Touch(meteorite, asteroid);
        Assert.Equal(250, asteroid.controller.mass);
        Assert.False(meteorite.isActiveAndEnabled);
        Session.NoExceptions();
    }

    [Fact]
    public void BlackHole_TakesTheAttackersAttackAndCostsItsOwn()
    {
        Start();
        CelestialEntity star = Spawn(CelestialType.中子星);
        CelestialEntity hole = Spawn(CelestialType.黑洞);
        Touch(star, hole);
        // The star loses the hole's attack of 750000, while the hole gains the star's attack of
        // 250000.
        Assert.Equal(3000000 - 750000, star.controller.mass);
        Assert.Equal(9000000 + 250000, hole.controller.mass);
        Session.NoExceptions();
    }

    [Fact]
    public void BlackHole_SwallowsAnAttackerThatWouldFallUnderItsMinimum()
    {
        Start();
        CelestialEntity planet = Spawn(CelestialType.岩石行星);
        CelestialEntity hole = Spawn(CelestialType.黑洞);
        Touch(planet, hole);
        // The planet's mass stays at 3000 because taking the hole's 750000 would drop it under its
        // minimum. It is swallowed instead and disappears within the next 1.5 s, while the hole
        // still gains 250.
        Assert.Equal(3000, planet.controller.mass);
        Assert.Equal(9000000 + 250, hole.controller.mass);
        Session.Do("wait 1.5");
        Assert.False(planet.isActiveAndEnabled);
        Session.NoExceptions();
    }

    [Fact]
    public void TwoBlackHoles_SplitHalfTheirAttacksByMassShare()
    {
        Start();
        CelestialEntity a = Spawn(CelestialType.黑洞);
        CelestialEntity b = Spawn(CelestialType.黑洞);
        // Raising a to 12M against b's 9M makes the split uneven.
        a.controller.AddMass(3000000);
        Touch(a, b);
        // Half of 750000 + 750000, split 12M : 9M.
        Assert.Equal(12000000 - 428571, a.controller.mass);
        Assert.Equal(9000000 - 321429, b.controller.mass);
        Session.NoExceptions();
    }

    [Fact]
    public void GeneralHit_EachLosesTheOthersAttackOnceAndRocksSpill()
    {
        Start();
        CelestialEntity small = Spawn(CelestialType.矮行星);
        CelestialEntity big = Spawn(CelestialType.岩石行星);
        Touch(small, big);
        // The 矮行星 loses the other's attack of 250 and the 岩石行星 loses 75, each applied only once
        // even though the contact spans several physics steps.
        Assert.Equal(900 - 250, small.controller.mass);
        Assert.Equal(3000 - 75, big.controller.mass);
        CelestialEntity[] spilled = System.Array.FindAll(Object.FindObjectsOfType<CelestialEntity>(), e => e.celestialType == CelestialType.碎石);
        // The spilled rocks are found by type: 16 pieces holding 150 mass in total.
        Assert.Equal(16, spilled.Length);
        Assert.Equal(150, System.Linq.Enumerable.Sum(spilled, e => e.mass));
        Session.NoExceptions();
    }
}
