/*
 * Drives the main camera rig. On enable it fits the field camera to the screen aspect. In floor
 * mode it follows the player's height through the Y anchor each frame; entering battle mode resets
 * the anchor and stops that following.
 */
using UnityEngine;

public class MainCamControl : MonoBehaviour {
	
	public Transform playerAnchor;
	public Transform yPosAnchor;
	public Animator camAnim;
	
	bool isBattleMode;
	Vector3 originalYpos;

	public Camera fieldCam;
	
	void Awake() {
		originalYpos = yPosAnchor.localPosition;
	}

	void OnEnable() {
		// A height/width ratio of 0.6 or less gives size 5, and 0.75 or more gives 6.2; values
		// between are linear, so 0.675 gives 5.6.
		fieldCam.orthographicSize = Mathf.Lerp(5f, 6.2f, Mathf.InverseLerp(0.6f, 0.75f, ((float)Screen.height) / ((float)Screen.width)));
	}

	public void EnterFloorMode() {
		isBattleMode = false;
	}

	public void EnterBattleMode() {
		isBattleMode = true;
		yPosAnchor.localPosition = originalYpos;
	}

	public void FxCritical(bool isPartyAttack) {
		if(isPartyAttack) {
			camAnim.Play("cri-party", -1, 0);
		} else {
			camAnim.Play("cri-mob", -1, 0);
		}
	}
	
	void Update() {
		if(isBattleMode || playerAnchor == null) {
			return;
		}
		// Player y from −1 to 2.2 maps, clamped, to an anchor height of 0.44 to 0.90.
		float value = Mathf.InverseLerp(-1f, 2.2f, playerAnchor.position.y)*0.46f + 0.44f;
		yPosAnchor.localPosition = new Vector3(0, value, 0);
	}

	public void CamMove(float xDelta) {

	}
}
