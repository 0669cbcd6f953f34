/*
 * Drives one button on the team-editing screen. A slot button holds a unit and an equipped item,
 * while a palette button (item_button_flg) carries one unit or item to drag onto slots. Press,
 * drag and drop arrive as NGUI events, and the shared ApplicationManager.instance.NowProcessButton
 * lock lets only one button act until its release animation calls AnimeReleaseEnd. A palette drop
 * writes its ID into the slot, then clears the same unit or item from the other seven slots found
 * by name. A slot-to-slot drop swaps both contents, and UpdateButtonGraphic rebuilds the picture,
 * name and price from ApplicationManager's data lists.
 */
using UnityEngine;

public class UnitEditButton : MonoBehaviour {
	/// <summary>
	/// Set on press and cleared by drag start and drag end, so AnimeReleaseEnd opens the help
	/// window only after a tap, not after a drag.
	/// </summary>
	private bool inPointFlg = false;
	public bool				item_button_flg = false;
	/// <summary>
	/// Index into ApplicationManager.instance.ListUnitData, or -1 for no unit; EquipItemID likewise
	/// indexes ListItemData, with -1 for no item.
	/// </summary>
	public int				userDeckUnitID;
	public int				EquipItemID = -1;
	public int 				button_idx;
	/// <summary>
	/// Anchor restored in OnDragEnd so the button returns to its place after a drag.
	/// </summary>
	public GameObject		baseAnchor;

		/// Transform
		private Transform t;

		/// Animator
		private Animator anim;

		/// Edit
		private Edit sceneManager;

		/// GameObject
		private GameObject selected;
		private GameObject cost_check;

		/// UIWidget
		private UIWidget unitButtonWidget;

	void Awake() {

		// Transform取得
		t = this.transform;

		// Animator取得
		anim = this.GetComponent<Animator>();

		// SceneManager取得
		sceneManager = GameObject.Find("SceneManager").GetComponent<Edit>();

		// Mask追加 Selected
		selected = t.FindChild("UnitButtonGraphics/Selected").gameObject;

		// Mask追加 CostCheck
		cost_check = t.FindChild("UnitButtonGraphics/CostCheck").gameObject;

		// ユニットボタンWidget
		unitButtonWidget = this.GetComponent<UIWidget>();

	}

	void Start() {

		// Only slot buttons draw themselves from their IDs at start.
		if(item_button_flg == false) {
			// スプライト初期化
			UpdateButtonGraphic();	
		}
	
	}

	void Update() {
	
	}

	public void OnPress (bool isPressed) {

		// While the scene is paused, every handler here returns at once.
		if(sceneManager.paused_flg == true) {return;}

		if (isPressed) {

			// Another button holds the lock, and only AnimeReleaseEnd frees it, so presses are
			// ignored until that animation ends.
			if(ApplicationManager.instance.NowProcessButton != null) {return;}

			ApplicationManager.instance.NowProcessButton = this.gameObject;

			// Press
			ADX2SoundManager.instance.PlaySe("SE_OK");

			this.inPointFlg = true;
			this.anim.SetTrigger("push");

		}
		else if(inPointFlg == true) {

			// Only the button that took the lock plays its release.
			if(ApplicationManager.instance.NowProcessButton != this.gameObject) {return;}

			// Release Press
			this.anim.SetTrigger("release");

		}

	}

