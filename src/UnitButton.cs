/*
 * Selects which unit the battle scene will place. A press toggles this button's selection and
 * writes button_no or -1 to the scene's setUnitIndex, while dragging onto the button only selects
 * it. inPointFlg pairs each push animation with one release. SetUnitBuyStatus greys and disables
 * the button when the unit can't be bought, and UnSelect clears the marker without touching
 * setUnitIndex.
 */
using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class UnitButton : MonoBehaviour
{
	// パブリック変数
	public int button_no = -1;
	// プライベート変数
	bool inPointFlg = false;
	bool selected_flg = false;
	Animator anim;
	GameObject selected;
	GameObject cost_check;
	Battle sceneManager;

	// start関数
	void Start ()
	{
		// オブジェクト検索
		selected = transform.FindChild ("UnitButtonGraphics/Selected").gameObject;
		cost_check = transform.FindChild ("UnitButtonGraphics/CostCheck").gameObject;
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator> ();
		sceneManager = GameObject.Find ("SceneManager").GetComponent<Battle> ();
	}

	// ボタンが押されたとき
	public void UnitOnPress ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		// ユニット配置用方向選択可能状態ならば、
		if (sceneManager.setUnit && sceneManager.setUnitDirFlg) {
			// If the scene is waiting for a placement direction, it is notified first, before the
			// selection changes.
			sceneManager.SetUnitSelectModeOnUnitButtonPress ();
		}
		// SE
		ADX2SoundManager.instance.PlaySe ("SE_OK");
		inPointFlg = true;
		anim.SetTrigger ("push");
		if (!selected_flg) {
			sceneManager.ResetMenuFlg ();
			selected_flg = true;
			selected.SetActive (true);
			sceneManager.setUnitIndex = button_no;
		} else {
			selected_flg = false;
			selected.SetActive (false);
			sceneManager.setUnitIndex = -1;
		}
	}

	// ボタンが離されたとき
	public void UnitOnRelease ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		// A release plays its animation only after a push on this button, so a stray release or
		// one after a drag-out is skipped.
		if (inPointFlg) {
			anim.SetTrigger ("release");
			inPointFlg = false;
		}
	}

	// ドラッグ
	public void UnitOnDragOver ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		// SE
		ADX2SoundManager.instance.PlaySe ("SE_OK");
		inPointFlg = true;
		anim.SetTrigger ("push");
		if (!selected_flg) {
			sceneManager.ResetMenuFlg ();
			selected_flg = true;
			selected.SetActive (true);
			sceneManager.setUnitIndex = button_no;
		}
	}
	// ドラッグ終了
	public void UnitOnDragOut ()
	{
		if (sceneManager.paused_flg || sceneManager.game_over_flg) {
			return;
		}
		inPointFlg = false;
		anim.SetTrigger ("release");
	}

	// 選択解除処理
	public void UnSelect ()
	{
		selected_flg = false;
		selected.SetActive (false);
	}

	// 最後ま選択ユニットの購入可能判定
	public void SetUnitBuyStatus (bool can_buy_flg)
	{
		// Buttons whose NoSet marker is showing keep their current state.
		if (transform.FindChild ("UnitButtonGraphics/NoSet").gameObject.activeSelf) {
			return;
		}
		if (can_buy_flg) {
			cost_check.SetActive (false);
			gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		} else {
			cost_check.SetActive (true);
			// Disabling the collider stops the button receiving touches until it is marked buyable
			// again.
			gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		}
	}
	
	public void AnimeReleaseEnd ()
	{
	}
}
