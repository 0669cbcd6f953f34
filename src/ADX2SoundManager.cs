/*
 * Plays sound effects by cue name through one CriAtomSource that Start adds, reached via the
 * static instance set in Awake; PlaySe called before Start finds atomSourceSe still null.
 */
using UnityEngine;

public class ADX2SoundManager : MonoBehaviour {

	public static ADX2SoundManager instance = null;

	private CriAtomSource atomSourceSe;
	private string cueSheetName = "CueSheet_JimenBoueiGun";

	void Awake () {
		instance = this;
	}

	void Start () {
		Debug.Log ("====== ADX2SoundManager Init ======");

		// SEの初期化
		atomSourceSe = gameObject.AddComponent<CriAtomSource> ();
		atomSourceSe.cueSheet = cueSheetName;
		atomSourceSe.use3dPositioning = false;
		atomSourceSe.androidUseLowLatencyVoicePool = true;
	}

	// 汎用のSE再生
	public void PlaySe (string cueName) {
		atomSourceSe.Play (cueName);
	}
		
	// ミュートする場合は、atomSourceSe.volumeで音量を調整する。
	public void SeOnOff (int OnOffFlg) {
		// Only 1 turns sound on; 0 or any other value mutes.
		if (OnOffFlg == 1) {
			atomSourceSe.volume = 1f;
		} else {
			atomSourceSe.volume = 0f;
		}
	}

}
