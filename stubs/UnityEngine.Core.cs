// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), messages by reflection, coroutine handles, Instantiate (deep copy) and Destroy, Debug.
// The frame loop that drives them is in UnityEngine.Loop.cs, the view loader in UnityEngine.Resources.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		internal Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.name = name + "(Clone)"; return o; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj != null) FrameLoop.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			return FrameLoop.objects.Where(g => g.activeInHierarchy)
				.SelectMany<GameObject, Object>(g => type.IsInstanceOfType(g) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType)).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool inScene;
		Transform t;
		public string tag { get; set; }
		public int layer { get; set; }
		public bool activeSelf { get; private set; }
		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name) : this(name, true, typeof(Transform)) { }
		internal GameObject(string name, bool inScene, Type transformType)
		{
			this.name = name;
			this.inScene = inScene;
			tag = "Untagged";
			activeSelf = true;
			t = (Transform)Activator.CreateInstance(transformType, true);
			t.gameObject = this;
			this.components.Add(t);
			if (inScene) FrameLoop.objects.Add(this);
		}

		internal bool ActiveChain { get { return activeSelf && (t.parentT == null || t.parentT.gameObject.ActiveChain); } }
		public bool activeInHierarchy { get { return inScene && !destroyed && ActiveChain; } }
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			FrameLoop.Refresh(this);
		}
		internal void SetActiveRaw(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component
		{
			Component c = AddRaw(typeof(T));
			FrameLoop.Refresh(c);
			return (T)c;
		}
		internal Component AddRaw(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		Transform ReplaceTransform(Type type)
		{
			if (t.GetType() == type) return t;
			Transform n = (Transform)Activator.CreateInstance(type, true), o = t;
			n.gameObject = this;
			n.CopyTransform(o);
			n.parentT = o.parentT;
			if (o.parentT != null) o.parentT.children[o.parentT.children.IndexOf(o)] = n;
			n.children.AddRange(o.children);
			foreach (Transform c in n.children) c.parentT = n;
			components[components.IndexOf(o)] = n;
			o.destroyed = true;
			return t = n;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Subtree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) yield break;
			yield return this;
			foreach (Transform c in t.children.ToArray())
				foreach (GameObject g in c.gameObject.Subtree(includeInactive)) yield return g;
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string methodName) { Messages.Send(this, methodName, false, null, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, true, value, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, false, null, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, true, value, options, 0); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, false, null, options, 1); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, true, value, options, 1); }

		// "a/b/c" matches an active object named c whose parent is b under a; a leading "/" anchors at a root
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject g in FrameLoop.objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				Transform x = g.transform;
				int i = path.Length - 1;
				while (i >= 0 && x != null && x.name == path[i]) { x = x.parentT; i--; }
				if (i < 0 && (!name.StartsWith("/") || x == null)) return g;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FrameLoop.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
	}

	public class Component : Object
	{
		internal bool awoken, live, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; if (gameObject != null) FrameLoop.Refresh(this); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return FrameLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, false, null); }
		Coroutine StartCoroutine(string methodName, bool hasValue, object value)
		{
			object[] args;
			MethodInfo m = Messages.Match(GetType(), methodName, hasValue, value, out args);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return FrameLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { FrameLoop.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void StopAllCoroutines() { FrameLoop.StopCoroutines(c => c.owner == this); }
	}

	// A plain hierarchy: world = parent world position + parent rotation * (parent scale * local).
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal void CopyTransform(Transform o) { localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; }
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPos); }
			set { localPos = parentT == null ? value : Divide(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0); }

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentT)) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentRaw(parent);
			if (worldPositionStays) { position = p; rotation = r; localScl = parentT == null ? s : Divide(s, parentT.lossyScale); }
			if (wasActive != gameObject.activeInHierarchy) FrameLoop.Refresh(gameObject);
		}
		internal void SetParentRaw(Transform parent)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = parent;
			if (parent != null) parent.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform Find(string name)
		{
			Transform x = this;
			foreach (string part in name.Split('/'))
				if ((x = x.children.FirstOrDefault(c => c.name == part)) == null) return null;
			return x;
		}
		public Transform FindChild(string name) { return Find(name); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetSiblingIndex(int index)
		{
			if (parentT == null) return;
			List<Transform> list = parentT.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: a stack of enumerators (nested IEnumerators run inside) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, atEndOfFrame;
		internal int frame;
		internal float until;
		internal Coroutine waitFor;

		internal bool Ready { get { return !done && !atEndOfFrame && frame < Time.frameCount && Time.time >= until && (waitFor == null || waitFor.done); } }
		internal void Advance()
		{
			atEndOfFrame = false;
			waitFor = null;
			while (stack.Count > 0 && !done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				frame = Time.frameCount;
				until = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0f;
				atEndOfFrame = y is WaitForEndOfFrame;
				waitFor = y as Coroutine;
				return;
			}
			done = true;
		}
	}

	// SendMessage family and by-name method lookup (public or not, in the class or its bases, 0 or 1 argument).
	static class Messages
	{
		internal static void Send(GameObject go, string method, bool hasValue, object value, SendMessageOptions options, int direction)
		{
			IEnumerable<GameObject> targets = direction > 0 ? go.Subtree(false) : new[] { go };
			bool received = false;
			foreach (GameObject g in targets.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed) continue;
					object[] args;
					MethodInfo m = Match(mb.GetType(), method, hasValue, value, out args);
					if (m == null) continue;
					received = true;
					if (args == null) { Debug.LogError("Failed to call function " + method + " of class " + mb.GetType().Name + ": wrong arguments"); continue; }
					Invoke(mb, m, args);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + go.name + ")");
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return cache[(type, name)] = list.ToArray();
		}

		// the method to call and its arguments; args is null when the only method needs an argument that was not given
		internal static MethodInfo Match(Type type, string name, bool hasValue, object value, out object[] args)
		{
			args = null;
			MethodInfo[] ms = Methods(type, name);
			if (hasValue)
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					object v;
					if (ps.Length == 1 && Convert(value, ps[0].ParameterType, out v)) { args = new[] { v }; return m; }
				}
			MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (none != null) { args = new object[0]; return none; }
			return ms.FirstOrDefault();
		}

		internal static bool Convert(object value, Type t, out object result)
		{
			result = value;
			if (value == null) return !t.IsValueType;
			if (t.IsInstanceOfType(value)) return true;
			try
			{
				if (t.IsEnum) { result = value is string ? Enum.Parse(t, (string)value, true) : Enum.ToObject(t, value); return true; }
				if (value is IConvertible && (t.IsPrimitive || t == typeof(string) || t == typeof(decimal)))
				{ result = System.Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture); return true; }
			}
			catch (Exception) { }
			return false;
		}
	}

	// Instantiate: a deep copy of the object tree. Components get their serialized fields copied (for the engine's own
	// component types: all fields but [NonSerialized]); lists, arrays and [Serializable] objects are copied deeply,
	// references to objects of the copied tree point at the copies, other engine objects are kept.
	static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
			if (src == null) return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(new[] { src }, map)[0];
			copy.name = src.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, worldStays);
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			FrameLoop.Refresh(copy);
			return (Object)map[original];
		}

		// copies the trees of the given roots into the scene (no lifecycle yet), fills map original -> copy
		internal static GameObject[] Copy(GameObject[] roots, Dictionary<object, object> map, bool inScene = true)
		{
			GameObject[] copies = roots.Select(r => CopyTree(r, map, inScene)).ToArray();
			foreach (KeyValuePair<object, object> p in map.ToArray())
				if (p.Key is Component) CopyFields(p.Key, p.Value, map, true);
			return copies;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, bool inScene)
		{
			GameObject g = new GameObject(src.name, inScene, src.transform.GetType());
			g.tag = src.tag;
			g.layer = src.layer;
			g.SetActiveRaw(src.activeSelf);
			map[src] = g;
			foreach (Component c in src.components)
				map[c] = c is Transform ? g.transform : g.AddRaw(c.GetType());
			g.transform.CopyTransform(src.transform);
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, map, inScene).transform.SetParentRaw(g.transform);
			return g;
		}

		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
		static FieldInfo[] Fields(Type type, bool component)
		{
			FieldInfo[] found;
			if (fieldCache.TryGetValue((type, component), out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				if (component && engine && (t == typeof(Component) || t == typeof(Transform) || t == typeof(MonoBehaviour))) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (component && !engine && !(f.IsPublic && !f.IsInitOnly) && !IsSerializeField(f)) continue;
					list.Add(f);
				}
			}
			return fieldCache[(type, component)] = list.ToArray();
		}
		internal static bool IsSerializeField(FieldInfo f) { return f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField"); }

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool component)
		{
			foreach (FieldInfo f in Fields(from.GetType(), component))
			{
				object v;
				if (CopyValue(f.GetValue(from), map, out v)) f.SetValue(to, v);
			}
		}

		// false: the value is not copied (the copy keeps its own initial value), like Unity with unserializable fields
		static bool CopyValue(object v, Dictionary<object, object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
			object mapped;
			if (map.TryGetValue(v, out mapped)) { result = mapped; return true; }
			if (v is Object || v is MemberInfo || v.GetType().IsValueType) return true;
			Type t = v.GetType();
			if (v is Delegate || !(t.IsArray || t.IsSerializable || t.Assembly == typeof(Object).Assembly)) return false;
			if (v is Array)
			{
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = result = c;
				for (int i = 0; i < a.Length; i++) { object e; CopyValue(a.GetValue(i), map, out e); c.SetValue(e, i); }
				return true;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = result = copy;
			CopyFields(v, copy, map, false);
			return true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { FrameLoop.Errors.Add(message + ""); Write("Error: " + message); }
		public static void LogException(Exception exception) { LogError(exception); }
		static void Write(object message) { Console.Out.WriteLine(message); }
	}
}
