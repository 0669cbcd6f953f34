/*
 * Drives help-scene buttons through the shared NowProcessButton slot. A press claims the slot and
 * triggers push, a release animates only the claiming button, and AnimeReleaseEnd frees the slot
 * and, for TitleBack, moves to the title scene. Only the scene-change guard applies; there is no
 * pause check.
 */
using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class HelpButtonBase : MonoBehaviour
{
	public string button_id = string.Empty;
	// プライベート変数
	Animator anim;
	UI2DSprite uiBG;
	UILabel uiLable;

	// アウェイク関数
	void Awake ()
	{
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator> ();
	}

	// OnPress処理
	public void OnPress (bool isPressed)
	{
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			return;
		}
		if (isPressed) {
			// ボタン押し、他のボタンが既に押されている場合は終了
			if (ApplicationManager.instance.NowProcessButton != null) {
				return;
			}
			ApplicationManager.instance.NowProcessButton = gameObject;
			// SE
			ADX2SoundManager.instance.PlaySe ("SE_OK");
			anim.SetTrigger ("push");
		} else {
			// ボタン押しされた準備(releaseアニメなし)
			if (ApplicationManager.instance.NowProcessButton != gameObject) {
				return;
			}
			// ボタン引き
			anim.SetTrigger ("release");
		}
	}
	
	// リリースアニメーション終了時
	public void AnimeReleaseEnd ()
	{
		// For any other button_id, this only frees the slot.
		ApplicationManager.instance.NowProcessButton = null;
		// ボタンの処理
		switch (button_id) {
		case "TitleBack":
			// シーン移動
			ApplicationManager.instance.SceneChange ("Title");
			break;
		}
	}
}
