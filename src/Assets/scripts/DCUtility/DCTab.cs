using UnityEngine;

public class DCTab : MonoBehaviour
{
	public GameObject[] tabs = new GameObject[0];

	public void TabSelect(int num)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			if (tabs[i] != null) tabs[i].SetActive(i == num);
		}
	}
}
