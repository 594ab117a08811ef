/*
 * Each physics step pushes the player's celestial in the input direction, scaled by moveForce and
 * the celestial's current move speed, unless control is stopped or the game is not InGame.
 * LateUpdate moves this object to the celestial's position.
 */
using UnityEngine;

/// <summary>
/// 玩家控制：按输入方向推动玩家天体，自身位置跟随天体（相机与边界黑洞跟随此物体）
/// </summary>
public class PlayerController : SceneSingleton<PlayerController>
{
    public CelestialController celestial;
    public PlayerTalentManager talentManager;
    public bool stopControl;
    public float moveForce = 10f;

    private void FixedUpdate()
    {
        if (stopControl || celestial == null || celestial.celestialEntity == null)
        {
            return;
        }
        if (GameController.Instance.currentState != GameController.GameState.InGame)
        {
            return;
        }
        Rigidbody body = celestial.celestialEntity.thisRigidbody;
        if (body == null)
        {
            return;
        }
        Vector3 direction = PlayerInputManager.Instance.Direction;
        // Example: direction (0.71, 0.71, 0), moveForce 10 and move speed 1.5 give a force of
        // about 15 along that diagonal.
        body.AddForce(direction * moveForce * celestial.celestialStat.currentMoveSpeed);
    }

    private void LateUpdate()
    {
        if (celestial == null || celestial.celestialEntity == null)
        {
            return;
        }
        transform.position = celestial.celestialEntity.transform.position;
    }
}
