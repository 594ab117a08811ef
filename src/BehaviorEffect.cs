using UnityEngine;

/// <summary>
/// 无控制器特效行为
/// </summary>
public class BehaviorEffect : MonoBehaviour
{
    [SerializeField] private string effectName;//效果名称
    protected CelestialController controller;
    /// <summary>
    /// 设置控制器
    /// </summary>
    /// <param name="cc"></param>
    public void SetController(CelestialController cc)
    {
        controller = cc;
    }
    /// <summary>
    /// 开始效果
    /// </summary>
    public virtual void StartEffect() { }
    /// <summary>
    /// 结束效果
    /// </summary>
    public virtual void StopEffect() { }
}
