/*
 * Serializable sound, music and control settings, held by SettingData.
 */
using UnityEngine;
using System;

[Serializable]
public class DCSettingData {
	
	
	public bool enableSound;
	public bool enableMusic;
	public float soundVolume;
	public float musicVolume;
	
	public DCControlType controlType;
	
}
