/*
 * Drives a non-player celestial. Update picks a random XY heading every wanderInterval seconds
 * and, once a second, may start an attack lasting attackTime seconds. FixedUpdate pushes the
 * rigidbody along that heading, or straight at the player while attacking, and caps its speed at
 * maxSpeed. Both stop outside the InGame state, when the controller has no entity, or once the NPC
 * belongs to the player's system.
 */
using UnityEngine;

/// <summary>
/// NPC 行为：随机游荡，玩家靠近时有几率发起攻击（冲向玩家）
/// </summary>
public class NpcFSM : MonoBehaviour
{
    public CelestialController controller;
    public float attackDistance = 33f;
    public float attackChance = 0.1f;
    public float moveForce = 3f;
    public float maxSpeed = 99f;
    public float wanderInterval = 3f;

    // 每次攻击持续的时间
    [SerializeField] private float attackTime = 3f;

    private bool isAttacking;
    private Vector3 wanderDirection;
    private float nextWanderTime;
    private float nextAttackCheckTime;
    private float attackEndTime;

    private void OnEnable()
    {
        // 对象池复用时重置状态
        isAttacking = false;
        wanderDirection = Vector3.zero;
        nextWanderTime = 0f;
        // After each activation, the first attack roll waits one second.
        nextAttackCheckTime = Time.time + 1f;
    }

    private void Update()
    {
        if (!CanAct())
        {
            return;
        }

        if (isAttacking && Time.time >= attackEndTime)
        {
            // Setting nextWanderTime to 0 makes this same Update pick a fresh heading at once.
            isAttacking = false;
            nextWanderTime = 0f;
        }

        if (!isAttacking && Time.time >= nextWanderTime)
        {
            nextWanderTime = Time.time + wanderInterval;
            // Normalizing a point inside the unit circle gives a unit heading; a zero sample stays
            // zero and the NPC idles for that interval.
            Vector2 random = Random.insideUnitCircle.normalized;
            wanderDirection = new Vector3(random.x, random.y, 0f);
        }

        // 每秒判断一次是否攻击
        if (!isAttacking && Time.time >= nextAttackCheckTime)
        {
            nextAttackCheckTime = Time.time + 1f;
            CelestialEntity player = GetPlayerEntity();
            // With attackChance 0.1 and one roll a second while in range, an attack starts after
            // about ten seconds on average.
            if (player != null && DistanceTo(player) <= attackDistance && Random.value < attackChance)
            {
                isAttacking = true;
                attackEndTime = Time.time + attackTime;
            }
        }
    }

    private void FixedUpdate()
    {
        if (!CanAct())
        {
            return;
        }
        Rigidbody body = controller.celestialEntity.thisRigidbody;
        // Kinematic bodies ignore AddForce, so they are skipped.
        if (body == null || body.isKinematic)
        {
            return;
        }

        Vector3 direction = wanderDirection;
        if (isAttacking)
        {
            CelestialEntity player = GetPlayerEntity();
            // Without a player entity, the attack keeps pushing along the last wander heading.
            if (player != null)
            {
                direction = player.transform.position - controller.celestialEntity.transform.position;
                direction.z = 0f;
                direction.Normalize();
            }
        }

        body.AddForce(direction * moveForce);
        // The clamp follows the force, so a velocity of (120, 0, 0) with maxSpeed 99 becomes (99,
        // 0, 0).
        if (body.velocity.magnitude > maxSpeed)
        {
            body.velocity = body.velocity.normalized * maxSpeed;
        }
    }

    private bool CanAct()
    {
        if (controller == null || controller.celestialEntity == null)
        {
            return false;
        }
        if (GameController.Instance.currentState != GameController.GameState.InGame)
        {
            return false;
        }
        // 已被玩家捕获，成为星系成员
        CelestialSystem system = controller.celestialSystem;
        // HasInstance is checked first, so this test never creates a PlayerController.
        if (system != null && PlayerController.HasInstance && system.mainCelestial == PlayerController.Instance.celestial)
        {
            return false;
        }
        return true;
    }

    private CelestialEntity GetPlayerEntity()
    {
        if (!PlayerController.HasInstance)
        {
            return null;
        }
        CelestialController player = PlayerController.Instance.celestial;
        if (player == null || player.celestialEntity == null || !player.celestialEntity.isActiveAndEnabled)
        {
            return null;
        }
        return player.celestialEntity;
    }

    private float DistanceTo(CelestialEntity target)
    {
        Vector3 offset = target.transform.position - controller.celestialEntity.transform.position;
        offset.z = 0f;
        return offset.magnitude;
    }
}
