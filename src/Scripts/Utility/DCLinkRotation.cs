/*
 * Copies an anchor's world rotation onto this object every frame. After Awake, change the anchor
 * through AnchorObj, since only it and Awake refresh the cached anchor transform.
 */
using UnityEngine;

[AddComponentMenu("ValtaLix/rotation/rotation link to Object")]
public class DCLinkRotation : MonoBehaviour {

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
		
		myTransform.rotation = anchorTransform.rotation;
	}
}
