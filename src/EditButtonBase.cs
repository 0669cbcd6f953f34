/*
 * Runs edit-scene buttons with a two-step protocol. A press claims the shared
 * ApplicationManager.NowProcessButton slot, plays a sound and triggers push; a release triggers
 * the release animation only on the button holding the slot. Tab buttons switch menus at once on
 * press, while other actions wait for AnimeReleaseEnd, which frees the slot and then acts on
 * button_id.
 */
using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class EditButtonBase : MonoBehaviour
{
	public string button_id = string.Empty;
	// プライベート変数
	Animator anim;
	Edit sceneManager;
	UI2DSprite uiBG;
	UILabel uiLable;
	// パブリック変数
	public bool pause_flg;
	public GameObject target_menu;

	// アウェイク関数
	void Awake ()
	{
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator> ();
		sceneManager = GameObject.Find ("SceneManager").GetComponent<Edit> ();
	}

	// OnPress処理
	public void OnPress (bool isPressed)
	{
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			return;
		}
		// Buttons with pause_flg set keep working while the Edit scene is paused; all other
		// buttons are ignored then.
		if (!pause_flg && sceneManager.paused_flg) {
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

			// ボタンの処理
			switch (button_id) {
				// メニュー開く
			case "TabUnit":
				sceneManager.UnitsMenu.SetActive (true);
				sceneManager.ItemsMenu.SetActive (false);
				sceneManager.EnemysMenu.SetActive (false);
				break;
			case "TabItem":
				sceneManager.UnitsMenu.SetActive (false);
				sceneManager.ItemsMenu.SetActive (true);
				sceneManager.EnemysMenu.SetActive (false);
				break;
			case "TabEnemy":
				sceneManager.UnitsMenu.SetActive (false);
				sceneManager.ItemsMenu.SetActive (false);
				sceneManager.EnemysMenu.SetActive (true);
				break;
			}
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
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			// Returning here leaves NowProcessButton set, so no other button can start while the
			// scene change runs.
			return;
		}
		ApplicationManager.instance.NowProcessButton = null;
		// ボタンの処理
		switch (button_id) {
			// メニュー開く
		case "MenuOpen":
			sceneManager.SetMenu (target_menu, true);
			break;
			// メニュー閉じる
		case "MenuClose":
			sceneManager.SetMenu (target_menu, false);
			break;
		case "UnitHelpClose":
			sceneManager.SetUnitHelp (false, null);
			break;
		case "SaveOK":
			sceneManager.UnitSave ();
			ApplicationManager.instance.SceneChange ("Title");
			break;
		case "CancelOK":
			ApplicationManager.instance.SceneChange ("Title");
			break;
		}
	}
}
