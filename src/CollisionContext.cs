/*
 * Carries one collision's two entities, physics data, mass amounts, and a callback taking this
 * context.
 */
using UnityEngine;

public class CollisionContext
{
    public CelestialEntity attacker;
    public CelestialEntity target;

    public Collision collision;
    
    public int attackerLoseMass;
    public int targetLoseMass;
    public int createRockMass;

    public System.Action<CollisionContext> onApplyCollision;
}
