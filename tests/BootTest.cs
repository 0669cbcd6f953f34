/*
 * Boots the game under a culture that writes decimals with a comma, then checks the loaded tables,
 * the default deck, the unlock flags, the Title scene, the screen size and the banner. It also
 * checks that the Init object is still there a frame later and carries the sound manager's cue
 * sheet.
 */
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class BootTest : GameTest
{
	[Fact]
	public void BootReadsTablesAndLoadsTitleKeepingInit()
	{
		// A device whose locale writes decimals with a comma reads the tables all the same.
		CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone(), before = CultureInfo.CurrentCulture;
		culture.NumberFormat.NumberDecimalSeparator = ",";
		culture.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = culture;
		GameObject init;
		// The culture is put back in finally, so a boot that throws cannot leave the comma culture
		// set for later tests.
		try { init = Program.Boot(); } finally { CultureInfo.CurrentCulture = before; }

		Assert.Equal(26, App.ListItemData.Count);
		Assert.Equal(1.2f, App.ListItemData[0].PriceRate);
		Assert.Equal(36, App.ListUnitData.Count);
		Assert.Equal(19, App.ListEnemyData.Count);
		Assert.Equal(new[] { 0, 3, 4, 5, 1, 2, 16, 17 }, App.ListUserDeck);
		Assert.All(App.ListUserDeckItem, item => Assert.Equal(-1, item));
		int[] open = { 26, 27, 28, 29, 30, 31, 42, 43 };
		// On a fresh install the test expects exactly these eight of the 62 unlock flags to be
		// true.
		Assert.Equal(open, Enumerable.Range(0, 62).Where(i => App.ListUnlock[i]));

		Assert.Equal("Title", Application.loadedLevelName);
		Assert.InRange(Time.time, 0.1f, 0.15f);
		Assert.Equal(1024, Screen.height);
		Assert.Equal(576f, Field<float>(App, "screenWidth"));
		Assert.True(Field<BannerView>(App, "bannerView").loaded);

		// One frame passes before Init is looked up, so it must outlive that frame.
		EngineHost.Frame();
		Assert.True(init);
		Assert.Same(init, GameObject.Find("Init"));
		Assert.Equal(Field<string>(ADX2SoundManager.instance, "cueSheetName"), init.GetComponent<CriAtomSource>().cueSheet);
	}
}
