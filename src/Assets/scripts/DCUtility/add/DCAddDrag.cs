/*
 * Sets the rigidbody's drag and angular drag to initial values on enable, then switches them once
 * to a second pair when the position is within tolerance of the target on every enabled axis. A
 * negative value leaves that drag unchanged. With no axis enabled, the switch is marked done at
 * once and the second pair is never applied.
 */
using UnityEngine;

public class DCAddDrag : MonoBehaviour {
	public float initDrag;
	public float initAngularDrag;
	public float drag;
	public float angularDrag;
	public bool isLocal;
	
	public bool useX;
	public bool useY;
	public bool useZ;
	
	public float posX;
	public float posY;
	public float posZ;
	public float tolerance;

	bool isSetted = false;
	
	void OnEnable () {
		if (initDrag >= 0) rigidbody.drag = initDrag;
		if(initAngularDrag >= 0) rigidbody.angularDrag = initAngularDrag;

		isSetted = !(useX || useY || useZ);
	}
	
	void Update () {
		if (isSetted) return;
		
		Vector3 checkGroup = isLocal ? transform.localPosition : transform.position;
		
		// A distance at or above tolerance on any used axis keeps waiting, so a tolerance of 0 can
		// never be met.
		if (useX && Mathf.Abs(checkGroup.x - posX) >= tolerance) return;
		if (useY && Mathf.Abs(checkGroup.y - posY) >= tolerance) return;
		if (useZ && Mathf.Abs(checkGroup.z - posZ) >= tolerance) return;
		
		if (drag >= 0) rigidbody.drag = drag;
		if (angularDrag >= 0) rigidbody.angularDrag = angularDrag;

		isSetted = true;
	}
}
