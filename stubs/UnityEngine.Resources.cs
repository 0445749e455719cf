// Stand-in for the Unity engine (UnityEngine): Resources.Load over the game's own plain files under
// <app dir>/Resources (views = prefabs and scenes as JSON, text files as TextAsset, blank art assets), and WWW (a local file).
// View file: {"name","tag","layer","active","position":[x,y,z],"rotation":[euler],"scale":[x,y,z],
//   "components":[{"type":"Name","field":value,...}],"children":[...]}; a scene file: {"roots":[...]};
// an entry of "roots" or "children" may be "$name": the view of file name.json nested there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		// views give the loaded template (not in the scene: Instantiate it), texts a TextAsset, art a blank asset
		public static Object Load(string path, Type type)
		{
			bool any = type == typeof(Object);
			if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = ViewLoader.LoadView(path);
				if (g != null) return any || type == typeof(GameObject) ? g : g.GetComponent(type);
				if (!any) return null;
			}
			if (any || type == typeof(TextAsset)) return ViewLoader.LoadText(path);
			return ViewLoader.Asset(type, path.Substring(path.LastIndexOf('/') + 1));
		}
		internal static void Reset() { ViewLoader.cache.Clear(); }
	}

	static class ViewLoader
	{
		internal static readonly Dictionary<string, object> cache = new Dictionary<string, object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static T Cached<T>(string key, Func<T> make) where T : class
		{
			object o;
			if (!cache.TryGetValue(key, out o)) cache[key] = o = make();
			return (T)o;
		}

		internal static TextAsset LoadText(string path)
		{
			return Cached("text:" + path, () =>
			{
				string file = new[] { ".txt", ".json", ".csv", ".bytes", "" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
				if (file == null) return null;
				byte[] bytes = File.ReadAllBytes(file);
				return new TextAsset { name = Path.GetFileName(path), text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') };
			});
		}

		// a blank asset (Sprite, Texture2D, AudioClip, Material...) with that name; blank art is 256 x 256 pixels
		internal static Object Asset(Type type, string name)
		{
			return Cached("asset:" + type.FullName + ":" + name, () =>
			{
				ConstructorInfo c = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(x => x.GetParameters().Length).First();
				Object o = (Object)c.Invoke(c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
				o.name = name;
				if (o is Texture) ((Texture)o).width = ((Texture)o).height = 256;
				if (o is Sprite) ((Sprite)o).rect = new Rect(0, 0, 256, 256);
				return o;
			});
		}

		internal static GameObject LoadView(string path) { return Cached("view:" + path, () => { GameObject[] r = Build(path, false); return r == null ? null : r[0]; }); }
		internal static GameObject[] LoadScene(string name) { return Cached("scene:" + name, () => Build(name, true)); }

		static GameObject[] Build(string path, bool scene)
		{
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file)) return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
			{
				JsonElement rootsElement, root = doc.RootElement;
				if (root.ValueKind != JsonValueKind.Object || root.TryGetProperty("roots", out rootsElement) != scene) return null;
				return new Builder { file = path, scene = scene }.Run(scene ? rootsElement.EnumerateArray().ToArray() : new[] { root }, Path.GetFileName(path));
			}
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			Type[] all = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !Framework(a.GetName().Name))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.ToArray();
			t = all.FirstOrDefault(x => x.FullName != null && (x.FullName == name || x.FullName.Replace('+', '.') == name))
				?? all.Where(x => x.Name == name).OrderBy(x => x.Namespace == null ? 0 : x.Namespace.StartsWith("UnityEngine") ? 1 : 2).FirstOrDefault();
			if (t != null) types[name] = t;
			return t;
		}
		static bool Framework(string assembly) { return assembly.StartsWith("System") || assembly.StartsWith("Microsoft") || assembly == "mscorlib" || assembly == "netstandard"; }

		class Builder
		{
			internal string file;
			internal bool scene;
			GameObject[] roots;
			readonly List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();

			internal GameObject[] Run(JsonElement[] elements, string defaultName)
			{
				roots = elements.Select(e => Make(e, defaultName, null)).ToArray();
				foreach (KeyValuePair<object, JsonElement> p in pending) SetMembers(p.Key, p.Value);
				return roots;
			}

			GameObject Make(JsonElement e, string defaultName, Transform parent)
			{
				JsonElement v;
				if (e.ValueKind == JsonValueKind.String)
				{
					// "$name": the view of another file nested here (a nested prefab)
					GameObject view = LoadView(e.GetString().TrimStart('$'));
					if (view == null) throw new Exception("view " + file + ": no view " + e.GetString());
					GameObject nested = Cloner.Copy(new[] { view }, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), false)[0];
					if (parent != null) nested.transform.SetParentRaw(parent);
					return nested;
				}
				GameObject g = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : defaultName, false, typeof(Transform));
				if (parent != null) g.transform.SetParentRaw(parent);
				foreach (JsonProperty p in e.EnumerateObject())
				{
					switch (p.Name)
					{
						case "name": case "components": case "children": break;
						case "tag": g.tag = p.Value.GetString(); break;
						case "layer": g.layer = p.Value.GetInt32(); break;
						case "active": g.SetActiveRaw(p.Value.GetBoolean()); break;
						case "position": g.transform.localPosition = (Vector3)Value(p.Value, typeof(Vector3), "position"); break;
						case "rotation": g.transform.localEulerAngles = (Vector3)Value(p.Value, typeof(Vector3), "rotation"); break;
						case "scale": g.transform.localScale = (Vector3)Value(p.Value, typeof(Vector3), "scale"); break;
						default: Debug.LogWarning("view " + file + ": unknown key " + p.Name + " on " + g.name); break;
					}
				}
				if (e.TryGetProperty("components", out v))
					foreach (JsonElement c in v.EnumerateArray())
					{
						string typeName = c.GetProperty("type").GetString();
						Type t = FindType(typeName);
						if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("view " + file + ": no component type " + typeName); continue; }
						pending.Add(new KeyValuePair<object, JsonElement>(g.AddRaw(t), c));
					}
				if (e.TryGetProperty("children", out v))
					foreach (JsonElement c in v.EnumerateArray()) Make(c, "GameObject", g.transform);
				return g;
			}

			void SetMembers(object target, JsonElement e)
			{
				foreach (JsonProperty p in e.EnumerateObject())
				{
					if (p.Name == "type" && Member(target.GetType(), "type") == null) continue;
					MemberInfo m = Member(target.GetType(), p.Name);
					string where = target.GetType().Name + "." + p.Name;
					if (m == null) { Debug.LogWarning("view " + file + ": no field " + where); continue; }
					try
					{
						if (m is FieldInfo) ((FieldInfo)m).SetValue(target, Value(p.Value, ((FieldInfo)m).FieldType, where));
						else ((PropertyInfo)m).SetValue(target, Value(p.Value, ((PropertyInfo)m).PropertyType, where));
					}
					catch (Exception x) { Debug.LogError("view " + file + ": " + where + ": " + (x.InnerException ?? x).Message); }
				}
			}

			// a public or [SerializeField] field, else a public settable property
			static MemberInfo Member(Type type, string name)
			{
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
					if (f != null && (f.IsPublic || Cloner.IsSerializeField(f))) return f;
				}
				PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
				return p != null && p.CanWrite ? p : null;
			}

			object Value(JsonElement v, Type t, string where)
			{
				if (v.ValueKind == JsonValueKind.Null) return null;
				if (v.ValueKind == JsonValueKind.String)
				{
					string s = v.GetString();
					if (typeof(Object).IsAssignableFrom(t))
					{
						if (s.StartsWith("#")) return Reference(s.Substring(1), t, where);
						if (s.StartsWith("$")) return Resources.Load(s.Substring(1), t);
						if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) throw new Exception("\"#path\" or \"$resource\" expected");
						return Asset(t, s);
					}
					if (t == typeof(string) || t == typeof(object)) return s;
					if (t.IsEnum) return Enum.Parse(t, s, true);
				}
				if (t == typeof(string)) return v.ToString();
				if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
				if (t == typeof(bool)) return v.GetBoolean();
				if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
				if (t == typeof(object)) return v.ValueKind == JsonValueKind.Number ? (object)v.GetDouble() : v.ValueKind == JsonValueKind.True;
				MethodInfo op = t.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && Fits(m.GetParameters()[0].ParameterType, v));
				if (op != null) return op.Invoke(null, new[] { Value(v, op.GetParameters()[0].ParameterType, where) });
				if (t == typeof(AnimationCurve))
				{
					JsonElement keys = v.ValueKind == JsonValueKind.Object ? v.GetProperty("keys") : v;
					return new AnimationCurve(keys.EnumerateArray().Select(k => k.EnumerateArray().Select(x => x.GetSingle()).ToArray())
						.Select(k => k.Length >= 4 ? new Keyframe(k[0], k[1], k[2], k[3]) : new Keyframe(k[0], k[1])).ToArray());
				}
				if (v.ValueKind == JsonValueKind.Array)
				{
					JsonElement[] items = v.EnumerateArray().ToArray();
					if (t.IsArray)
					{
						Array a = Array.CreateInstance(t.GetElementType(), items.Length);
						for (int i = 0; i < items.Length; i++) a.SetValue(Value(items[i], t.GetElementType(), where), i);
						return a;
					}
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList list = (IList)Activator.CreateInstance(t);
						foreach (JsonElement i in items) list.Add(Value(i, t.GetGenericArguments()[0], where));
						return list;
					}
					// Vector2/3/4, Quaternion ([x,y,z,w] or euler [x,y,z]), Color, Rect...: the constructor taking that many floats
					object[] floats = items.Select(i => (object)i.GetSingle()).ToArray();
					if (t == typeof(Quaternion) && floats.Length == 3) return Quaternion.Euler((float)floats[0], (float)floats[1], (float)floats[2]);
					ConstructorInfo c = t.GetConstructors().FirstOrDefault(x => x.GetParameters().Length == floats.Length && x.GetParameters().All(p => p.ParameterType == typeof(float)));
					if (c != null) return c.Invoke(floats);
				}
				if (v.ValueKind == JsonValueKind.Object)
				{
					JsonElement typeName;
					Type actual = t;
					if (v.TryGetProperty("type", out typeName) && Member(t, "type") == null) actual = FindType(typeName.GetString());
					if (actual == null || !t.IsAssignableFrom(actual)) throw new Exception("no type " + typeName + " for " + t.Name);
					object o = actual.IsValueType || actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(actual, true) : RuntimeHelpers.GetUninitializedObject(actual);
					SetMembers(o, v);
					return o;
				}
				throw new Exception("cannot make a " + t.Name + " from " + v.GetRawText());
			}

			static bool Fits(Type p, JsonElement v)
			{
				return v.ValueKind == JsonValueKind.String ? p == typeof(string)
					: v.ValueKind == JsonValueKind.Number ? p.IsPrimitive && p != typeof(bool) && p != typeof(char)
					: (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) && p == typeof(bool);
			}

			// "#" the root, "#a/b" a descendant (in a scene the first name is a root's), "#a/b:Type" a given component there
			Object Reference(string path, Type t, string where)
			{
				string component = null;
				int colon = path.LastIndexOf(':');
				if (colon >= 0) { component = path.Substring(colon + 1); path = path.Substring(0, colon); }
				string[] parts = path.Split(new[] { '/' }, 2);
				GameObject root = scene ? roots.FirstOrDefault(r => r.name == parts[0]) : roots[0];
				string rest = scene ? (parts.Length > 1 ? parts[1] : "") : path;
				Transform x = root == null ? null : rest == "" ? root.transform : root.transform.Find(rest);
				if (x == null) throw new Exception("no object #" + path);
				if (component != null) return x.gameObject.GetComponent(component);
				if (t == typeof(GameObject) || t == typeof(Object)) return x.gameObject;
				Component c = x.gameObject.GetComponent(t);
				if (c == null) throw new Exception("no " + t.Name + " on #" + path);
				return c;
			}
		}
	}

	// reads a local file (file:// url or path) at once
	public class WWW
	{
		public readonly string url;
		public byte[] bytes { get; private set; }
		public WWW(string url)
		{
			this.url = url;
			try { bytes = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url); }
			catch (Exception) { bytes = new byte[0]; }
		}
		// the size is read from a PNG header; the pixels are not decoded
		public Texture2D texture
		{
			get
			{
				bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				Func<int, int> be = i => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];
				return new Texture2D(png ? be(16) : 0, png ? be(20) : 0) { name = Path.GetFileName(url) };
			}
		}
	}
}
