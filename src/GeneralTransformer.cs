/*
 * Turns a controller's entity into a new pooled one in two timed phases, run as a coroutine. The
 * new entity comes from the given prefab or else the level's default. It grows from zero to unit
 * scale as a child of the old one, taking about two seconds at 0.5 per second. Then the roles
 * swap: the new entity takes the old spin, the controller and the gravity center, and the old one,
 * now its child, shrinks over another two seconds. Afterward the old entity and its child
 * celestials are recycled, the new one returns to Normal and Finish fires.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class GeneralTransformer : BaseTransformer
{
    public override void StartTransformer(CelestialController celestial, CelestialEntity prefab = null)
    {
        StartCoroutine(ExecuteTransformer(celestial, prefab));
    }

    private IEnumerator ExecuteTransformer(CelestialController controller, CelestialEntity entityPrefab = null)
    {
        var levelData = controller.celestialLevel.levelData;
        var oldEntity = controller.celestialEntity;
        if (entityPrefab == null)
        {
            entityPrefab = levelData.entityPrefab;
        }
        var newEntity = GameObjectPool.Instance.CreateObject(entityPrefab);
        newEntity.RemoveRigidbody();
        newEntity.transform.parent = oldEntity.transform;
        newEntity.transform.position = oldEntity.transform.position;
        oldEntity.SetState(CelestialState.Transformer);
        newEntity.SetState(CelestialState.Transformer);

        float lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime * 0.5f;
            newEntity.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, lerp);
            yield return null;
        }

        newEntity.ResetRigidbody();
        newEntity.transform.parent = null;
        newEntity.thisRigidbody.angularVelocity = oldEntity.thisRigidbody.angularVelocity;
        controller.SetEntity(newEntity);
        oldEntity.RemoveRigidbody();
        oldEntity.transform.parent = newEntity.transform;
        
        GravityManager.Instance.ReplaceGravityCenter(oldEntity.gravityBody, newEntity.gravityBody);

        lerp = 0;
        var scale = oldEntity.transform.localScale;
        // Shrinks to 0.001 rather than zero, so the old entity's scale never reaches zero.
        var minScale = Vector3.one * 0.001f;
        while (lerp < 1)
        {
            lerp += Time.deltaTime * 0.5f;
            oldEntity.transform.localScale = Vector3.Lerp(scale, minScale, lerp);
            oldEntity.transform.position = newEntity.transform.position;
            yield return null;
        }

        // The new entity was unparented before the swap, so it is not in this set.
        var relatedCelestials = oldEntity.GetComponentsInChildren<CelestialEntity>().Where(c => c != oldEntity);
        foreach (var celestial in relatedCelestials)
        {
            celestial.Recycle();
        }
        oldEntity.Recycle();
        newEntity.SetState(CelestialState.Normal);
        Finish();
    }
}
