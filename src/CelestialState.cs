/// <summary>
/// 天体实体状态
/// </summary>
public enum CelestialState
{
    Normal,
    Hide,
    Detach,
    Merge,
    Transformer
}
