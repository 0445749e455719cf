/*
 * On each enable, starts the legacy clip startAnim at either a fixed startTime or a random point
 * between 0 and the clip length, at the given speed; an empty startAnim does nothing.
 */
using UnityEngine;

[AddComponentMenu("ValtaLix/anim/animOption")]
public class DCAddAnimOption : MonoBehaviour {
    public string startAnim;
    public float startTime;
    public bool isRandomStart;
    public float speed = 1;
    public void OnEnable() {
        if (string.IsNullOrEmpty(startAnim)) return;

        animation[startAnim].time = isRandomStart ? Random.Range(0, animation[startAnim].length) : startTime;
        animation[startAnim].speed = speed;
        animation.Play(startAnim);
    }

    
}
