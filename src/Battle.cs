/*
 * Runs one defense battle: it builds purchase buttons from the player's deck, spends money to
 * place units by touch, lets the player aim placed units, and plays a timed script of enemy spawns
 * and wave banners until the ground's HP reaches zero or a boss is destroyed. The public touch
 * handlers MainWindowPointDown and MainWindowPointUp set the tap, drag and placement flags, and
 * Update reads them each frame to move the unit being placed or its aim point. FixedUpdate runs a
 * state machine keyed by nowEventID, using nowEventSubID1, nowEventSubID2 and nowEventTime as
 * per-state step counters and timers. CheckNextEvent moves it through the stage data. Money and
 * ground HP are shared between the handlers and the per-frame code, each with an animated display,
 * and pausing stops both the clock and this component's frame logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class Battle : MonoBehaviour {

	/// <summary>
	/// Template unit for each deck slot, indexed by button number. Empty slots hold null so that
	/// indexes stay aligned with ListUnitCost and ListMenuButtons.
	/// </summary>
	List<GameObject> ListUnitPrefab = new List<GameObject>();
	/// <summary>
	/// Deck slot currently chosen for buying, or -1 when none is chosen. A press starts a placement
	/// only while this is not -1.
	/// </summary>
	public int setUnitIndex = -1;
	/// <summary>
	/// When true, the chosen slot stays selected after a placement, so several copies can be placed
	/// in a row. Otherwise ResetMenuFlg clears the slot after one purchase.
	/// </summary>
	public bool repeatMode;
	/// <summary>
	/// When true, a freshly placed unit is committed without entering aim mode.
	/// </summary>
	public bool directMode;

	/// <summary>
	/// Changed only through SetPause. While it is true, Update skips everything after the back-key
	/// check, and both touch handlers return at once.
	/// </summary>
	public bool paused_flg;
	/// <summary>
	/// Set when the win or lose sequence starts. It blocks the back key, dragging and placement,
	/// but presses are still recorded so the result screen can wait for a tap.
	/// </summary>
	public bool game_over_flg;

	int GroundHPMax = 200;
	/// <summary>
	/// Starting funds before the unlock bonuses are added in Awake.
	/// </summary>
	int Money = 500;
	/// <summary>
	/// True while the selected unit's aim is being set by dragging. The arrow and the selection
	/// effect are shown only in this mode.
	/// </summary>
	public bool setUnitDirFlg;
	/// <summary>
	/// The unit being placed or aimed. A destroyed object tests false with !setUnit, and Update and
	/// FixedUpdate rely on that check.
	/// </summary>
	public GameObject setUnit;
	public Sprite[] enemySprite;
	public GameObject pauseBG;
	public GameObject quitMenu;
	public GameObject waveDisp;
	public AnimationCurve waveDispAnimeCurve;
	public GameObject setArrow;
	public GameObject setEffect;
	public GameObject tapEffect;
	public GameObject GuideLineX;
	public GameObject GuideLineY;
	public GameObject LockOnBlue;
	public GameObject gameOverFlash;
	public GameObject textDisp;
	public GameObject AllUnitDamage;
	public GameObject AllEnemyGround;
	public GameObject AllEnemyDamage;
	
	int GroundHP;
	bool HpGageChangeFlg;
	UI2DSprite HpGageMain;
	UI2DSprite HpGageSub;
	/// <summary>
	/// Progress from 0 to 1 of the gauge catch-up animation. It rises by 0.05 per unpaused frame,
	/// so each change takes 20 frames.
	/// </summary>
	float HpGageLerpRate;
	Animator HpGageAnimator;
	SpriteRenderer GroundSprite;
	SpriteRenderer GroundBGSprite;
	UI2DSprite MenuBGSprite;

	/// <summary>
	/// Price per slot, parallel to ListUnitPrefab. Empty slots hold -1.
	/// </summary>
	List<int> ListUnitCost = new List<int>();

	bool MoneyChangeFlg;
	/// <summary>
	/// Amount the money label animates from. It starts at 0, so the label counts up to the starting
	/// funds once the scene begins.
	/// </summary>
	int MonerDisp;
	UILabel MoneyLabel;
	float MoneyLabelLerpRate;

	bool mainWindowTapFlg;
	bool mainWindowDragFlg;

	/// <summary>
	/// Base sorting order for the next placed or selected unit. It rises by 10 each time, so newer
	/// units draw above older ones, and each unit gets a band of 10 orders.
	/// </summary>
	int spriteOrderAdjust;
	/// <summary>
	/// Separate counter for walls, so walls stack among themselves independently of units.
	/// </summary>
	int spriteOrderAdjustWall;
	/// <summary>
	/// Press position, used to tell a drag (moved more than 0.1 world units) from a tap.
	/// </summary>
	Vector2 first_touch_point;
	Vector2 touchPoint;
	/// <summary>
	/// True from the press that creates a new unit until its release either commits or cancels the
	/// purchase.
	/// </summary>
	bool addUnitFlg;

	/// <summary>
	/// Units found under the last tap, nearest first. Tapping the aimed unit again cycles through
	/// this list.
	/// </summary>
	List<UnitSelector> ListSelectUnit = new List<UnitSelector>();
	int select_index;
	/// <summary>
	/// Slot whose price is charged when the placement is committed. It is captured at press time
	/// because ResetMenuFlg can clear setUnitIndex before the release.
	/// </summary>
	int buy_unit_index;

	int unit_layer_mask;
	int world_layer_mask;
	int ground_layer_mask;

	List<UnitButton> ListMenuButtons = new List<UnitButton>();

	Animator tapAnimator;

	bool LockOnBlueFlg;
	public GameObject LockOnBlue_Target;
	/// <summary>
	/// Number of wave banners shown so far. It also scales the reward at the end.
	/// </summary>
	int WaveNo;
	/// <summary>
	/// Index into the stage event list. Awake reads its starting value and CheckNextEvent advances
	/// it.
	/// </summary>
	public int nowEventIndex;
	public float baseEventTime;
	public float nowEventTime;
	public float nextEventTime;
	/// <summary>
	/// Per-state value: the enemies still to spawn during a spawn event, the enemy to introduce (or
	/// -1 for none) during a wave banner, and the step number during the win and lose sequences.
	/// </summary>
	public int nowEventSubID1;
	/// <summary>
	/// Step of the wave banner: -1 for setup, -2 while shown, -3 while waiting to hide.
	/// </summary>
	public int nowEventSubID2;
	public bool unit_count_update_flg;
	UILabel uiLabelWAVE;
	UILabel uiLabelUNITS;
	UILabel uiLabelENEMYS;

	public int nowEventID = -1; // -1:通常状態 -2:時間経過でイベント開始 0~:敵が出現 -3:Wave演出 -4:負け演出 -5:勝ち演出

	// Use this for initialization
	void Awake () {
		Debug.Log("=== 戦闘画面の初期設定 ===");

		// 処理落ち無しで出来るはずだったが、処理が重くてカクるので・・・
		Time.fixedDeltaTime = 0.0333333f;
		// A fixed step near 1/30 second and single solver iterations keep physics cost low.
		// FixedUpdate, and so every event timer, ticks at this rate.
		Physics2D.velocityIterations = 1;
		Physics2D.positionIterations = 1;

		// Bit masks for Physics2D queries: units for tap selection, ground plus the world-end
		// layer to reject placements, and ground alone for snapping a placed unit.
		unit_layer_mask = 1 << LayerMask.NameToLayer("Unit");
		world_layer_mask = (1 << LayerMask.NameToLayer("Ground")) + (1 << LayerMask.NameToLayer("WorldEndUnit"));
		ground_layer_mask = 1 << LayerMask.NameToLayer("Ground");
		uiLabelWAVE = GameObject.Find("LabelWAVE").GetComponent<UILabel>();
		uiLabelUNITS = GameObject.Find("LabelUNITS").GetComponent<UILabel>();
		uiLabelENEMYS = GameObject.Find("LabelENEMYS").GetComponent<UILabel>();

		tapAnimator = tapEffect.GetComponent<Animator>();

		GroundHP = GroundHPMax;
		HpGageMain = GameObject.Find("HpGageMain").GetComponent<UI2DSprite>();
		HpGageSub = GameObject.Find("HpGageSub").GetComponent<UI2DSprite>();
		HpGageMain.fillAmount = 1;
		HpGageSub.fillAmount = 1;
		HpGageAnimator = GameObject.Find("HPContainer").GetComponent<Animator>();

		MoneyLabel = GameObject.Find("LabelMoney").GetComponent<UILabel>();
		MoneyLabel.text = "軍資金：￥" + MonerDisp;
		MoneyLabelLerpRate = 0;
		MoneyChangeFlg = true;

		GroundSprite = GameObject.Find("GroundSprite").GetComponent<SpriteRenderer>();
		GroundBGSprite = GameObject.Find("GameBG_Ground").GetComponent<SpriteRenderer>();
		MenuBGSprite = GameObject.Find("MenuBG").GetComponent<UI2DSprite>();

		ApplicationManager.instance.SetGameWindowSize ();

		int number = 0;
		GameObject ButtonZone = GameObject.Find("ButtonZone");
		// Builds one button per deck entry, with number as the slot index. Each list filled here
		// gets exactly one entry per slot, which keeps them index-aligned.
		foreach (var x in ApplicationManager.instance.ListUserDeck) {
			GameObject unit = null;

			GameObject Item = GameObject.Instantiate(Resources.Load("Prefab/UI/UnitButton")) as GameObject;
			Item.name = "UnitButton " + number;

			// An empty slot (-1) gets a grey, unclickable button plus null and -1 placeholders.
			if (x == -1) {
				Item.GetComponent<BoxCollider2D>().enabled = false;
				Item.transform.FindChild("UnitButtonGraphics/NoSet").gameObject.SetActive(true);
				Item.transform.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = string.Empty;
				Item.transform.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = string.Empty;
				Item.transform.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = new Color(0.5f, 0.5f, 0.5f);
				ListUnitPrefab.Add(null);
				ListUnitCost.Add(-1);
			}
			else {
				string tmpPrefabName = ApplicationManager.instance.ListUnitData[x].PrefabName;
				int tmpPrice = ApplicationManager.instance.ListUnitData[x].Price;
				string tmpName = ApplicationManager.instance.ListUnitData[x].Name;

				// 敵自軍を生成する機能
				int enemyFriendID;

				// A prefab name that parses as an integer selects an enemy definition by that
				// index. That enemy is instantiated as a friendly copy and kept inactive as a
				// template.
				if(int.TryParse(tmpPrefabName, out enemyFriendID)) {
					unit = GameObject.Instantiate(ApplicationManager.instance.ListEnemyData[enemyFriendID].Prefab) as GameObject;
					unit.GetComponent<EnemyBase>().SetFriend();
					unit.GetComponent<EnemyBase>().friend_flg = true;
					unit.SetActive(false);
				}
				else {
					unit = GameObject.Instantiate(Resources.Load("Prefab/Unit/" + ApplicationManager.instance.ListUnitData[x].PrefabName)) as GameObject;

					// Equipment for this slot comes from a list parallel to the deck. -1 means no
					// item.
					int item_id = ApplicationManager.instance.ListUserDeckItem[number];
					if(item_id != -1) {
						GameObject item = GameObject.Instantiate(Resources.Load("Prefab/Item/" + ApplicationManager.instance.ListItemData[item_id].PrefabName)) as GameObject;
						item.transform.SetParent(unit.transform.FindChild("body").transform);
						// The price is scaled by the item's rate rounded to a whole percent, and
						// integer division truncates the result. Price 120 at rate 1.5 gives
						// 120*150/100 = 180; price 99 at rate 1.25 gives 12375/100 = 123.
						tmpPrice = tmpPrice * (int)Mathf.Round(ApplicationManager.instance.ListItemData[item_id].PriceRate * 100) / 100;
						tmpName += "＋";
						unit.GetComponent<TamaBase>().SetItem(item_id);
					}
				}

				ListUnitPrefab.Add(unit);
				ListUnitCost.Add(tmpPrice);

				Item.transform.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = tmpName;
				Item.transform.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = "￥" + tmpPrice;

				GameObject unitGraphConstainer = Item.transform.FindChild("UnitButtonGraphics/UnitPictureContainer").gameObject;
				// Copies the template's sprites into the button picture. The search includes
				// inactive renderers but keeps only root objects or self-active ones.
				foreach (var tS in unit.GetComponentsInChildren<SpriteRenderer>(true)) {
					if(tS.transform.parent == null || tS.gameObject.activeSelf) {
						UI2DSprite delButtonSprite = NGUITools.AddWidget<UI2DSprite> (unitGraphConstainer);
						delButtonSprite.sprite2D = tS.sprite;
						delButtonSprite.color = tS.color;
						delButtonSprite.MakePixelPerfect ();
						// World offsets are multiplied by 100 to place each copy relative to the
						// container. A depth of 105 plus the sorting order keeps the unit's
						// layering inside the button.
						delButtonSprite.transform.position = new Vector3 (delButtonSprite.transform.position.x + tS.transform.position.x * 100, delButtonSprite.transform.position.y + tS.transform.position.y * 100, 0);
						delButtonSprite.transform.rotation = tS.transform.rotation;
						delButtonSprite.transform.localScale = tS.transform.localScale;
						delButtonSprite.depth = 105 + tS.sortingOrder;
					}
				}
				
				Item.transform.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = ApplicationManager.instance.ListUnitData[x].MenuColor;
			}

			Item.transform.SetParent(ButtonZone.transform);
			Item.transform.localScale = new Vector3(1,1,1);
			
			UIWidget TbWidget = Item.GetComponent<UIWidget>();
			TbWidget.SetAnchor(GameObject.Find("ButtonZone"));
			// Slots 0 to 3 fill the upper half of the button zone and slots from 4 upward the
			// lower half. The column is number % 4, so slot 5 spans 0.25 to 0.5 horizontally, with
			// a 4-unit inset on each side.
			if(number < 4) {
				TbWidget.topAnchor.relative = 1.0f;
				TbWidget.bottomAnchor.relative = 0.5f;
			}
			else {
				TbWidget.topAnchor.relative = 0.5f;
				TbWidget.bottomAnchor.relative = 0.0f;
			}
			TbWidget.leftAnchor.relative = 0.25f * (number % 4);
			TbWidget.rightAnchor.relative = 0.25f * (number % 4 + 1);
			TbWidget.leftAnchor.absolute = 4;
			TbWidget.rightAnchor.absolute = -4;
			TbWidget.topAnchor.absolute = -4;
			TbWidget.bottomAnchor.absolute = 4;

			Item.GetComponent<UnitButton>().button_no = number;
			
			ListMenuButtons.Add(Item.GetComponent<UnitButton>());
			
			number++;

		}

		// Each unlock flag set at indexes 16 to 25 adds 50 to the starting funds, so at most 500
		// extra.
		for(int i = 16; i <= 25; i++) {
			if(ApplicationManager.instance.ListUnlock[i]) {
				Money += 50;
			}
		}

		UnitCountDisp();
		SetUIPanelSize();
		
		// The first event fires once the first entry's EventTime has passed since scene start;
		// state -2 waits for it in FixedUpdate.
		baseEventTime = Time.time;
		nextEventTime = baseEventTime + ApplicationManager.instance.ListStageData[nowEventIndex].EventTime;
		nowEventID = -2;

		// The fade-in starts half a second later through Invoke.
		Invoke("delayedFadeIn", 0.5f);
	}

	void delayedFadeIn() {
		ApplicationManager.instance.FadeIn();
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		//-- ゲームオーバー演出中は除外 --//
		if(game_over_flg == false) {

			//-- キー操作除外 --//

			// 戻るボタン（Android）
			if(Application.platform == RuntimePlatform.Android) {
				// The Android back key toggles the quit menu, which also pauses. It is checked
				// before the pause test so it still works while paused, but not during the end
				// sequences.
				if(Input.GetKeyDown(KeyCode.Escape)) {

					ADX2SoundManager.instance.PlaySe("SE_OK");

					if(quitMenu.activeSelf) {
						SetQuitMenu(false);
					}
					else {
						SetQuitMenu(true);
					}
				}
			}

		}

		//-- ポーズ中は除外 --//
		if(paused_flg) {
			// Time.timeScale is 0 while paused, so none of the animation or input logic below
			// runs.
			return;
		}

		//-- 地面HPゲージ演出 --//
		if(HpGageChangeFlg) {

			// The sub gauge eases toward the main gauge. As it drops, the green and blue channels
			// fall with it, tinting ground and menu red: at 0.5 fill the color is (1, 0.5, 0.5).
			HpGageLerpRate += 0.05f;
			HpGageSub.fillAmount = Mathf.SmoothStep (HpGageSub.fillAmount, HpGageMain.fillAmount, HpGageLerpRate);
			GroundSprite.color = new Color(1, HpGageSub.fillAmount, HpGageSub.fillAmount, 1);
			GroundBGSprite.color = new Color(1, HpGageSub.fillAmount, HpGageSub.fillAmount, 1);
			MenuBGSprite.color = new Color(1, HpGageSub.fillAmount, HpGageSub.fillAmount, 1);

			// When the animation completes with HP at 0, defeat begins. The state check stops the
			// lose sequence from restarting on later gauge changes.
			if(HpGageLerpRate >= 1) {
				HpGageChangeFlg = false;
				HpGageLerpRate = 0;

				// 地面のHPが0になったら負け
				if(GroundHP == 0 && nowEventID != -4) {
					nowEventID = -4;nowEventSubID1 = 0;
				}
			}
		}

		//-- 軍資金演出 --//
		if(MoneyChangeFlg) {

			// The label counts from the last shown value to Money over 10 frames. When it
			// finishes, the new amount becomes the start point for the next change.
			MoneyLabelLerpRate += 0.1f;
			MoneyLabel.text = "軍資金：￥" + (int)Mathf.Lerp (MonerDisp, Money, MoneyLabelLerpRate);
			if(MoneyLabelLerpRate >= 1) {
				MoneyLabelLerpRate = 0;
				MonerDisp = Money;
				MoneyChangeFlg = false;
			}
		}

		//============================//
		//-- ゲームオーバー演出中除外 --//
		//============================//

		if(game_over_flg) {
			return;
		}

		//-- タップ中 --//
		if(mainWindowTapFlg) {

			//-- 座標取得 --//
			touchPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			// The tap effect follows the finger, except while a new unit is being dragged into
			// place.
			if(addUnitFlg == false) {
				tapEffect.transform.position = touchPoint;
				tapAnimator.SetTrigger("Tapped");
			}

			//-- 選択されているユニット除外 --//
			if(!setUnit) {
				// With no unit being placed or aimed, there is nothing to drag.
				return;
			}

			//-- ドラッグ処理 --//
			if(mainWindowDragFlg == false) {
				// A press becomes a drag once it moves more than 0.1 world units. A placement
				// counts as a drag at once, so the unit follows the finger from the first frame.
				float d = Vector2.Distance (touchPoint, first_touch_point);
				if (d > 0.1f || addUnitFlg == true) {
					mainWindowDragFlg = true;
				}
			}
			else if(setUnitDirFlg == true) {
				// While aiming, the stored aim point follows the finger, with z set to 1.
				setUnit.GetComponent<TamaBase>().setPosition = new Vector3(touchPoint.x, touchPoint.y, 1);
			}
			else if(addUnitFlg == true) {

				// Placement is allowed only for x between -1.9 and 1.9, the same band enemies
				// spawn in, and away from ground and world-end colliders. Elsewhere the unit and
				// guide lines are hidden, and releasing there cancels the purchase.
				if(touchPoint.x >= -1.9f && touchPoint.x <= 1.9f && Physics2D.OverlapPoint(touchPoint, world_layer_mask) == null) {
					if(setUnit.activeSelf == false) {
						setUnit.SetActive(true);
					}
					setUnit.transform.position = touchPoint;

					// ガイドライン表示
					GuideLineX.SetActive(true);
					GuideLineX.transform.position = new Vector2(touchPoint.x, 0);
					GuideLineY.SetActive(true);
					GuideLineY.transform.position = new Vector2(0, touchPoint.y);
				
				}
				else {
					setUnit.SetActive(false);
					GuideLineX.SetActive(false);
					GuideLineY.SetActive(false);
				}
			}
		}

		//-- 方向指示矢印表示 --//
		if(setUnit != null && setUnit.tag == "Unit") {
			// Each frame the arrow shows the unit's current angle and matches its scale.
			setArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, setUnit.GetComponent<TamaBase>().unit_true_deg));
			setArrow.transform.localScale = setUnit.transform.localScale;
		}

	}

	void FixedUpdate() {

		//-- ゲーム開始時の演出 --//
		if(nowEventID == -2) {
			// State -2: once the scheduled time passes, the event at nowEventIndex is loaded. Its
			// sub ID becomes the enemy count for a spawn event or the introduced enemy for a wave
			// banner.
			if(Time.time > nextEventTime) {
				nowEventTime = Time.time;
				nowEventID = ApplicationManager.instance.ListStageData[nowEventIndex].EventID;
				nowEventSubID1 = ApplicationManager.instance.ListStageData[nowEventIndex].EventSubID1;
				nowEventSubID2 = -1;
			}
		}

		//-- 敵を出現させる --//
		else if(nowEventID > -1) {
			if(Time.time > nowEventTime) {
				// Enemies spawn in batches every 0.1 seconds, sized by how many are left. 30
				// enemies go out as 12, 6, 6 and 6; 5 go out as 2, 2 and 1. Each one appears at a
				// random x between -1.9 and 1.9, at y 3.7.
				if (nowEventSubID1 >= 24) {
					for(int i = 0; i < 12; i++) {
						GameObject.Instantiate(ApplicationManager.instance.ListEnemyData[nowEventID].Prefab, new Vector3(Random.Range(-1.9f, 1.9f), 3.7f, 1), Quaternion.identity);
					}
					nowEventSubID1 = nowEventSubID1 - 12;
				}
				else if (nowEventSubID1 >= 6) {
					for(int i = 0; i < 6; i++) {
						GameObject.Instantiate(ApplicationManager.instance.ListEnemyData[nowEventID].Prefab, new Vector3(Random.Range(-1.9f, 1.9f), 3.7f, 1), Quaternion.identity);
					}
					nowEventSubID1 = nowEventSubID1 - 6;
				}
				else if(nowEventSubID1 >= 2) {
					for(int i = 0; i < 2; i++) {
						GameObject.Instantiate(ApplicationManager.instance.ListEnemyData[nowEventID].Prefab, new Vector3(Random.Range(-1.9f, 1.9f), 3.7f, 1), Quaternion.identity);
					}
					nowEventSubID1 = nowEventSubID1 - 2;
				}
				else if(nowEventSubID1 > 0) {
					GameObject.Instantiate(ApplicationManager.instance.ListEnemyData[nowEventID].Prefab, new Vector3(Random.Range(-1.9f, 1.9f), 3.7f, 1), Quaternion.identity);
					nowEventSubID1--;
				}
				
				EnemyCountDisp();
				
				// A count of zero or less ends the event at once, so an event with count 0 spawns
				// nothing.
				if(nowEventSubID1 <= 0) {
					CheckNextEvent();
				}
				else {
					// The next batch is scheduled from the previous batch time, not from now, so
					// batches keep 0.1-second spacing even if a step runs late.
					nowEventTime = nowEventTime + 0.1f;
				}
			}
		}
		
		//-- Wave演出 --//
		else if(nowEventID == -3) {
			// 初期化
			if(nowEventSubID2 == -1) {
				// From the fifteenth banner on, the text reads Final Wave.
				WaveNo++;
				if(WaveNo < 15) {
					waveDisp.transform.FindChild("WaveText").GetComponent<UILabel>().text = "Wave " + WaveNo;
					uiLabelWAVE.text = "WAVE:" + WaveNo;
				}
				else {
					waveDisp.transform.FindChild("WaveText").GetComponent<UILabel>().text = "Final Wave!";
					uiLabelWAVE.text = "FINAL WAVE!";
				}
				
				// Sub ID -1 shows the banner without an enemy introduction and keeps it up for 3
				// seconds. Otherwise the enemy's name, caption and sprite are shown for 5 seconds.
				if(nowEventSubID1 == -1) {
					// 敵情報を表示しない
					waveDisp.transform.FindChild("EnemyGraphics").gameObject.SetActive(false);
				}
				else {
					// 紹介する敵の情報を表示
					waveDisp.transform.FindChild("EnemyGraphics").gameObject.SetActive(true);
					waveDisp.transform.FindChild("EnemyGraphics/UnitName").GetComponent<UILabel>().text = ApplicationManager.instance.ListEnemyData[nowEventSubID1].Name;
					
					// Each <br> in a caption becomes a newline, and the text is then rewrapped to
					// fit the label.
					string tmpStr = ApplicationManager.instance.ListEnemyData[nowEventSubID1].Caption.Replace("<br>", "\n");
					waveDisp.transform.FindChild("EnemyGraphics/UnitText").GetComponent<UILabel>().text = tmpStr;

					waveDisp.transform.FindChild("EnemyGraphics/UnitText").GetComponent<UILabel>().text = ApplicationManager.instance.m_ConvWrapText(waveDisp.transform.FindChild("EnemyGraphics/UnitText").GetComponent<UILabel>(), tmpStr);

					UI2DSprite stageSelectButtonTitleSprite = waveDisp.transform.FindChild("EnemyGraphics/UnitPictureContainer/EnemySprite").GetComponent<UI2DSprite> ();
					// enemySprite is indexed by the same enemy ID as ListEnemyData, so the two
					// must stay in the same order.
					stageSelectButtonTitleSprite.sprite2D = enemySprite[nowEventSubID1];
					stageSelectButtonTitleSprite.MakePixelPerfect ();
				}
				
				waveDisp.SetActive(true);
				ADX2SoundManager.instance.PlaySe("SE_ALERT");
				
				nowEventSubID2 = -2;
				
				if(nowEventSubID1 == -1) {
					nowEventTime = Time.time + 3.0f;
				}
				else {
					nowEventTime = Time.time + 5.0f;
				}
			}
			// 表示〜非表示待ち
			else if(nowEventSubID2 == -2) {
				if(Time.time > nowEventTime) {
					nowEventSubID2 = -3;
				}
			}
			// 表示終了
			else if(nowEventSubID2 == -3) {
				// The banner hides 0.2 seconds after its display time, and control returns to
				// state -2 through CheckNextEvent.
				if(Time.time > nowEventTime + 0.2f) {
					waveDisp.SetActive(false);
					CheckNextEvent();
				}
			}
		}
		
		//-- 負け演出 --//
		else if(nowEventID == -4) {
			
			//-- すべて爆発させて真っ赤に --//
			if(nowEventSubID1 == 0) {
				// Defeat, step 0: input is blocked from here on. Remaining units, walls and
				// friends are set to 1 HP, and the damage objects are switched on.
				game_over_flg = true;
				
				// ① 全員死亡オブジェクト接触判定を出して爆発ヒットさせる
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Unit")) {
					TamaBase tb = obj.GetComponent<TamaBase>();
					if(tb != null) {
						tb.HP = 1;
					}
				}
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Wall")) {
					Wall wa = obj.GetComponent<Wall>();
					if(wa != null) {
						wa.HP = 1;
					}
				}
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Friend")) {
					EnemyBase eb = obj.GetComponent<EnemyBase>();
					if(eb != null) {
						eb.HP = 1;
					}
				}

				AllUnitDamage.SetActive(true);
				AllEnemyGround.SetActive(true);
				
				// ③全体を真っ赤に
				TweenAlpha.Begin(gameOverFlash, 1, 1.0f);
				// The red flash fades in from alpha 0 over 1 second. Step 1 hides it after 1.5
				// seconds.
				gameOverFlash.GetComponent<TweenAlpha>().from = 0;
				gameOverFlash.SetActive(true);
				
				ADX2SoundManager.instance.PlaySe("SE_GAMEOVER2");
				
				nowEventSubID1 = 1;
				nowEventTime = Time.time + 1.5f;
			}
			
			//-- 少し待つ --//
			else if(nowEventSubID1 == 1) {
				if(Time.time > nowEventTime) {
					gameOverFlash.SetActive(false);
					nowEventSubID1 = 2;
					nowEventTime = Time.time;
				}
			}
			
			//-- 負け画面 --//
			else if(nowEventSubID1 == 2) {
				if(Time.time > nowEventTime) {
					
					UnitCountDisp();
					EnemyCountDisp();
					
					// ガチャポイント取得
					int tmpBoueiPoint = 0;
					// Difficulty is 1 plus 0.5 for each stage above the first. The reward is
					// WaveNo times that, rounded up: wave 7 on stage 2 gives ceil(10.5) = 11
					// points.
					float difficulty = 1.0f + (0.5f * (ApplicationManager.instance.PlayStage - 1));
					tmpBoueiPoint = Mathf.CeilToInt (WaveNo * difficulty);
					ApplicationManager.instance.BoueiPoint += tmpBoueiPoint;
					
					textDisp.transform.FindChild("TitleText").GetComponent<UILabel>().text = "[ff0000]地面防衛失敗・・・[-]";
					string tmpStr = string.Empty;
					tmpStr += "[000000]到達Wave：[-]";
					tmpStr += "[0000ff]" + WaveNo + "[-]";
					tmpStr += "\n\n[000000]難易度ボーナス：[-][0000ff]×" + difficulty + "[-]";
					tmpStr += "\n\n\n[0000ff]" + tmpBoueiPoint + "玉ガチャポイント獲得！！[-]";
					textDisp.transform.FindChild("EtcText").GetComponent<UILabel>().text = tmpStr;
					TweenScale.Begin(textDisp, 0.3f, new Vector3(1, 1, 1));
					textDisp.GetComponent<TweenScale>().from = new Vector3(0, 0, 1);
					textDisp.GetComponent<TweenScale>().animationCurve = waveDispAnimeCurve;
					TweenAlpha.Begin(textDisp, 0.3f, 1);
					textDisp.GetComponent<TweenAlpha>().from = 0;
					textDisp.SetActive(true);
					
					ADX2SoundManager.instance.PlaySe("SE_GAMEOVER");
					
					nowEventSubID1 = 3;
					nowEventTime = Time.time + 1.0f;
					
					// 無条件ゲーム終了時データ保存
					ApplicationManager.instance.DataSave();
				}
			}
			
			//-- 画面タップでタイトルに戻る --//
			else if(nowEventSubID1 == 3) {
				if(Time.time > nowEventTime) {
					// Step 3 waits 1 second, then a recorded press returns to the title. Step 4 is
					// terminal, so the scene change is requested only once.
					if(mainWindowTapFlg) {
						nowEventSubID1 = 4;
						ADX2SoundManager.instance.PlaySe("SE_OK");
						
						ApplicationManager.instance.SceneChange ("Title");
					}
				}
			}
		}
		
		//-- 勝ち演出 --//
		else if(nowEventID == -5) {

			//-- 敵をすべて爆発させて白く光らせる --//
			if(nowEventSubID1 == 0) {
				// Victory, step 0: units are frozen by pushing their next attack far ahead,
				// enemies drop to 1 HP, and friends run their clear routine.
				game_over_flg = true;

				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Unit")) {
					TamaBase tb = obj.GetComponent<TamaBase>();
					if(tb != null) {
						tb.clear_flg = true;
						tb.attack_time = Time.time + 99999.9f;
					}
				}
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Enemy")) {
					EnemyBase eb = obj.GetComponent<EnemyBase>();
					if(eb != null) {
						eb.HP = 1;
					}
				}
				foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Friend")) {
					EnemyBase eb = obj.GetComponent<EnemyBase>();
					if(eb != null) {
						eb.FriendClear();
					}
				}
				
				AllEnemyDamage.SetActive(true);
				
				// ③全体を白く光らせる
				TweenAlpha.Begin(gameOverFlash, 1, 1.0f);
				gameOverFlash.GetComponent<TweenAlpha>().from = 0;
				// The flash is recolored white here, while the lose path uses the flash's existing
				// color.
				gameOverFlash.GetComponent<UI2DSprite>().color = new Color(1, 1, 1);
				gameOverFlash.SetActive(true);
				
				nowEventSubID1 = 1;
				nowEventTime = Time.time + 1.5f;
			}
			
			//-- 少し待つ --//
			else if(nowEventSubID1 == 1) {
				if(Time.time > nowEventTime) {
					gameOverFlash.SetActive(false);
					nowEventSubID1 = 2;
					nowEventTime = Time.time;
				}
			}
			
			//-- 勝ち画面 --//
			else if(nowEventSubID1 == 2) {
				if(Time.time > nowEventTime) {
					
					UnitCountDisp();
					EnemyCountDisp();
					
					// ガチャポイント取得
					int tmpBoueiPoint = 0;
					float difficulty = 1.0f + (0.5f * (ApplicationManager.instance.PlayStage - 1));
					// Same formula as defeat, doubled: wave 7 on stage 2 gives ceil(21) = 21
					// points.
					tmpBoueiPoint = Mathf.CeilToInt (WaveNo * difficulty * 2.0f);
					ApplicationManager.instance.BoueiPoint += tmpBoueiPoint;
					
					textDisp.transform.FindChild("TitleText").GetComponent<UILabel>().text = "[0099ff]地面防衛成功！！！[-]";
					string tmpStr = string.Empty;
					tmpStr += "[000000]到達Wave：[-]";
					tmpStr += "[0000ff]" + WaveNo + "[-]";
					tmpStr += "\n\n[000000]難易度ボーナス：[-][0000ff]×" + difficulty + "[-]";
					tmpStr += "\n\n[000000]防衛成功：[-][0000ff]×2[-]";
					tmpStr += "\n\n\n[0000ff]" + tmpBoueiPoint + "玉ガチャポイント獲得！！[-]";
					textDisp.transform.FindChild("EtcText").GetComponent<UILabel>().text = tmpStr;
					TweenScale.Begin(textDisp, 0.3f, new Vector3(1, 1, 1));
					textDisp.GetComponent<TweenScale>().from = new Vector3(0, 0, 1);
					textDisp.GetComponent<TweenScale>().animationCurve = waveDispAnimeCurve;
					TweenAlpha.Begin(textDisp, 0.3f, 1);
					textDisp.GetComponent<TweenAlpha>().from = 0;
					textDisp.SetActive(true);
					
					ADX2SoundManager.instance.PlaySe("SE_ENDING");
					
					nowEventSubID1 = 3;
					nowEventTime = Time.time + 1.0f;
					
					// ステージ解放状況も更新
					if(ApplicationManager.instance.LevelUnlock == 0 && ApplicationManager.instance.PlayStage == 1) {
						ApplicationManager.instance.LevelUnlock = 1;
					}
					else if(ApplicationManager.instance.LevelUnlock == 2 && ApplicationManager.instance.PlayStage == 2) {
						ApplicationManager.instance.LevelUnlock = 3;
					}
					else if(ApplicationManager.instance.LevelUnlock == 4 && ApplicationManager.instance.PlayStage == 3) {
						ApplicationManager.instance.LevelUnlock = 5;
					}
					
					// 無条件ゲーム終了時データ保存
					ApplicationManager.instance.DataSave();
				}
			}
			
			//-- 画面タップでタイトルに戻る --//
			else if(nowEventSubID1 == 3) {
				if(Time.time > nowEventTime) {
					if(mainWindowTapFlg) {
						nowEventSubID1 = 4;
						ADX2SoundManager.instance.PlaySe("SE_OK");
						
						ApplicationManager.instance.SceneChange ("Title");
					}
				}
			}
		}
		
		//-- 方向指定モード中 --//
		if(setUnitDirFlg) {
			// Aim mode ends once the aimed unit is destroyed or its layer is no longer 8, and the
			// arrow and effect are hidden.
			if(!setUnit || setUnit.layer != 8) {
				setUnitDirFlg = false;
				setArrow.SetActive(false);
				setEffect.SetActive(false);
			}
		}
		
		//-- 青いロックオン --//
		if(LockOnBlueFlg) {
			// With no target, the enemy with the highest HP is chosen; the swapped comparator
			// sorts in descending order. The marker is parented to that enemy so it follows it.
			if(!LockOnBlue_Target) {
				List<GameObject> listTargetEnemy = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
				if(listTargetEnemy.Count > 0) {
					
					listTargetEnemy.Sort((b, a) => a.GetComponent<EnemyBase>().HP.CompareTo(b.GetComponent<EnemyBase>().HP));
					LockOnBlue_Target = listTargetEnemy[0];
					LockOnBlue.transform.parent = LockOnBlue_Target.transform;
					LockOnBlue.transform.localPosition = Vector3.zero;
					LockOnBlue.transform.localScale = Vector3.one;
					LockOnBlue.SetActive(true);
					LockOnBlue.GetComponent<Animator>().SetTrigger("lockon");
				}
			}
			else if(!LockOnBlue_Target || LockOnBlue_Target.layer == 20 || LockOnBlue_Target.tag != "Enemy" || !LockOnBlue_Target.activeSelf) {
				LockOnBlue.SetActive(false);
				LockOnBlue_Target = null;
			}
		}
	}

	void CheckNextEvent() {
		// Moves to the next stage event and schedules it EventTime seconds from now, so delays
		// count from the end of the previous event. After the last event the time is set to
		// infinity, so state -2 waits with no end.
		if(nowEventIndex < ApplicationManager.instance.ListStageData.Count - 1) {
			nowEventIndex++;
			nextEventTime = Time.time + ApplicationManager.instance.ListStageData[nowEventIndex].EventTime;
		}
		else {
			nextEventTime = float.PositiveInfinity;
		}
		nowEventID = -2;
	}

	void SetUIPanelSize() {
		Debug.Log("UI位置調整");
		
		Camera tmpMainCamera = GameObject.Find("Main Camera").GetComponent<Camera> ();
		Camera tmpUICamera = GameObject.Find ("UI Camera").GetComponent<Camera> ();
		// The UI camera copies the main camera's viewport rect. The main container's top anchor is
		// then set to the ground's viewport height, so the menu fills the screen below the ground:
		// ground at viewport y 0.2 gives a top anchor of 0.2.
		tmpUICamera.rect = tmpMainCamera.rect;
		
		Vector3 bottomPoint = GameObject.Find ("Ground").transform.position;
		Vector2 cameraPoint = tmpMainCamera.WorldToViewportPoint (bottomPoint);

		UIWidget MainContainer = GameObject.Find ("MainContainer").GetComponent<UIWidget> ();
		MainContainer.topAnchor.relative = cameraPoint.y;
	}
	
	/// <summary>
	/// Clears the chosen slot and deselects every menu button.
	/// </summary>
	public void ResetMenuFlg() {
		setUnitIndex = -1;
		foreach (var x in ListMenuButtons) {
			x.UnSelect ();
		}
	}

	//-- 操作系 --//
	public void MainWindowPointDown() {
		if(paused_flg) {
			return;
		}
		// The press is recorded before the game-over check so the result screens can react to
		// taps.
		mainWindowTapFlg = true;

		if(game_over_flg) {
			return;
		}
		mainWindowDragFlg = false;
		touchPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		first_touch_point = touchPoint;

		tapEffect.transform.position = touchPoint;
		tapAnimator.SetTrigger("Tapped");

		//-- 購入モード中 --//
		if(setUnitIndex != -1 && setUnitDirFlg == false) {
			
			//-- 足りないなら除外 --//
			if(ListUnitCost[setUnitIndex] > Money) {
				// With too little money, the press does nothing.
				return;
			}
			else if(Physics2D.OverlapPoint(touchPoint, world_layer_mask) == null) {
				buy_unit_index = setUnitIndex;
				
				// Friend-tagged templates spawn rotated 180 degrees and all others 90 degrees.
				if(ListUnitPrefab[buy_unit_index].tag != "Friend") {
					setUnit = GameObject.Instantiate(ListUnitPrefab[buy_unit_index], new Vector3(touchPoint.x, touchPoint.y, 1), Quaternion.Euler (new Vector3 (0, 0, 90)))as GameObject;
					setUnit.SetActive(true);
				}
				else {
					setUnit = GameObject.Instantiate(ListUnitPrefab[buy_unit_index], new Vector3(touchPoint.x, touchPoint.y, 1), Quaternion.Euler (new Vector3 (0, 0, 180)))as GameObject;
					setUnit.SetActive(true);
				}
				
				// Each new unit or wall takes the next 10-order band of sorting orders.
				if(setUnit.tag == "Unit") {
					setUnit.GetComponent<TamaBase>().SetSpriteOrder(spriteOrderAdjust);
					spriteOrderAdjust += 10;
				}
				else if(setUnit.tag == "Wall") {
					setUnit.GetComponent<Wall>().SetSpriteOrder(spriteOrderAdjustWall);
					spriteOrderAdjustWall += 10;
				}

				addUnitFlg = true;
				
				// Without repeat mode, a single purchase clears the selection.
				if(repeatMode == false) {
					ResetMenuFlg();
				}
			}
			else {
				// 設置不可だったら
			}
		}
	}
	public void MainWindowPointUp() {
		if(paused_flg) {
			return;
		}
		mainWindowTapFlg = false;
		
		//-- ワールド座標を画面から計算 --//
		touchPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		
		if(addUnitFlg == true) {
			// Releasing over a blocked spot, or while the unit is hidden, cancels the placement:
			// the instance is destroyed and no money is taken.
			if(Physics2D.OverlapPoint(touchPoint, world_layer_mask) || setUnit.activeSelf == false) {
				// 違う座標で置き直そうとしたら中止
				addUnitFlg = false;
				Destroy(setUnit);
				GuideLineX.SetActive(false);
				GuideLineY.SetActive(false);
			}
			else {
				
				// The cost is charged only when a release commits the placement.
				ChangeMoney(-ListUnitCost[buy_unit_index]);
				
				ADX2SoundManager.instance.PlaySe("SE_BUY");

				setUnit.transform.position = touchPoint;

				// ガイドラインをボタンを離したところで止める
				GuideLineX.SetActive(true);
				GuideLineX.transform.position = new Vector2(touchPoint.x, 0);
				GuideLineY.SetActive(true);
				GuideLineY.transform.position = new Vector2(0, touchPoint.y);
				GuideLineX.GetComponent<Animator>().SetTrigger("submit");
				GuideLineY.GetComponent<Animator>().SetTrigger("submit");
				
				addUnitFlg = false;
				
				tapEffect.transform.position = touchPoint;
				tapAnimator.SetTrigger("Tapped");
				
				if(setUnit.tag == "Unit") {
	
					// If the point 0.17 below the unit touches ground, a ray cast downward from
					// height 0 at the unit's x finds the ground surface. The unit is lifted to
					// 0.17 above that surface, with z set to 0.
					if(Physics2D.OverlapPoint(new Vector2(setUnit.transform.position.x, setUnit.transform.position.y - 0.17f), ground_layer_mask)) {
						float t = Physics2D.Raycast(new Vector2(setUnit.transform.position.x, 0), -Vector2.up, Mathf.Infinity, ground_layer_mask).point.y + 0.17f;
						setUnit.transform.position = new Vector3(setUnit.transform.position.x, t, 0);
					}

					// Resets the tap-selection list, then enters aim mode on the new unit unless
					// directMode is set.
					setUnit.GetComponent<TamaBase>().SetComplete();
					select_index = 0;
					ListSelectUnit.Clear();
					if(directMode == false) {
						SetUnitSelectMode(true);
					}
				}
				else if(setUnit.tag == "Wall") {
					setUnit.GetComponent<Wall>().SetComplete();
				}
				else if(setUnit.tag == "Friend") {
					setUnit.GetComponent<EnemyBase>().SetComplete();
				}
				
				UnitCountDisp();
			}
			return;
		}
		else if(setUnitDirFlg == true) {
			// In aim mode, a tap without a drag within 0.2 of the aimed unit does one of two
			// things. With several overlapping units it cycles to the next one; with only one unit
			// it commits the old aim point unchanged.
			float d = Vector2.Distance (setUnit.transform.position, touchPoint);
			if (mainWindowDragFlg == false && d < 0.2f) {
				if(ListSelectUnit.Count > 1) {
					setUnit.GetComponent<TamaBase>().SetDirectionMode(false);
					select_index++;
					if(select_index >= ListSelectUnit.Count) {
						select_index = 0;
					}
					setUnit = ListSelectUnit[select_index].gameobject;
					setUnit.GetComponent<TamaBase>().SetDirectionMode(true);
					SetUnitSelectMode(true);
					foreach(SpriteRenderer tS in setUnit.GetComponentsInChildren<SpriteRenderer>()) {
						// Keeps each sprite's offset inside its unit's band and moves the unit on
						// top: order 23 with base 50 becomes 3 + 50 = 53.
						tS.sortingOrder = tS.sortingOrder % 10 + spriteOrderAdjust;
					}
					spriteOrderAdjust += 10;
					first_touch_point = touchPoint;
					ADX2SoundManager.instance.PlaySe("SE_OK");
				}
				else {
					// リセットポジションに戻す
					touchPoint = new Vector2(setUnit.GetComponent<TamaBase>().setPosition.x, setUnit.GetComponent<TamaBase>().setPosition.y);
					// touchPoint now holds the stored aim point, so this commit keeps the previous
					// direction.
					SetUnitSelectMode(false);
				}
				return;
			}
			else {
				// Releasing after a drag commits the aim at the release point.
				if (mainWindowDragFlg == true) {
					SetUnitSelectMode(false);
					ADX2SoundManager.instance.PlaySe("SE_OK");
					return;
				}
			}
		}
		
		//-- 購入モード中 -以下ユニットボタン--//
		if(setUnitIndex != -1 && setUnitDirFlg == false) {
			// While a slot is chosen for buying, releases do not select units.
			return;
		}
		
		//-- ユニットの2本指判定を検知 --//
		select_index = 0;
		ListSelectUnit.Clear();
		// Collects the units with TamaBase under the release point, sorts them nearest first and
		// selects the nearest. A unit that was already being aimed leaves aim mode first.
		Collider2D[] hit = Physics2D.OverlapPointAll (touchPoint, unit_layer_mask);
		foreach (Collider2D x in hit) {
			if (x.GetComponent<TamaBase>() == null) continue;
			float dist = Vector2.Distance (touchPoint, x.transform.position);
			UnitSelector us = new UnitSelector ();
			us.gameobject = x.gameObject;
			us.distance = dist;
			ListSelectUnit.Add (us);
		}
		ListSelectUnit.Sort ((a, b) => a.distance.CompareTo (b.distance));
		if (ListSelectUnit.Count > 0) {
			if (setUnitDirFlg == true && setUnit) {
				setUnit.GetComponent<TamaBase>().SetDirectionMode(false);
			}
			setUnit = ListSelectUnit[0].gameobject;
			SetUnitSelectMode(true);
			ADX2SoundManager.instance.PlaySe("SE_OK");
		}
		else {
			// Releasing on empty space while aiming commits the aim at that point.
			if (setUnitDirFlg == true) {
				SetUnitSelectMode(false);
				ADX2SoundManager.instance.PlaySe("SE_OK");
			}
		}
	}

	/// <summary>
	/// With true, it parents the arrow and effect to setUnit, resets their local transforms and
	/// raises the unit to a new sorting band. With false, it commits touchPoint as the aim point
	/// and tells the unit to turn, so callers must set touchPoint first. setUnit must be non-null
	/// in both cases.
	/// </summary>
	void SetUnitSelectMode(bool mode) {
		if(mode) {
			setUnitDirFlg = true;
			setUnit.GetComponent<TamaBase>().SetDirectionMode(true);
			setArrow.transform.parent = setUnit.transform;
			setArrow.transform.localPosition = Vector3.zero;
			setArrow.transform.localScale = Vector3.one;
			setArrow.SetActive(true);
			setArrow.GetComponent<Animator>().SetTrigger("idle");
			setEffect.transform.parent = setUnit.transform;
			setEffect.transform.localPosition = Vector3.zero;
			setEffect.transform.localScale = Vector3.one;
			setEffect.SetActive(true);
			setEffect.GetComponentInChildren<SpriteRenderer>().sortingOrder = spriteOrderAdjust;
			setEffect.GetComponent<Animator>().SetTrigger("idle");
			setUnit.GetComponent<TamaBase>().SetSpriteOrder(spriteOrderAdjust);
			spriteOrderAdjust += 10;
		}
		else {
			setUnitDirFlg = false;
			setUnit.GetComponent<TamaBase>().setPosition = new Vector3(touchPoint.x, touchPoint.y, 1);
			setUnit.GetComponent<TamaBase>().ChangeDirection();
			setUnit.GetComponent<TamaBase>().SetDirectionMode(false);
			setArrow.GetComponent<Animator>().SetTrigger("submit");
			setEffect.GetComponent<Animator>().SetTrigger("submit");
		}
	}
	
	/// <summary>
	/// Leaves aim mode when a menu button is pressed, without updating the aim point or turning the
	/// unit. setUnit must still exist.
	/// </summary>
	public void SetUnitSelectModeOnUnitButtonPress() {
		setUnitDirFlg = false;
		setUnit.GetComponent<TamaBase>().SetDirectionMode(false);
		setArrow.GetComponent<Animator>().SetTrigger("submit");
		setEffect.GetComponent<Animator>().SetTrigger("submit");
	}
	
	
	/// <summary>
	/// Negative damage heals, and HP is clamped to the range 0 to max. A heal that would pass the
	/// max returns after clamping without touching the gauge. Otherwise the main gauge jumps to
	/// HP/max (150/200 gives 0.75), and Update eases the sub gauge after it.
	/// </summary>
	public void GroundDamage(int damage) {
		GroundHP -= damage;
		if (GroundHP < 0) GroundHP = 0;
		else if (GroundHP > GroundHPMax) {
			GroundHP = GroundHPMax;
			return;
		}
		HpGageChangeFlg = true;
		
		HpGageMain.fillAmount = (float)GroundHP / GroundHPMax;
		HpGageAnimator.SetTrigger("damaged");
	}
	
	/// <summary>
	/// Only item 4, the item tied to the blue lock-on marker, is handled. The marker is enabled
	/// while any Unit-tagged object carries that item and hidden when none does. Every Unit-tagged
	/// object must have a TamaBase.
	/// </summary>
	public void CheckLockOnUnit(int item_id) {
		if(item_id != 4) return;
		bool item_4_exist = false;
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Unit")) {
			if(obj.GetComponent<TamaBase>().item_id == item_id){
				item_4_exist = true;
				break;
			}
		}
		
		if(item_id == 4) {//青いロックオン
			if(item_4_exist) {
				// Clearing the target lets FixedUpdate choose one.
				if(!LockOnBlueFlg){
					LockOnBlueFlg = true;
					LockOnBlue_Target = null;
				}        
			}
			else {
				if(LockOnBlueFlg){
					LockOnBlueFlg = false;
					LockOnBlue_Target = null;
					LockOnBlue.SetActive(false);
				} 
			}
		}
	}

	/// <summary>
	/// Adds the amount (negative when spending) and refreshes each button's buyable state against
	/// the new total. This relies on buttons and costs sharing indexes. Empty slots cost -1 and so
	/// count as affordable, though their colliders are off.
	/// </summary>
	public void ChangeMoney(int value) {
		Money += value;
		MoneyChangeFlg = true;
		
		int index = 0;
		foreach (var x in ListMenuButtons) {
			if(ListUnitCost[index] > Money) {
				x.SetUnitBuyStatus(false);
			}
			else {
				x.SetUnitBuyStatus(true);
			}
			index++;
		}

	}

	public void PauseBGPointDown() {
		ADX2SoundManager.instance.PlaySe("SE_OK");
		SetPause(!paused_flg);
	}

	public void SetQuitMenu(bool set_flg) {
		quitMenu.SetActive(set_flg);
		SetPause(set_flg);
	}

	/// <summary>
	/// A timeScale of 0 stops FixedUpdate and Time.time, so spawn and banner timers resume where
	/// they left off.
	/// </summary>
	public void SetPause(bool pause) {
		if(pause) {
			pauseBG.SetActive(true);
			Time.timeScale = 0;
			paused_flg = true;
		}
		else {
			pauseBG.SetActive(false);
			Time.timeScale = 1;
			paused_flg = false;
		}
	}

	//-- ユニット数表示 --//
	public void UnitCountDisp() {
		// Counts units, walls and friends by tag, scanning the whole scene on each call.
		int tmpUnit = GameObject.FindGameObjectsWithTag("Unit").Length;
		tmpUnit += GameObject.FindGameObjectsWithTag("Wall").Length;
		tmpUnit += GameObject.FindGameObjectsWithTag("Friend").Length;
		uiLabelUNITS.text = "UNITS:" + tmpUnit;
	}

	//-- 敵数表示 --//
	public void EnemyCountDisp() {
		int tmpEnemy = GameObject.FindGameObjectsWithTag("Enemy").Length;
		uiLabelENEMYS.text = "ENEMYS:" + tmpEnemy; 
	}

	//-- ボス撃破時に呼ばれる --//
	public void BossDestroy() {
		// Jumps straight to the victory sequence from any state, including during spawns.
		nowEventID = -5;
		nowEventSubID1 = 0;
	}
}
