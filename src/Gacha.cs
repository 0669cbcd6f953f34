/*
 * Runs the capsule-toy screen: Awake reads the unlock list, destroys scene capsules already won
 * and shuffles the rest, and Update drops them into the machine one per frame. A tap while a turn
 * is allowed costs 10 points and releases one capsule; GachaBall later calls OpenGacha, which
 * saves the unlock and shows the prize panel, and OpenGachaEnd closes it and re-checks the button.
 * gacha_ball_left counts capsules currently in the machine.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gacha : MonoBehaviour {

	public bool paused_flg, gacha_now_flg;

	public GameObject pauseBG, unitHelp;

	int ui_layer_mask, gacha_tama_layer_mask;
	public GameObject gachaBallPrefab, sold_out;
	List<GameObject> ListGachaBall = new List<GameObject> ();
	bool GachaBallCreateFlg = true;
	int gacha_ball_left;

	bool GachaEnableFlg;
	Animator GachaButtonAnim;
	UILabel pointDispLabel;

	bool back_flg;

	void Awake () {
		Debug.Log ("=== ガチャ画面の初期設定 ===");
		// These are global Unity physics settings, so 100 steps per second and 10 solver
		// iterations outlast this scene.
		Time.fixedDeltaTime = 0.01f;
		Physics2D.velocityIterations = 10;
		Physics2D.positionIterations = 10;

		// ポイントの表示
		pointDispLabel = GameObject.Find("PointContainer").transform.FindChild ("EditTitle").GetComponent<UILabel> ();
		PointDisp ();
		GachaButtonAnim = GameObject.Find ("GachaButton").GetComponent<Animator>();

		// UIのレイヤーを取得
		ui_layer_mask = (1 << LayerMask.NameToLayer ("Unit"));
		gacha_tama_layer_mask = (1 << LayerMask.NameToLayer ("GachaTama"));

		int not_get = 0;

		// ガチャ玉の生成
		for (int i = 0; i < ApplicationManager.instance.ListUnlock.Count; i++) {
			// Index 0 looks up GachaBall_01; a missing object makes Find return null and the next
			// line throw.
			string GachaBallName = string.Format ("GachaBall_{0:00}", (i + 1));
			GameObject gachaBall = GameObject.Find (GachaBallName);

			// Entries 0 to 25 are items and the rest units offset by 26, so entry 30 becomes
			// UnitID 4; the other ID keeps its default -1, which SetUnitHelp uses to tell them
			// apart.
			if (i < 26) {
				gachaBall.GetComponent<GachaBall> ().ItemID = i;
			} else {
				gachaBall.GetComponent<GachaBall> ().UnitID = i - 26;
			}
			gachaBall.GetComponent<GachaBall> ().UnlockID = i;

			if (ApplicationManager.instance.ListUnlock [i]) {
				GameObject.Destroy (gachaBall);
			} else {
				ListGachaBall.Add (gachaBall);
				not_get++;
			}
		}

		if (not_get == 0) {
			sold_out.SetActive (true);
		}

		// ガチャリストシャッフル
		for (int i = 0; i < ListGachaBall.Count; i++) {
			GameObject temp = ListGachaBall [i];
			int randomIndex = Random.Range (i, ListGachaBall.Count);
			ListGachaBall [i] = ListGachaBall [randomIndex];
			ListGachaBall [randomIndex] = temp;
		}

		ApplicationManager.instance.SetGameWindowSize ();
		SetUIPanelSize ();

		Invoke ("delayedFadeIn", 0.5f);
		// The 3 second wait gives the per-frame drop in Update time to raise gacha_ball_left
		// before the button state is decided.
		Invoke ("checkGachaEnable", 3f);
	}

	void delayedFadeIn () {
		ApplicationManager.instance.FadeIn ();
	}

	// 初期化時にガチャが回せるか確認
	void checkGachaEnable () {
		// A turn needs a capsule in the machine and at least 10 points; with 9 points the button
		// idles, and only an empty machine shows sold_out.
		if (gacha_ball_left > 0 && ApplicationManager.instance.BoueiPoint >= 10) {
			GachaEnableFlg = true;
			GachaButtonAnim.SetTrigger ("tap_ok");
		} else {
			GachaEnableFlg = false;
			GachaButtonAnim.SetTrigger ("idle");
			if (gacha_ball_left == 0) {
				sold_out.SetActive (true);
			}
		}
	}

	// Update is called once per frame
	void Update () {

		// The Android back key returns to Title unless a turn is running; back_flg keeps later
		// presses from requesting the scene change again.
		if (!gacha_now_flg && !back_flg && Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
			back_flg = true;
			ADX2SoundManager.instance.PlaySe ("SE_OK");
			ApplicationManager.instance.SceneChange ("Title");
		}

		if (GachaBallCreateFlg && gacha_ball_left < ListGachaBall.Count) {
			GameObject gachaBall = ListGachaBall [gacha_ball_left];
			// Capsules fill four columns by count, at x = -0.7, -0.2, 0.3 and 0.8, so count 5
			// starts near x = -0.2, around y = 4.
			Vector3 gachaStartPos = new Vector3 (- 0.7f + 0.5f * (gacha_ball_left % 4) + Random.Range( -0.01f, 0.01f), 4f + Random.Range (-0.1f, 0.1f), 0f);
			gachaBall.transform.position = gachaStartPos;
			gachaBall.transform.rotation = Quaternion.Euler (new Vector3 (0f, 0f, Random.Range (0f, 360f)));
			Animator gachaBallAnim = gachaBall.GetComponent<Animator> ();
			gachaBallAnim.Play ("idle", -1, Random.Range (0f, 1f));

			Rigidbody2D r2d = gachaBall.GetComponent<Rigidbody2D> ();
			r2d.isKinematic = false;
			gacha_ball_left++;
			if (gacha_ball_left == ListGachaBall.Count) {
				GachaBallCreateFlg = false;
			}
		}

		if (Input.GetMouseButtonDown (0)) {
			// マウスのあるワールド座標上をタップしているか？
			Vector2 tapPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D coll = Physics2D.OverlapPoint (tapPoint, ui_layer_mask);
			if (GachaEnableFlg && coll != null) {
				GachaButtonAnim.SetTrigger ("Submit");
				GachaDrop ();
				// GachaEnableFlg stays false until OpenGachaEnd re-runs checkGachaEnable, so one
				// tap starts at most one turn.
				GachaEnableFlg = false;
				gacha_now_flg = true;
				gacha_ball_left--;
				ApplicationManager.instance.BoueiPoint -= 10;
				PointDisp ();
			}
		}
	}

	void GachaDrop () {
		// Casts a 10 by 1 box from (0, -2) straight up over layer GachaTama and moves the first
		// capsule hit, the lowest in its path, to layer GachaTama2.
		RaycastHit2D _hit = Physics2D.BoxCast (new Vector2(0f, -2f), new Vector2(10f, 1f), 0, new Vector2 (0, 1), Mathf.Infinity, gacha_tama_layer_mask);
		if (_hit.collider) {
			_hit.collider.gameObject.layer = LayerMask.NameToLayer ("GachaTama2");
			ADX2SoundManager.instance.PlaySe ("SE_GACHA_BUTTON");
		}
	}

	void PointDisp () {
		string ColorHex;
		// NGUI colour tags show the points in blue when a turn is affordable and red below 10.
		if (ApplicationManager.instance.BoueiPoint >= 10) {
			ColorHex = "00BFFF";

		} else {
			ColorHex = "FF0000";
		}
		pointDispLabel.text  = string.Format ("[000000]残り玉ガチャポイント：[-][{0}]{1}[-][AAAAAA]（1回10ポイント）[-]", ColorHex, ApplicationManager.instance.BoueiPoint);
	}




	void SetUIPanelSize () {
		Debug.Log ("UI位置調整");
		// Called after SetGameWindowSize, it copies the main camera's rect to the UI camera, then
		// measures viewport positions with it.
		Camera cam = GameObject.Find("Main Camera").GetComponent<Camera> ();
		Camera uiCam = GameObject.Find("UI Camera").GetComponent<Camera> ();
		uiCam.rect = cam.rect;

		Vector3 gpos = GameObject.Find("Ground").transform.position;
		Vector2 viewportPos = cam.WorldToViewportPoint (gpos);
		UIWidget mainUI = GameObject.Find ("MainContainer").GetComponent<UIWidget> ();
		// Each container's top anchor follows a ground marker: a Ground at viewport y 0.3 puts
		// MainContainer's top at 30% of the view.
		mainUI.topAnchor.relative = viewportPos.y;
		gpos = GameObject.Find("GroundDown").transform.position;
		viewportPos = cam.WorldToViewportPoint (gpos);
		UIWidget bgUI = GameObject.Find ("BGContainer").GetComponent<UIWidget> ();
		bgUI.topAnchor.relative = viewportPos.y;

	}

	// ポーズ用
	public void PauseBGPointDown () {
		ADX2SoundManager.instance.PlaySe ("SE_OK");
		SetPause (!paused_flg);
	}
	public void SetMenu (GameObject targetMenu, bool set_flg) {
		targetMenu.SetActive (set_flg);
		SetPause (set_flg);
	}
	public void SetUnitHelp (bool set_flg, int UnitID, int ItemID, SpriteRenderer gachaNakami) {

		if (set_flg) {

			Color unitColor = new Color(1f, 1f, 1f);
			// UnitID -1 means the capsule holds an item, so the item table and a white background
			// replace the unit's data and menu colour.
			if (UnitID != -1) {
				unitColor = ApplicationManager.instance.ListUnitData[UnitID].MenuColor;
				string unitName = ApplicationManager.instance.ListUnitData[UnitID].Name;
				string unitCap = "[000000]" + ApplicationManager.instance.ListUnitData[UnitID].Caption + "[-]";

				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/BG").GetComponent <UI2DSprite> ().color = unitColor;
				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitName").GetComponent <UILabel> ().text = unitName;
				// Captions get a black colour tag and <br> markers become line breaks before the
				// text is wrapped to the label.
				unitCap = unitCap.Replace("<br>", "\n");
				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent <UILabel> ().text = unitCap;
				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent <UILabel> ().text = ApplicationManager.instance.m_ConvWrapText (unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent <UILabel> (), unitCap);


			} else {
				// アイテムが引けた場合は背景を白にする
				unitColor = Color.white;

				string unitName = ApplicationManager.instance.ListItemData[ItemID].Name;
				string unitCap = "[000000]" + ApplicationManager.instance.ListItemData[ItemID].Caption + "[-]";

				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/BG").GetComponent <UI2DSprite> ().color = unitColor;
				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitName").GetComponent <UILabel> ().text = unitName;
				unitCap = unitCap.Replace("<br>", "\n");
				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent <UILabel> ().text = unitCap;
				unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent <UILabel> ().text = ApplicationManager.instance.m_ConvWrapText (unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent <UILabel> (), unitCap);

			}
			GameObject pictPanel = unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitPictureContainer").gameObject;

			UI2DSprite unitMekuriGraph;
			// Each opening adds a sprite widget showing the capsule's content at full opacity and
			// depth 2400; closing destroys every child of this container.
			unitMekuriGraph = NGUITools.AddWidget <UI2DSprite> (pictPanel);
			unitMekuriGraph.sprite2D = gachaNakami.sprite;
			unitMekuriGraph.color = new Color(gachaNakami.color.r, gachaNakami.color.g, gachaNakami.color.b, 1f);
			unitMekuriGraph.MakePixelPerfect ();
			unitMekuriGraph.depth = 2400;



		} else {
			GameObject pictPanel = unitHelp.transform.FindChild ("ButtonUnitHelp/UnitButtonGraphics/UnitPictureContainer").gameObject;
			foreach (Transform child in pictPanel.transform) {
				GameObject.Destroy (child.gameObject);
			}


		}
		unitHelp.SetActive (set_flg);
		SetPause (set_flg);
	}
	public void OpenGacha (GameObject gachaBall) {

		int UnitID = gachaBall.GetComponent<GachaBall> ().UnitID;
		int ItemID = gachaBall.GetComponent<GachaBall> ().ItemID;
		int UnlockID = gachaBall.GetComponent<GachaBall> ().UnlockID;

		// The unlock is saved before the panel opens, so the prize stays won even if the panel is
		// never closed.
		ApplicationManager.instance.ListUnlock [UnlockID] = true;
		ApplicationManager.instance.DataSave ();
		SetUnitHelp (true, UnitID, ItemID, gachaBall.transform.FindChild ("nakami_center/nakami_anime/Nakami").GetComponent <SpriteRenderer> ());

	}
	public void OpenGachaEnd () {
		// Passing null is allowed because the closing branch never reads gachaNakami.
		SetUnitHelp (false, -1, -1, null);
		gacha_now_flg = false;
		checkGachaEnable ();
	}

	public void SetPause (bool pause) {
		if (pause) {
			pauseBG.SetActive (true);
			paused_flg = true;

		} else {
			pauseBG.SetActive (false);
			paused_flg = false;
		}
	}

}
