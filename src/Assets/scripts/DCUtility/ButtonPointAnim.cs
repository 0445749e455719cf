/*
 * Makes a pointer bob by switching its anchored position between the start position and a shifted
 * one every intervalTime seconds.
 */
using UnityEngine;


public class ButtonPointAnim : MonoBehaviour
{
    public RectTransform pointObject;
    public float intervalTime = 0.3f;

    public float offset = 4.0f;
    /// <summary>
    /// x값이 오프셋만큼 이동
    /// </summary>
    public bool x = true;
    /// <summary>
    /// y값이 오프셋만큼 이동
    /// </summary>
    public bool y = false;

    Vector2 originalPos;

    float oldRealTime;
    float realDelta;
    float timer;
    bool currentStat = false;
    void Awake()
    {
        if (pointObject == null)
            pointObject = this.transform as RectTransform;
        originalPos = pointObject.anchoredPosition;
        timer = 0;
        // Real time is used, so the motion keeps going when Time.timeScale is zero.
        oldRealTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        realDelta = Time.realtimeSinceStartup - oldRealTime;
        timer += realDelta;
        oldRealTime = Time.realtimeSinceStartup;
        // The timer resets to zero, which drops any overshoot. The first switch sets the start
        // position and the second the shift: with offset 4 and only x on, that shift is (4, 0).
        if (timer > intervalTime)
        {
            if (currentStat == true)
            {
                currentStat = false;
                pointObject.anchoredPosition = originalPos + new Vector2(x ? offset : 0, y ? offset : 0);
            }
            else
            {
                currentStat = true;
                pointObject.anchoredPosition = originalPos;
            }
            timer = 0;
        }
    }

}
