/*
 * Groups captured bodies around the player's main body. A same-type sub body is parented to the
 * main body as a binary partner, and a list of members circles the main body's world centre of
 * mass. Create resets the collections and takes the main controller; AddSubCelestial and AddMember
 * attach bodies and give each one a pooled trail kept in memberTrails. LateUpdate reads the main
 * rigidbody's centre of mass and speed once per frame, then places every member on its own ring
 * and eases its trail length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CelestialSystem : MonoBehaviour
{
    public CelestialController mainCelestial;
    public CelestialEntity subCelestial;
    public List<CelestialEntity> members;

    private Vector3 center;
    /// <summary>
    /// Set each LateUpdate when the main body moves faster than 1 unit per second; it switches
    /// member trails to the short moving length.
    /// </summary>
    private bool isMoveing;

    public void Create(CelestialEntity main)
    {
        if (main == null)
        {
            Debug.LogError("CelestialSystem.Create => main == null");
            return;
        }

        // Members and trail entries from earlier use are forgotten here; subCelestial is not
        // reset.
        members.Clear();
        memberTrails.Clear();

        transform.position = main.transform.position;
        mainCelestial = main.controller;
    }

    public void AddSubCelestial(CelestialEntity sub)
    {
        if (subCelestial != null)
        {
            Debug.LogError("CelestialSystem.AddSubCelestial => subCelestial != null");
            return;
        }

        if (sub == null)
        {
            Debug.LogError("CelestialSystem.AddSubCelestial => sub == null");
            return;
        }

        subCelestial = sub;
        // The sub body loses its own rigidbody and rides on the main body's, so the main body's
        // centre of mass is recomputed to include it.
        subCelestial.RemoveRigidbody();
        subCelestial.transform.parent = mainCelestial.transform;
        mainCelestial.celestialEntity.thisRigidbody.ResetCenterOfMass();
        StartCoroutine(MoveSubCelestialToOrbit());

        // A trail is created once per body; a missing or destroyed trail is replaced.
        if (!memberTrails.ContainsKey(sub) || memberTrails[sub] == null)
        {
            var prefab = CelestialSystemFactory.Instance.trailPrefab;
            var trail = GameObjectPool.Instance.CreateObject(prefab);

            memberTrails[sub] = trail;
            trail.transform.parent = sub.transform;
            trail.transform.localPosition = Vector3.zero;

        }
    }

    public void RemoveSubCelestial()
    {
        // subCelestial is cleared before the coroutine starts, so MoveCelestialToOrbit sees null
        // and only moves the main body back to local zero.
        subCelestial = null;
        StartCoroutine(MoveCelestialToOrbit());
    }

    public void AddMember(CelestialEntity celestial)
    {
        if (!members.Contains(celestial))
        {
            members.Add(celestial);
            // Members become kinematic and stop receiving gravity, so only RotateAroundCenter
            // positions them.
            celestial.controller.celestialSystem = this;
            celestial.gravityBody.isGravityReceiver = false;
            celestial.thisRigidbody.isKinematic = true;
        }

        // Checked outside the Contains test, so a member that is already in the list but lacks a
        // trail still gets one.
        if (!memberTrails.ContainsKey(celestial) || memberTrails[celestial] == null)
        {
            var prefab = CelestialSystemFactory.Instance.trailPrefab;
            var trail = GameObjectPool.Instance.CreateObject(prefab);

            memberTrails[celestial] = trail;
            trail.transform.parent = celestial.transform;
            trail.transform.localPosition = Vector3.zero;
        }
    }

    public void RemoveMember(CelestialEntity celestial)
    {
        if (members.Contains(celestial))
        {
            members.RemoveAll(c => c == celestial);
        }

        if (memberTrails.ContainsKey(celestial))
        {
            // The trail is returned to the pool with no delay; RemoveMember alone leaves the body
            // kinematic, while MemberLeave also restores physics.
            GameObjectPool.Instance.RecycleObject(memberTrails[celestial], 0f);
            memberTrails.Remove(celestial);
        }
    }

    public void MemberLeave(CelestialEntity celestial)
    {
        RemoveMember(celestial);

        celestial.gravityBody.isGravityReceiver = true;
        celestial.thisRigidbody.isKinematic = false;
    }

    IEnumerator MoveSubCelestialToOrbit()
    {
        subCelestial.transform.parent = mainCelestial.transform;

        float lerp = 0f;
        while (lerp < 1f)
        {
            // lerp grows by 0.2 per second, so the move takes about 5 seconds; lerping from the
            // current position with a rising factor eases toward local (2, 0, 0) and lands there
            // when lerp reaches 1.
            lerp += Time.deltaTime * 0.2f;
            subCelestial.transform.localPosition = Vector3.Lerp(subCelestial.transform.localPosition, new Vector3(2f, 0f, 0f), lerp);
            yield return null;
        }
    }

    IEnumerator MoveCelestialToOrbit()
    {
        Vector3 mainPoint = subCelestial == null ?
        Vector3.zero : new Vector3(-1f, 0f, 0f);

        Vector3 subPoint = new Vector3(2f, 0f, 0f);

        Transform mainTransform = mainCelestial.transform;
        Transform subTransform = subCelestial == null ? null : mainCelestial.transform;

        float lerp = 0f;
        while (lerp < 1f)
        {
            // Grows by 1 per second, so this settles in about one second.
            lerp += Time.deltaTime;
            mainTransform.localPosition = Vector3.Lerp(mainTransform.localPosition, mainPoint, lerp);

            if (subTransform != null)
            {
                subTransform.localPosition = Vector3.Lerp(subTransform.localPosition, subPoint, lerp);
            }

            yield return null;
        }
    }

    void LateUpdate()
    {
        if (mainCelestial == null || mainCelestial.celestialEntity == null || !mainCelestial.celestialEntity.isActiveAndEnabled)
        {
            return;
        }

        CelestialEntity celestialEntity = mainCelestial.celestialEntity;
        // centerOfMass is in the rigidbody's local space; TransformPoint gives the world point
        // that members orbit.
        center = celestialEntity.transform.TransformPoint(celestialEntity.thisRigidbody.centerOfMass);
        isMoveing = celestialEntity.thisRigidbody.velocity.sqrMagnitude > 1f;

        RotateBinaryStar();

        float scale = mainCelestial.transform.lossyScale.x;
        transform.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);

        // The first ring sits 2 units out, or 3 with a binary partner, scaled by the main body's
        // world x scale: scale 1.5 with a sub body gives 4.5.
        float orbitalRadius = subCelestial == null ? 2f : 3f;
        orbitalRadius *= scale;

        for (int i = 0; i < members.Count; i++)
        {
            // Each further member sits 1.5 times its own x scale farther out: with base 2 and unit
            // scales, members land at 2, 3.5 and 5.
            float distance = orbitalRadius + i * 1.5f * members[i].transform.localScale.x;
            RotateAroundCenter(members[i], distance);
        }
    }

    private void RotateBinaryStar()
    {
        if (mainCelestial == null || subCelestial == null)
        {
            return;
        }

        // Sets a fixed spin of 8 radians per second about z every frame while a sub body is
        // attached.
        mainCelestial.celestialEntity.thisRigidbody.angularVelocity = new Vector3(0f, 0f, 8f);
    }

    private void RotateAroundCenter(CelestialEntity celestial, float orbitalRadius)
    {
        Transform trans = celestial.transform;

        Vector3 center2MeDir = trans.position - center;
        // A member outside its ring is pulled in gradually by lerping the radius from its current
        // distance instead of snapping it.
        if (center2MeDir.magnitude > orbitalRadius)
        {
            orbitalRadius = Mathf.Lerp(center2MeDir.magnitude, orbitalRadius,
                    Time.deltaTime * 10);
        }

        // Angular speed is rotateSpeed divided by distance, so outer members turn slower: 720 at
        // distance 4 gives 180 degrees per second.
        float angularSpeed = rotateSpeed / center2MeDir.magnitude;
        trans.RotateAround(center, Vector3.forward, angularSpeed * Time.deltaTime);

        Vector3 target = center + center2MeDir.normalized * orbitalRadius;
        target.z = 0f;
        trans.position = Vector3.Lerp(trans.position, target, Time.deltaTime * 10f);

        // The trail length eases toward 1 second while moving, or 0.6 per unit of radius at rest:
        // radius 5 gives 3 seconds.
        float time = isMoveing ? 1f : orbitalRadius * 0.6f;
        // Every member needs an entry here, which AddMember creates.
        var trail = memberTrails[celestial];
        trail.time = Mathf.Lerp(trail.time, time, Time.deltaTime);
    }

    Dictionary<CelestialEntity, TrailRenderer> memberTrails = new Dictionary<CelestialEntity, TrailRenderer>();

    [SerializeField]
    private float rotateSpeed = 720f;
}
