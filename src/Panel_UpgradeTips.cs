/*
 * Shows a localized text and, when the upgrade button is pressed, runs the stored callback before
 * closing; a later ShowTips replaces the callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 升级提示
/// </summary>
public class Panel_UpgradeTips : BasePanel
{
    [SerializeField] private LanguageText contentText;//描述文本
    public Action callback;//点击回调
    //显示详情
    public void ShowTips(string contentKey, Action onClosePanel)
    {
        contentText.SetTextKey(contentKey);
        callback = onClosePanel;
    }
    //升级
    public void BottonUpgrade()
    {
        SoundManager.Instance.PlayOnClick(false);
        callback?.Invoke();
        Close(null);
    }
}
