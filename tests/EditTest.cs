/*
 * Builds the Edit scene by hand on top of a booted game and drives its team slots and palette
 * buttons with simulated presses and drags. Team slots come from the registered UnitEditButton
 * prefab, while palette buttons are made per item and per unit under three menu containers.
 * ApplicationManager.NowProcessButton keeps a second button from acting while one is held. The
 * tests check which unit and item each slot holds, the help window, the menu tabs and pause, and
 * whether SaveOK or CancelOK writes the deck to player prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditTest : BattleTest
{
	Edit edit;

	/// <summary>
	/// Makes an inactive button with the child graphics a UnitEditButton looks up, and sets
	/// item_button_flg from palette.
	/// </summary>
	static GameObject EditButton(string name, GameObject parent, bool palette)
	{
		GameObject go = Obj(name, parent, false);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Animator>();
		go.AddComponent<UIWidget>();
		foreach (string label in new[] { "UnitName", "UnitPrice" }) Labelled(label, Child(go, "UnitButtonGraphics"));
		foreach (string part in new[] { "LockCheck", "UnitPictureContainer", "Selected", "CostCheck" }) Child(go, "UnitButtonGraphics/" + part);
		Child(go, "UnitButtonGraphics/BG").AddComponent<UI2DSprite>();
		go.AddComponent<UnitEditButton>().item_button_flg = palette;
		return go;
	}

	// The Edit scene's objects as the scene holds them, on top of the booted Init object.
	void BuildEdit()
	{
		RegisterPrefabs();
		Prefab("Prefab/UI/UnitEditButton", EditButton("UnitEditButton", null, false));
		Program.Boot();
		Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		Obj("UI Camera").AddComponent<Camera>();
		Obj("Ground").transform.position = new Vector3(0, -3, 0);
		Obj("MainContainer").AddComponent<UIWidget>();
		Obj("ButtonZone").AddComponent<UIWidget>();
		Obj("Fade").AddComponent<UI2DSprite>();
		GameObject container = Obj("EditContainer");
		container.AddComponent<UIWidget>();
		// The manager starts inactive so that every menu, container and window field is filled
		// before it wakes when it is set active.
		GameObject manager = Obj("SceneManager", null, false);
		edit = manager.AddComponent<Edit>();
		edit.ItemsMenu = Obj("ItemsMenu", container);
		edit.UnitsMenu = Obj("UnitsMenu", container);
		edit.EnemysMenu = Obj("EnemysMenu", container);
		edit.ItemsContainer = Obj("ItemsContainer", edit.ItemsMenu);
		edit.UnitsContainer = Obj("UnitsContainer", edit.UnitsMenu);
		edit.EnemysContainer = Obj("EnemysContainer", edit.EnemysMenu);
		// Makes 16 item buttons, then 36 unit buttons: the first 20 go under the units container
		// and the other 16 under the enemies container.
		var palette = Enumerable.Range(0, 16).Select(i => EditButton("SelectItemButton " + i, edit.ItemsContainer, true))
			.Concat(Enumerable.Range(0, 36).Select(i => EditButton("SelectUnitButton " + i, i < 20 ? edit.UnitsContainer : edit.EnemysContainer, true))).ToList();
		edit.pauseBG = Obj("PauseBG", null, false);
		edit.cancel_menu = Obj("CancelMenu", null, false);
		edit.save_menu = Obj("SaveMenu", null, false);
		edit.unitHelp = HelpWindow();
		manager.SetActive(true);
		// The palette buttons are activated only after the manager is active.
		palette.ForEach(b => b.SetActive(true));
		EngineHost.Frame();
	}

	static UnitEditButton Slot(int i) { return GameObject.Find("UnitButton " + i).GetComponent<UnitEditButton>(); }

	static UnitEditButton Palette(string path) { return GameObject.Find("EditContainer/" + path).GetComponent<UnitEditButton>(); }

	// Release animations end as the animator would, for every button that played one.
	static void ReleaseEnds()
	{
		// The buttons are copied to a list first, so a release handler may add or remove objects
		// while the loop runs.
		foreach (UnitEditButton b in EngineHost.objects.Select(go => go.GetComponent<UnitEditButton>()).Where(b => b != null).ToList()) {
			// Remove returns true only when the release trigger was set, so each button's end
			// handler runs once per release.
			if (b.GetComponent<Animator>().triggers.Remove("release")) b.AnimeReleaseEnd();
		}
	}

	// A drag from one button to another as the UI kit reports it.
	static void Drag(UnitEditButton from, UnitEditButton to)
	{
		from.OnPress(true);
		EngineHost.Send(from.gameObject, "OnDragStart");
		EngineHost.Send(to.gameObject, "OnDrop", from.gameObject);
		EngineHost.Send(from.gameObject, "OnDragEnd");
		from.OnPress(false);
		ReleaseEnds();
	}

	static void Tap(UnitEditButton b)
	{
		b.OnPress(true);
		b.OnPress(false);
		ReleaseEnds();
	}

	/// <summary>
	/// Gives the slot's unit ID and equipped item ID; -1 marks an empty slot or no item.
	/// </summary>
	static (int, int) Held(int slot) { return (Slot(slot).userDeckUnitID, Slot(slot).EquipItemID); }

	[Fact]
	public void SetUpFillsThePaletteAndTheSlots()
	{
		// These prefs are written before the boot so they load with the rest of the saved data.
		PlayerPrefs.SetInt("ListUnlock4", 1);
		PlayerPrefs.SetInt("ListUserDeckItem0", 4);
		BuildEdit();
		UnitEditButton item = Palette("ItemsMenu/ItemsContainer/SelectItemButton 4"), locked = Palette("ItemsMenu/ItemsContainer/SelectItemButton 5");
		Assert.Equal(("ロックオンゴーグル", "×1.4"), (Text(item, "UnitName"), Text(item, "UnitPrice")));
		Assert.Equal(4, item.EquipItemID);
		Assert.False(item.transform.Find("UnitButtonGraphics/LockCheck").gameObject.activeSelf);
		Assert.True(locked.transform.Find("UnitButtonGraphics/LockCheck").gameObject.activeSelf);
		Assert.False(locked.GetComponent<BoxCollider2D>().enabled);
		UnitEditButton unit = Palette("UnitsMenu/UnitsContainer/SelectUnitButton 2");
		Assert.Equal(("ユミだま", "￥150"), (Text(unit, "UnitName"), Text(unit, "UnitPrice")));
		// Palette entries whose unlock flag is off have their collider disabled and cannot be
		// pressed.
		Assert.False(Palette("EnemysMenu/EnemysContainer/SelectUnitButton 20").GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(("ハンドガンだま＋", "￥140"), (Text(Slot(0), "UnitName"), Text(Slot(0), "UnitPrice")));
		Assert.Equal(("木のカベ", "￥50"), (Text(Slot(6), "UnitName"), Text(Slot(6), "UnitPrice")));
		Assert.Equal(0.5f, Slot(6).GetComponent<UIWidget>().leftAnchor.relative);
		Transform picture = Slot(0).transform.Find("UnitButtonGraphics/UnitPictureContainer");
		Assert.Equal(2, picture.children.Count);
		Assert.Equal((1f, Quaternion.identity), (picture.GetComponentInChildren<UI2DSprite>().color.a, picture.children[0].rotation));
	}

	[Fact]
	public void DraggingEditsTheTeam()
	{
		PlayerPrefs.SetInt("ListUserDeckItem0", 4);
		BuildEdit();
		// The deck starts as 0,3,4,5,1,2,16,17. Dropping unit 3 on slot 0 takes it out of slot 1,
		// which becomes (-1,-1) with a blank name, and slot 0 loses item 4.
		Drag(Palette("UnitsMenu/UnitsContainer/SelectUnitButton 3"), Slot(0));
		Assert.Equal((3, -1), Held(0));
		Assert.Equal((-1, -1), Held(1));
		Assert.Equal("", Text(Slot(1), "UnitName"));
		Assert.Null(ApplicationManager.instance.NowProcessButton);

		UnitEditButton item = Palette("ItemsMenu/ItemsContainer/SelectItemButton 4");
		// Item 4 is dropped on slot 2 and then on slot 3, but only slot 3 keeps it, so an item
		// sits on one slot at a time.
		Drag(item, Slot(2));
		Drag(item, Slot(3));
		Assert.Equal((4, -1), Held(2));
		Assert.Equal((5, 4), Held(3));
		Assert.Equal("グレネードだま＋", Text(Slot(3), "UnitName"));
		// Slot 6 (unit 16) refuses the item with SE_CANCEL. Dropping the item on the empty slot 1
		// also leaves it on slot 3.
		Drag(item, Slot(6));
		Assert.Equal((16, -1), Held(6));
		Assert.Contains("SE_CANCEL", Sound.played);
		Drag(item, Slot(1));
		Assert.Equal(((-1, -1), (5, 4)), (Held(1), Held(3)));

		// Dragging slot 3 onto slot 4 swaps them: unit 5 with item 4 moves to slot 4, and unit 1
		// comes back to slot 3.
		Drag(Slot(3), Slot(4));
		Assert.Equal((5, 4), Held(4));
		Assert.Equal((1, -1), Held(3));
		int cancels = Sound.played.Count(cue => cue == "SE_CANCEL");
		// Dropping a slot onto a palette button is refused with one more SE_CANCEL and changes
		// nothing.
		Drag(Slot(4), Palette("UnitsMenu/UnitsContainer/SelectUnitButton 3"));
		Assert.Equal(cancels + 1, Sound.played.Count(cue => cue == "SE_CANCEL"));
		Assert.Equal((5, 4), Held(4));
	}

	[Fact]
	public void TapsOpenTheHelpOneButtonAtATime()
	{
		PlayerPrefs.SetInt("ListUserDeckItem0", 4);
		BuildEdit();
		// A second press while slot 0 is held is ignored: slot 1 neither becomes the process
		// button nor plays push.
		Slot(0).OnPress(true);
		Slot(1).OnPress(true);
		Assert.Same(Slot(0).gameObject, ApplicationManager.instance.NowProcessButton);
		Assert.False(Slot(1).GetComponent<Animator>().triggers.Contains("push"));
		Slot(0).OnPress(false);
		ReleaseEnds();
		Assert.True(edit.unitHelp.activeSelf && edit.paused_flg);
		Transform help = edit.unitHelp.transform.Find("ButtonUnitHelp/UnitButtonGraphics");
		Assert.Equal("ハンドガンだま＋", help.Find("UnitName").GetComponent<UILabel>().text);
		string text = help.Find("UnitText").GetComponent<UILabel>().text;
		// The help text joins colour-tagged strings and includes a line for the equipped item.
		Assert.StartsWith("[000000]弾を[ff0000]3発[-]ずつ撃つ。[-]\n\n[0000ff]装備アイテム：ロックオンゴーグル[-]\n[000000]一番HPの多い敵を[0000ff]青く[-]狙い", text);
		Assert.Equal(2, help.Find("UnitPictureContainer").children.Count);

		// While the help window pauses the scene, a tap on another slot is dropped entirely.
		Tap(Slot(1));
		Assert.Null(ApplicationManager.instance.NowProcessButton);
		Assert.False(Slot(1).GetComponent<Animator>().triggers.Contains("push"));
		Press(Button("UnitHelpClose", null, true));
		EngineHost.Frame();
		Assert.False(edit.unitHelp.activeSelf || edit.paused_flg);
		// Closing the help window removes the pictures it added to its container.
		Assert.Equal(0, help.Find("UnitPictureContainer").children.Count);
	}

	static EditButtonBase Button(string id, GameObject target = null, bool inMenu = false)
	{
		EditButtonBase b = Button<EditButtonBase>(id, inMenu);
		b.target_menu = target;
		return b;
	}

	[Fact]
	public void TabsMenusAndPauseGateTheButtons()
	{
		BuildEdit();
		Press(Button("TabItem"));
		Assert.True(edit.ItemsMenu.activeSelf);
		Assert.False(edit.UnitsMenu.activeSelf || edit.EnemysMenu.activeSelf);
		Press(Button("TabEnemy"));
		Assert.True(edit.EnemysMenu.activeSelf);
		// Opening the save menu pauses, and while paused both the TabUnit press and the slot tap
		// are ignored.
		Press(Button("MenuOpen", edit.save_menu));
		Assert.True(edit.save_menu.activeSelf && edit.paused_flg);
		Press(Button("TabUnit"));
		Assert.False(edit.UnitsMenu.activeSelf);
		Tap(Slot(0));
		Assert.False(edit.unitHelp.activeSelf);
		// On Android the key input set here first closes the open menu and pause, and a second
		// press opens the cancel menu.
		EngineHost.SetPlatform(RuntimePlatform.Android);
		EngineHost.SetInput(Vector3.zero, false, true);
		EngineHost.Frame();
		Assert.False(edit.save_menu.activeSelf || edit.paused_flg);
		EngineHost.SetInput(Vector3.zero, false, true);
		EngineHost.Frame();
		Assert.True(edit.cancel_menu.activeSelf);
		Press(Button("MenuClose", edit.cancel_menu, true));
		Assert.False(edit.cancel_menu.activeSelf || edit.paused_flg);
	}

	[Theory]
	[InlineData("SaveOK", 3)]
	[InlineData("CancelOK", 0)]
	public void SaveOkSavesTheDeckAndCancelOkDoesNot(string id, int saved)
	{
		BuildEdit();
		// After the drag, SaveOK writes unit 3 to ListUserDeck0, while CancelOK leaves the key
		// unset, so the default 0 is read.
		Drag(Palette("UnitsMenu/UnitsContainer/SelectUnitButton 3"), Slot(0));
		Press(Button(id, null, true));
		Assert.Equal(saved, PlayerPrefs.GetInt("ListUserDeck0", 0));
		Press(Button("TabItem"));
		// Once the scene change to Title has begun, a tab press no longer switches menus.
		Assert.False(edit.ItemsMenu.activeSelf && !edit.UnitsMenu.activeSelf);
		EngineHost.RunFor(0.5f);
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
