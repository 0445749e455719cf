using UnityEngine;

public class DCTab : MonoBehaviour
{
	public GameObject[] tabs;

	public void TabSelect(int num)
	{
		DCUtility.tabSelect(tabs, num);
	}
}
