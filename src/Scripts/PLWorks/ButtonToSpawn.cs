/*
 * On a button action, spawns prefabObj from the named pool. It is placed at this object or at the
 * resolved parent, or spawned with no position given, and is parented under the resolved parent
 * unless dontBeChild is set.
 */
using UnityEngine;

public class DCButtonToSpawn : DCButtonToAction 
{
	public string poolName;
	public GameObject prefabObj;
	public Transform parentTransform;
	public string parentTag;
	public PositionType positionType;
	public bool dontBeChild;
	public enum PositionType{
		OwnerPos,
		ParentPos,
		Ignore
	}
	
	public override void ButtonAct()
	{
		// The parent is resolved once and cached in parentTransform. It comes from a tag lookup
		// when parentTag is set, otherwise it is this object's own transform.
		if( parentTransform == null)
		{
			if(!string.IsNullOrEmpty(parentTag))
			{
				parentTransform = GameObject.FindGameObjectWithTag(parentTag).transform;
			}else{
				parentTransform = this.transform;
			}
		}
		
		Transform obj = null;
		
		// For example, ParentPos with dontBeChild spawns at the parent's world position but leaves
		// the new object unparented.
		switch(positionType)
		{
		case PositionType.OwnerPos:
			if(dontBeChild)
			{
				obj = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabObj, this.transform.position, Quaternion.identity);
			}else{
				obj = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabObj, this.transform.position, Quaternion.identity, parentTransform);
			}
			break;
		case PositionType.ParentPos:
			if(dontBeChild)
			{
				obj = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabObj, parentTransform.position, Quaternion.identity);
			}else{
				obj = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabObj, parentTransform.position, Quaternion.identity, parentTransform);
			}
			break;
		case PositionType.Ignore:
			if(dontBeChild)
			{
				obj = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabObj);
			}else{
				obj = PathologicalGames.PoolManager.Pools[poolName].Spawn(prefabObj, parentTransform);
			}
			break;
		}
		
		// Every spawned instance ends with unit local scale, whatever its prefab or parent.
		obj.localScale = Vector3.one;
	}

}
