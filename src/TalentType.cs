/// <summary>
/// 天赋类型
/// </summary>
public enum TalentType
{
    Common,
    Stat,
    Behavior,
    Branch
}
