/*
 * Drains mass from 巨星 and 超巨星 bodies that enter the gravity range of the controller's entity and
 * gives that mass to the controller. OnEnterGravityRange fills the celestials list.
 * SetCurrentCelestialEntity then picks one current target and starts a colour-matched particle on
 * it. The AsUpdate coroutine keeps the force field on the controller, drains once per second and
 * prunes the list. Leveling up out of 中子星 unsubscribes both handlers and deactivates the object,
 * which ends the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GiantKillerEffect : BehaviorEffect {
    [SerializeField] private ParticleSystemForceField forceField;
    [SerializeField] private int damage = 1;
    [SerializeField] private float forceFieldDistance;
    [SerializeField] private ParticleSystem particleRed;
    [SerializeField] private ParticleSystem particleYellow;
    [SerializeField] private ParticleSystem particleWhite;
    [SerializeField] private ParticleSystem particleBlue;
    private Panel_Play panel;
    private List<CelestialEntity> celestials;
    private CelestialEntity currentEntity;
    private ParticleSystem currentParticle;
    /// <summary>
    /// Time after which the next drain may happen; it starts at 0, so the first drain fires on the
    /// first frame that has a target.
    /// </summary>
    private float nextDamegeTime;
    public override void StartEffect() {
        celestials = new List<CelestialEntity>();
        panel = PanelManager.Instance.GetPanel<Panel_Play>();
        EventManager.Instance.Subscribe<EnterGravityRangeEvent>(OnEnterGravityRange);
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
        StartCoroutine(AsUpdate());
    }

    public override void StopEffect() {
        EventManager.Instance.Unsubscribe<EnterGravityRangeEvent>(OnEnterGravityRange);
        if (LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }

    private void SetCurrentCelestialEntity() {
        if (currentParticle != null) {
            currentParticle.Stop();
            currentParticle = null;
        }
        currentEntity = null;
        Vector3 myPostion = controller.celestialEntity.transform.position;
        // Starting min at forceFieldDistance means only bodies strictly closer than that can win;
        // if none does, currentEntity stays null and no particle plays.
        float min = forceFieldDistance;
        foreach (var entity in celestials) {
            var distance = Vector3.Distance(entity.transform.position, myPostion);
            if (distance < min) {
                min = distance;
                currentEntity = entity;
            }
        }
        if(currentEntity == null) return;
        // Colour comes from the first matching substring of the lower-cased name, checked as red,
        // yellow, then blue, so a name holding both "red" and "blue" gets red; any other name gets
        // white.
        var name = currentEntity.name.ToLower();
        if (name.Contains("red")) {
            currentParticle = particleRed;
        } else if (name.Contains("yellow")) {
            currentParticle = particleYellow;
        } else if (name.Contains("blue")) {
            currentParticle = particleBlue;
        } else {
            currentParticle = particleWhite;
        }
        currentParticle.transform.position = currentEntity.transform.position;
        currentParticle.gameObject.SetActive(true);
        currentParticle.Play();
    }

    private IEnumerator AsUpdate() {
        forceField.transform.position = controller.celestialEntity.transform.position;
        forceField.gameObject.SetActive(true);
        while (gameObject.activeInHierarchy) {
            forceField.transform.position = controller.celestialEntity.transform.position;
            if (currentEntity == null) {
                SetCurrentCelestialEntity();
            }
            if (currentParticle != null) {
                // Handles a target that was deactivated after it was chosen: the particle stops
                // here, and the loop below drops the entry and clears currentEntity so the next
                // frame picks again.
                if (currentEntity == null || !currentEntity.gameObject.activeInHierarchy) {
                    currentParticle.Stop();
                    currentParticle = null;
                }
                else {
                    currentParticle.transform.position = currentEntity.transform.position;
                    if (Time.time > nextDamegeTime) {
                        nextDamegeTime = Time.time + 1f;
                        // The drain varies by ±10% and is rounded up, so with damage 1 it is
                        // ceil(0.9..1.1), which gives 1 or 2; that same amount is taken from the
                        // target and added to the controller.
                        int damegeValue = Mathf.CeilToInt(damage * Random.Range(0.9f,1.1f));
                        currentEntity.controller.LoseMass(damegeValue);
                        controller.AddMass(damegeValue);
                        panel.ShowHPText(controller.celestialEntity.transform.position + Vector3.up * 2f, damegeValue);
                    }
                }
            }
            // Walks backwards so RemoveAt skips nothing; bodies out of range stay listed and can
            // be chosen again later, but the current target is released once it is farther than
            // forceFieldDistance from the force field.
            for (int i = celestials.Count - 1; i >= 0; i--) {
                CelestialEntity entity = celestials[i];
                if (!entity.gameObject.activeInHierarchy) {
                    celestials.RemoveAt(i);
                    if (entity == currentEntity) {
                        currentEntity = null;
                    }
                    continue;
                }
                if (Vector3.Distance(celestials[i].transform.position, forceField.transform.position) > forceFieldDistance && entity == currentEntity) {
                    currentEntity = null;
                }
            }
            yield return null;
        }
    }

    private void OnEnterGravityRange(EnterGravityRangeEvent evt) {
        // Ignores events for other centres and bodies already listed, so each body appears in the
        // list at most once.
        if (evt.center != controller.celestialEntity || celestials.Contains(evt.visitor))
            return;
        if(evt.visitor.celestialType != CelestialType.巨星 && 
           evt.visitor.celestialType != CelestialType.超巨星)
            return;
        celestials.Add(evt.visitor);
        if (currentEntity == null) {
            SetCurrentCelestialEntity();
        }
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.中子星) {
            StopEffect();
        }
    }
}
