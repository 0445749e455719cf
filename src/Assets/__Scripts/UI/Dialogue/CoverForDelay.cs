/*
 * Shows a waiting message; DestroyCover destroys the game object of every active CoverForDelay in
 * the scene.
 */
using UnityEngine;

public class CoverForDelay : MonoBehaviour {
	public UnityEngine.UI.Text msgText;
	
	public void Init(string message)
	{
		msgText.text = message;
	}
	
	public static void DestroyCover()
	{
		CoverForDelay[] covers = FindObjectsOfType<CoverForDelay>();
		if(covers != null)
		for(int i = 0; i < covers.Length; i++)
		{
			Destroy(covers[i].gameObject);
		}
	}
}
