/*
 * Toggles the battle scene's direct mode each time the button is pressed, and shows the state on
 * the button itself. When on, the background is full bright, the label is opaque and the Selected
 * marker is visible; when off, the background is half grey and the label is half transparent.
 */
using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class DirectModeButton : MonoBehaviour
{
	// プライベート変数
	Animator anim;
	Battle sceneManager;
	UI2DSprite uiBG;
	UILabel uiLable;
	GameObject selected;

	// アウェイク関数
	void Awake ()
	{
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator> ();
		sceneManager = GameObject.Find ("SceneManager").GetComponent<Battle> ();
		uiBG = transform.FindChild ("UnitButtonGraphics/BG").GetComponent<UI2DSprite> ();
		uiLable = transform.FindChild ("UnitButtonGraphics/ButtonTitle").GetComponent<UILabel> ();
		selected = transform.FindChild ("UnitButtonGraphics/Selected").gameObject;
	}
	// ボタンが押されたとき
	public void ButtonOnPress ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		// SE
		ADX2SoundManager.instance.PlaySe ("SE_OK");
		anim.SetTrigger ("push");
		// Press and release both do nothing while the battle is paused or over, so the mode cannot
		// change then.
		if (!sceneManager.directMode) {
			sceneManager.directMode = true;
			uiBG.color = new Color (1, 1, 1);
			uiLable.color = new Color (0, 0, 0, 1);
			selected.SetActive (true);
		} else {
			sceneManager.directMode = false;
			uiBG.color = new Color (0.5f, 0.5f, 0.5f);
			uiLable.color = new Color (0, 0, 0, 0.5f);
			selected.SetActive (false);
		}
	}
	// ボタンが離されたとき
	public void ButtonOnRelease ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		anim.SetTrigger ("release");
	}
	public void AnimeReleaseEnd ()
	{
	}
}
