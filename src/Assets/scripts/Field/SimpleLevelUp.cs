using UnityEngine;
using UnityEngine.UI;

public class SimpleLevelUp : MonoBehaviour
{
	public Image faceImage;
	public Text nameText;
	public Text lvText;
	public Text statText;

	public void Init(CharData data, int atkUp, int defUp, int conUp)
	{
		faceImage.sprite = data.GetOriginal().faceIconSprite;
		nameText.text = Localization.Get(data.fullName);
		lvText.text = string.Format("LV {0}", data.Level + 1);
		statText.text = string.Format("{0} <color=lime>+{1}</color> {2} <color=lime>+{3}</color> {4} <color=lime>+{5}</color>",
			Localization.Get("ATK"), atkUp, Localization.Get("DEF"), defUp, Localization.Get("CON"), conUp);
	}
}
