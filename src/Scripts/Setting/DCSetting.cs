/*
 * Scene singleton holding the settings. effectVolume is soundVolume while sound is enabled, and 0
 * when it is not.
 */
using UnityEngine;

public class SettingData : MonoBehaviour {

	public static SettingData Instance;

	public DCSettingData data;
	public int fps = 30;

	public float effectVolume { get { return data.enableSound ? data.soundVolume : 0f; } }

	void Awake()
	{
		Instance = this;
	}
}
