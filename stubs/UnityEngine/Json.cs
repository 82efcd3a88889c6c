// Stand-in for the Unity engine (UnityEngine): Unity's serialization rules (fill-in, Instantiate copies) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        const int MaxDepth = 10;

        // The fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!Serializable(f.FieldType, 0)) continue;
                    list.Add(f);
                }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        static bool Serializable(Type t, int level)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (level == 0 && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), 1);
            if (level == 0 && IsList(t)) return Serializable(t.GetGenericArguments()[0], 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsArray || t.IsPointer) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t);
        }

        static object New(Type t) { return Activator.CreateInstance(t, true); }

        // Fills null serialized fields the way Unity's deserializer would leave them.
        internal static void FillIn(object o) { FillIn(o, 0); }

        static void FillIn(object o, int depth)
        {
            if (o == null || depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.FieldType.IsValueType) continue;
                object v = f.GetValue(o);
                object nv = Filled(v, f.FieldType, depth);
                if (!ReferenceEquals(v, nv)) f.SetValue(o, nv);
            }
        }

        static object Filled(object v, Type type, int depth)
        {
            if (type == typeof(string)) return v ?? "";
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = (Array)v ?? Array.CreateInstance(et, 0);
                if (IsPlainClass(et) || et == typeof(string))
                    for (int i = 0; i < a.Length; i++) a.SetValue(Filled(a.GetValue(i), et, depth + 1), i);
                return a;
            }
            if (IsList(type))
            {
                IList l = (IList)v ?? (IList)New(type);
                Type et = type.GetGenericArguments()[0];
                if (IsPlainClass(et) || et == typeof(string))
                    for (int i = 0; i < l.Count; i++) l[i] = Filled(l[i], et, depth + 1);
                return l;
            }
            if (IsPlainClass(type) && depth < MaxDepth)
            {
                if (v == null) v = New(type);
                FillIn(v, depth + 1);
            }
            return v;
        }

        // Copies serialized fields, remapping references to Unity objects that were copied too.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > MaxDepth) return null;
            Type t = v.GetType();
            if (v is Object uo)
            {
                object m;
                return map.TryGetValue(uo, out m) ? m : uo;
            }
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                IList nl = (IList)New(t);
                foreach (object e in (IList)v) nl.Add(Copy(e, map, depth + 1));
                return nl;
            }
            object copy = t.IsValueType ? v : New(t);
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            foreach (FieldInfo f in Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
            if (v is UnityEventBase ev) ((UnityEventBase)copy).CopyCalls(ev, map);
            return copy;
        }

        internal static Object CloneAsset(Object original)
        {
            if (original is Material m) return new Material(m);
            Object copy = (Object)New(original.GetType());
            CopyFields(original, copy, new Dictionary<object, object>());
            if (copy is ScriptableObject so) Engine.RegisterScriptable(so);
            return copy;
        }

        // ---- JSON ----

        internal static void Write(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (depth > MaxDepth) { w.WriteNullValue(); return; }
            if (type == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (type == typeof(float)) { float f = (float)v; if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNumberValue(0); return; }
            if (type == typeof(double)) { double d = (double)v; if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNumberValue(0); return; }
            if (type == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (type == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (type.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", Object.IsNull((Object)v) ? 0 : ((Object)v).GetInstanceID());
                w.WriteEndObject();
                return;
            }
            if (type.IsArray || IsList(type))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                    foreach (object e in (IList)v) Write(w, e, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (v == null) v = New(type);
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(v.GetType()))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(v), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        // Reads a JSON value into the given type; 'existing' is overwritten in place for classes.
        internal static object Read(JsonElement e, Type type, object existing, int depth)
        {
            try
            {
                if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
                if (type == typeof(bool))
                {
                    if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return e.GetBoolean();
                    return existing ?? false;
                }
                if (type.IsEnum)
                {
                    if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, e.GetInt64());
                    if (e.ValueKind == JsonValueKind.String) return Enum.Parse(type, e.GetString());
                    return existing;
                }
                if (type.IsPrimitive)
                {
                    if (e.ValueKind == JsonValueKind.Number)
                        return Convert.ChangeType(type == typeof(float) || type == typeof(double) ? (object)e.GetDouble() : e.GetDecimal(), type, CultureInfo.InvariantCulture);
                    if (e.ValueKind == JsonValueKind.String)
                        return Convert.ChangeType(e.GetString(), type, CultureInfo.InvariantCulture);
                    return existing;
                }
                if (typeof(Object).IsAssignableFrom(type)) return existing;
                if (type.IsArray || IsList(type))
                {
                    if (e.ValueKind != JsonValueKind.Array) return existing;
                    Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    List<object> items = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object init = IsPlainClass(et) ? New(et) : et.IsValueType ? Activator.CreateInstance(et) : null;
                        items.Add(Filled(Read(item, et, init, depth + 1), et, depth + 1));
                    }
                    if (type.IsArray)
                    {
                        Array a = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        return a;
                    }
                    IList l = (IList)New(type);
                    foreach (object o in items) l.Add(o);
                    return l;
                }
                if (e.ValueKind != JsonValueKind.Object || depth > MaxDepth) return existing;
                object target = existing ?? New(type);
                foreach (FieldInfo f in Fields(target.GetType()))
                {
                    JsonElement fe;
                    if (!e.TryGetProperty(f.Name, out fe)) continue;
                    f.SetValue(target, Read(fe, f.FieldType, f.GetValue(target), depth + 1));
                }
                return target;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException || ex is InvalidOperationException)
            {
                return existing;
            }
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Serialization.Write(w, obj, obj.GetType(), 0);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (JsonDocument doc = Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                Serialization.Read(doc.RootElement, objectToOverwrite.GetType(), objectToOverwrite, 0);
            }
            Serialization.FillIn(objectToOverwrite);
        }

        static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }
    }
}
