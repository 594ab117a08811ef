// Stand-in for Unity: serialized fields. Builds prefabs and assets from JSON, clones hierarchies for
// Instantiate (references into the clone are remapped), and leaves no serialized list, array or
// [Serializable] object null, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Interface and object fields are never serialized here, even with [SerializeReference],
        /// which in Unity lets such a field hold a serializable class instance by reference.
        /// </summary>
        static readonly Type[] EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static Dictionary<string, Type> types;

        // ---------- which fields are serialized ----------

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsInterface || t.IsPointer) return false;
            // Arrays and lists are checked only by element type, so nested collections such as
            // int[][] or List<List<int>> count as serialized here, unlike Unity, which skips them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            // Of generic types only List<> passes, so a field of a closed generic [Serializable]
            // class such as Wrapper<int> is skipped here, whereas Unity can serialize such a
            // field.
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
            if (IsEngineType(t) && t.IsValueType) return true;
            return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
        }

        static bool IsSerializableClass(Type t)
            => !t.IsValueType && !t.IsArray && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
               && (typeof(UnityEventBase).IsAssignableFrom(t) || (!t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true));

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !EngineBases.Contains(t) && t != typeof(System.ValueType) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            found = list.ToArray();
            fieldCache[type] = found;
            return found;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null && !f.IsStatic) return f;
            }
            return null;
        }

        // ---------- no null collections ----------

        internal static void FillNulls(object target, int depth = 0)
        {
            // Nested objects are filled only down to depth 6, the top object counting as 0;
            // Unity's serializer stops at a depth of 10 instead.
            if (target == null || depth > 6) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(t)) FillNulls(value, depth + 1);
            }
        }

        // ---------- Instantiate ----------

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                var assetMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                CopyFields(asset, copy, assetMap);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            GameObject clone = CloneTree(source, null, map, created);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            foreach (GameObject go in created)
            {
                foreach (Component c in go.components) FillNulls(c);
            }
            Transform t = clone.transformField;
            if (parent != null)
            {
                Vector3 worldPosition = t.position;
                Quaternion worldRotation = t.rotation;
                t.parentField = parent;
                parent.children.Add(t);
                if (worldPositionStays)
                {
                    t.position = worldPosition;
                    t.rotation = worldRotation;
                }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (GameObject go in created)
            {
                go.isTemplate = false;
                go.lifecycleActive = false;
                Engine.Register(go);
            }
            Lifecycle.RefreshActive(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            Transform st = source.transformField;
            var go = new GameObject(source.name, true, st is RectTransform)
            {
                tag = source.tag,
                layer = source.layer,
                activeSelfField = source.activeSelfField
            };
            created.Add(go);
            Transform t = go.transformField;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectField = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children) CloneTree(child.gameObjectField, t, map, created);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is UnityEventBase unityEvent)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(value.GetType(), true);
                copy.CopyPersistentFrom(unityEvent, target => target != null && map.TryGetValue(target, out Object m) ? m : target);
                return copy;
            }
            if (value is Array array)
            {
                Type element = array.GetType().GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                Type element = value.GetType().GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            Type actual = value.GetType();
            if (actual.IsValueType)
            {
                if (IsEngineType(actual)) return value;
                object boxed = Activator.CreateInstance(actual);
                CopyFields(value, boxed, map);
                return boxed;
            }
            object instance = Activator.CreateInstance(actual, true);
            CopyFields(value, instance, map);
            return instance;
        }

        // ---------- loading from JSON ----------

        internal static Type FindType(string name)
        {
            if (types == null || !types.ContainsKey(name)) BuildTypes();
            return types.TryGetValue(name, out Type t) ? t : null;
        }

        static void BuildTypes()
        {
            try { AppDomain.CurrentDomain.Load("Assembly-CSharp"); } catch (Exception) { }
            types = new Dictionary<string, Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != typeof(Object).Assembly && !assembly.GetReferencedAssemblies().Any(a => a.Name == "UnityEngine")) continue;
                Type[] all;
                try { all = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                foreach (Type t in all)
                {
                    if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
                    types[t.Name] = t;
                }
            }
        }

        sealed class Context
        {
            public string path;
            public GameObject root;
        }

        internal static Object LoadAsset(string path, JsonElement json, Action<Object> register)
        {
            var ctx = new Context { path = path };
            if (json.TryGetProperty("type", out JsonElement typeName) && typeName.ValueKind == JsonValueKind.String)
            {
                Type type = FindType(typeName.GetString());
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Debug.LogError($"Resources/{path}: unknown asset type {typeName}");
                    return null;
                }
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = System.IO.Path.GetFileName(path);
                register(asset);
                FillFields(asset, json, ctx, null, "type");
                return asset;
            }
            var fills = new List<(object target, JsonElement fields, GameObject holder)>();
            GameObject root = BuildObject(json, null, false, fills, ctx);
            ctx.root = root;
            register(root);
            foreach (var (target, fields, holder) in fills) FillFields(target, fields, ctx, holder, null);
            foreach ((object target, _, _) in fills) FillNulls(target);
            return root;
        }

        static bool IsUiType(Type t) => t != null && (t.Namespace == "UnityEngine.UI" || t.Name == "CanvasGroup");

        static GameObject BuildObject(JsonElement json, Transform parent, bool parentRect, List<(object, JsonElement, GameObject)> fills, Context ctx)
        {
            string name = json.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
            bool hasComponents = json.TryGetProperty("components", out JsonElement components) && components.ValueKind == JsonValueKind.Object;
            bool rect = parentRect;
            if (hasComponents)
            {
                foreach (JsonProperty p in components.EnumerateObject())
                {
                    if (p.Name == "RectTransform" || IsUiType(FindType(p.Name))) rect = true;
                }
            }
            var go = new GameObject(name, true, rect);
            if (json.TryGetProperty("active", out JsonElement active)) go.activeSelfField = active.GetBoolean();
            if (json.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (parent != null)
            {
                go.transformField.parentField = parent;
                parent.children.Add(go.transformField);
            }
            if (hasComponents)
            {
                foreach (JsonProperty p in components.EnumerateObject())
                {
                    if (p.Name == "Transform" || p.Name == "RectTransform")
                    {
                        fills.Add((go.transformField, p.Value, go));
                        continue;
                    }
                    Type type = FindType(p.Name);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError($"Resources/{ctx.path}: unknown component {p.Name} on {name}");
                        continue;
                    }
                    Component c = go.AddComponent(type);
                    fills.Add((c, p.Value, go));
                }
            }
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) BuildObject(child, go.transformField, rect, fills, ctx);
            }
            return go;
        }

        static void FillFields(object target, JsonElement json, Context ctx, GameObject holder, string skip)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            Type type = target.GetType();
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == skip) continue;
                if (target is Transform t && SetTransform(t, p)) continue;
                FieldInfo field = FindField(type, p.Name);
                if (field != null)
                {
                    field.SetValue(target, Convert(p.Value, field.FieldType, ctx, holder, field.GetValue(target)));
                    continue;
                }
                PropertyInfo property = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(p.Value, property.PropertyType, ctx, holder, null));
                    continue;
                }
                Debug.LogError($"Resources/{ctx.path}: {type.Name} has no field {p.Name}");
            }
        }

        static bool SetTransform(Transform t, JsonProperty p)
        {
            switch (p.Name)
            {
                case "localPosition": t.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), null, null, null); return true;
                case "localEulerAngles": t.localEulerAngles = (Vector3)Convert(p.Value, typeof(Vector3), null, null, null); return true;
                case "localScale": t.localScale = (Vector3)Convert(p.Value, typeof(Vector3), null, null, null); return true;
                case "sizeDelta" when t is RectTransform r: r.sizeDelta = (Vector2)Convert(p.Value, typeof(Vector2), null, null, null); return true;
                case "anchoredPosition" when t is RectTransform r: r.anchoredPosition = (Vector2)Convert(p.Value, typeof(Vector2), null, null, null); return true;
                default: return false;
            }
        }

        static float[] Numbers(JsonElement json) => json.EnumerateArray().Select(e => (float)e.GetDouble()).ToArray();

        static object Convert(JsonElement json, Type type, Context ctx, GameObject holder, object existing)
        {
            if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ToString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, json.GetInt32()) : Enum.Parse(type, json.GetString());
            }
            if (type.IsPrimitive) return System.Convert.ChangeType(json.GetDouble(), type);
            if (json.ValueKind == JsonValueKind.Array && type.IsValueType)
            {
                float[] v = Numbers(json);
                if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
                if (type == typeof(Vector2Int)) return new Vector2Int((int)v[0], (int)v[1]);
                if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
                if (type == typeof(Quaternion)) return v.Length == 3 ? Quaternion.Euler(v[0], v[1], v[2]) : new Quaternion(v[0], v[1], v[2], v[3]);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(json.GetString(), type, ctx, holder);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var unityEvent = (UnityEventBase)(existing ?? Activator.CreateInstance(type, true));
                foreach (JsonElement call in json.EnumerateArray())
                {
                    Object target = Reference(call.GetProperty("target").GetString(), typeof(GameObject), ctx, holder);
                    bool hasArg = call.TryGetProperty("arg", out JsonElement arg);
                    object argument = !hasArg ? null
                        : arg.ValueKind == JsonValueKind.Number ? arg.GetDouble()
                        : arg.ValueKind == JsonValueKind.String ? arg.GetString()
                        : (object)arg.GetBoolean();
                    unityEvent.AddPersistent(target, call.GetProperty("method").GetString(), argument, hasArg);
                }
                return unityEvent;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JsonElement[] items = json.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], element, ctx, holder, null), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray()) list.Add(Convert(item, element, ctx, holder, null));
                return list;
            }
            object instance = Activator.CreateInstance(type, true);
            FillFields(instance, json, ctx, holder, null);
            if (!type.IsValueType) FillNulls(instance);
            return instance;
        }

        static Object Reference(string text, Type type, Context ctx, GameObject holder)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (text.StartsWith("@")) return Resources.Load(text.Substring(1), type);
            GameObject go = FindPath(text, ctx, holder);
            if (go == null)
            {
                Debug.LogError($"Resources/{ctx.path}: no object at path {text}");
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            Component c = go.GetComponent(type);
            if (c == null) Debug.LogError($"Resources/{ctx.path}: no {type.Name} at path {text}");
            return c;
        }

        static GameObject FindPath(string path, Context ctx, GameObject holder)
        {
            if (ctx.root == null) return null;
            string[] parts = path.Split('/');
            Transform current = parts[0] == ".." && holder != null ? holder.transformField : ctx.root.transformField;
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                if (part == "." || part == "") continue;
                if (part == "..")
                {
                    current = current.parentField;
                    if (current == null) return null;
                    continue;
                }
                Transform next = current.Find(part);
                if (next == null && i == 0 && part == ctx.root.name) continue;
                if (next == null) return null;
                current = next;
            }
            return current.gameObjectField;
        }
    }
}
