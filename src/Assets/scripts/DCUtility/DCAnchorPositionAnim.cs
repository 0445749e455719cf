/*
 * Moves a RectTransform's anchored position between pos1 and pos2, driven by animCurve evaluated
 * at seconds since the last enable. Lerp clamps the curve value, so values below 0 stay at pos1
 * and values above 1 stay at pos2.
 */
using UnityEngine;

public class DCAnchorPositionAnim : MonoBehaviour {
    public Vector3 pos1;
    public Vector3 pos2;
    public AnimationCurve animCurve;
    public RectTransform targetObject;

    RectTransform myTransform;

    float startTime;

    void Awake() {
        if (targetObject == null) targetObject = transform as RectTransform;
	}

    void OnEnable() {
        startTime = Time.time;
        // Applying the curve at time zero here places the target before the first Update runs.
        targetObject.anchoredPosition3D = Vector3.Lerp(pos1, pos2, animCurve.Evaluate(Time.time - startTime));
	}

    void Update() {
        targetObject.anchoredPosition3D = Vector3.Lerp(pos1, pos2, animCurve.Evaluate(Time.time - startTime));
	}
}
