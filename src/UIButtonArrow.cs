/*
 * Keeps the arrow at the target button's position shifted by yOffset, bobbing by up to
 * moveDistance on a sine wave. The wave runs on unscaled time, so it still moves while the time
 * scale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 按钮箭头
/// </summary>
public class UIButtonArrow : MonoBehaviour
{
    [SerializeField] private float yOffset = -50;
    [SerializeField] private float moveDistance = 5;
    private Transform targetButton;//当前响应按钮
    //显示箭头
    public void ShowArrow(Transform button)
    {
        targetButton = button;
        StartCoroutine(MoveArrow());
    }
    //箭头移动方式
    private IEnumerator MoveArrow()
    {
        while (gameObject.activeInHierarchy)
        {
            //一副波动的正弦图 y=sin(x)*moveDistance+yOffset
            float y = Mathf.Sin(Time.unscaledTime * 5f) * moveDistance + yOffset;
            //箭头目标位置
            transform.position = targetButton.position + new Vector3(0, y, 0);
            yield return null;
        }
    }
}
