/*
 * Builds the Gacha scene under one inactive root, with 62 numbered balls, a button, the ground and
 * the help window. It checks which balls remain, how points gate a draw, and how a drawn ball
 * opens, unlocks its entry and shows its help. A tap spends 10 points and moves the lowest ball to
 * a falling layer. Touching GachaGet moves the ball to UI, and the end of its open animation saves
 * the unlock and pauses under the help window until it is closed. HelpTest and CaptureTest here
 * cover the help scene's back button and the unit capture camera.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GachaTest : BattleTest
{
	Gacha gacha;

	/// <summary>
	/// Reads the label the Gacha scene writes the remaining points into.
	/// </summary>
	static string Points { get { return GameObject.Find("PointContainer").transform.Find("EditTitle").GetComponent<UILabel>().text; } }

	static GameObject Ball(int n) { return GameObject.Find(string.Format("GachaBall_{0:00}", n)); }

	// The Gacha scene's objects, made under one root and woken together as a scene load does.
	void BuildGacha()
	{
		Program.Boot();
		GameObject scene = Obj("GachaScene", null, false);
		Obj("Main Camera", scene).AddComponent<Camera>().tag = "MainCamera";
		Obj("UI Camera", scene).AddComponent<Camera>();
		Labelled("EditTitle", Obj("PointContainer", scene));
		GameObject button = Obj("GachaButton", scene);
		button.AddComponent<Animator>();
		button.AddComponent<BoxCollider2D>();
		button.layer = LayerMask.NameToLayer("Unit");
		button.transform.position = new Vector3(0, -2.5f, 0);
		Obj("Ground", scene).transform.position = new Vector3(0, -2, 0);
		Obj("GroundDown", scene).transform.position = new Vector3(0, -3, 0);
		foreach (string name in new[] { "MainContainer", "BGContainer" }) Obj(name, scene).AddComponent<UIWidget>();
		Obj("Fade", scene).AddComponent<UI2DSprite>();
		// One ball for each unlock entry, each with the child sprite path that GachaBall looks up.
		for (int n = 1; n <= 62; n++) {
			GameObject ball = Obj(string.Format("GachaBall_{0:00}", n), scene);
			ball.layer = LayerMask.NameToLayer("GachaTama");
			ball.AddComponent<Rigidbody2D>().isKinematic = true;
			ball.AddComponent<Animator>();
			ball.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			Child(ball, "nakami_center/nakami_anime/Nakami").AddComponent<SpriteRenderer>();
			ball.AddComponent<GachaBall>();
		}
		GameObject manager = Obj("SceneManager", scene);
		gacha = manager.AddComponent<Gacha>();
		gacha.pauseBG = Obj("PauseBG", scene, false);
		gacha.sold_out = Obj("SoldOut", scene, false);
		gacha.unitHelp = HelpWindow(scene);
		scene.SetActive(true);
		EngineHost.Frame();
	}

	[Fact]
	public void BallsOnlyForLockedEntriesAndPointsLabel()
	{
		PlayerPrefs.SetInt("BoueiPoint", 5);
		BuildGacha();
		// Ball n stands for unlock index n - 1. Index 26 starts unlocked, so ball 27 is removed,
		// and 54 of the 62 balls remain.
		Assert.Null(Ball(27));
		Assert.NotNull(Ball(1));
		Assert.Equal(54, EngineHost.objects.Count(go => go.GetComponent<GachaBall>() != null));
		Assert.False(gacha.sold_out.activeSelf);
		// With 5 points, below the 10 a draw costs, the count shows in red and the button only
		// idles, without tap_ok.
		Assert.Equal("[000000]残り玉ガチャポイント：[-][FF0000]5[-][AAAAAA]（1回10ポイント）[-]", Points);
		EngineHost.RunFor(3f);
		Assert.True(Triggered(GameObject.Find("GachaButton"), "idle"));
		Assert.False(Triggered(GameObject.Find("GachaButton"), "tap_ok"));
	}

	[Fact]
	public void EverythingUnlockedIsSoldOut()
	{
		// With all 62 flags set, no ball remains and the sold-out sign shows.
		for (int i = 0; i < 62; i++) PlayerPrefs.SetInt("ListUnlock" + i, 1);
		BuildGacha();
		Assert.True(gacha.sold_out.activeSelf);
		Assert.Null(Ball(1));
	}

	[Fact]
	public void ATapDropsTheLowestBallWhichOpensAndUnlocksItsEntry()
	{
		PlayerPrefs.SetInt("BoueiPoint", 25);
		BuildGacha();
		Assert.Contains("[00BFFF]25[-]", Points);
		EngineHost.RunFor(3f);
		Assert.True(Triggered(GameObject.Find("GachaButton"), "tap_ok"));
		// The ball with the lowest y is picked before the tap, because it is the one the draw
		// releases.
		GameObject lowest = EngineHost.objects.Where(go => go.GetComponent<GachaBall>() != null).OrderBy(go => go.transform.position.y).First();

		// A tap at the button's world point (0, -2.5) draws: the ball moves to GachaTama2 and
		// points drop from 25 to 15.
		EngineHost.SetInput(ScreenAt(0, -2.5f), true);
		EngineHost.Frame();
		Assert.Equal(LayerMask.NameToLayer("GachaTama2"), lowest.layer);
		Assert.Equal(15, App.BoueiPoint);
		Assert.True(gacha.gacha_now_flg);
		Assert.Contains("SE_GACHA_BUTTON", Sound.played);

		GameObject get = Obj("GachaGet");
		// The GachaGet trigger moves the ball to the UI layer, and within 10 s it plays Open with
		// SE_GACHA_GET.
		EngineHost.Send(lowest, "OnTriggerEnter2D", get.AddComponent<BoxCollider2D>());
		Assert.Equal(LayerMask.NameToLayer("UI"), lowest.layer);
		EngineHost.RunFor(10f);
		Assert.True(Triggered(lowest, "Open"));
		Assert.Contains("SE_GACHA_GET", Sound.played);

		GachaBall ball = lowest.GetComponent<GachaBall>();
		EngineHost.Send(lowest, "GachaOpenAnimeEnd");
		Assert.True(App.ListUnlock[ball.UnlockID]);
		Assert.Equal(1, PlayerPrefs.GetInt("ListUnlock" + ball.UnlockID, 0));
		Assert.True(gacha.unitHelp.activeSelf && gacha.paused_flg);
		// The help shows the unit's name when UnitID is not -1 and the item's name otherwise.
		string name = ball.UnitID != -1 ? App.ListUnitData[ball.UnitID].Name : App.ListItemData[ball.ItemID].Name;
		Assert.Equal(name, gacha.unitHelp.transform.Find("ButtonUnitHelp/UnitButtonGraphics/UnitName").GetComponent<UILabel>().text);
		Assert.StartsWith("[000000]", gacha.unitHelp.transform.Find("ButtonUnitHelp/UnitButtonGraphics/UnitText").GetComponent<UILabel>().text);
		EngineHost.Frame();
		Assert.False(lowest);

		// The triggers are cleared so the check below sees only the tap_ok that closing help sets.
		GameObject.Find("GachaButton").GetComponent<Animator>().triggers.Clear();
		Press(Button<GachaButtonBase>("UnitHelpClose", true));
		Assert.False(gacha.unitHelp.activeSelf || gacha.gacha_now_flg);
		Assert.True(Triggered(GameObject.Find("GachaButton"), "tap_ok"));
	}

	[Fact]
	public void BackToTheTitleByButtonOrAndroidKey()
	{
		BuildGacha();
		Press(Button<GachaButtonBase>("TitleBack"));
		EngineHost.RunFor(0.5f);
		Assert.Equal("Title", Application.loadedLevelName);

		EngineHost.Reset();
		BuildGacha();
		// On Android the key input alone returns to the title within 0.6 s, without any button.
		EngineHost.SetPlatform(RuntimePlatform.Android);
		EngineHost.SetInput(Vector3.zero, false, true);
		EngineHost.RunFor(0.6f);
		Assert.Equal("Title", Application.loadedLevelName);
	}
}

/// <summary>
/// Once the help scene's back button has started the scene change, a further press is not taken,
/// and Title loads once.
/// </summary>
public class HelpTest : GameTest
{
	[Fact]
	public void BackButtonReturnsToTheTitleOnce()
	{
		Program.Boot();
		new GameObject("Fade").AddComponent<UI2DSprite>();
		GameObject go = new GameObject("ButtonBack");
		go.SetActive(false);
		go.AddComponent<Animator>();
		HelpButtonBase back = go.AddComponent<HelpButtonBase>();
		back.button_id = "TitleBack";
		go.SetActive(true);
		back.OnPress(true);
		back.OnPress(false);
		back.AnimeReleaseEnd();
		Assert.True(ApplicationManager.instance.SceneChangeStartFlg);
		back.OnPress(true);
		Assert.Null(ApplicationManager.instance.NowProcessButton);
		EngineHost.RunFor(0.5f);
		Assert.Equal("Title", Application.loadedLevelName);
	}
}

public class CaptureTest : BattleTest
{
	[Fact]
	public void CaptureSavesEveryUnitThenRemovesItself()
	{
		BuildBattle();
		Capture capture = GameObject.Find("Main Camera").AddComponent<Capture>();
		// The loop stops as soon as Capture has destroyed itself, or after 600 frames.
		for (int i = 0; i < 600 && capture; i++) EngineHost.Frame();
		Assert.False(capture);
		for (int i = 0; i < 36; i++) {
			string file = string.Format("UnitCapture{0:00}.png", i);
			// Each file is read and deleted before the checks, so a failing assert leaves no file
			// behind.
			byte[] png = File.ReadAllBytes(file);
			File.Delete(file);
			Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
			Assert.Equal(new byte[] { 0, 0, 2, 64, 0, 0, 4, 0 }, png.Skip(16).Take(8));
		}
	}
}
