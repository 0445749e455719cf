using UnityEngine;

public class DCButtonToAction : MonoBehaviour
{
	public virtual void ButtonAct()
	{
	}
}
