using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class TitleTest : GameTest
{
	Title title;
	GameObject ui;
	readonly Dictionary<string, TitleButton> buttons = new Dictionary<string, TitleButton>();

	// The Title scene's objects as the scene holds them, on top of the booted Init object.
	void BuildTitle()
	{
		Program.Boot();
		BuildScene();
	}

	void BuildScene()
	{
		Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		ui = Obj("UI Camera");
		ui.AddComponent<Camera>();
		GameObject unlock = Obj("UnlockContainer", ui, false);
		Obj("EditTitle", Obj("MenuTitleContainer", unlock)).AddComponent<UILabel>();
		for (int i = 1; i <= 3; i++) Obj("MainText" + i, unlock, false);
		Obj("Ground").transform.position = new Vector3(0, -2.5f, 0);
		Obj("GroundFill").AddComponent<UIWidget>();
		Obj("ButtonTitleSound").AddComponent<UILabel>().text = "Sound:ON";
		Obj("Fade").AddComponent<UI2DSprite>();
		GameObject script = Obj("TitleScript", null, false);
		title = script.AddComponent<Title>();
		title.TitleMenuContainer = Obj("TitleMenuContainer", ui);
		title.StageMenuContainer = Obj("StageMenuContainer", ui);
		title.CopyrightContainer = Obj("CopyrightContainer", ui);
		title.CancelMenuContainer = Obj("CancelMenuContainer", ui, false);
		title.PauseBG = Obj("PauseBG", ui, false);
		title.UnlockContainer = unlock;
		title.Level2Lock = Obj("Level2Lock");
		title.Level3Lock = Obj("Level3Lock");
		title.GroundNormal = Obj("GroundNormal");
		title.GroundHard = Obj("GroundHard", null, false);
		script.SetActive(true);
		foreach (string id in new[] { "Start", "TitleBack", "Level1", "Level2", "Level3", "Edit", "Gacha", "Help", "Sound",
			"Copyright", "CopyrightBack", "UnlockBack", "QuitNo", "QuitOK", "DebugReset" }) {
			GameObject b = Obj("Button" + id, null, false);
			b.AddComponent<Animator>();
			buttons[id] = b.AddComponent<TitleButton>();
			buttons[id].button_id = id;
			b.SetActive(true);
		}
		EngineHost.Frame();
	}

	// A tap: press and release as the UI kit calls them, then the release animation's event.
	void Press(string id)
	{
		TitleButton b = buttons[id];
		b.ButtonOnPress();
		b.ButtonOnRelease();
		Animator anim = b.GetComponent<Animator>();
		if (anim.triggers.Remove("release")) b.AnimeReleaseEnd();
	}

	bool Shown(string container) { return ui.transform.Find(container).gameObject.activeSelf; }

	[Fact]
	public void SetUpShowsBannerSoundAndLocksAndHidesMenus()
	{
		PlayerPrefs.SetInt("SoundOnFlg", 0);
		BuildTitle();
		Assert.True(Field<BannerView>(App, "bannerView").visible);
		Assert.Equal("Sound:OFF", GameObject.Find("ButtonTitleSound").GetComponent<UILabel>().text);
		Assert.Equal(0f, ApplicationManager.instance.GetComponent<CriAtomSource>().volume);
		Assert.True(title.Level2Lock.activeSelf && title.Level3Lock.activeSelf && title.GroundNormal.activeSelf);
		Assert.False(title.unlock_flg || Shown("UnlockContainer") || title.GroundHard.activeSelf);
		Assert.False(Shown("StageMenuContainer") || Shown("CopyrightContainer"));
		Assert.True(Shown("TitleMenuContainer"));
		Assert.Equal(0.141f, GameObject.Find("GroundFill").GetComponent<UIWidget>().topAnchor.relative, 3);
	}

	[Theory]
	[InlineData(1, 2, "難易度EASYクリア！！", "MainText1", false, true)]
	[InlineData(3, 4, "難易度NORMALクリア！！", "MainText2", false, false)]
	[InlineData(5, 6, "難易度HARDクリア！！", "MainText3", true, false)]
	public void ClearedLevelIsAnnouncedAndSaved(int before, int after, string notice, string text, bool hard, bool level3Locked)
	{
		PlayerPrefs.SetInt("LevelUnlock", before);
		BuildTitle();
		Assert.Equal(after, App.LevelUnlock);
		Assert.Equal(after, PlayerPrefs.GetInt("LevelUnlock", 0));
		Assert.True(title.unlock_flg && Shown("UnlockContainer") && Shown("UnlockContainer/" + text));
		Assert.Equal(notice, ui.transform.Find("UnlockContainer/MenuTitleContainer/EditTitle").GetComponent<UILabel>().text);
		Assert.False(title.Level2Lock.activeSelf);
		Assert.Equal(level3Locked, title.Level3Lock.activeSelf);
		Assert.Equal(hard, title.GroundHard.activeSelf);
		Assert.Equal(!hard, title.GroundNormal.activeSelf);

		Press("Start");
		Assert.False(Shown("StageMenuContainer"));
		Press("UnlockBack");
		Assert.False(title.unlock_flg || Shown("UnlockContainer"));
	}

	[Fact]
	public void PendingInterstitialIsShownOnce()
	{
		Program.Boot();
		App.InterstitialFlg = true;
		App.RequestInterstitial();
		EngineHost.Frame();
		BuildScene();
		Assert.Equal(1, Field<InterstitialAd>(App, "interstitial").shown);
		Assert.False(App.InterstitialFlg);
	}

	[Fact]
	public void MenusSwitchAndStageOneStartsTheBattle()
	{
		BuildTitle();
		Press("Start");
		Assert.True(Shown("StageMenuContainer"));
		Assert.False(Shown("TitleMenuContainer"));
		Press("TitleBack");
		Assert.True(Shown("TitleMenuContainer"));
		Assert.False(Shown("StageMenuContainer"));

		Press("Level2");
		Assert.False(App.SceneChangeStartFlg);
		Press("Level1");
		Assert.True(App.InterstitialFlg);
		Assert.NotNull(Field<InterstitialAd>(App, "interstitial"));
		Assert.Equal(1, App.PlayStage);
		Assert.Equal(-1, App.ListStageData[0].EventSubID1);
		Press("Edit");
		EngineHost.RunFor(0.5f);
		Assert.Equal("Battle", Application.loadedLevelName);
		Assert.False(App.SceneChangeStartFlg);
	}

	[Theory]
	[InlineData("Edit")]
	[InlineData("Gacha")]
	[InlineData("Help")]
	public void ButtonsReachTheirScenes(string id)
	{
		BuildTitle();
		Press(id);
		EngineHost.RunFor(0.5f);
		Assert.Equal(id, Application.loadedLevelName);
	}

	[Fact]
	public void SoundButtonTogglesLabelVolumeAndSavedFlag()
	{
		BuildTitle();
		UILabel label = GameObject.Find("ButtonTitleSound").GetComponent<UILabel>();
		CriAtomSource source = App.GetComponent<CriAtomSource>();
		Press("Sound");
		Assert.Equal(("Sound:OFF", 0f, 0), (label.text, source.volume, PlayerPrefs.GetInt("SoundOnFlg", 1)));
		Press("Sound");
		Assert.Equal(("Sound:ON", 1f, 1), (label.text, source.volume, PlayerPrefs.GetInt("SoundOnFlg", 0)));
	}

	[Fact]
	public void CopyrightDialogBlocksOtherButtonsUntilClosed()
	{
		BuildTitle();
		Press("Copyright");
		Assert.True(title.copyright_flg && Shown("CopyrightContainer"));
		Press("Start");
		Press("Sound");
		Assert.False(Shown("StageMenuContainer"));
		Assert.Equal(1, App.SoundOnFlg);
		Press("CopyrightBack");
		Assert.False(title.copyright_flg || Shown("CopyrightContainer"));
		Press("Start");
		Assert.True(Shown("StageMenuContainer"));
	}

	void Back()
	{
		EngineHost.SetInput(Vector3.zero, false, true);
		EngineHost.Frame();
	}

	[Fact]
	public void AndroidBackKeyWalksTheDialogsAndQuitOkQuits()
	{
		BuildTitle();
		Back();
		Assert.False(title.cancel_flg);
		EngineHost.SetPlatform(RuntimePlatform.Android);
		Back();
		Assert.True(title.cancel_flg && Shown("CancelMenuContainer") && Shown("PauseBG"));
		Press("Start");
		Assert.False(Shown("StageMenuContainer"));
		Press("QuitNo");
		Assert.False(title.cancel_flg || Shown("CancelMenuContainer") || Shown("PauseBG"));

		Press("Copyright");
		Back();
		Assert.False(title.copyright_flg || Shown("CopyrightContainer"));
		Press("Start");
		Back();
		Assert.True(Shown("TitleMenuContainer"));
		Assert.False(Shown("StageMenuContainer"));

		Back();
		Assert.False(Application.quitRequested);
		Press("QuitOK");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void DebugResetResetsAndReloadsTheTitle()
	{
		BuildTitle();
		Press("DebugReset");
		Assert.Equal(6, PlayerPrefs.GetInt("LevelUnlock", 0));
		Assert.All(App.ListUnlock, Assert.True);
		EngineHost.RunFor(0.5f);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Null(GameObject.Find("TitleScript"));
	}
}
