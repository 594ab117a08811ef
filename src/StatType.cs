/// <summary>
/// 天体属性类型
/// </summary>
public enum StatType
{
    Mass,
    GravityRadius,
    MoveSpeed,
    Damage,
    Defense,
    Harvest
}
