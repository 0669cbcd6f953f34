/*
 * Drives the application manager after a boot: stage CSV rows become timed events, progress goes
 * through player prefs and back, the camera is fitted to the screen's aspect, scene changes fade,
 * interstitials load and show, text wraps around kinsoku characters, and sound cues play.
 * EngineHost.Reset between boots gives the second boot only what was saved.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class CoreTest : GameTest
{
	static string Events()
	{
		// Each event reads as ID:SubID1@time and events are joined by spaces, so "-3:-1@3" is
		// event -3 with sub ID -1 at time 3.
		return string.Join(" ", App.ListStageData.Select(e => e.EventID + ":" + e.EventSubID1 + "@" + e.EventTime));
	}

	[Fact]
	public void StageDataBecomesTimedEvents()
	{
		Program.Boot();
		App.LoadStageData(1);
		Assert.StartsWith("-3:-1@3 0:4@5 0:6@10 -3:1@10 0:2@5 1:2@0 ", Events());
		Assert.EndsWith(" -3:16@10 16:1@0 16:0@10000", Events());
		Assert.Equal(15, App.ListStageData.Count(e => e.EventID == -3));

		// The stage 9 file exists only for this load and is deleted in finally, even if
		// LoadStageData throws.
		string file = Path.Combine(Resources.folder, "stage_data_9.csv");
		File.WriteAllText(file, "17\n,,,,3,2\n-1\n,1,,,,,,,,,,,,,,,2");
		try {
			App.LoadStageData(9);
		}
		finally {
			File.Delete(file);
		}
		// The two lines that hold a lone number, 17 and -1, each yield a -3 event with that number
		// as its sub ID.
		Assert.Equal("-3:17@3 17:1@20 17:0@10000 4:3@5 3:2@0 -3:-1@10 0:1@5 14:2@0", Events());
	}

	[Fact]
	public void ProgressRoundTripsThroughTheSavedFile()
	{
		Program.Boot();
		Assert.Equal((0, 1, 0), (App.LevelUnlock, App.SoundOnFlg, App.BoueiPoint));
		App.ListUserDeck[2] = 9;
		App.ListUserDeckItem[2] = 4;
		App.ListUnlock[3] = true;
		(App.LevelUnlock, App.SoundOnFlg, App.BoueiPoint) = (3, 0, 42);
		App.DataSave();

		// After the reset, the second boot can only see what DataSave wrote to player prefs.
		EngineHost.Reset();
		Program.Boot();
		Assert.Equal(new[] { 0, 3, 9, 5, 1, 2, 16, 17 }, App.ListUserDeck);
		Assert.Equal(new[] { -1, -1, 4, -1, -1, -1, -1, -1 }, App.ListUserDeckItem);
		Assert.True(App.ListUnlock[3]);
		Assert.False(App.ListUnlock[4]);
		Assert.Equal((3, 0, 42), (App.LevelUnlock, App.SoundOnFlg, App.BoueiPoint));

		// After DataReset the deck and items return to their defaults, but every unlock flag is
		// true and LevelUnlock is 6, so a reset differs from a fresh install.
		App.DataReset();
		EngineHost.Reset();
		Program.Boot();
		Assert.Equal(new[] { 0, 3, 4, 5, 1, 2, 16, 17 }, App.ListUserDeck);
		Assert.All(App.ListUserDeckItem, item => Assert.Equal(-1, item));
		Assert.All(App.ListUnlock, Assert.True);
		Assert.Equal((6, 1, 0), (App.LevelUnlock, App.SoundOnFlg, App.BoueiPoint));
	}

	/// <summary>
	/// Boots at the given pixel size and adds a main camera before SetGameWindowSize, so that call
	/// has a camera to fit.
	/// </summary>
	static Camera FitScreen(int width, int height)
	{
		EngineHost.Reset();
		Program.Boot(width, height);
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		App.SetGameWindowSize();
		return camera;
	}

	[Fact]
	public void WideScreenIsLoweredNarrowedAndGetsSideStrips()
	{
		// At 1536x2048 the screen reads as 768x1024, and the camera rect is about 0.833 wide with
		// 0.083 on each side. A background camera at depth -99 with culling mask 0 covers those
		// strips.
		Camera camera = FitScreen(1536, 2048);
		Assert.Equal((768, 1024), (Screen.width, Screen.height));
		Assert.Equal(0.833f, camera.rect.width, 3);
		Assert.Equal(0.083f, camera.rect.x, 3);
		Assert.Equal(3.13f, camera.orthographicSize, 2);
		Assert.Equal(0.35f, camera.transform.position.y, 2);
		Camera strip = GameObject.Find("Background Color Camera").GetComponent<Camera>();
		Assert.Equal((-99f, 0), (strip.depth, strip.cullingMask));

		// At exactly 576x1024 the camera fills the width, stays at y 0, and no strip camera is
		// made.
		camera = FitScreen(576, 1024);
		Assert.Equal(1f, camera.rect.width);
		Assert.Equal(3.48f, camera.orthographicSize, 3);
		Assert.Equal(0f, camera.transform.position.y, 3);
		Assert.Null(GameObject.Find("Background Color Camera"));
	}

	[Fact]
	public void SceneChangeFadesOnUnscaledTimeThenLoads()
	{
		Program.Boot();
		EngineHost.Frame();
		BannerView banner = Field<BannerView>(App, "bannerView");
		banner.Show();
		UI2DSprite fade = new GameObject("Fade").AddComponent<UI2DSprite>();
		fade.alpha = 0.7f;
		// With time scale 0 the fade still has to progress, which needs unscaled time; the load
		// then sets the scale back to 1.
		Time.timeScale = 0;

		App.SceneChange("Battle");
		Assert.True(App.SceneChangeStartFlg);
		Assert.False(banner.visible);
		// At 0.4 s the fade is part way and Title is still loaded; by 0.5 s Battle has loaded.
		EngineHost.RunFor(0.4f);
		Assert.InRange(fade.alpha, 0.5f, 0.99f);
		Assert.Equal("Title", Application.loadedLevelName);
		EngineHost.RunFor(0.1f);
		Assert.Equal("Battle", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(App.SceneChangeStartFlg);

		fade = new GameObject("Fade").AddComponent<UI2DSprite>();
		App.FadeIn();
		EngineHost.RunFor(0.5f);
		Assert.Equal(0f, fade.alpha);

		UnityEngine.Object.Destroy(fade.gameObject);
		EngineHost.Frame();
		// With no Fade object, the start flag is set but the scene never loads, so Battle is still
		// loaded a second later.
		App.SceneChange("Edit");
		EngineHost.RunFor(1f);
		Assert.Equal("Battle", Application.loadedLevelName);
		Assert.True(App.SceneChangeStartFlg);
	}

	[Fact]
	public void InterstitialIsShownOnlyOnceLoaded()
	{
		Program.Boot();
		App.RequestInterstitial();
		// This first call comes before the ad has had a frame to load and shows nothing; the call
		// after one frame shows it once.
		App.SetVisibleInterstitial();
		InterstitialAd ad = Field<InterstitialAd>(App, "interstitial");
		Assert.Equal(0, ad.shown);
		EngineHost.Frame();
		App.SetVisibleInterstitial();
		Assert.Equal(1, ad.shown);
	}

	[Fact]
	public void WrapKeepsKinsokuCharactersFromStartingALine()
	{
		Program.Boot();
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.width = 4 * label.fontSize;
		// With room for four characters, 。 may not start a line, so え moves down with it. Without
		// 。 the first line holds all four.
		Assert.Equal("あいう\nえ。かき", App.m_ConvWrapText(label, "あいうえ。かき"));
		Assert.Equal("あいうえ\nかき", App.m_ConvWrapText(label, "あいうえかき"));
		// An existing CRLF is kept and resets the count, and colour tags such as [ff0000] take no
		// width.
		Assert.Equal("あいう\r\nえ", App.m_ConvWrapText(label, "あいう\r\nえ"));
		Assert.Equal("[ff0000]あいうえ[-]", App.m_ConvWrapText(label, "[ff0000]あいうえ[-]"));
	}

	[Fact]
	public void SoundPlaysCuesAndMutes()
	{
		GameObject init = Program.Boot();
		CriAtomSource source = init.GetComponent<CriAtomSource>();
		ADX2SoundManager.instance.PlaySe("SE_OK");
		Assert.Equal(new[] { "SE_OK" }, source.played);
		ADX2SoundManager.instance.SeOnOff(0);
		Assert.Equal(0f, source.volume);
		ADX2SoundManager.instance.SeOnOff(1);
		Assert.Equal(1f, source.volume);
	}
}
