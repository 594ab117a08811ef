/*
 * Physics side of a celestial: it holds the Rigidbody, collider and gravity body, plus the combat
 * values a CelestialController copies in. SetController binds or unbinds the controller; binding
 * announces the entity, resets the Rigidbody and turns gravity and collisions back on. Collisions
 * with other entities go to CollisionManager, with each side reported as its topEntity when one is
 * set. A non-trigger body with a Rigidbody entering or leaving this entity's triggers publishes
 * gravity range events. Dead publishes a death event and fails the game for the player. Recycle
 * then returns child entities, the controller and this object to the pool.
 */
using QFramework;
using UnityEngine;

public class CelestialEntity : MonoBehaviour
{
    public CelestialController controller;
    public CelestialEntity topEntity;

    public Collider entityCollider;
    public Rigidbody thisRigidbody;
    public GravityBody gravityBody;
    [SerializeField] private float rigidbodyMass = 1;

    public int mass = 1;

    public bool useCollision = true;

    /// <summary>
    /// Captured in Awake from the prefab's Rigidbody, so ResetRigidbody can restore the same
    /// constraints even on a newly added Rigidbody.
    /// </summary>
    RigidbodyConstraints rigidbodyConstraints;

    public CelestialType celestialType;
    public int collisionLevel;
    int baseAttack;
    public int attack;

    public CelestialState currentState;

    private void Awake()
    {
        rigidbodyConstraints = thisRigidbody.constraints;
    }

    public void SetState(CelestialState newState)
    {
        currentState = newState;
    }

    public void SetController(CelestialController controller)
    {
        this.controller = controller;
        if (controller != null)
        {
            // The init event is published before the Rigidbody is reset and interaction is
            // enabled.
            EventManager.Instance.Publish(new CelestialInitEvent { celestial = this });

            gravityBody.isGravityReceiver = true;
            ResetRigidbody();
            EnableInteract();
        }

        if (controller != null && celestialType != controller.celestialLevel.levelData.celestialType)
        {
            // A type mismatch is only logged; the binding stays in place.
            Debug.LogError(
                $"等级不一致，CelestialEntity 为 {celestialType} levelData 为 {controller.celestialLevel.levelData.celestialType}");
        }
    }

    public float baseScale = 1;
    public float scaleMultiply = 1;

    public void SetBaseScale(float scale)
    {
        baseScale = scale;
        // The final scale is baseScale × scaleMultiply, for example 2 × 1.5 gives 3 on each axis.
        // Each setter keeps the other factor.
        transform.localScale = Vector3.one * baseScale * scaleMultiply;
    }

    public void SetScale(float multiply)
    {
        scaleMultiply = multiply;
        transform.localScale = Vector3.one * baseScale * scaleMultiply;
    }

    public void Dead()
    {
        EventManager.Instance.Publish(new CelestialDeadEvent { celestial = this });
        if (controller != null && controller.isPlayer)
        {
            // The game is failed before Recycle, while the controller is still attached.
            GameController.Instance.GameFaild();
        }

        Recycle();
    }

    public void Recycle()
    {
        currentState = CelestialState.Hide;
        topEntity = null;
        // GetComponentsInChildren includes this object itself, so the self check keeps the
        // recursion from looping back here.
        var childs = GetComponentsInChildren<CelestialEntity>();
        foreach (var item in childs)
        {
            if (item != this)
            {
                item.Recycle();
            }
        }

        if (controller != null)
        {
            // Controller Recycle clears its own entity reference, and this side clears controller,
            // so neither keeps a reference to the other.
            controller.Recycle();
            controller = null;
        }

        GameObjectPool.Instance.RecycleObject(this);
    }

    public void ResetRigidbody()
    {
        // The Rigidbody is fetched again, or added, because RemoveRigidbody may have destroyed it.
        thisRigidbody = GetComponent<Rigidbody>();
        if (!thisRigidbody)
        {
            thisRigidbody = gameObject.AddComponent<Rigidbody>();
        }

        thisRigidbody.useGravity = false;
        thisRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        thisRigidbody.mass = rigidbodyMass;
        thisRigidbody.drag = 0.2f;
        thisRigidbody.angularDrag = 0.01f;
        // Velocities are zeroed so a pooled entity does not carry motion over from its previous
        // use.
        thisRigidbody.angularVelocity = Vector3.zero;
        thisRigidbody.velocity = Vector3.zero;
        if (gravityBody != null)
        {
            gravityBody.gravityRigidbody = thisRigidbody;
        }

        thisRigidbody.constraints = rigidbodyConstraints;
    }

    public void RemoveRigidbody()
    {
        if (thisRigidbody != null)
        {
            Destroy(thisRigidbody);
            // Destroy takes effect at the end of the frame, so the field is nulled now for later
            // null checks.
            thisRigidbody = null;
        }
    }


    public void EnableInteract()
    {
        gravityBody.useGravity = true;
        gravityBody.enabled = true;
        useCollision = true;
        enabled = true;
    }

    public void DisableInteract()
    {
        // Unity still sends collision and trigger messages to a disabled script, so useCollision
        // is cleared for OnCollisionEnter to check.
        useCollision = false;
        gravityBody.useGravity = false;
        gravityBody.enabled = false;
        enabled = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (useCollision == false)
        {
            return;
        }

        // Only hits whose Rigidbody object has a CelestialEntity count, and both sides must have
        // useCollision on. The callback runs on each entity involved, so the manager can get the
        // pair from both sides.
        if (collision.rigidbody != null)
        {
            var target = collision.rigidbody.GetComponent<CelestialEntity>();
            if (target != null)
            {
                if (target.useCollision)
                {
                    // A child reports itself as its topEntity, so the collision is handled for the
                    // whole composite.
                    CollisionManager.Instance.HandleCollision(topEntity == null ? this : topEntity,
                        target.topEntity == null ? target : target.topEntity, collision);
                }
            }
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        // Only solid colliders with a Rigidbody count, so another entity's gravity trigger
        // overlapping this one is ignored.
        if (other.isTrigger == false && other.attachedRigidbody != null)
        {
            var cele = other.attachedRigidbody.gameObject.GetComponent<CelestialEntity>();
            if (cele == null)
                return;
            EventManager.Instance.Publish(new EnterGravityRangeEvent { center = this, visitor = cele });
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger == false && other.attachedRigidbody != null)
        {
            var cele = other.attachedRigidbody.gameObject.GetComponent<CelestialEntity>();
            if (cele == null)
                return;
            EventManager.Instance.Publish(new ExitGravityRangeEvent { center = this, visitor = cele });
        }
    }
}
