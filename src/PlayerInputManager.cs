/*
 * Reads held movement keys each frame into a unit XY direction and a moving flag for other
 * components to read.
 */
using UnityEngine;

/// <summary>
/// 玩家移动输入：WASD 或方向键，XY 平面
/// </summary>
public class PlayerInputManager : SceneSingleton<PlayerInputManager>
{
    /// <summary>
    /// 是否有移动输入
    /// </summary>
    public bool IsMoving { get; private set; }

    /// <summary>
    /// 移动方向（单位向量，无输入时为零）
    /// </summary>
    public Vector3 Direction { get; private set; }

    private void Update()
    {
        float x = 0f;
        float y = 0f;
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            x += 1f;
        }
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            x -= 1f;
        }
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            y += 1f;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            y -= 1f;
        }
        // Opposite keys cancel to zero, and two axes give a diagonal of length 1: (1, 1) becomes
        // about (0.707, 0.707).
        Direction = new Vector3(x, y, 0f).normalized;
        IsMoving = Direction.sqrMagnitude > 0f;
    }
}
