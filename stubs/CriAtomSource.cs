/*
 * Stand-in for the CRI ADX2-style sound source: no sound is made; it keeps the cue sheet, the
 * volume and each cue asked for, where a test can read them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public string cueSheet;
	public float volume = 1f;
	public bool use3dPositioning = true;
	public bool androidUseLowLatencyVoicePool;
	internal readonly List<string> played = new List<string>();

	public void Play(string cueName) { played.Add(cueName); }
}