	void OnDragStart () {

		if(sceneManager.paused_flg == true) {return;}

		// A drag is not a tap, so the help window must not open afterwards.
		this.inPointFlg = false;

		// アンカー解除
		this.unitButtonWidget.SetAnchor((Transform)null);

		// ドラッグ対象を最前面レイヤーにする
		UIWidget[] widgets = this.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; i++) {
			// Adding 100 lifts every child above other widgets; OnDragEnd subtracts the same 100,
			// so the two steps must stay paired.
			widgets[i].depth = widgets[i].depth + 100;
		}

	}

	void OnDragEnd () {

		if(sceneManager.paused_flg == true) {return;}

		// アンカー復帰
		this.unitButtonWidget.SetAnchor(baseAnchor);

		// 元のレイヤーに戻す
		UIWidget[] widgets = this.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; i++) {
			widgets[i].depth = widgets[i].depth - 100;
		}

		// ボタンアニメ
		this.anim.SetTrigger("release");
		this.inPointFlg = false;

	}

	/// <summary>
	/// Shows the highlight mask while a dragged button hovers here; UnitDragOut hides it again.
	/// </summary>
	public void UnitDragOver () {

		if(sceneManager.paused_flg == true) {return;}

		// 選択マスク表示
		selected.SetActive(true);

	}

	public void UnitDragOut () {

		if(sceneManager.paused_flg == true) {return;}

		// 選択マスク非表示
		selected.SetActive(false);

	}

	/// <summary>
	/// dropItem is the dragged button and must carry a UnitEditButton.
	/// </summary>
	void OnDrop (GameObject dropItem) {

		if(sceneManager.paused_flg == true) {return;}

		// Palette buttons are only dragged, so a drop onto one is refused.
		if(item_button_flg == true) {

			// 悲しい音
			ADX2SoundManager.instance.PlaySe("SE_CANCEL");
			return;
		}

		// ドロップアイテムのスクリプト取得（ユニットorアイテム）
		UnitEditButton targetUnitButton = dropItem.GetComponent<UnitEditButton>();

		if(targetUnitButton.item_button_flg == true) {

			// アイテム
			if((userDeckUnitID == -1 || userDeckUnitID > 15) && targetUnitButton.EquipItemID != -1) {
				// 空きスロットとユニットID15より後はアイテム装備禁止
				ADX2SoundManager.instance.PlaySe("SE_CANCEL");
				return;

			}

			// A dragged unit replaces the slot's unit and clears its item.
			if(targetUnitButton.userDeckUnitID != -1) {

				// ユニットを掴んでいる場合は「ユニットID」 + 装備ITEMID = -1書き換え
				this.userDeckUnitID = targetUnitButton.userDeckUnitID;
				EquipItemID = -1;

			}
			else if(targetUnitButton.EquipItemID != -1) {

				// アイテムを掴んでいる場合は「装備ITEMID」書き換え
				EquipItemID = targetUnitButton.EquipItemID;

			}

			UpdateButtonGraphic();

			ADX2SoundManager.instance.PlaySe("SE_EQUIP");
			anim.SetTrigger("release");

			// 他ユニットボタンの書き換え
			for(int button_loop = 0; button_loop < 8; button_loop++) {

				GameObject UnitButton = GameObject.Find("UnitButton " + button_loop);

				if(UnitButton.name == this.gameObject.name) {
					continue;
				}

				UnitEditButton unitEditButton = UnitButton.GetComponent<UnitEditButton>();

				// A unit may sit in only one slot, so any other slot holding it is emptied, item
				// included. Failing that, another slot holding the same item loses only the item.
				if(this.userDeckUnitID != -1 && unitEditButton.userDeckUnitID == this.userDeckUnitID) {

					// ドラッグ&ドロップの「装着先」以外の同一ユニットを削除
					unitEditButton.userDeckUnitID = -1;
					unitEditButton.EquipItemID = -1;
					unitEditButton.UpdateButtonGraphic();

					// ボタンアニメ
					UnitButton.GetComponent<Animator>().SetTrigger("release");


				}
				else if(this.EquipItemID != -1 && unitEditButton.EquipItemID == this.EquipItemID) {

					// ドラッグ&ドロップの「装着先」以外の以外の同一アイテムを削除
					unitEditButton.EquipItemID = -1;
					unitEditButton.UpdateButtonGraphic();

					// ボタンアニメ
					UnitButton.GetComponent<Animator>().SetTrigger("release");

				}


			}


		}
		else {

			// ユニット
			int tmpDeckUnitID 	= this.userDeckUnitID;
			// Slot-to-slot drop: unit and item swap together between the two buttons, so each item
			// stays with its unit.
			int tmpEquipItemID 	= this.EquipItemID;

			this.userDeckUnitID = targetUnitButton.userDeckUnitID;
			this.EquipItemID 	= targetUnitButton.EquipItemID;
			targetUnitButton.userDeckUnitID = tmpDeckUnitID;
			targetUnitButton.EquipItemID 	= tmpEquipItemID;

			// ドロップターゲットのアイコンの再描画
			this.UpdateButtonGraphic();

			// ドロップしたアイテムのアイコンの再描画
			targetUnitButton.UpdateButtonGraphic();

			// 装備音
			ADX2SoundManager.instance.PlaySe("SE_EQUIP");

			// ボタンアニメ
			this.anim.SetTrigger("release");

		}

	}

	public void UpdateButtonGraphic() {

		// Temporary instance of the unit prefab; its sprites are copied into NGUI widgets and the
		// instance is destroyed at the end.
		GameObject tamaplus	= null;

		// ユニット絵コンテナ取得
		GameObject unitGraphicObj = t.FindChild("UnitButtonGraphics/UnitPictureContainer").gameObject;

		// Empty slot: clear the labels, remove the old pictures and grey the background.
		if(userDeckUnitID == -1) {

			// ユニット情報なし

			// OKだめ表示
			cost_check.SetActive(true);

			// 名称・価格
			t.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = string.Empty;
			t.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = string.Empty;

			// スプライト削除
			foreach(Transform child in unitGraphicObj.transform) {
				// Unity's Destroy takes effect at the end of the frame, so the old children remain
				// until then.
				Destroy(child.gameObject);
			}

			// BGグレーアウト
			t.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = new Color(0.5f, 0.5f, 0.5f);

		}
		else {

			// OKだめ表示
			cost_check.SetActive(false);

			// ユニット情報あり
			string unitBaseName = ApplicationManager.instance.ListUnitData[userDeckUnitID].PrefabName;
			int showPrice 		= ApplicationManager.instance.ListUnitData[userDeckUnitID].Price;
			string showName		= ApplicationManager.instance.ListUnitData[userDeckUnitID].Name;

			// おつかいだまの場合
			int allyID;
			// A PrefabName that parses as an integer is used as an index into ListEnemyData, and
			// that enemy's prefab is shown as a friend. Items are neither attached nor priced in
			// this branch.
			if(int.TryParse(unitBaseName, out allyID) == true) {

				// おつかいだま
				tamaplus = (GameObject)Instantiate(ApplicationManager.instance.ListEnemyData[allyID].Prefab);
				tamaplus.GetComponent<EnemyBase>().SetFriend();
				tamaplus.GetComponent<EnemyBase>().friend_flg = true;
				// タマの当たり判定・エフェクト削除
				tamaplus.SetActive(false);

			}
			else {
				tamaplus = (GameObject)Instantiate(Resources.Load("Prefab/Unit/" + ApplicationManager.instance.ListUnitData[userDeckUnitID].PrefabName));

				// アイテムがある場合
				if(EquipItemID != -1) {
					// アイテムプレハブ
					GameObject itemPrefeb = (GameObject)Instantiate(Resources.Load("Prefab/Item/" + ApplicationManager.instance.ListItemData[EquipItemID].PrefabName));

					// タマに子要素で合体
					itemPrefeb.transform.SetParent(tamaplus.transform.FindChild("body").transform);

					// 加算値 * 設定値(1.2d等)
					showPrice 	= (showPrice * ((int)Mathf.Round(ApplicationManager.instance.ListItemData[EquipItemID].PriceRate * 100)) / 100);
					showName 	= showName + "＋";

					// アイテムをセット
					tamaplus.GetComponent<TamaBase>().SetItem(EquipItemID);

				}

			}

			// 名称・価格
			t.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = showName;
			t.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = "￥" + showPrice;

			// スプライト削除
			foreach(Transform child in unitGraphicObj.transform) {
				Destroy(child.gameObject);
			}

			// スプライト追加 unitGraphicObj に子として親を追加 UI2Dsprite型 Atlasは切り替えない。

			foreach(SpriteRenderer sr in tamaplus.GetComponentsInChildren<SpriteRenderer>(true)) {

				// GetComponentsInChildren(true) also returns inactive renderers; only a root
				// renderer, or one whose own object is active, is copied.
				if(sr.transform.parent == null || sr.gameObject.activeSelf) {

					// スプライト
					UI2DSprite obj2Dsprite = NGUITools.AddWidget<UI2DSprite>(unitGraphicObj);
					obj2Dsprite.sprite2D = sr.sprite;
					obj2Dsprite.color = sr.color;
					obj2Dsprite.MakePixelPerfect();
					// Offsets each copy by the source sprite's world position scaled to a fifth.
					obj2Dsprite.transform.position = new Vector3(obj2Dsprite.transform.position.x + sr.transform.position.x * 0.2f, obj2Dsprite.transform.position.y + sr.transform.position.y * 0.2f, 0f);
					obj2Dsprite.transform.rotation = sr.transform.rotation;
					obj2Dsprite.transform.localScale = sr.transform.localScale;
					// Keeps the prefab's sort order among the copies; for example, sortingOrder 3
					// gives depth 108.
					obj2Dsprite.depth = 105 + sr.sortingOrder;

				}

			}

			// たまをDestroy
			Destroy(tamaplus);

			// スライドパネルのBG色を取得して色指定する

			t.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = ApplicationManager.instance.ListUnitData[userDeckUnitID].MenuColor;

		}

	}

	/// <summary>
	/// Called when the release animation ends. It frees the shared press lock and, if the press was
	/// a tap rather than a drag, opens the help window.
	/// </summary>
	public void AnimeReleaseEnd() {
		// ボタンプッシュの後、アニメ終了時に呼ばれる
		// プッシュ処理終了

		// 押し中フラグクリア
		ApplicationManager.instance.NowProcessButton = null;

		// 押し中フラグクリア
		if(inPointFlg == true) {

			// リリースフラグ
			inPointFlg = false;

			// Empty buttons show no help.
			if(userDeckUnitID != -1 || EquipItemID != -1) {
				// ユニットheplウインドウ表示
				sceneManager.SetUnitHelp(true, this.gameObject);
			}

		}

	}

}
