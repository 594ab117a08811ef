// Stand-in for Unity: Physics, plain sphere physics (queries, and the fixed step run by the engine loop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every collider is handled as the sphere its GetWorldSphere gives, and no query takes a layer
    /// mask or a trigger option, where Unity's Physics queries offer overloads for both.
    /// </summary>
    public static class Physics
    {
        /// <summary>
        /// A solid contact that has begun lasts while the two surfaces stay within this distance
        /// (Unity keeps contacts within the colliders' contact offsets, 0.01 each by default), so two
        /// bodies resting against each other do not report a new OnCollisionEnter every step.
        /// </summary>
        private const float ContactOffset = 0.02f;

        private static readonly List<Collider> s_Colliders = new List<Collider>();
        private static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();

        // Remembered overlaps: trigger pairs by collider ids, solid contacts by body ids.
        private static Dictionary<long, ColliderPair> s_Triggers = new Dictionary<long, ColliderPair>();
        private static Dictionary<long, ColliderPair> s_TriggersNext = new Dictionary<long, ColliderPair>();
        private static HashSet<long> s_Touching = new HashSet<long>();
        private static HashSet<long> s_TouchingNext = new HashSet<long>();

        // Per-step scratch.
        private static Shape[] s_Shapes = new Shape[64];
        private static int s_ShapeCount;
        private static int[] s_Order = new int[64];
        private static float[] s_OrderKeys = new float[64];
        private static readonly List<Contact> s_Contacts = new List<Contact>();
        private static readonly List<Message> s_Messages = new List<Message>();

        private struct ColliderPair
        {
            public Collider a, b;
            public ColliderPair(Collider a, Collider b) { this.a = a; this.b = b; }
        }

        private struct Shape
        {
            public Collider collider;
            public Rigidbody body;        // attached rigidbody or null
            public Vector3 center;
            public float radius;
            public float minX, maxX;      // sweep interval on x (maxX includes the contact offset)
            public float minY, maxY;      // the same on y, a quick reject before the exact test
            public int id;                // collider instance id
            public int bodyId;            // body instance id, or the collider's without a body
            public bool trigger;
            public bool dynamic;          // has a non-kinematic body
        }

        /// <summary>One touching pair of solid colliders, oriented so that side a has the lower body id.</summary>
        private struct Contact
        {
            public int a, b;              // shape indices
            public long bodyKey;
            public Vector3 point;
            public Vector3 normal;        // from b toward a
            public float separation;
        }

        private struct Message
        {
            public GameObject receiver;
            public string method;
            public object argument;
            public Collider self, other;
        }

        internal static void Register(Collider collider) => s_Colliders.Add(collider);
        internal static void Register(Rigidbody body) => s_Bodies.Add(body);

        /// <summary>Forgets every collider, body and remembered contact (called by Engine.Reset).</summary>
        internal static void ResetAll()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Triggers.Clear();
            s_TriggersNext.Clear();
            s_Touching.Clear();
            s_TouchingNext.Clear();
            s_Contacts.Clear();
            s_Messages.Clear();
            Array.Clear(s_Shapes, 0, s_Shapes.Length);
            s_ShapeCount = 0;
        }

        #region Queries

        /// <summary>Every counting collider (triggers included) that touches or lies inside the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            for (int i = 0; i < s_Colliders.Count; i++)
            {
                Collider c = s_Colliders[i];
                if (!Counts(c)) continue;
                c.GetWorldSphere(out Vector3 center, out float r);
                float sum = radius + r;
                if ((center - position).sqrMagnitude <= sum * sum) found.Add(c);
            }
            return found.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end)
        {
            return Linecast(start, end, out _);
        }

        /// <summary>
        /// The nearest collider (triggers included) that the segment enters from outside; colliders
        /// holding <paramref name="start"/> are ignored, as Unity's raycasts do.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 segment = end - start;
            float length = segment.magnitude;
            if (length <= 1e-7f) return false;
            Vector3 dir = segment / length;

            Collider best = null;
            float bestT = float.MaxValue;
            Vector3 bestCenter = default;
            float bestRadius = 0f;
            // Every counting collider is tested whatever its layer, while Unity's Linecast by
            // default skips colliders on the Ignore Raycast layer.
            for (int i = 0; i < s_Colliders.Count; i++)
            {
                Collider c = s_Colliders[i];
                if (!Counts(c)) continue;
                c.GetWorldSphere(out Vector3 center, out float r);
                Vector3 m = start - center;
                float cc = m.sqrMagnitude - r * r;
                if (cc <= 0f) continue;                       // start inside: ignored
                float b = Vector3.Dot(m, dir);
                if (b >= 0f) continue;                        // pointing away
                float disc = b * b - cc;
                if (disc < 0f) continue;                      // misses
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0f || t > length || t >= bestT) continue;
                best = c;
                bestT = t;
                bestCenter = center;
                bestRadius = r;
            }
            if (best == null) return false;

            Vector3 point = start + dir * bestT;
            Vector3 normal = point - bestCenter;
            normal = bestRadius > 0f && normal.sqrMagnitude > 0f ? normal / normal.magnitude : -dir;
            hitInfo = new RaycastHit { collider = best, point = point, normal = normal, distance = bestT };
            return true;
        }

        /// <summary>
        /// For two spheres placed at the given poses: whether they overlap, and if so the direction
        /// (unit, from B toward A) and distance by which A must move to separate them.
        /// </summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA,
            Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero;
            distance = 0f;
            if (colliderA == null || colliderB == null) return false;
            colliderA.GetSphereAt(positionA, rotationA, out Vector3 ca, out float ra);
            colliderB.GetSphereAt(positionB, rotationB, out Vector3 cb, out float rb);
            Vector3 offset = ca - cb;
            float d = offset.magnitude;
            float penetration = ra + rb - d;
            if (penetration <= 0f) return false;
            direction = d > 1e-6f ? offset / d : Vector3.up;
            distance = penetration;
            return true;
        }

        #endregion

        #region Simulation

        /// <summary>One fixed step: integrate the bodies, then find, report and resolve overlaps.</summary>
        internal static void Simulate(float dt)
        {
            if (dt <= 0f) return;
            IntegrateBodies(dt);
            GatherShapes();
            FindPairs();
            QueueTriggerMessages();
            QueueCollisionMessages();
            ResolveContacts();

            // Swap the remembered sets before any receiver runs.
            (s_Triggers, s_TriggersNext) = (s_TriggersNext, s_Triggers);
            s_TriggersNext.Clear();
            (s_Touching, s_TouchingNext) = (s_TouchingNext, s_Touching);
            s_TouchingNext.Clear();

            for (int i = 0; i < s_Shapes.Length && i < s_ShapeCount; i++) s_Shapes[i] = default;
            s_ShapeCount = 0;
            s_Contacts.Clear();

            SendMessages();
        }

        private static void IntegrateBodies(float dt)
        {
            int write = 0;
            for (int i = 0; i < s_Bodies.Count; i++)
            {
                Rigidbody body = s_Bodies[i];
                if (body == null || IsTemplate(body)) continue;   // destroyed or part of a loaded prefab: dropped
                s_Bodies[write++] = body;
                if (body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    body.ClearForces();
                    continue;
                }
                body.Integrate(dt);
            }
            s_Bodies.RemoveRange(write, s_Bodies.Count - write);
        }

        private static void GatherShapes()
        {
            int write = 0;
            s_ShapeCount = 0;
            for (int i = 0; i < s_Colliders.Count; i++)
            {
                Collider c = s_Colliders[i];
                if (c == null || IsTemplate(c)) continue;     // destroyed or part of a loaded prefab: dropped
                s_Colliders[write++] = c;
                if (!Counts(c)) continue;

                if (s_ShapeCount == s_Shapes.Length) Array.Resize(ref s_Shapes, s_Shapes.Length * 2);
                ref Shape s = ref s_Shapes[s_ShapeCount++];
                c.GetWorldSphere(out s.center, out s.radius);
                s.collider = c;
                s.body = c.attachedRigidbody;
                s.id = c.GetInstanceID();
                s.bodyId = s.body != null ? s.body.GetInstanceID() : s.id;
                s.trigger = c.isTrigger;
                s.dynamic = s.body != null && !s.body.isKinematic;
                s.minX = s.center.x - s.radius;
                s.maxX = s.center.x + s.radius + ContactOffset;
                s.minY = s.center.y - s.radius;
                s.maxY = s.center.y + s.radius + ContactOffset;
            }
            s_Colliders.RemoveRange(write, s_Colliders.Count - write);
        }

        /// <summary>Sort-and-sweep on x, then an exact sphere test for each candidate pair.</summary>
        private static void FindPairs()
        {
            int n = s_ShapeCount;
            if (s_Order.Length < n)
            {
                s_Order = new int[s_Shapes.Length];
                s_OrderKeys = new float[s_Shapes.Length];
            }
            for (int i = 0; i < n; i++)
            {
                s_Order[i] = i;
                s_OrderKeys[i] = s_Shapes[i].minX;
            }
            Array.Sort(s_OrderKeys, s_Order, 0, n);

            for (int oi = 0; oi < n; oi++)
            {
                int i = s_Order[oi];
                float maxX = s_Shapes[i].maxX, minY = s_Shapes[i].minY, maxY = s_Shapes[i].maxY;
                for (int oj = oi + 1; oj < n; oj++)
                {
                    int j = s_Order[oj];
                    if (s_Shapes[j].minX > maxX) break;
                    if (s_Shapes[j].minY > maxY || s_Shapes[j].maxY < minY) continue;
                    TestPair(i, j);
                }
            }
        }

        private static void TestPair(int i, int j)
        {
            ref Shape a = ref s_Shapes[i];
            ref Shape b = ref s_Shapes[j];
            if (a.body is null && b.body is null) return;                       // static with static
            if (a.body is not null && ReferenceEquals(a.body, b.body)) return;  // same body

            Vector3 offset = a.center - b.center;
            float d2 = offset.sqrMagnitude;
            float sum = a.radius + b.radius;

            if (a.trigger || b.trigger)
            {
                if (d2 <= sum * sum)
                {
                    s_TriggersNext[PairKey(a.id, b.id)] = a.id < b.id
                        ? new ColliderPair(a.collider, b.collider)
                        : new ColliderPair(b.collider, a.collider);
                }
                return;
            }

            if (!a.dynamic && !b.dynamic) return;
            long bodyKey = PairKey(a.bodyId, b.bodyId);
            float limit = s_Touching.Contains(bodyKey) ? sum + ContactOffset : sum;
            if (d2 > limit * limit) return;

            float d = Mathf.Sqrt(d2);
            Vector3 normal = d > 1e-6f ? offset / d : Vector3.up;   // from b toward a
            var contact = new Contact
            {
                a = i,
                b = j,
                bodyKey = bodyKey,
                normal = normal,
                separation = d - sum,
                point = ((a.center - normal * a.radius) + (b.center + normal * b.radius)) * 0.5f,
            };
            if (a.bodyId > b.bodyId)
            {
                contact.a = j;
                contact.b = i;
                contact.normal = -normal;
            }
            s_Contacts.Add(contact);
            s_TouchingNext.Add(bodyKey);
        }

        /// <summary>
        /// Only OnTriggerEnter and OnTriggerExit are queued here; Unity also sends OnTriggerStay on
        /// each step an overlap lasts.
        /// </summary>
        private static void QueueTriggerMessages()
        {
            // Ended overlaps: reported only while both colliders still count.
            foreach (var entry in s_Triggers)
            {
                if (s_TriggersNext.ContainsKey(entry.Key)) continue;
                ColliderPair pair = entry.Value;
                if (!Counts(pair.a) || !Counts(pair.b)) continue;   // died, disabled, deactivated: forgotten
                QueueBothSides("OnTriggerExit", pair.a, pair.b);
            }
            // Begun overlaps.
            foreach (var entry in s_TriggersNext)
            {
                if (s_Triggers.ContainsKey(entry.Key)) continue;
                QueueBothSides("OnTriggerEnter", entry.Value.a, entry.Value.b);
            }
        }

        private static void QueueBothSides(string method, Collider a, Collider b)
        {
            QueueToSide(method, a, b);
            QueueToSide(method, b, a);
        }

        /// <summary>Queues the message to the collider's object and to its body's object if that is another.</summary>
        private static void QueueToSide(string method, Collider self, Collider other)
        {
            GameObject own = self.gameObject;
            s_Messages.Add(new Message { receiver = own, method = method, argument = other, self = self, other = other });
            Rigidbody body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, own))
            {
                s_Messages.Add(new Message { receiver = body.gameObject, method = method, argument = other, self = self, other = other });
            }
        }

        /// <summary>
        /// Only OnCollisionEnter is queued here; Unity also sends OnCollisionStay while a pair
        /// keeps touching and OnCollisionExit when it parts.
        /// </summary>
        private static void QueueCollisionMessages()
        {
            // Contacts of one body pair are reported together, once, on the step the pair begins to touch.
            Dictionary<long, List<int>> begun = null;
            List<long> begunOrder = null;
            for (int k = 0; k < s_Contacts.Count; k++)
            {
                long key = s_Contacts[k].bodyKey;
                if (s_Touching.Contains(key)) continue;
                begun ??= new Dictionary<long, List<int>>();
                begunOrder ??= new List<long>();
                if (!begun.TryGetValue(key, out List<int> list))
                {
                    list = new List<int>();
                    begun[key] = list;
                    begunOrder.Add(key);
                }
                list.Add(k);
            }
            if (begunOrder == null) return;

            foreach (long key in begunOrder)
            {
                List<int> group = begun[key];
                Contact first = s_Contacts[group[0]];
                Shape sa = s_Shapes[first.a];
                Shape sb = s_Shapes[first.b];
                Rigidbody bodyA = sa.body, bodyB = sb.body;
                Vector3 va = bodyA != null ? bodyA.velocity : Vector3.zero;
                Vector3 vb = bodyB != null ? bodyB.velocity : Vector3.zero;
                float wa = bodyA != null ? bodyA.InverseMass : 0f;
                float wb = bodyB != null ? bodyB.InverseMass : 0f;
                float reducedMass = wa + wb > 0f ? 1f / (wa + wb) : 0f;

                var contactsA = new ContactPoint[group.Count];
                var contactsB = new ContactPoint[group.Count];
                Vector3 normalSum = Vector3.zero;
                for (int k = 0; k < group.Count; k++)
                {
                    Contact c = s_Contacts[group[k]];
                    Collider ca = s_Shapes[c.a].collider, cb = s_Shapes[c.b].collider;
                    contactsA[k] = new ContactPoint(c.point, c.normal, c.separation, ca, cb);
                    contactsB[k] = new ContactPoint(c.point, -c.normal, c.separation, cb, ca);
                    normalSum += c.normal;
                }
                Vector3 n = normalSum.sqrMagnitude > 1e-12f ? normalSum.normalized : first.normal;
                // The impulse is estimated from the approach speed along the averaged normal
                // before ResolveContacts runs, not read back from the velocity changes that
                // ResolveContacts applies, as Unity's impulse is.
                float approach = Mathf.Max(0f, -Vector3.Dot(va - vb, n));
                Vector3 impulseA = n * (approach * reducedMass);

                var forA = new Collision(sb.collider, bodyB, contactsA, impulseA, va - vb);
                var forB = new Collision(sa.collider, bodyA, contactsB, -impulseA, vb - va);
                QueueCollisionSide(group, true, bodyA, forA);
                QueueCollisionSide(group, false, bodyB, forB);
            }
        }

        /// <summary>Queues OnCollisionEnter once to each object of one side: its touching colliders' objects and its body's.</summary>
        private static void QueueCollisionSide(List<int> group, bool sideA, Rigidbody body, Collision collision)
        {
            var receivers = new List<GameObject>(2);
            Contact first = s_Contacts[group[0]];
            Collider self = s_Shapes[sideA ? first.a : first.b].collider;
            Collider other = s_Shapes[sideA ? first.b : first.a].collider;
            for (int k = 0; k < group.Count; k++)
            {
                Contact c = s_Contacts[group[k]];
                GameObject go = s_Shapes[sideA ? c.a : c.b].collider.gameObject;
                if (!receivers.Exists(r => ReferenceEquals(r, go))) receivers.Add(go);
            }
            if (body != null)
            {
                GameObject go = body.gameObject;
                if (!receivers.Exists(r => ReferenceEquals(r, go))) receivers.Add(go);
            }
            foreach (GameObject go in receivers)
            {
                s_Messages.Add(new Message { receiver = go, method = "OnCollisionEnter", argument = collision, self = self, other = other });
            }
        }

        /// <summary>Pushes touching solid pairs apart by inverse mass and removes their approaching speed.</summary>
        private static void ResolveContacts()
        {
            // Only the velocity along the contact normal changes: there is no friction, unlike
            // Unity's default material with friction 0.6, and no bounce, which matches its default
            // bounciness of 0.
            for (int k = 0; k < s_Contacts.Count; k++)
            {
                Contact c = s_Contacts[k];
                ref Shape sa = ref s_Shapes[c.a];
                ref Shape sb = ref s_Shapes[c.b];
                Rigidbody bodyA = sa.body, bodyB = sb.body;
                float wa = bodyA != null ? bodyA.InverseMass : 0f;
                float wb = bodyB != null ? bodyB.InverseMass : 0f;
                float w = wa + wb;
                if (w <= 0f) continue;

                // Positions may have moved by earlier pushes this step.
                sa.collider.GetWorldSphere(out Vector3 ca, out float ra);
                sb.collider.GetWorldSphere(out Vector3 cb, out float rb);
                Vector3 offset = ca - cb;
                float d = offset.magnitude;
                float penetration = ra + rb - d;
                if (penetration < 0f) continue;
                Vector3 n = d > 1e-6f ? offset / d : c.normal;

                if (penetration > 0f)
                {
                    if (wa > 0f)
                    {
                        Transform t = bodyA.transform;
                        t.position = t.position + bodyA.FreezeVelocity(n * (penetration * wa / w));
                    }
                    if (wb > 0f)
                    {
                        Transform t = bodyB.transform;
                        t.position = t.position - bodyB.FreezeVelocity(n * (penetration * wb / w));
                    }
                }

                Vector3 va = bodyA != null ? bodyA.velocity : Vector3.zero;
                Vector3 vb = bodyB != null ? bodyB.velocity : Vector3.zero;
                float closing = Vector3.Dot(va - vb, n);
                if (closing < 0f)
                {
                    float j = -closing / w;
                    if (wa > 0f) bodyA.velocity = bodyA.FreezeVelocity(va + n * (j * wa));
                    if (wb > 0f) bodyB.velocity = bodyB.FreezeVelocity(vb - n * (j * wb));
                }
            }
        }

        private static void SendMessages()
        {
            if (s_Messages.Count == 0) return;
            Message[] batch = s_Messages.ToArray();
            s_Messages.Clear();
            foreach (Message m in batch)
            {
                // Earlier receivers may have destroyed, disabled or deactivated either side.
                if (!Counts(m.self) || !Counts(m.other)) continue;
                if (m.receiver == null || !m.receiver.activeInHierarchy) continue;
                m.receiver.SendMessage(m.method, m.argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        #endregion

        /// <summary>A collider takes part while alive, enabled and on an object active in the hierarchy.</summary>
        private static bool Counts(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        /// <summary>Prefab templates never take part (their clones register on their own).</summary>
        private static bool IsTemplate(Component c)
        {
            GameObject go = c.gameObject;
            return go is not null && go.isTemplate;
        }

        private static long PairKey(int a, int b)
        {
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }
    }
}
