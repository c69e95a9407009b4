// Stand-in for the Unity engine (headless): JsonUtility, with the engine's serialization rules, over System.Text.Json.
#pragma warning disable SYSLIB0050 // the Serializable / NonSerialized flags are what the engine reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fields written and read: instance fields that are public or marked [SerializeField], not [NonSerialized], not
    /// readonly; of a primitive, string or enum (written as its number; a name is accepted when reading), a [Serializable]
    /// class or struct of the game or engine (Vector2, Vector3, Color...), or an array / List&lt;T&gt; of those. References to
    /// engine objects are skipped. Reading keeps the value of every field the text does not name.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            object o = Activator.CreateInstance(type, true);
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            // A root that is not a JSON object leaves the new instance at its defaults here,
            // whereas Unity throws an ArgumentException saying the JSON must represent an object
            // type; malformed text surfaces as the JsonException of System.Text.Json rather than
            // Unity's ArgumentException.
            ReadObject(doc.RootElement, o, 0);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            ReadObject(doc.RootElement, objectToOverwrite, 0);
        }

        // ---- which fields ----
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
                        list.Add(f);
            s_Fields[type] = list;
            return list;
        }

        static bool IsLeaf(Type t) => t.IsPrimitive || t == typeof(string) || t.IsEnum;

        /// <summary>
        /// Excluding engine object types drops such fields entirely, whereas Unity's ToJson writes
        /// an engine object reference as an object holding its instanceID.
        /// </summary>
        static bool IsComposite(Type t) =>
            !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsGenericTypeDefinition && (t.Attributes & TypeAttributes.Serializable) != 0
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static Type ElementType(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Supported(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && (IsLeaf(e) || IsComposite(e));
            return IsLeaf(t) || IsComposite(t);
        }

        // ---- writing ----
        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            Type e = ElementType(t);
            if (e != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
                w.WriteEndArray();
            }
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) { float f = (float)v; w.WriteNumberValue(float.IsFinite(f) ? f : 0f); }
            else if (t == typeof(double)) { double d = (double)v; w.WriteNumberValue(double.IsFinite(d) ? d : 0d); }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(System.Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (depth > MaxDepth) w.WriteNullValue();
            else WriteObject(w, v ?? Activator.CreateInstance(t, true), depth);
        }

        // ---- reading ----
        static void ReadObject(JsonElement el, object target, int depth)
        {
            if (el.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
                if (el.TryGetProperty(f.Name, out JsonElement v))
                {
                    try { f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target), depth + 1)); }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException)
                    { Debug.LogWarning($"JsonUtility: field '{f.Name}' of {target.GetType().Name} not read: {ex.Message}"); }
                }
        }

        static object ReadValue(JsonElement el, Type t, object existing, int depth)
        {
            Type e = ElementType(t);
            if (e != null)
            {
                if (el.ValueKind != JsonValueKind.Array) return existing;
                var items = new List<object>();
                foreach (JsonElement item in el.EnumerateArray()) items.Add(ReadValue(item, e, null, depth));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (t == typeof(string))
                return el.ValueKind == JsonValueKind.String ? el.GetString() : el.ValueKind == JsonValueKind.Null ? "" : el.GetRawText();
            if (t == typeof(bool))
                return el.ValueKind == JsonValueKind.True || (el.ValueKind == JsonValueKind.Number && el.GetDouble() != 0)
                    || (el.ValueKind == JsonValueKind.String && bool.TryParse(el.GetString(), out bool b) && b);
            if (t.IsEnum)
                return el.ValueKind == JsonValueKind.String ? Enum.Parse(t, el.GetString(), true) : Enum.ToObject(t, el.GetInt64());
            if (t.IsPrimitive)
            {
                string text = el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
                if (t == typeof(char)) return (char)long.Parse(text, CultureInfo.InvariantCulture);
                if (t == typeof(float) || t == typeof(double))
                    return System.Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            if (el.ValueKind != JsonValueKind.Object || depth > MaxDepth) return existing;
            // Like Unity, a class without a parameterless constructor is made without running one.
            object target = existing ?? (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
            ReadObject(el, target, depth);
            return target;
        }
    }
}
