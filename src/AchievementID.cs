/// <summary>
/// 成就编号
/// </summary>
public enum AchievementID
{
    ACH_ATOM,
    ACH_BORDER,
    ACH_FAILED,
    ACH_GOD,
    ACH_LIFE
}
