/*
 * Shows on-screen hit counts for five targets from a shared static array, each with its integer
 * share of the total.
 */
using UnityEngine;

/// <summary>
/// 타겟타겟
/// </summary>
public class TargetTimeTest : MonoBehaviour
{
	public static int[] targetHit = new int[5];

    /// <summary>
    /// 초기화작업
    /// </summary>
    void Start()
    {
    }

	void OnGUI()
	{
		int sum = targetHit[0] + targetHit[1] + targetHit[2] + targetHit[3] + targetHit[4];
		// Nothing is drawn before any hit, which also keeps the percentage division from dividing
		// by zero.
		if(sum <= 0){
			return;
		}
		// Integer math truncates: counts 1,1,1 give 33% each.
		GUI.Label (new Rect(10,310,200,20), "targetHit#0 : " + targetHit[0] + "(" + targetHit[0]*100/sum + "%)");
		GUI.Label (new Rect(10,330,200,20), "targetHit#1 : " + targetHit[1] + "(" + targetHit[1]*100/sum + "%)");
		GUI.Label (new Rect(10,350,200,20), "targetHit#2 : " + targetHit[2] + "(" + targetHit[2]*100/sum + "%)");
		GUI.Label (new Rect(10,370,200,20), "targetHit#3 : " + targetHit[3] + "(" + targetHit[3]*100/sum + "%)");
		GUI.Label (new Rect(10,390,200,20), "targetHit#4 : " + targetHit[4] + "(" + targetHit[4]*100/sum + "%)");
	}
	
    // Update is called once per frame
    void Update()
    {
    }
}
