/*
 * Fades a material's color from startColor to endColor along animCurve. The curve's input is the
 * number of seconds since the component was enabled or OnRefresh was last called.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TileReachableMatAnim : MonoBehaviour {
    public Material mat;
    public AnimationCurve animCurve;
    public Color startColor;
    public Color endColor;
    float startTime;

    void OnEnable() {
        startTime = Time.time;
    }

    void Update() {
        mat.color = Color.Lerp (startColor, endColor, animCurve.Evaluate(Time.time - startTime));
    }

    public void OnRefresh() {
        startTime = Time.time;
        mat.color = Color.Lerp (startColor, endColor, animCurve.Evaluate(Time.time - startTime));
    }
}
