/*
 * Sets initial drag and angular drag on enable, then after time seconds applies the second pair
 * once; negative values leave that drag unchanged. Each enable restarts the timer.
 */
using UnityEngine;

public class DCAddDragByTime : MonoBehaviour {
	public float initDrag;
	public float initAngularDrag;
	public float drag;
	public float angularDrag;
	public float time;

	float endTime;

	bool isSetted = false;
	
	void OnEnable () {
		if (initDrag >= 0) rigidbody.drag = initDrag;
		if(initAngularDrag >= 0) rigidbody.angularDrag = initAngularDrag;
		isSetted = false;

		endTime = Time.time + time;
	}
	
	void Update () {
		if (isSetted) return;

		if (Time.time > endTime) {
			if (drag >= 0) rigidbody.drag = drag;
			if (angularDrag >= 0) rigidbody.angularDrag = angularDrag;
			isSetted = true;
		}
	}
}
