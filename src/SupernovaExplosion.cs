/*
 * On each enable, grows the nebula from zero to nebulaSize while raising chromatic aberration to
 * 1, over about 1 / scaleSpeed seconds; disabling sets the aberration back to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class SupernovaExplosion : MonoBehaviour
{
    [SerializeField] private Transform nebula;
    [SerializeField] private Vector3 nebulaSize;
    [SerializeField] private float scaleSpeed = 1.0f;

    [SerializeField] private PostProcessVolume processVolume;
    ChromaticAberration chromaticAberration;

    private void OnEnable()
    {
        chromaticAberration = processVolume.profile.GetSetting<ChromaticAberration>();
        StartCoroutine(Explosion());
    }

    private void OnDisable()
    {
        // The Unity-object check skips the reset when the setting was never fetched.
        if (chromaticAberration)
        {
            chromaticAberration.intensity.value = 0;
        }
    }

    IEnumerator Explosion()
    {
        // Each frame lerps from the current value with a growing factor, so the values rise fast
        // at first and reach their targets exactly when lerp reaches 1.
        nebula.localScale = Vector3.zero;
        var currentValue = 0.0f;
        var lerp = 0.0f;
        while (lerp < 1.0f)
        {
            lerp += Time.deltaTime * scaleSpeed;
            currentValue = Mathf.Lerp(currentValue, 1.0f, lerp);
            chromaticAberration.intensity.value = currentValue;
            nebula.localScale = Vector3.Lerp(nebula.localScale, nebulaSize, lerp);
            yield return null;
        }
    }
}
