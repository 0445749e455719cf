// Stand-in for PoolManager (PathologicalGames): named spawn pools that reuse despawned instances of a prefab
// (Object.Instantiate once, then SetActive), sending OnSpawned/OnDespawned like the real one.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool Create(string poolName)
		{
			GameObject owner = new GameObject(poolName + "Pool");
			SpawnPool pool = owner.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			Add(pool);
			return pool;
		}

		public bool ContainsKey(string poolName) { return pools.ContainsKey(poolName) && pools[poolName] != null; }
		public SpawnPool this[string poolName] { get { return pools[poolName]; } }

		internal void Add(SpawnPool pool) { if (!string.IsNullOrEmpty(pool.poolName)) pools[pool.poolName] = pool; }
		internal void Remove(SpawnPool pool) { SpawnPool p; if (pools.TryGetValue(pool.poolName, out p) && p == pool) pools.Remove(pool.poolName); }
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		readonly List<Transform> spawned = new List<Transform>();
		readonly Dictionary<GameObject, List<Transform>> despawned = new Dictionary<GameObject, List<Transform>>();
		readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
		readonly Dictionary<string, GameObject> prefabByName = new Dictionary<string, GameObject>();
		int totalCount;

		public Transform group { get { return transform; } }

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "");
			PoolManager.Pools.Add(this);
		}

		void OnDestroy() { PoolManager.Pools.Remove(this); }

		public Transform Spawn(GameObject prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }
		public Transform Spawn(GameObject prefab, Transform parent) { return Spawn(prefab, Vector3.zero, Quaternion.identity, parent); }
		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab, pos, rot, null); }
		public Transform Spawn(string prefabName) { return Spawn(FindPrefab(prefabName), Vector3.zero, Quaternion.identity, null); }
		public Transform Spawn(string prefabName, Transform parent) { return Spawn(FindPrefab(prefabName), Vector3.zero, Quaternion.identity, parent); }
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent) { return Spawn(FindPrefab(prefabName), pos, rot, parent); }

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			if (prefab == null) return null;
			prefabByName[prefab.name] = prefab;
			List<Transform> free;
			if (!despawned.TryGetValue(prefab, out free)) despawned[prefab] = free = new List<Transform>();
			free.RemoveAll(t => t == null);
			Transform inst;
			if (free.Count > 0)
			{
				inst = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
			else
			{
				inst = ((GameObject)Object.Instantiate(prefab, pos, rot)).transform;
				inst.name += (++totalCount).ToString("#000");
				prefabOf[inst] = prefab;
			}
			inst.parent = parent != null ? parent : group;
			inst.position = pos;
			inst.rotation = rot;
			spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		GameObject FindPrefab(string prefabName)
		{
			GameObject prefab;
			if (!prefabByName.TryGetValue(prefabName, out prefab)) prefab = Resources.Load<GameObject>(prefabName);
			if (prefab == null) Debug.LogError("SpawnPool " + poolName + ": no prefab " + prefabName);
			return prefab;
		}

		public bool IsSpawned(Transform instance) { return instance != null && spawned.Contains(instance); }

		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance)) { Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " is not spawned here"); return; }
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.parent = group;
			despawned[prefabOf[instance]].Add(instance);
		}

		public void DespawnAll()
		{
			spawned.RemoveAll(t => t == null);
			foreach (Transform t in spawned.ToArray()) Despawn(t);
		}
	}
}
