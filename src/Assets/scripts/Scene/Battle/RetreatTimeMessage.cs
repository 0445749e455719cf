using UnityEngine;
using UnityEngine.UI;

public class RetreatTimeMessage : MonoBehaviour
{
	public Text timeText;

	public void Init(float remainTime)
	{
		gameObject.SetActive(true);
		timeText.text = string.Format(Localization.Get("retreatTime"), Mathf.CeilToInt(remainTime));
	}
}
