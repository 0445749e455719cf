using UnityEngine;
using UnityEngine.UI;

public class WordBalloon : MonoBehaviour
{
	public Text wordText;
	public Image balloonImage;

	public void Init(string word, Color textColor, Color balloonColor)
	{
		wordText.text = word;
		wordText.color = textColor;
		balloonImage.color = balloonColor;
	}
}
