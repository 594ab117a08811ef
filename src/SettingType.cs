/// <summary>
/// 设置项类型
/// </summary>
public enum SettingType
{
    /// <summary>
    /// Members take the values 0 to 11 in declaration order, so reordering them changes their
    /// numbers.
    /// </summary>
    分辨率,
    刷新率,
    窗口化,
    语言,
    单位,
    画质,
    抗锯齿,
    垂直同步,
    后台运行,
    亮度,
    音量,
    音乐
}
