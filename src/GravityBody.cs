using UnityEngine;

/// <summary>
/// 引力体：引力范围（触发器）、引力等级，以及是否接受引力
/// </summary>
public class GravityBody : MonoBehaviour
{
    // 引力范围触发器（isTrigger 的 SphereCollider）
    public SphereCollider gravityTrigger;
    // 等级高的吸引等级低的
    public int gravityLevel;
    // 是否会被其他天体吸引
    public bool isGravityReceiver = true;
    // 是否参与引力
    public bool useGravity = true;
    public Rigidbody gravityRigidbody;
}
