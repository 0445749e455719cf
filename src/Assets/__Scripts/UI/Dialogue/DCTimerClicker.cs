/*
 * Counts down limitTime seconds from each enable, updating a whole-second label and a fill gauge,
 * then clicks activeButton once when time runs out. With isRealTime set it uses real time and
 * ignores the time scale.
 */
using UnityEngine;

public class DCTimerClicker : MonoBehaviour {
	public UnityEngine.UI.Text timerText;
	public float limitTime;
	public UnityEngine.UI.Image gaugeImage;
	public UnityEngine.UI.Button activeButton;
	public bool isRealTime;
	
	private float timer = 0.0f;
	private float startRealTime = 0.0f;
	private bool isStart = false;
	
	void OnEnable()
	{
		timer = 0;
		startRealTime = Time.realtimeSinceStartup;
		isStart = true;
	}
	
	void Update()
	{
		if(isStart == true)
		{
			if(isRealTime)	timer = Time.realtimeSinceStartup - startRealTime;
			else			timer += Time.deltaTime;
			
			// With limitTime 5 and timer 2.3, the label reads 3 and the fill is 0.54.
			timerText.text = Mathf.Ceil(Mathf.Max(limitTime - timer,0)).ToString();
			gaugeImage.fillAmount = (limitTime - timer) / limitTime;
			
			if(timer > limitTime)
			{
				isStart = false;
				activeButton.onClick.Invoke();
			}
		}
	}
}
