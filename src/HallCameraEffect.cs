/*
 * On every enable, moves the post-process depth-of-field focus distance from 0 to the main
 * camera's local z distance over fadeinTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class HallCameraEffect : MonoBehaviour
{
    [SerializeField] private PostProcessVolume processVolume;
    DepthOfField depthOfField;

    [SerializeField] float fadeinTime = 5f;

    void Start()
    {
    }

    private void OnEnable()
    {
        // The setting is fetched and zeroed only on the first enable. Later enables still ramp
        // from 0, because the coroutine's lerp starts at 0.
        if (depthOfField == null)
        {
            depthOfField = processVolume.profile.GetSetting<DepthOfField>();
            depthOfField.focusDistance.value = 0;
        }

        StartCoroutine(ChangeView());
    }

    IEnumerator ChangeView()
    {
        var distance = Mathf.Abs(Camera.main.transform.localPosition.z);
        var fadein = 1 / fadeinTime;
        var lerp = 0.0f;
        while (lerp < 1.0f)
        {
            // With fadeinTime 5, lerp rises by 0.2 per second, so at 2.5 s the focus is halfway to
            // the camera distance.
            lerp += Time.deltaTime * fadein;
            depthOfField.focusDistance.value = Mathf.Lerp(0, distance, lerp);
            yield return null;
        }
    }
}
