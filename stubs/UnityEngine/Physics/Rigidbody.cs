// Stand-in for Unity: Rigidbody, a body moved by the plain integrator in Physics.Simulate.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>Angular speed limit in rad/s (Unity's default maxAngularVelocity).</summary>
        private const float MaxAngularSpeed = 7f;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        /// <summary>Kept as a setting; the stand-in applies no world gravity.</summary>
        public bool useGravity = true;
        /// <summary>A kinematic body is not integrated and is not pushed by contacts.</summary>
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public RigidbodyConstraints constraints;

        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private Vector3 m_AngularVelocity;
        [NonSerialized] private Vector3 m_CenterOfMass;

        // Accumulated since the last fixed step, by ForceMode.
        [NonSerialized] private Vector3 m_Force, m_Acceleration, m_Impulse, m_VelocityChange;
        [NonSerialized] private Vector3 m_Torque, m_AngularAcceleration, m_AngularImpulse, m_AngularVelocityChange;

        public Rigidbody()
        {
            Physics.Register(this);
        }

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>Angular velocity in radians per second.</summary>
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        /// <summary>Centre of mass relative to the transform's origin (zero by default).</summary>
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
        public Vector3 worldCenterOfMass => transform.position + transform.rotation * m_CenterOfMass;
        /// <summary>World position of the body (its transform's).</summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void ResetCenterOfMass() => m_CenterOfMass = Vector3.zero;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: m_Impulse += force; break;
                case ForceMode.VelocityChange: m_VelocityChange += force; break;
            }
        }

        /// <summary>Torque in world space; the inertia is taken to be the mass.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularImpulse += torque; break;
                case ForceMode.VelocityChange: m_AngularVelocityChange += torque; break;
            }
        }

        /// <summary>
        /// A push away from <paramref name="explosionPosition"/>, applied as an impulse whose size falls
        /// off linearly from <paramref name="explosionForce"/> at the centre to zero at
        /// <paramref name="explosionRadius"/> (a radius of 0 gives the full force at any distance);
        /// no push outside the radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 offset = worldCenterOfMass - explosionPosition;
            float distance = offset.magnitude;
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius) return;
                scale = 1f - distance / explosionRadius;
            }
            Vector3 direction = distance > 1e-6f ? offset / distance : Vector3.up;
            AddForce(direction * (explosionForce * scale), ForceMode.Impulse);
        }

        internal void ClearForces()
        {
            m_Force = m_Acceleration = m_Impulse = m_VelocityChange = Vector3.zero;
            m_Torque = m_AngularAcceleration = m_AngularImpulse = m_AngularVelocityChange = Vector3.zero;
        }

        /// <summary>1 / mass for a body that contacts may move, else 0.</summary>
        internal float InverseMass => isKinematic ? 0f : (mass > 1e-7f ? 1f / mass : 1e7f);

        /// <summary>One fixed step of the integrator (only called for live, active, non-kinematic bodies).</summary>
        internal void Integrate(float dt)
        {
            float invMass = mass > 1e-7f ? 1f / mass : 1e7f;

            Vector3 v = m_Velocity;
            v += m_Force * (invMass * dt) + m_Acceleration * dt + m_Impulse * invMass + m_VelocityChange;
            v *= 1f / (1f + Mathf.Max(0f, drag) * dt);

            Vector3 w = m_AngularVelocity;
            w += m_Torque * (invMass * dt) + m_AngularAcceleration * dt + m_AngularImpulse * invMass + m_AngularVelocityChange;
            w *= 1f / (1f + Mathf.Max(0f, angularDrag) * dt);
            float speed = w.magnitude;
            if (speed > MaxAngularSpeed) w *= MaxAngularSpeed / speed;

            m_Velocity = FreezeVelocity(v);
            m_AngularVelocity = FreezeAngular(w);
            ClearForces();

            Transform t = transform;
            if (m_Velocity.x != 0f || m_Velocity.y != 0f || m_Velocity.z != 0f)
            {
                t.position = t.position + m_Velocity * dt;
            }
            speed = m_AngularVelocity.magnitude;
            if (speed > 0f)
            {
                Quaternion turn = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed);
                Quaternion oldRotation = t.rotation;
                if (m_CenterOfMass.x != 0f || m_CenterOfMass.y != 0f || m_CenterOfMass.z != 0f)
                {
                    // Turn about the centre of mass: the origin moves around it.
                    Vector3 arm = oldRotation * m_CenterOfMass;
                    t.position = t.position + arm - turn * arm;
                }
                t.rotation = turn * oldRotation;
            }
        }

        /// <summary>Zeroes the axes of a linear velocity or displacement that the constraints freeze.</summary>
        internal Vector3 FreezeVelocity(Vector3 v)
        {
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        internal Vector3 FreezeAngular(Vector3 w)
        {
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            return w;
        }
    }
}
