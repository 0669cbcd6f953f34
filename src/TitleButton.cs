using UnityEngine;

/**
 * ユニットボタンクラス
 */
public class TitleButton : MonoBehaviour
{
	public string button_id = string.Empty;
	// プライベート変数
	Animator anim;
	UI2DSprite uiBG;
	UILabel uiLable;
	Title titleScript;

	// アウェイク関数
	void Awake ()
	{
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator> ();
		titleScript = GameObject.Find ("TitleScript").GetComponent<Title> ();
	}

	// OnPress処理
	public void ButtonOnPress ()
	{
		Debug.Log (button_id);
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			return;
		}
		if (titleScript.copyright_flg && button_id != "CopyrightBack") {
			return;
		}
		if (titleScript.unlock_flg && button_id != "UnlockBack") {
			return;
		}
		if (titleScript.cancel_flg && (button_id != "QuitNo" && button_id != "QuitOK")) {
			return;
		}
		// Locked level buttons do nothing: Level2 needs LevelUnlock of at least 1 and Level3 at
		// least 3, matching the locks Title hides.
		if (button_id == "Level2" && ApplicationManager.instance.LevelUnlock<1) {
			return;
		}
		if (button_id == "Level3" && ApplicationManager.instance.LevelUnlock<3) {
			return;
		}
		// Sound is switched on press, not at the end of the animation, flipping SoundOnFlg between
		// 0 and 1 and saving it.
		if (button_id == "Sound") {
			UILabel label = GameObject.Find ("ButtonTitleSound").GetComponent<UILabel> ();
			if (ApplicationManager.instance.SoundOnFlg == 0) {
				label.text = "Sound:ON";
				ApplicationManager.instance.SoundOnFlg = 1;
			} else {
				label.text = "Sound:OFF";
				ApplicationManager.instance.SoundOnFlg = 0;
			}
			ADX2SoundManager.instance.SeOnOff (ApplicationManager.instance.SoundOnFlg);
			ApplicationManager.instance.DataSave ();
		}

		// SE
		ADX2SoundManager.instance.PlaySe ("SE_OK");
		anim.SetTrigger ("push");
	}

	// OnPress処理
	public void ButtonOnRelease ()
	{
		// 多重タップ防止
		if (ApplicationManager.instance.SceneChangeStartFlg) {
			return;
		}
		// The release gates repeat the press gates, so a rejected press also gets no release
		// animation.
		if (titleScript.copyright_flg && button_id != "CopyrightBack") {
			return;
		}
		if (titleScript.unlock_flg && button_id != "UnlockBack") {
			return;
		}
		if (titleScript.cancel_flg && (button_id != "QuitNo" && button_id != "QuitOK")) {
			return;
		}
		if (button_id == "Level2" && ApplicationManager.instance.LevelUnlock<1) {
			return;
		}
		if (button_id == "Level3" && ApplicationManager.instance.LevelUnlock<3) {
			return;
		}
		anim.SetTrigger ("release");
	}

	// アニメ終了
	public void AnimeReleaseEnd ()
	{
		// ボタンの処理
		switch (button_id) {
			// スタートボタン
		case "Start":
			// タイトルメニュー閉じる
			GameObject uic = GameObject.Find ("UI Camera");
			uic.transform.FindChild ("TitleMenuContainer").gameObject.SetActive (false);
			// ステージメニュー表示
			uic.transform.FindChild ("StageMenuContainer").gameObject.SetActive (true);
			break;
			// ステージ戻る
		case "TitleBack":
			// ステージメニュー閉じる
			uic = GameObject.Find ("UI Camera");
			uic.transform.FindChild ("StageMenuContainer").gameObject.SetActive (false);
			// タイトルメニュー表示
			uic.transform.FindChild ("TitleMenuContainer").gameObject.SetActive (true);
			break;
			// ステージ選択
		case "Level1":
		case "Level2":
		case "Level3":
			// Starting a stage requests an interstitial and sets InterstitialFlg, which Title's
			// Awake checks to show it. The stage number is parsed from the id; for example, Level3
			// gives 3.
			ApplicationManager.instance.InterstitialFlg = true;
			ApplicationManager.instance.RequestInterstitial ();
			ApplicationManager.instance.PlayStage = int.Parse (button_id.Replace ("Level", string.Empty));
			ApplicationManager.instance.LoadStageData (ApplicationManager.instance.PlayStage);
			// シーン移動
			ApplicationManager.instance.SceneChange ("Battle");
			break;
			// 編集
		case "Edit":
			// シーン移動
			ApplicationManager.instance.SceneChange ("Edit");
			break;
			// ガチャ
		case "Gacha":
			// シーン移動
			ApplicationManager.instance.SceneChange ("Gacha");
			break;
			// ヘルプ
		case "Help":
			// シーン移動
			ApplicationManager.instance.SceneChange ("Help");
			break;
		case "Copyright":
			// コピーメニュー表示
			uic = GameObject.Find ("UI Camera");
			uic.transform.FindChild ("CopyrightContainer").gameObject.SetActive (true);
			titleScript.copyright_flg = true;
			break;
		case "CopyrightBack":
			// コピーメニュー非表示
			uic = GameObject.Find ("UI Camera");
			uic.transform.FindChild ("CopyrightContainer").gameObject.SetActive (false);
			titleScript.copyright_flg = false;
			break;
		case "UnlockBack":
			// 難易度解除メニュー非表示
			uic = GameObject.Find ("UI Camera");
			uic.transform.FindChild ("UnlockContainer").gameObject.SetActive (false);
			titleScript.unlock_flg = false;
			break;
		case "QuitNo":
			// ゲーム終了選択メニュー非表示
			uic = GameObject.Find ("UI Camera");
			uic.transform.FindChild ("CancelMenuContainer").gameObject.SetActive (false);
			uic.transform.FindChild ("PauseBG").gameObject.SetActive (false);
			titleScript.cancel_flg = false;
			break;
		case "QuitOK":
			Application.Quit ();
			break;
		case "DebugReset":
			// リセット
			ApplicationManager.instance.DataReset ();
			ApplicationManager.instance.SceneChange ("Title");
			break;
		}
	}
}
