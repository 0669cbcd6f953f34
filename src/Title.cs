using UnityEngine;

public class Title : MonoBehaviour
{
	// プライベート変数
	private bool menuflg;
	// パブリック変数
	public bool copyright_flg;
	public bool cancel_flg;
	public bool unlock_flg;

	public GameObject TitleMenuContainer;
	public GameObject StageMenuContainer;
	public GameObject CopyrightContainer;
	public GameObject CancelMenuContainer;
	public GameObject UnlockContainer;

	public GameObject PauseBG;

	public GameObject Level2Lock;
	public GameObject Level3Lock;

	public GameObject GroundNormal;
	public GameObject GroundHard;

	// アウェイク関数
	void Awake ()
	{
		// ウィンドウサイズ設定
		ApplicationManager.instance.SetGameWindowSize ();

		// UIをセットされるウィンドウサイズに合わせる
		SetUIPanelSize ();

		// バナー
		ApplicationManager.instance.SetVisibleBanner (true);
		// The flag is cleared after showing, so the interstitial appears only once per stage start
		// that set it.
		if (ApplicationManager.instance.InterstitialFlg) {
			ApplicationManager.instance.SetVisibleInterstitial ();
			ApplicationManager.instance.InterstitialFlg = false;
		}

		// サウンド設定
		if (ApplicationManager.instance.SoundOnFlg == 0) {
			UILabel uiLabel = GameObject.Find ("ButtonTitleSound").GetComponent<UILabel> ();
			uiLabel.text = "Sound:OFF";
		}
		ADX2SoundManager.instance.SeOnOff (ApplicationManager.instance.SoundOnFlg);

		// レベルロック解除
		if (ApplicationManager.instance.LevelUnlock >= 1) {
			Level2Lock.SetActive (false);
		}
		if (ApplicationManager.instance.LevelUnlock >= 3) {
			Level3Lock.SetActive (false);
		}
		if (ApplicationManager.instance.LevelUnlock == 1) {
			ApplicationManager.instance.LevelUnlock = 2;
			GameObject g = UnlockContainer.transform.Find ("MenuTitleContainer/EditTitle").gameObject;
			g.GetComponent<UILabel> ().text = "難易度EASYクリア！！";
			UnlockContainer.transform.Find ("MainText1").gameObject.SetActive (true);
			UnlockContainer.SetActive (true);
			unlock_flg = true;
			// Saving at once stores the even value, so the message is not shown again on the next
			// title visit.
			ApplicationManager.instance.DataSave ();
		} else if (ApplicationManager.instance.LevelUnlock == 3) {
			ApplicationManager.instance.LevelUnlock = 4;
			GameObject g = UnlockContainer.transform.Find ("MenuTitleContainer/EditTitle").gameObject;
			g.GetComponent<UILabel> ().text = "難易度NORMALクリア！！";
			UnlockContainer.transform.Find ("MainText2").gameObject.SetActive (true);
			UnlockContainer.SetActive (true);
			unlock_flg = true;
			ApplicationManager.instance.DataSave ();
		} else if (ApplicationManager.instance.LevelUnlock == 5) {
			ApplicationManager.instance.LevelUnlock = 6;
			GameObject g = UnlockContainer.transform.Find ("MenuTitleContainer/EditTitle").gameObject;
			g.GetComponent<UILabel> ().text = "難易度HARDクリア！！";
			UnlockContainer.transform.Find ("MainText3").gameObject.SetActive (true);
			UnlockContainer.SetActive (true);
			unlock_flg = true;
			ApplicationManager.instance.DataSave ();
		}
		// Values 5 and 6 show the hard ground; anything lower shows the normal ground.
		if (ApplicationManager.instance.LevelUnlock >= 5) {
			GroundHard.SetActive (true);
			GroundNormal.SetActive (false);
		} else {
			GroundHard.SetActive (false);
			GroundNormal.SetActive (true);
		}
		// フェードイン
		ApplicationManager.instance.FadeIn ();
	}

	// スタート関数
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				// SE
				ADX2SoundManager.instance.PlaySe ("SE_OK");

				if (StageMenuContainer.activeSelf) {
					// ステージ選択戻る
					StageMenuContainer.gameObject.SetActive (false);
					TitleMenuContainer.gameObject.SetActive (true);
				
				} else if(CopyrightContainer.activeSelf){
					// バーション戻る
					CopyrightContainer.SetActive (false);
					copyright_flg = false;
				
				} else if(UnlockContainer.activeSelf){
					// 難易度解除
					UnlockContainer.SetActive (false);
					unlock_flg = false;

				} else if (CancelMenuContainer.activeSelf) {
					// ゲーム終了選択戻る
					CancelMenuContainer.SetActive (false);
					PauseBG.SetActive (false);
					cancel_flg = false;
				
				} else {
					// ゲーム終了メニュー
					CancelMenuContainer.SetActive (true);
					PauseBG.SetActive (true);
					cancel_flg = true;
				}
			}
		}
		// This runs once, on the first Update, while the panels are still active, because
		// GameObject.Find does not return inactive objects.
		if (!menuflg) {
			// セットアップ
			menuflg = true;
			GameObject.Find ("StageMenuContainer").SetActive (false);
			GameObject.Find ("CopyrightContainer").SetActive (false);
		}
	}

	// UIをセットされるウィンドウサイズに合わせる
	void SetUIPanelSize ()
	{
		Debug.Log ("UI位置調整");
		// Main CameraのViewportRect
		Camera MainCamera = GameObject.Find ("Main Camera").GetComponent<Camera> ();
		// UI Cameraを取得
		Camera UiCamera = GameObject.Find ("UI Camera").GetComponent<Camera> ();
		// The UI camera copies the main camera's viewport rect, so both render into the same
		// screen area.
		UiCamera.rect = MainCamera.rect;

		// groundのワールド座標を取得
		Vector3 ground_w_p = GameObject.Find ("Ground").transform.position;
		// ワールド座標からカメラの座標に変換
		// index0 : ビューポート左下座標をコーナーとして 0.0 ~ 1.0
		Vector2 ground_vp = MainCamera.WorldToViewportPoint (ground_w_p);

		// UI Panelを取得
		UIWidget GroundUi = GameObject.Find ("GroundFill").GetComponent<UIWidget> ();

		// UIのtopをビューポート(index0)に合わせる
		GroundUi.topAnchor.relative = ground_vp.y;
	}
}
