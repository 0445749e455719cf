/*
 * On enable, optionally zeroes the rigidbody's velocity and adds power as a force in local or
 * world axes. When everyframe is set, it keeps adding that force each frame, scaled by the
 * smoothed frame time.
 */
using UnityEngine;

public class DCAddVelocity : MonoBehaviour {
	public bool initVelocity;
	public bool isLocal;
	public Vector3 power;
	public bool everyframe;
	
	void OnEnable () {
		if (initVelocity) this.rigidbody.velocity = Vector3.zero;
		
		
		if (isLocal) this.rigidbody.AddRelativeForce(power);
		else this.rigidbody.AddForce(power);
	}

	void Update () {
		if (!everyframe) return;
		if (isLocal) this.rigidbody.AddRelativeForce(power * Time.smoothDeltaTime);
		else this.rigidbody.AddForce(power * Time.smoothDeltaTime);
	}
}
