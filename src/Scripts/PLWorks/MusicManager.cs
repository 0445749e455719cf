using UnityEngine;

public class MusicManager : MonoBehaviour
{
	static MusicManager instance;
	public static float masterVolume = 1f;

	AudioSource source;
	AudioClip nextClip;
	float fadeOutTime;
	float fadeInTime;
	float fade = 1f;
	bool fadingOut;

	public static void play(AudioClip clip, float fadeOut, float fadeIn)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("MusicManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<MusicManager>();
			instance.source = go.AddComponent<AudioSource>();
			instance.source.loop = true;
		}
		if (instance.source.clip == clip && instance.source.isPlaying)
		{
			instance.fadingOut = false;
			return;
		}
		instance.nextClip = clip;
		instance.fadeOutTime = fadeOut;
		instance.fadeInTime = fadeIn;
		instance.fadingOut = instance.source.isPlaying;
		if (!instance.fadingOut) instance.StartClip();
	}

	void StartClip()
	{
		source.clip = nextClip;
		fade = fadeInTime > 0f ? 0f : 1f;
		if (nextClip != null) source.Play();
		else source.Stop();
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (fadingOut)
		{
			fade = fadeOutTime > 0f ? fade - dt / fadeOutTime : 0f;
			if (fade <= 0f)
			{
				fadingOut = false;
				StartClip();
			}
		}
		else if (fade < 1f)
		{
			fade = Mathf.Min(1f, fade + dt / fadeInTime);
		}
		float setting = SettingData.Instance == null ? 1f : (SettingData.Instance.data.enableMusic ? SettingData.Instance.data.musicVolume : 0f);
		source.volume = masterVolume * fade * setting;
	}
}
