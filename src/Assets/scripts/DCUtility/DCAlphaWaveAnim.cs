/*
 * Every interval seconds, recolours each Image between downColor and upColor by sampling
 * alphaCurve at the image's share of the array plus scaled elapsed time, so the colour pattern
 * moves along the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCAlphaWaveAnim : MonoBehaviour {
	public Image[] spriteArray;
	public AnimationCurve alphaCurve;
	public Color upColor;
	public Color downColor;
	public float animSpeed;
	public float interval;
    float startTime;
	float intervalTimer;

    
    void OnEnable() {
        startTime = Time.time;
		intervalTimer = Time.time + interval;
	}

	void Update () {
		if(Time.time > intervalTimer) {
			intervalTimer = Time.time + interval;
			float startVal = (Time.time - startTime) * animSpeed;
			for(int i = 0 ; i < spriteArray.Length ; i++) {
				// Example: with 4 images and startVal 0.5, the images sample the curve at 0.5,
				// 0.75, 1.0 and 1.25.
				spriteArray[i].color =  Color.Lerp(downColor, upColor, alphaCurve.Evaluate((float)i/(float)spriteArray.Length + startVal));
			}
		}
	}
}
