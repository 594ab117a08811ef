/*
 * Publish/subscribe hub held in a persistent singleton and keyed by type. Handlers are stored as
 * delegates per event type T. Publish looks up the list for typeof(T) and calls each entry as
 * Action<T>, so a handler only gets events published with exactly that static type. The structs
 * below are the event payloads and carry the celestial bodies involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventManager : BaseSingleton<EventManager> {
    // 事件处理器字典
    private Dictionary<Type, List<Delegate>> eventHandlers = new Dictionary<Type, List<Delegate>>();

    // 调用处理器
    private void InvokeHandlers<T>(Type eventType, T eventData) {
        if(eventHandlers.ContainsKey(eventType)) {
            // 创建副本避免枚举期间修改
            var handlersCopy = new List<Delegate>(eventHandlers[eventType]);
            // Each handler runs inside its own try, so a handler that throws is logged and the
            // rest still run.
            foreach(var handler in handlersCopy) {
                try {
                    (handler as Action<T>)?.Invoke(eventData);
                }
                catch(Exception ex) {
                    Debug.LogError($"Error invoking event handler for {eventType}: {ex}");
                }
            }
        }
    }

    // 订阅事件
    public void Subscribe<T>(Action<T> handler) {
        var type = typeof(T);
        if(!eventHandlers.ContainsKey(type)) {
            eventHandlers[type] = new List<Delegate>();
        }

        // An equal delegate that is already subscribed is ignored, so each handler runs at most
        // once per Publish.
        if(!eventHandlers[type].Contains(handler)) {
            eventHandlers[type].Add(handler);
        }
    }
    
    // 取消订阅
    public void Unsubscribe<T>(Action<T> handler) {
        Type type = typeof(T);
        if(eventHandlers.ContainsKey(type)) {
            // Removing a handler that was never added does no harm; the list is dropped only once
            // it becomes empty.
            eventHandlers[type].Remove(handler);
            // 清理空列表
            if(eventHandlers[type].Count == 0) {
                eventHandlers.Remove(type);
            }
        }
    }

    // 触发事件
    public void Publish<T>(T eventData) {
        Type type = typeof(T);
        InvokeHandlers(type, eventData);
    }
}

public struct EnterGravityRangeEvent {
    public CelestialEntity center;
    public CelestialEntity visitor;

    public EnterGravityRangeEvent(CelestialEntity center, CelestialEntity visitor) {
        this.center = center;
        this.visitor = visitor;
    }
}

public struct ExitGravityRangeEvent {
    public CelestialEntity center;
    public CelestialEntity visitor;

    public ExitGravityRangeEvent(CelestialEntity center, CelestialEntity visitor) {
        this.center = center;
        this.visitor = visitor;
    }
}

public struct CelestialInitEvent {
    public CelestialEntity celestial;
}

public struct CelestialDeadEvent {
    public CelestialEntity celestial;
}
