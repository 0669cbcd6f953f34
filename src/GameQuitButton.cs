/*
 * Opens the battle scene's quit menu on release, after a press that plays a sound and the push
 * animation. Both handlers do nothing while the battle is paused or over.
 */
using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class GameQuitButton : MonoBehaviour
{
	// プライベート変数
	Animator anim;
	Battle sceneManager;
	UI2DSprite uiBG;
	UILabel uiLable;

	// アウェイク関数
	void Awake ()
	{
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator> ();
		sceneManager = GameObject.Find ("SceneManager").GetComponent<Battle> ();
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
	}
	// ボタンが離されたとき
	public void ButtonOnRelease ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		anim.SetTrigger ("release");
		// The menu opens on the release itself rather than when the animation ends;
		// AnimeReleaseEnd is empty.
		sceneManager.SetQuitMenu (true);
	}
	public void AnimeReleaseEnd ()
	{
	}
}
