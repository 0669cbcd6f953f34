/*
 * Builds the deck editing screen from ApplicationManager data. Awake fills the item, unit and
 * enemy selection buttons, greying out locked ones, and creates eight deck slot buttons in a 4 by
 * 2 grid seeded from the saved deck. It then splits the UI at the ground line. UnitSave writes the
 * slots back and saves. Menus and the help panel share one pause background through SetPause, and
 * the Android back key closes whichever of them is checked first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Edit : MonoBehaviour {
		
	public Sprite[] itemSprite;

	/// <summary>
	/// Mirrors whether pauseBG is shown; SetPause is the only method here that changes it.
	/// </summary>
	public bool paused_flg;

	public GameObject pauseBG;
	public GameObject unitHelp;
	public GameObject UnitsContainer;
	public GameObject ItemsContainer;
	public GameObject EnemysContainer;
	public GameObject UnitsMenu;
	public GameObject ItemsMenu;
	public GameObject EnemysMenu;
	public GameObject cancel_menu;
	public GameObject save_menu;
	
	private void Awake(){
		
		Debug.Log("=== 編成画面の初期設定 ===");
		
		//グローバル変数の初期条件設定
		ApplicationManager.instance.SetGameWindowSize();

		Transform safe_container = GameObject.Find("EditContainer").transform;			

		// Item buttons 0 to 15 read ListUnlock[0..15], while units read from index 26 on, so
		// ListUnlock must hold both ranges.
		for(int i = 0; i < 16; i++) {
			float price = ApplicationManager.instance.ListItemData[i].PriceRate;
			GameObject eqItem = safe_container.Find ("ItemsMenu/ItemsContainer/SelectItemButton "+i).gameObject;
			if(ApplicationManager.instance.ListUnlock[i]){
				eqItem.transform.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = ApplicationManager.instance.ListItemData[i].Name;
				eqItem.transform.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = "×"+price;
				eqItem.transform.FindChild("UnitButtonGraphics/LockCheck").gameObject.SetActive(false);
			} else {
				eqItem.transform.FindChild("UnitButtonGraphics/UnitPictureContainer").gameObject.SetActive(false);
				eqItem.transform.FindChild("UnitButtonGraphics/LockCheck").gameObject.SetActive(true);
				// Disabling the collider means the locked button receives no touch events.
				eqItem.GetComponent<BoxCollider2D>().enabled = false;
			}
			UnitEditButton subButton = eqItem.GetComponent<UnitEditButton>();
			subButton.baseAnchor = ItemsContainer;
			// A userDeckUnitID of -1 marks an item-only button; SetUnitHelp relies on this to show
			// only the item caption.
			subButton.userDeckUnitID = -1;
			subButton.EquipItemID = i;
		}

		for(int i = 0; i < 20; i++) {
			int price = ApplicationManager.instance.ListUnitData[i].Price;
			string unitName = ApplicationManager.instance.ListUnitData[i].Name;
			GameObject subs = safe_container.Find ("UnitsMenu/UnitsContainer/SelectUnitButton "+i).gameObject;
			// Unit i is unlocked by ListUnlock[26 + i], so unit 3 reads index 29.
			if(ApplicationManager.instance.ListUnlock[26 + i]){
				subs.transform.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = unitName;
				subs.transform.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = "￥"+price;
				subs.transform.FindChild("UnitButtonGraphics/LockCheck").gameObject.SetActive(false);
				subs.transform.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = ApplicationManager.instance.ListUnitData[i].MenuColor;
			} else {
				subs.transform.FindChild("UnitButtonGraphics/UnitPictureContainer").gameObject.SetActive(false);
				subs.transform.FindChild("UnitButtonGraphics/LockCheck").gameObject.SetActive(true);
				subs.GetComponent<BoxCollider2D>().enabled = false;
			}
			UnitEditButton subButton = subs.GetComponent<UnitEditButton>();
			subButton.baseAnchor = UnitsContainer;
			subButton.userDeckUnitID = i;
		}
		
		// Units from index 20 on go into the enemy menu. They keep their ListUnitData index as the
		// button name suffix and as userDeckUnitID.
		for(int i = 20; i < ApplicationManager.instance.ListUnitData.Count; i++) {
			int price = ApplicationManager.instance.ListUnitData[i].Price;
			string unitName = ApplicationManager.instance.ListUnitData[i].Name;
			GameObject subs = safe_container.Find ("EnemysMenu/EnemysContainer/SelectUnitButton "+i).gameObject;
			if(ApplicationManager.instance.ListUnlock[26 + i]){
				subs.transform.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = unitName;
				subs.transform.FindChild("UnitButtonGraphics/UnitPrice").GetComponent<UILabel>().text = "￥"+price;
				subs.transform.FindChild("UnitButtonGraphics/LockCheck").gameObject.SetActive(false);
				subs.transform.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = ApplicationManager.instance.ListUnitData[i].MenuColor;
			} else {
				subs.transform.FindChild("UnitButtonGraphics/UnitPictureContainer").gameObject.SetActive(false);
				subs.transform.FindChild("UnitButtonGraphics/LockCheck").gameObject.SetActive(true);
				subs.GetComponent<BoxCollider2D>().enabled = false;
			}
			UnitEditButton subButton = subs.GetComponent<UnitEditButton>();
			subButton.baseAnchor = EnemysContainer;
			subButton.userDeckUnitID = i;
		}

		//8個のマス目
		GameObject ButtonZone = GameObject.Find ("ButtonZone");
		
		GameObject prefabUnitButton = Resources.Load ("Prefab/UI/UnitEditButton") as GameObject;
	
		// Slots 0–3 fill the top half and 4–7 the bottom, each a quarter wide. Slot 5, for
		// example, gets left 0.25, right 0.5, top 0.5 and bottom 0.
		for(int i = 0; i < 8; i++) {
			GameObject MakeUnitButton = GameObject.Instantiate(prefabUnitButton) as GameObject;
			MakeUnitButton.name = "UnitButton " + i;
			MakeUnitButton.transform.SetParent(ButtonZone.transform);
			
			MakeUnitButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						
			UIWidget subWidget = MakeUnitButton.GetComponent<UIWidget>();
			
			subWidget.SetAnchor(ButtonZone);
			
			if(i < 4) {
				subWidget.topAnchor.relative = 1f;
				subWidget.bottomAnchor.relative = 0.5f;
			} else {
				subWidget.topAnchor.relative = 0.5f;
				subWidget.bottomAnchor.relative = 0f;
			}
			subWidget.leftAnchor.relative = 0.25f * (i % 4);
			subWidget.rightAnchor.relative = 0.25f * (i % 4 + 1);
			// The 4-unit absolute offsets inset every slot on all sides, leaving a gap between
			// neighbours.
			subWidget.leftAnchor.absolute = 4;
			subWidget.rightAnchor.absolute = -4;
			subWidget.topAnchor.absolute = -4;
			subWidget.bottomAnchor.absolute = +4;
			
			UnitEditButton subButton = MakeUnitButton.GetComponent<UnitEditButton>();
			
			subButton.baseAnchor = ButtonZone;
			// Slots start from the saved deck. UnitSave later finds them again by the "UnitButton
			// i" names set above.
			subButton.userDeckUnitID = ApplicationManager.instance.ListUserDeck[i];
			subButton.EquipItemID = ApplicationManager.instance.ListUserDeckItem[i];
		}
	
		SetUIPanelSize();

		Invoke("delayedFadeIn", 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is handled only on Android. It closes cancel, then save, then help, in that
		// order, and opens the cancel menu if none of them is open.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)){
			ADX2SoundManager.instance.PlaySe("SE_OK");

			if(cancel_menu.activeSelf){
				SetMenu(cancel_menu,false);
			} else if (save_menu.activeSelf) {
				SetMenu(save_menu,false);
			} else if(unitHelp.activeSelf){
				SetUnitHelp(false,null);
			} else {
				SetMenu(cancel_menu,true);
			}


		}
	}

	void delayedFadeIn(){
		ApplicationManager.instance.FadeIn();
	}
	
	private void SetUIPanelSize(){

		Debug.Log("UI位置調整");
		
		Camera subCamera = GameObject.Find ("Main Camera").GetComponent<Camera>();
		Camera subUICamera = GameObject.Find ("UI Camera").GetComponent<Camera>();
		// The UI camera copies the main camera's viewport rect, so both cover the same screen
		// area.
		subUICamera.rect = subCamera.rect;
		
		Vector3 subVector = GameObject.Find ("Ground").transform.position;
		Vector2 subVector2;
		// The ground's viewport y, 0 at the bottom and 1 at the top, becomes both MainContainer's
		// top edge and EditContainer's bottom edge, so the two meet at the ground line.
		subVector2 = subCamera.WorldToViewportPoint(subVector);
		UIWidget subWidget;
		
		subWidget = GameObject.Find ("MainContainer").GetComponent<UIWidget>();
		subWidget.topAnchor.relative = subVector2.y;
		
		subWidget = GameObject.Find ("EditContainer").GetComponent<UIWidget>();
		subWidget.bottomAnchor.relative = subVector2.y;
	}
	
	//編成の保存
	public void UnitSave(){
		// Relies on the eight slot buttons still carrying their Awake names, and GameObject.Find
		// returns only active objects.
		for(int i = 0; i < 8; i++) {
			GameObject subUnitButton = GameObject.Find ("UnitButton "+i);
			UnitEditButton subUnitEditButton = subUnitButton.GetComponent<UnitEditButton>();
			
			ApplicationManager.instance.ListUserDeck[i] = subUnitEditButton.userDeckUnitID;
			ApplicationManager.instance.ListUserDeckItem[i] = subUnitEditButton.EquipItemID;
		}

		ApplicationManager.instance.DataSave();
	}

	public void PauseBGPointDown(){
		ADX2SoundManager.instance.PlaySe("SE_OK");

		// Flips the pause state, showing or hiding pauseBG.
		SetPause (!paused_flg);
	}
	
	/// <summary>
	/// Opening a menu also shows the pause background, and closing one hides it.
	/// </summary>
	public void SetMenu(GameObject targetMenu, bool set_flg){
		targetMenu.SetActive (set_flg);
		SetPause (set_flg);
	}

	public void SetUnitHelp(bool set_flg, GameObject button_obj){
		if (set_flg) {
			UnitEditButton subUnitEditButton = button_obj.GetComponent<UnitEditButton>();
			int unitid = subUnitEditButton.userDeckUnitID;
			int equipid = subUnitEditButton.EquipItemID;
							
			Color setColor = new Color(1.0f,1.0f,1.0f);
			string addcap;

			// A unit button passes on its background colour and caption, plus the equipped item's
			// name in blue and its caption when EquipItemID is set. An item-only button keeps a
			// white background and shows only the item caption.
			if(unitid != -1){
				setColor = button_obj.transform.FindChild("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color;
				// [000000] and [-] are NGUI colour tags that start and end black text.
				addcap = "[000000]" + ApplicationManager.instance.ListUnitData[unitid].Caption + "[-]";
				
				if(equipid != -1){
					addcap += "\n\n[0000ff]装備アイテム："  + ApplicationManager.instance.ListItemData[equipid].Name + "[-]";
					addcap += "\n[000000]" + ApplicationManager.instance.ListItemData[equipid].Caption + "[-]";
				}
			} else {
				addcap = "[000000]" + ApplicationManager.instance.ListItemData[equipid].Caption + "[-]";
			}
			
			//背景スプライトの設定
			unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color = setColor;
			//ラベルの記入
			unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/UnitName").GetComponent<UILabel>().text = button_obj.transform.FindChild("UnitButtonGraphics/UnitName").GetComponent<UILabel>().text;
			
			// Captions mark breaks as "<br>", which become newlines before wrapping.
			addcap = addcap.Replace("<br>", "\n");
			unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent<UILabel>().text = addcap;
			// The label goes to m_ConvWrapText along with the caption, and the result replaces the
			// text set just above.
			unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent<UILabel>().text = ApplicationManager.instance.m_ConvWrapText(unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent<UILabel>(), addcap);
			
			//画像の設定
			GameObject anchor = unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/UnitPictureContainer").gameObject;
			// Each picture sprite on the pressed button is copied into the help panel with the
			// same sprite, colour and transform, at a depth 2400 above the source.
			foreach (UI2DSprite uiSprite in button_obj.transform.FindChild("UnitButtonGraphics/UnitPictureContainer").GetComponentsInChildren<UI2DSprite>()) {
				UI2DSprite subUI2DSprite = NGUITools.AddWidget<UI2DSprite>(anchor);
				subUI2DSprite.sprite2D = uiSprite.sprite2D;
				subUI2DSprite.color = uiSprite.color;
				subUI2DSprite.MakePixelPerfect();
				subUI2DSprite.transform.localPosition = uiSprite.transform.localPosition;
				subUI2DSprite.transform.rotation = uiSprite.transform.rotation;
				subUI2DSprite.transform.localScale = uiSprite.transform.localScale;
				subUI2DSprite.depth = uiSprite.depth + 2400;
			}
		} else {
			GameObject anchor = unitHelp.transform.FindChild("ButtonUnitHelp/UnitButtonGraphics/UnitPictureContainer").gameObject;
			// Closing destroys those copies, so the next opening starts from an empty container.
			foreach (Transform Sprite in anchor.transform) {
				Destroy (Sprite.gameObject);
			}
		}
			unitHelp.SetActive (set_flg);
			SetPause (set_flg);
	}
	
	/// <summary>
	/// Keeps pauseBG's visibility and paused_flg equal.
	/// </summary>
	public void SetPause(bool pause){
		if(pause){
			pauseBG.SetActive(true);
			paused_flg = true;
		} else {
			pauseBG.SetActive(false);
			paused_flg = false;
		}
	}
}
