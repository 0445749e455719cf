using UnityEngine;

public class DialogueSimpleEvent : DialogueSimple {
	public void Init(System.Action<int> handler)
	{
		Init(handler, false);
	}
}
