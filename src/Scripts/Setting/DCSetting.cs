using UnityEngine;

public class DCSetting : MonoBehaviour {

	public static DCSetting Instance;

	public DCSettingData data;

	void Awake()
	{
		Instance = this;
	}
}
