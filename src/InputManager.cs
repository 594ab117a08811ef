/*
 * Polls keys each frame and turns them into menu events. Escape cancels and Return submits; W or
 * Up sends +1 and S or Down sends -1 vertically, while A or Left sends -1 and D or Right sends +1
 * horizontally. All events are static, so subscribers must unsubscribe themselves.
 */
using System;
using UnityEngine;

/// <summary>
/// 菜单输入：把按键转换为确认、取消、上下、左右事件
/// </summary>
public class InputManager : BaseSingleton<InputManager>
{
    // 上下 +1 / -1
    public static event Action<int> onVertical;
    // 左右 -1 / +1
    public static event Action<int> onHorizontal;
    public static event Action onSubmit;
    public static event Action onCancel;

    // 有订阅时代替 onSubmit / onCancel（例如确认框）
    public static event Action overrideSubmit;
    public static event Action overrideCancel;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Cancel();
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Submit();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            onVertical?.Invoke(1);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
        {
            onVertical?.Invoke(-1);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            onHorizontal?.Invoke(-1);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            onHorizontal?.Invoke(1);
        }
    }

    private void Submit()
    {
        // Any override subscriber takes the press exclusively; onSubmit is not raised until every
        // override handler is removed.
        if (overrideSubmit != null)
        {
            overrideSubmit.Invoke();
            return;
        }
        onSubmit?.Invoke();
    }

    private void Cancel()
    {
        if (overrideCancel != null)
        {
            overrideCancel.Invoke();
            return;
        }
        onCancel?.Invoke();
    }
}
