// The host's part for the first scene: a phone-sized screen, the "Init" object as the Init scene
// holds it, and frames until the scripts load "Title".
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Boot();
	}

	public static GameObject Boot(int width = 1080, int height = 1920)
	{
		Screen.SetResolution(width, height, true);
		GameObject init = new GameObject("Init");
		init.AddComponent<ApplicationManager>();
		init.AddComponent<ADX2SoundManager>();
		init.AddComponent<Init>();
		while (Application.loadedLevelName != "Title" && Time.time < 10f) {
			EngineHost.Frame();
		}
		return init;
	}
}
