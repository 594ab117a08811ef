/*
 * Swaps a controller's entity for a pooled instance of its level's prefab and animates the
 * handover as a coroutine. Child celestial entities of the old entity are detached first. The new
 * entity is placed at the old one's position and assigned to the controller at once. Over about
 * five seconds it scales toward unit size while the old one shrinks toward zero and follows it.
 * When the animation ends, the old entity is recycled and Finish fires the completion callback.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class AsteroidTransformer : BaseTransformer
{
    public override void StartTransformer(CelestialController celestial, CelestialEntity prefab = null)
    {
        StartCoroutine(ExecuteTransformer(celestial));
    }

    private IEnumerator ExecuteTransformer(CelestialController controller)
    {
        var oldEntity = controller.celestialEntity;
        var relatedCelestials = oldEntity.GetComponentsInChildren<CelestialEntity>().Where(c => c != oldEntity);
        foreach (var celestial in relatedCelestials)
        {
            celestial.transform.parent = null;
        }

        var levelData = controller.celestialLevel.levelData;
        var newEntity = GameObjectPool.Instance.CreateObject<CelestialEntity>(levelData.entityPrefab);
        newEntity.transform.position = oldEntity.transform.position;
        controller.SetEntity(newEntity);

        var newCollider = newEntity.entityCollider;
        float lerp = 0;
        while (lerp < 1)
        {
            // Advances 0.2 per second, so the loop lasts about five seconds at any frame rate;
            // since each Lerp starts from the current scale, every frame closes a growing share of
            // the remaining gap.
            lerp += Time.deltaTime * 0.2f;
            newEntity.transform.localScale = Vector3.Lerp(newEntity.transform.localScale, Vector3.one, lerp);
            oldEntity.transform.localScale = Vector3.Lerp(oldEntity.transform.localScale, Vector3.zero, lerp);
            oldEntity.transform.position = newEntity.transform.position;
            foreach (var celestial in relatedCelestials)
            {
                var closestPoint = newCollider.ClosestPoint(celestial.transform.position);
                celestial.transform.position = Vector3.Lerp(celestial.transform.position, closestPoint, lerp);
                celestial.transform.localScale = Vector3.Lerp(celestial.transform.localScale, Vector3.zero, lerp);
            }
            yield return null;
        }

        foreach (var celestial in relatedCelestials)
        {
            celestial.Recycle();
        }
        oldEntity.Recycle();
        Finish();
    }
}
