/*
 * Copies an anchor's world position onto this object every frame. After Awake, change the anchor
 * through AnchorObj, since only it and Awake refresh the cached anchor transform.
 */
using UnityEngine;

[AddComponentMenu("ValtaLix/position/position link to Object")]
public class DCLinkPosition : MonoBehaviour {

	public GameObject anchorObj;
	
	public GameObject AnchorObj{
		get{ return anchorObj; }
		set{ anchorObj = value;
			if(anchorObj == null){
				anchorTransform = null;
			}else{
				anchorTransform = anchorObj.transform;
			}
		}
	}
	
	private Transform myTransform;
	private Transform anchorTransform;
	
	void Awake()
	{
		myTransform = transform;
		if(anchorObj != null)
		{
			anchorTransform = anchorObj.transform;
		}
	}
	
	public void Update()
	{
		if(anchorObj == null) return;
		
		myTransform.position = anchorTransform.position;
	}
}
