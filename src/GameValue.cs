/// <summary>
/// 数值变化（旧值，新值）
/// </summary>
public struct GameValue
{
    public int oldValue;
    public int newValue;

    /// <summary>
    /// Example: new GameValue(3, 5) records a value going from 3 to 5.
    /// </summary>
    public GameValue(int oldValue, int newValue)
    {
        this.oldValue = oldValue;
        this.newValue = newValue;
    }
}
