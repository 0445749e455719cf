using UnityEngine;
using UnityEngine.UI;

public class QuickMenuSlot : MonoBehaviour
{
	public string		fitItemId;
	public GameObject	activator;
	public Text			countText;
	public Button		useButton;

	[HideInNormalInspector]
	public ItemData		itemData;

	public void Init(ItemData data)
	{
		itemData = data;
		countText.text = ItemData.IsNullOrEmpty(data) ? "0" : data.overlapCount.ToString();
		useButton.interactable = !ItemData.IsNullOrEmpty(data);
	}

	public void ButtonAct_Use()
	{
		if (ItemData.IsNullOrEmpty(itemData))
		{
			return;
		}
		itemData.Use();
		activator.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
	}
}
