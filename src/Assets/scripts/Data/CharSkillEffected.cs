using UnityEngine;
using System;

[Serializable]
public class CharSkillEffected {
	public SKillEffect skillEffect;
	public float skillStartTime;
	public float skillEndTime;
	public float skillMagnitude;

	public CharSkillEffected(SKillEffect effect, float duration, float magnitude) {
		skillEffect = effect;
		skillStartTime = Time.time;
		skillEndTime = Time.time + duration;
		skillMagnitude = magnitude;
	}
}
