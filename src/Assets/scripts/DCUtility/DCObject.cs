using UnityEngine;

public enum DCObjectType
{
	none
}

public class DCObject : MonoBehaviour
{
	public DCAction OnActionStart;
	public DCAction OnActionImpact;
	public DCAction OnActionEnd;

	public virtual void Startup()
	{
		gameObject.SetActive(true);
	}

	public virtual void Startup(object arg)
	{
		Startup();
	}

	public virtual void Quit()
	{
		gameObject.SetActive(false);
	}

	public virtual void Kill()
	{
		Destroy(gameObject);
	}

	public virtual void Message(string msg)
	{
		gameObject.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
	}
}
