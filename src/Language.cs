/// <summary>
/// 语言，顺序与语言设置的选项一致
/// </summary>
public enum Language
{
    /// <summary>
    /// auto sits at -1, so en is 0 and the rest follow.
    /// </summary>
    auto = -1,
    en,
    zh_CN,
    zh_TW,
    ro,
    fr,
    jp,
    kr,
    gm,
    it,
    es
}
