/// <summary>
/// 设置项处理器
/// </summary>
public interface ISettingHandler
{
    /// <summary>
    /// 处理的设置类型
    /// </summary>
    SettingType Type { get; }

    /// <summary>
    /// 判断指定的值是否合法
    /// </summary>
    bool CheckValue(int value);

    /// <summary>
    /// 选项文本（滑动条和开关返回 null）
    /// </summary>
    string[] GetOptions();

    /// <summary>
    /// 从配置信息中获取当前值
    /// </summary>
    int GetValue(SettingManager.GameSettings settings);

    /// <summary>
    /// 给配置信息设置指定值并应用
    /// </summary>
    void SetValue(SettingManager.GameSettings settings, int value);
}
