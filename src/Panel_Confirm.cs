/*
 * A confirm dialog whose submit and cancel, from buttons or input overrides, each run a
 * caller-supplied action once and then close the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Confirm : BasePanel
{
    public LanguageText confirmText;
    public LanguageText buttonSubmitText;
    public LanguageText buttonCancelText;

    public event Action onSubmit;
    public event Action onCancel;

    private void OnEnable()
    {
        // While the dialog is enabled, submit and cancel input go to its buttons.
        InputManager.overrideSubmit += ButtonSubmit;
        InputManager.overrideCancel += ButtonCancel;
    }
    private void OnDisable()
    {
        InputManager.overrideSubmit -= ButtonSubmit;
        InputManager.overrideCancel -= ButtonCancel;
    }

    public void SetConfirm(string key, Action submit, Action cancel)
    {
        confirmText.SetTextKey(key);
        // Assigning replaces any earlier handlers rather than adding to them.
        onSubmit = submit;
        onCancel = cancel;
    }

    public void ButtonSubmit()
    {
        onSubmit?.Invoke();
        // Only the handler that ran is cleared; the other stays until SetConfirm replaces it.
        onSubmit = null;
        Close();
    }

    public void ButtonCancel()
    {
        onCancel?.Invoke();
        onCancel = null;
        Close();
    }
}
