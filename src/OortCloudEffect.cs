/*
 * Sends comets from the screen edge toward the player's entity and grants mass when one arrives.
 * Every interval seconds, Timer reuses an inactive comet or clones the first one, places it and
 * calls StartComet. Each comet homes in while circling the player until it touches the player or
 * comes within 0.5 units; it then adds mass and deactivates, which returns it to the pool. The
 * effect stops when the player's new level is 超巨星.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class OortCloudComet : MonoBehaviour {
    [SerializeField] private float rotateSpeed = 720f;
    [SerializeField] private float moveSpeed = 10f;
    private CelestialController player;

    public void StartComet() {
        player = PlayerController.Instance.celestial;
        StartCoroutine(Move());
    }

    private IEnumerator Move() {
        while (gameObject.activeInHierarchy) {
            var planet = player.celestialEntity.transform;
            var toPlanet = planet.position - transform.position;
            transform.Translate(toPlanet.normalized * moveSpeed * Time.deltaTime, Space.World);
            var currentDistance = toPlanet.magnitude;
            // Angular speed grows as the comet closes in: with rotateSpeed 720 it circles at 36
            // degrees per second at distance 20 and at 360 degrees per second at distance 2.
            var angularSpeed = rotateSpeed / currentDistance;
            transform.RotateAround(planet.position, Vector3.forward, angularSpeed * Time.deltaTime);
            transform.LookAt(planet);
            if (currentDistance < 0.5f) {
                AddMass();
            }
            yield return null;
        }
    }

    private void AddMass() {
        // With minMass 100 the grant is ceil(30 × 0.9..1.1), which is between 27 and 33.
        int value = Mathf.CeilToInt(player.minMass * 0.3f * Random.Range(0.9f, 1.1f));
        player.AddMass(value);
        PanelManager.Instance.GetPanel<Panel_Play>().ShowHPText(transform.position, value);
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other) {
        // Trigger colliders are skipped, so only the player's solid body, matched by its
        // rigidbody, counts as a hit.
        if (other.isTrigger) {
            return;
        }
        if (other.attachedRigidbody == player.celestialEntity.thisRigidbody) {
            AddMass();
        }
    }
}
public class OortCloudEffect : BehaviorEffect {
    [SerializeField] private float interval = 10f;
    [SerializeField] private List<OortCloudComet> comets;

    public override void StartEffect() {
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
        // comets[0] starts hidden and serves both as a pool member and as the template for clones.
        comets[0].gameObject.SetActive(false);
        StartCoroutine(Timer());
    }

    public override void StopEffect() {
        if (LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator Timer() {
        // The endless loop ends when StopEffect deactivates this object, because Unity halts
        // coroutines on inactive objects.
        while (true) {
            yield return new WaitForSeconds(interval);
            var comet = comets.Where(go => !go.gameObject.activeSelf).FirstOrDefault();
            if (comet == null) {
                comet = Instantiate(comets[0], comets[0].transform.parent);
                comets.Add(comet);
            }
            // The camera's absolute local z is passed as the depth for the border point, and z is
            // then set to 0 so the comet starts on the z=0 plane.
            float zOffset = Mathf.Abs(Camera.main.transform.localPosition.z);
            var point = ScreenTool.GetWorldPointOnBorder(0.3f, zOffset);
            point.z = 0f;
            comet.transform.position = point;
            comet.gameObject.SetActive(true);
            comet.StartComet();
        }
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (newLevel.celestialType == CelestialType.超巨星) {
            StopEffect();
        }
    }
}
