/*
 * Plays a named sound through DCUtility's pooled spawn at the origin.
 */
using UnityEngine;

public class DCAnimToSound : MonoBehaviour {
    public void SoundPop(string soundName) {
        DCUtility.soundPopAtOriginPoolSpawn(soundName, false);
	}
}
