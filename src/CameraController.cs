/*
 * Eases the camera toward a target's position while following is on; StartFollow and StopFollow
 * switch following on and off. byFixedUpdate chooses whether the step runs in LateUpdate or in
 * FixedUpdate.
 */
using UnityEngine;

public class CameraController : SceneSingleton<CameraController>
{
    [SerializeField] private Transform target;
    [SerializeField] private bool isFollow;

    [SerializeField] float moveSpeed = 3;

    [SerializeField] bool byFixedUpdate;

    public void StartFollow()
    {
        isFollow = true;
    }

    public void StopFollow()
    {
        isFollow = false;
    }

    private void LateUpdate()
    {
        if (byFixedUpdate)
            return;

        if (isFollow && target != null)
        {
            // Each step closes a share of the gap equal to moveSpeed × deltaTime. For example, 3 ×
            // 0.02 moves 6% of the way, so the camera eases in without overshooting while that
            // product stays below 1.
            transform.position = Vector3.Lerp(transform.position, target.position, moveSpeed * Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (byFixedUpdate == false)
            return;

        if (isFollow && target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.position, moveSpeed * Time.deltaTime);
        }
    }
}
