/*
 * Plays a clip loaded from Resources by name at the origin.
 */
using UnityEngine;

public static class Sound {
	public static void Play(string name) {
		AudioSource.PlayClipAtPoint(Resources.Load(name) as AudioClip, Vector3.zero);
	}
}
