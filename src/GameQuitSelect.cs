/*
 * Answers the battle quit dialog. When the release animation ends, yes_flg decides between moving
 * to the title scene and closing the quit menu. Press and release are ignored once a scene change
 * has started, and no pause check applies here.
 */
using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class GameQuitSelect : MonoBehaviour
{
	// プライベート変数
	Animator anim;
	Battle sceneManager;
	Edit sceneManagerEdit;
	UI2DSprite uiBG;
	UILabel uiLable;
	// パブリック変数
	public bool yes_flg;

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
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			return;
		}
		// SE
		ADX2SoundManager.instance.PlaySe ("SE_OK");
		anim.SetTrigger ("push");
	}
	// ボタンが離されたとき
	public void ButtonOnRelease ()
	{
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			return;
		}
		anim.SetTrigger ("release");
	}
	// アニメ終了
	public void AnimeReleaseEnd ()
	{
		// AnimeReleaseEnd has no scene-change guard, unlike the press and release handlers.
		if (yes_flg) {
			// シーン移動
			ApplicationManager.instance.SceneChange ("Title");
		} else {
			// 終了メニューを閉じる
			sceneManager.SetQuitMenu (false);
		}
	}
}
