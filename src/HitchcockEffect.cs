/*
 * Links the camera's z distance to its field of view in opposite directions: the nearer the
 * camera, the wider the view. EffectByRatio is the only public entry point; it sets both the local
 * z offset and the field of view from one 0–1 ratio.
 */
using UnityEngine;

public class HitchcockEffect : MonoBehaviour
{
    [SerializeField] private Camera currentCamera;
    [SerializeField] private float maxDistance;
    [SerializeField] private float minDistance;
    [SerializeField] private float maxView;
    [SerializeField] private float minView;


    [SerializeField] private float baseDistance = 33;
    [SerializeField] private float baseView = 60;

    private float distanceRatio = 0.5f;

    public GameObject scaleObj;

    private void EffectByDistance(float distance)
    {
        if (currentCamera == null)
        {
            return;
        }

        // 计算新的距离
        distanceRatio = Mathf.InverseLerp(minDistance, maxDistance, distance);
        var newDistance = Mathf.Lerp(minDistance, maxDistance, distanceRatio);
        var pos = transform.position;
        pos.z = newDistance;
        transform.position = pos;
    }

    private void EffectByView(float view)
    {
        if (currentCamera == null)
        {
            return;
        }

        var view_range = Mathf.InverseLerp(minDistance, maxDistance, transform.position.z);
        // The view runs from maxView at minDistance to minView at maxDistance.
        var newView = Mathf.Lerp(maxView, minView, view_range);
        currentCamera.fieldOfView = newView;
    }

    public void EffectByRatio(float ratio)
    {
        if (currentCamera == null)
        {
            return;
        }

        distanceRatio = ratio;
        var newDistance = Mathf.Lerp(minDistance, maxDistance, distanceRatio);
        // With min 10, max 50 and ratio 0.25, local z becomes -20 and the view sits a quarter of
        // the way from maxView to minView.
        transform.localPosition = new Vector3(0, 0, -newDistance);
        var newView = Mathf.Lerp(maxView, minView, distanceRatio);
        currentCamera.fieldOfView = newView;
    }
}
