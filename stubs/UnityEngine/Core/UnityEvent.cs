// Stand-in for Unity: UnityEvent with persistent calls, set from data: a target object and a method name, with an optional argument.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistent(Object target, string method, object argument, bool hasArgument)
            => persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument, hasArgument = hasArgument });

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                var candidates = new List<object>();
                // A GameObject target is searched through its components, and the first public
                // method of that name whose parameters fit is called; the GameObject's own methods
                // are not tried, unlike Unity, where a persistent call names one object, which may
                // be the GameObject itself.
                if (call.target is GameObject go) candidates.AddRange(go.GetComponents<Component>());
                else candidates.Add(call.target);
                bool done = false;
                foreach (object target in candidates)
                {
                    foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (m.Name != call.method) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        object[] args;
                        if (ps.Length == 0) args = null;
                        else if (ps.Length == 1 && call.hasArgument) args = new[] { Convert.ChangeType(call.argument, ps[0].ParameterType) };
                        else if (ps.Length == dynamicArgs.Length) args = dynamicArgs;
                        else continue;
                        try
                        {
                            m.Invoke(target, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            Engine.ReportException(e.InnerException ?? e);
                        }
                        done = true;
                        break;
                    }
                    if (done) break;
                }
                if (!done) Debug.LogError($"UnityEvent: no method {call.method} on {call.target.name}");
            }
        }

        internal void CopyPersistentFrom(UnityEventBase source, Func<Object, Object> remap)
        {
            persistentCalls = new List<PersistentCall>();
            foreach (PersistentCall call in source.persistentCalls)
            {
                persistentCalls.Add(new PersistentCall { target = remap(call.target), method = call.method, argument = call.argument, hasArgument = call.hasArgument });
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}
