using UnityEngine;
using System.Collections.Generic;

// Scene objects by name: the listed objects, then the children of the anchors (active or not), then GameObject.Find.
// Prefabs by name: Resources.Load. Instances go under a tagged or given parent and are started with their arg.
public class GameObjectProvider : MonoBehaviour
{
	public static GameObjectProvider Instance;

	public GameObject[] sceneObjects = new GameObject[0];
	public string[] anchorTags = { "UIAnchor", "FieldUIAnchor" };

	Dictionary<string, GameObject> objectStock = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> prefabStock = new Dictionary<string, GameObject>();
	HashSet<GameObject> instanced = new HashSet<GameObject>();

	void Awake()
	{
		if (Instance != null || GameObject.FindGameObjectWithTag("StartScene") == null) Destroy(gameObject);
		else
		{
			Instance = this;
			foreach (GameObject go in sceneObjects)
			{
				if (go != null) objectStock[go.name] = go;
			}
		}
	}

	#region objects
	public GameObject GetObject(string name)
	{
		GameObject obj;
		if (objectStock.TryGetValue(name, out obj) && obj != null) return obj;

		for (int i = 0; i < anchorTags.Length && obj == null; i++)
		{
			GameObject anchor = GameObject.FindGameObjectWithTag(anchorTags[i]);
			Transform t = anchor != null ? anchor.transform.Find(name) : null;
			if (t != null) obj = t.gameObject;
		}
		if (obj == null) obj = GameObject.Find(name);
		if (obj != null) objectStock[name] = obj;
		return obj;
	}

	public GameObject GetPrefabObject(string name)
	{
		GameObject prefab;
		if (!prefabStock.TryGetValue(name, out prefab) || prefab == null)
		{
			prefab = (GameObject)Resources.Load(name, typeof(GameObject));
			if (prefab != null) prefabStock[name] = prefab;
		}
		return prefab;
	}

	public Sprite GetSprite(string name)
	{
		return SpriteProvider.Instance.GetSprite(name);
	}
	#endregion

	#region instance
	public GameObject InstancePrefab(string name, object arg, string parentTag)
	{
		return InstancePrefab(name, Vector3.zero, Quaternion.identity, arg, GameObject.FindGameObjectWithTag(parentTag));
	}

	public GameObject InstancePrefab(string name, object arg, GameObject parent)
	{
		return InstancePrefab(name, Vector3.zero, Quaternion.identity, arg, parent);
	}

	public GameObject InstancePrefab(string name, Vector3 pos, Quaternion rot, object arg, string parentTag)
	{
		return InstancePrefab(name, pos, rot, arg, GameObject.FindGameObjectWithTag(parentTag));
	}

	public GameObject InstancePrefab(string name, Vector3 pos, Quaternion rot, object arg, GameObject parent)
	{
		GameObject prefab = GetPrefabObject(name);
		if (prefab == null)
		{
			Debug.LogError("GameObjectProvider: no prefab " + name);
			return null;
		}
		GameObject obj = DCUtility.effectPop(prefab, parent != null ? parent.transform : null, pos, rot.eulerAngles);
		obj.name = name;
		instanced.Add(obj);
		StartupObject(obj, arg);
		return obj;
	}
	#endregion

	#region startup / quit / kill
	public void StartupObject(string name)
	{
		StartupObject(name, null);
	}

	public void StartupObject(string name, object arg)
	{
		GameObject obj = GetObject(name);
		if (obj == null)
		{
			Debug.LogError("GameObjectProvider: no object " + name);
			return;
		}
		StartupObject(obj, arg);
	}

	public void StartupObject(GameObject obj, object arg)
	{
		obj.SetActive(true);
		DCObject dc = obj.GetComponent<DCObject>();
		if (dc == null) return;
		if (arg == null) dc.Startup();
		else dc.Startup(arg);
	}

	public void QuitObject(string name)
	{
		GameObject obj = GetObject(name);
		if (obj != null) QuitObject(obj);
	}

	public void QuitObject(GameObject obj)
	{
		DCObject dc = obj.GetComponent<DCObject>();
		if (dc != null) dc.Quit();
		else obj.SetActive(false);
	}

	public void KillObject(GameObject obj)
	{
		instanced.Remove(obj);
		DCObject dc = obj.GetComponent<DCObject>();
		if (dc != null) dc.Kill();
		else Destroy(obj);
	}

	public void QuitAllActivedObject(string[] exceptNames)
	{
		List<GameObject> actived = new List<GameObject>();
		foreach (GameObject go in objectStock.Values)
		{
			if (go != null && !actived.Contains(go)) actived.Add(go);
		}
		foreach (string tag in anchorTags)
		{
			GameObject anchor = GameObject.FindGameObjectWithTag(tag);
			if (anchor == null) continue;
			foreach (Transform child in anchor.transform)
			{
				if (!actived.Contains(child.gameObject)) actived.Add(child.gameObject);
			}
		}
		foreach (GameObject go in actived)
		{
			if (!go.activeSelf || System.Array.IndexOf(exceptNames, go.name) >= 0) continue;
			if (instanced.Contains(go)) KillObject(go);
			else QuitObject(go);
		}
	}
	#endregion
}
