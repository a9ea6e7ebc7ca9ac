// Stand-in for Unity's Resources.Load; no part of the game. Assets are files under Resources/ beside
// the program: "<path>.bytes" is a TextAsset, "<path>.json" fills the public fields of the requested
// type, and a "<path>.json" holding {"prefab": ...} describes a GameObject that Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>
        /// With the type Object, a .json file loads only if it holds a prefab, whereas Unity's
        /// untyped Load returns whatever asset is at the path.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The same instance on every call; null when no file has the path.</summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            Object asset;
            if (loaded.TryGetValue(key, out asset)) return asset;
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".bytes") && type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset { bytes = File.ReadAllBytes(file + ".bytes") };
            }
            else if (File.Exists(file + ".json"))
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file + ".json")))
                {
                    JsonElement prefab;
                    if (document.RootElement.TryGetProperty("prefab", out prefab)) asset = BuildPrefab(prefab, null);
                    else if (!type.IsAbstract && type != typeof(Object)) asset = (Object)Read(document.RootElement, type);
                }
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        /// <summary>{"name", "position", "rotation" (Euler), "scale", "components": [{"type", fields...}], "children": [...]}.
        /// The template lives outside the scene; it never awakes or updates.</summary>
        private static GameObject BuildPrefab(JsonElement element, Transform parent)
        {
            JsonElement value;
            GameObject go = new GameObject(element.TryGetProperty("name", out value) ? value.GetString() : "Prefab", false);
            if (parent != null) go.transform.parent = parent;
            if (element.TryGetProperty("position", out value)) go.transform.localPosition = (Vector3)Read(value, typeof(Vector3));
            if (element.TryGetProperty("rotation", out value)) go.transform.localRotation = Quaternion.Euler((Vector3)Read(value, typeof(Vector3)));
            if (element.TryGetProperty("scale", out value)) go.transform.localScale = (Vector3)Read(value, typeof(Vector3));
            if (element.TryGetProperty("components", out value))
            {
                foreach (JsonElement description in value.EnumerateArray())
                {
                    Type type = ComponentType(description.GetProperty("type").GetString());
                    Component component = go.GetComponent(type);
                    if (component == null || component.GetType() != type) component = go.AddComponent(type);
                    Fill(component, description);
                }
            }
            if (element.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray()) BuildPrefab(child, go.transform);
            }
            return go;
        }

        private static Type ComponentType(string typeName)
        {
            Type type;
            if (componentTypes.TryGetValue(typeName, out type)) return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type candidate in assembly.GetTypes())
                {
                    if (candidate.Name == typeName && typeof(Component).IsAssignableFrom(candidate)) type = candidate;
                }
            }
            if (type == null) throw new ArgumentException("No component type named " + typeName);
            componentTypes[typeName] = type;
            return type;
        }

        /// <summary>Reads a value of the type: numbers, strings, enums by name, arrays and lists,
        /// vectors, colours and rects as number arrays, RectOffset as [left, right, top, bottom], a
        /// GUIContent as its text, a GUIStyle as "skin path:style name", other assets by their
        /// Resources path or inline, and classes and structs field by field.</summary>
        private static object Read(JsonElement element, Type type)
        {
            if (element.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return element.GetString();
            if (type == typeof(bool)) return element.GetBoolean();
            if (type == typeof(int)) return element.GetInt32();
            if (type == typeof(float)) return element.GetSingle();
            if (type.IsEnum) return Enum.Parse(type, element.GetString());
            if (type.IsArray)
            {
                List<object> items = ReadList(element, type.GetElementType());
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in ReadList(element, type.GetGenericArguments()[0])) list.Add(item);
                return list;
            }
            if (element.ValueKind == JsonValueKind.Array)
            {
                float[] n = new float[4];
                int count = 0;
                foreach (JsonElement number in element.EnumerateArray()) n[count++] = number.GetSingle();
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                if (type == typeof(Color)) return new Color(n[0], n[1], n[2], count > 3 ? n[3] : 1f);
                if (type == typeof(RectOffset)) return new RectOffset((int)n[0], (int)n[1], (int)n[2], (int)n[3]);
            }
            if (type == typeof(GUIContent) && element.ValueKind == JsonValueKind.String) return new GUIContent(element.GetString());
            if (type == typeof(GUIStyle) && element.ValueKind == JsonValueKind.String)
            {
                string[] skinAndStyle = element.GetString().Split(':');
                GUISkin skin = (GUISkin)Load(skinAndStyle[0], typeof(GUISkin));
                GUIStyle style = skin != null ? skin.FindStyle(skinAndStyle[1]) : null;
                if (style == null) throw new ArgumentException("No style " + element.GetString());
                return style;
            }
            if (typeof(Object).IsAssignableFrom(type) && element.ValueKind == JsonValueKind.String)
            {
                Object asset = Load(element.GetString(), type);
                if (asset == null) throw new FileNotFoundException("No asset at Resources/" + element.GetString() + " for " + type.Name);
                return asset;
            }
            if (type == typeof(Texture)) type = typeof(Texture2D);
            object result = Activator.CreateInstance(type, true);
            Fill(result, element);
            return result;
        }

        private static List<object> ReadList(JsonElement element, Type itemType)
        {
            List<object> items = new List<object>();
            foreach (JsonElement item in element.EnumerateArray()) items.Add(Read(item, itemType));
            return items;
        }

        private static void Fill(object target, JsonElement element)
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                if (property.Name == "type" && target is Component) continue;
                FieldInfo field = target.GetType().GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
                PropertyInfo setter = target.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field != null) field.SetValue(target, Read(property.Value, field.FieldType));
                else if (setter != null && setter.CanWrite) setter.SetValue(target, Read(property.Value, setter.PropertyType));
                else throw new ArgumentException(target.GetType().Name + " has no field " + property.Name);
            }
        }
    }
}
