// Stand-in for Unity: calls the script messages (Awake, OnEnable, Start, updates, OnDisable, OnDestroy, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Script messages are found by reflection among parameterless methods declared from the
    /// script's own type up to MonoBehaviour, and each lookup result, a miss included, is cached
    /// per type and name.
    /// </summary>
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

        internal static void Reset() => pendingStart.Clear();

        static MethodInfo Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
                }
                if (found != null) break;
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name) != null;

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, null);
                // Any message that returns an IEnumerator is started as a coroutine while the
                // behaviour is active and enabled, Awake and Update included, whereas Unity does
                // not run Awake as a coroutine.
                if (result is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Engine.ReportException(e.InnerException ?? e);
            }
        }

        static readonly Dictionary<(Type, string, Type), MethodInfo> sendCache = new Dictionary<(Type, string, Type), MethodInfo>();

        static MethodInfo FindReceiver(Type type, string name, Type argType)
        {
            if (sendCache.TryGetValue((type, name, argType), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))))
                    {
                        found = m;
                        break;
                    }
                }
            }
            sendCache[(type, name, argType)] = found;
            return found;
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindReceiver(mb.GetType(), name, value?.GetType());
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Engine.ReportException(e.InnerException ?? e);
            }
            return true;
        }

        internal static void RefreshActive(GameObject go)
        {
            if (go.isTemplate || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.lifecycleActive)
            {
                go.lifecycleActive = now;
                if (now) Activate(go);
                else Deactivate(go);
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                RefreshActive(child.gameObjectField);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                pendingStart.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabledField && !mb.onEnableCalled && !mb.destroyed && mb.gameObjectField.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                Coroutines.StopAll(mb);
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObjectField == null || !mb.gameObjectField.lifecycleActive) return;
            if (mb.enabledField && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabledField && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void RunStarts()
        {
            for (int round = 0; round < 10 && pendingStart.Count > 0; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed || mb.started) { pendingStart.Remove(mb); continue; }
                    if (!mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    pendingStart.Remove(mb);
                    any = true;
                    Call(mb, "Start");
                }
                if (!any) break;
            }
        }

        internal static void CallAll(string name)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (go.destroyed || !go.lifecycleActive) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.started && mb.onEnableCalled && !mb.destroyed && go.lifecycleActive && Has(mb, name)) Call(mb, name);
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObjectField?.components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            MarkInactive(go);
            DestroyTree(go);
            go.transformField.parentField?.children.Remove(go.transformField);
            go.transformField.parentField = null;
        }

        static void MarkInactive(GameObject go)
        {
            if (go.lifecycleActive)
            {
                go.lifecycleActive = false;
                Deactivate(go);
            }
            foreach (Transform child in go.transformField.children.ToArray()) MarkInactive(child.gameObjectField);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
            }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            Engine.Unregister(go);
            foreach (Transform child in go.transformField.children.ToArray()) DestroyTree(child.gameObjectField);
        }
    }
}
