/*
 * Drives the battle screen through xUnit: each test builds the scene with BuildBattle, advances
 * the simulated clock with EngineHost.RunFor or Frame, and taps with PointDown, PointUp, Place or
 * the buttons' own handlers. It then checks labels, money, flags and objects. PlayerPrefs are
 * written before BuildBattle so the built scene starts with that deck and those unlocks. Some
 * tests skip ahead by setting Battle's private fields with reflection or by calling GroundDamage
 * and BossDestroy directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleScreenTest : BattleTest
{
	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void SetUpMakesTheDeckButtonsAndMoney()
	{
		// Slot 7 set to -1 is expected below as an empty, unclickable button with its background's
		// red at 0.5. The item 4 on slot 0 shows as a changed name and a price of 140, against the
		// 200 that slot 0 costs without it (600 to 400 in the placing test).
		PlayerPrefs.SetInt("ListUserDeckItem0", 4);
		PlayerPrefs.SetInt("ListUserDeck7", -1);
		PlayerPrefs.SetInt("ListUnlock16", 1);
		PlayerPrefs.SetInt("ListUnlock17", 1);
		BuildBattle();
		Assert.Equal(("ハンドガンだま＋", "￥140"), (Text(Button(0), "UnitName"), Text(Button(0), "UnitPrice")));
		Assert.Equal(("マシンガンだま", "￥200"), (Text(Button(1), "UnitName"), Text(Button(1), "UnitPrice")));
		Assert.Equal(("木のカベ", "￥50"), (Text(Button(6), "UnitName"), Text(Button(6), "UnitPrice")));
		Assert.Equal("", Text(Button(7), "UnitName"));
		Assert.True(Button(7).transform.Find("UnitButtonGraphics/NoSet").gameObject.activeSelf);
		Assert.False(Button(7).GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(0.5f, Button(7).transform.Find("UnitButtonGraphics/BG").GetComponent<UI2DSprite>().color.r);
		Assert.Equal(0.25f, Button(5).GetComponent<UIWidget>().leftAnchor.relative);
		Assert.Equal(0.5f, Button(5).GetComponent<UIWidget>().topAnchor.relative);
		Assert.Equal(600, Money);
		// The first event is due 3 s after baseEventTime, and the later tests run 3.1 s to get
		// past it.
		Assert.Equal(battle.baseEventTime + 3f, battle.nextEventTime);
		Assert.Equal(-2, battle.nowEventID);
		EngineHost.RunFor(1.1f);
		Assert.Equal("軍資金：￥600", Label("LabelMoney"));
		Assert.Equal(0f, GameObject.Find("Fade").GetComponent<UI2DSprite>().alpha);
	}

	[Fact]
	public void WavesAnnounceThenSpawnTheirEnemies()
	{
		BuildBattle();
		// 3.1 s passes that first event; 8.6 s more hides the banner and leaves the first wave's
		// four Enemy_Yowai out.
		EngineHost.RunFor(3.1f);
		Assert.True(battle.waveDisp.activeSelf);
		Assert.Equal("Wave 1", battle.waveDisp.transform.Find("WaveText").GetComponent<UILabel>().text);
		Assert.False(battle.waveDisp.transform.Find("EnemyGraphics").gameObject.activeSelf);
		EngineHost.RunFor(8.6f);
		Assert.False(battle.waveDisp.activeSelf);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Count(e => e.GetComponent<Enemy_Yowai>() != null));
		Assert.Equal("ENEMYS:4", Label("LabelENEMYS"));

		// Jumps to the final wave. WaveNo is private, so it is set by reflection; the event index
		// goes to the stage table's last -3 event and nextEventTime goes to now, so that event
		// fires within the 0.2 s.
		typeof(Battle).GetField("WaveNo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(battle, 14);
		battle.nowEventIndex = App.ListStageData.FindLastIndex(e => e.EventID == -3);
		battle.nextEventTime = Time.time;
		EngineHost.RunFor(0.2f);
		Assert.Equal("Final Wave!", battle.waveDisp.transform.Find("WaveText").GetComponent<UILabel>().text);
		Assert.Equal("FINAL WAVE!", Label("LabelWAVE"));
		Transform graphics = battle.waveDisp.transform.Find("EnemyGraphics");
		Assert.Equal("ボスヨワイ", graphics.Find("UnitName").GetComponent<UILabel>().text);
		Assert.Equal("[ff0000]ボス[-]。仲間を呼び\n怒ると爆弾をまき散ら\nす。", graphics.Find("UnitText").GetComponent<UILabel>().text);
		Assert.Same(battle.enemySprite[16], graphics.Find("UnitPictureContainer/EnemySprite").GetComponent<UI2DSprite>().sprite2D);
	}

	static bool CostCheck(int slot) { return Button(slot).transform.Find("UnitButtonGraphics/CostCheck").gameObject.activeSelf; }

	[Fact]
	public void PlacingBuysUnitsWallsAndFriendsInEachMode()
	{
		PlayerPrefs.SetInt("ListUserDeck7", 20);
		BuildBattle();
		Assert.Equal("UNITS:0", Label("LabelUNITS"));
		GameObject unit = Place(0, 0, -2.2f);
		Assert.Equal(400, Money);
		Assert.Contains("SE_BUY", Sound.played);
		// Placed at -2.2, the unit ends at -2.13, which is the ground's top (-3 + 1.4 / 2 = -2.3)
		// plus half of the 0.34 body box.
		Assert.Equal((8, 1f), (unit.layer, unit.GetComponent<SpriteRenderer>().color.a));
		Assert.Equal(-2.13f, unit.transform.position.y, 3);
		Assert.True(battle.setUnitDirFlg);
		Assert.Same(unit.transform, battle.setArrow.transform.parent);
		Assert.Equal(-1, battle.setUnitIndex);

		// The point (0, -2.6) lies inside the ground's box, which spans -3.7 to -2.3, and the
		// unchanged 400 shows that nothing was bought.
		Button(0).UnitOnPress();
		PointDown(0, -2.6f);
		PointUp(0, -2.6f);
		Assert.Equal(400, Money);

		// Repeat mode keeps slot 6 selected, so the second tap buys another wall: two walls at 50
		// each take 400 to 300.
		GameObject.Find("RepeatModeButton").GetComponent<RepeatModeButton>().ButtonOnPress();
		GameObject wall = Place(6, 1.5f, 1);
		PointDown(-1.5f, 1);
		PointUp(-1.5f, 1);
		Assert.Equal(300, Money);
		Assert.Equal(6, battle.setUnitIndex);
		Assert.Equal(10, wall.layer);
		GameObject.Find("RepeatModeButton").GetComponent<RepeatModeButton>().ButtonOnPress();
		Assert.Equal(-1, battle.setUnitIndex);

		GameObject.Find("DirectModeButton").GetComponent<DirectModeButton>().ButtonOnPress();
		Place(0, 1, 2);
		Assert.False(battle.setUnitDirFlg);
		GameObject friend = Place(7, -1, 2);
		Assert.Equal(50, Money);
		Assert.Equal(("Friend", 12), (friend.tag, friend.layer));

		// With 50 left, slot 3 can't be bought and its button is disabled, while slot 6's wall at
		// 50 stays affordable. The five counted are two units, two walls and the friend.
		Place(3, 0, 2);
		Assert.Equal(50, Money);
		Assert.True(CostCheck(3));
		Assert.False(Button(3).GetComponent<BoxCollider2D>().enabled);
		Assert.False(CostCheck(6));
		Assert.Equal("UNITS:5", Label("LabelUNITS"));
	}

	[Fact]
	public void DraggingFacesTheUnitAndTapsCycleOverlappingUnits()
	{
		BuildBattle();
		TamaBase first = Place(0, 0, -2.2f).GetComponent<TamaBase>();
		PointDown(0, -2.13f);
		EngineHost.SetInput(ScreenAt(-1, -2.13f));
		EngineHost.Frame();
		EngineHost.Frame();
		PointUp(-1, -2.13f);
		Assert.False(battle.setUnitDirFlg);
		Assert.Equal(180, first.unit_true_deg);
		Assert.Equal(-1f, first.transform.localScale.x);

		TamaBase second = Place(1, 0, -2.2f).GetComponent<TamaBase>();
		// Something on the unit layer that is not a unit is passed over.
		Contact("Untagged", LayerMask.NameToLayer("Unit")).transform.position = new Vector3(0, -2.13f, 0);
		PointDown(1.5f, 1);
		PointUp(1.5f, 1);
		Assert.False(battle.setUnitDirFlg);
		// Taps on the shared spot alternate between the two units: the selection changes on the
		// next tap and returns on the one after.
		PointDown(0, -2.13f);
		PointUp(0, -2.13f);
		GameObject selected = battle.setUnit;
		Assert.True(battle.setUnitDirFlg && first.set_deg_flg != second.set_deg_flg);
		PointDown(0, -2.13f);
		PointUp(0, -2.13f);
		Assert.NotSame(selected, battle.setUnit);
		PointDown(0, -2.13f);
		PointUp(0, -2.13f);
		Assert.Same(selected, battle.setUnit);
	}

	[Fact]
	public void GroundLostEndsTheBattleWithPointsAndATapBack()
	{
		BuildBattle();
		EngineHost.RunFor(3.1f);
		TamaBase unit = Place(0, 0, -2.2f).GetComponent<TamaBase>();
		// 50 damage leaves 0.75 of the gauge, so the ground holds 200; the further 200 leaves the
		// gauge at 0.
		battle.GroundDamage(50);
		Assert.Equal(0.75f, GameObject.Find("HpGageMain").GetComponent<UI2DSprite>().fillAmount);
		battle.GroundDamage(200);
		Assert.Equal(0f, GameObject.Find("HpGageMain").GetComponent<UI2DSprite>().fillAmount);
		EngineHost.RunFor(0.8f);
		Assert.True(battle.game_over_flg && battle.AllUnitDamage.activeSelf);
		Assert.Equal(1, unit.HP);
		EngineHost.RunFor(1.6f);
		Assert.Equal("[ff0000]地面防衛失敗・・・[-]", battle.textDisp.transform.Find("TitleText").GetComponent<UILabel>().text);
		Assert.Contains("[0000ff]1玉ガチャポイント獲得！！[-]", battle.textDisp.transform.Find("EtcText").GetComponent<UILabel>().text);
		Assert.Equal(1, PlayerPrefs.GetInt("BoueiPoint", 0));
		EngineHost.RunFor(1.1f);
		PointDown(0, 0);
		EngineHost.RunFor(0.6f);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(1, 0, 1, 2)]
	[InlineData(2, 2, 3, 3)]
	[InlineData(3, 4, 5, 4)]
	public void BossDestroyedWinsWithDoublePointsAndUnlocks(int stage, int before, int after, int points)
	{
		// Each row gives the stage, LevelUnlock before the battle, its value after and the
		// expected BoueiPoint; the unlock rises by one in every row.
		PlayerPrefs.SetInt("LevelUnlock", before);
		BuildBattle(stage);
		EngineHost.RunFor(3.1f);
		TamaBase unit = Place(0, 0, -2.2f).GetComponent<TamaBase>();
		battle.BossDestroy();
		EngineHost.RunFor(1.7f);
		Assert.True(unit.clear_flg && battle.AllEnemyDamage.activeSelf);
		Assert.Equal("[0099ff]地面防衛成功！！！[-]", battle.textDisp.transform.Find("TitleText").GetComponent<UILabel>().text);
		Assert.Equal((after, points), (App.LevelUnlock, App.BoueiPoint));
		Assert.Equal(after, PlayerPrefs.GetInt("LevelUnlock", 0));
	}

	static void Release(MonoBehaviour button)
	{
		EngineHost.Send(button.gameObject, "ButtonOnPress");
		EngineHost.Send(button.gameObject, "ButtonOnRelease");
		// The release trigger is removed as AnimeReleaseEnd is sent, standing in for the
		// animation's end event, so a later release doesn't find it still set.
		if (button.GetComponent<Animator>().triggers.Remove("release")) EngineHost.Send(button.gameObject, "AnimeReleaseEnd");
	}

	[Fact]
	public void PauseAndQuitMenu()
	{
		BuildBattle();
		battle.PauseBGPointDown();
		Assert.True(battle.paused_flg && battle.pauseBG.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		battle.PauseBGPointDown();
		Assert.Equal(1f, Time.timeScale);

		Release(GameObject.Find("GameQuitButton").GetComponent<GameQuitButton>());
		Assert.True(battle.quitMenu.activeSelf && battle.paused_flg);
		Release(GameObject.Find("QuitMenu/ButtonQuitNo").GetComponent<GameQuitSelect>());
		Assert.False(battle.quitMenu.activeSelf || battle.paused_flg);

		EngineHost.SetPlatform(RuntimePlatform.Android);
		EngineHost.SetInput(Vector3.zero, false, true);
		EngineHost.Frame();
		Assert.True(battle.quitMenu.activeSelf);
		Release(GameObject.Find("QuitMenu/ButtonQuitYes").GetComponent<GameQuitSelect>());
		EngineHost.RunFor(0.5f);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void BlueLockOnMarksTheStrongestEnemy()
	{
		PlayerPrefs.SetInt("ListUserDeckItem0", 4);
		BuildBattle();
		GameObject.Find("DirectModeButton").GetComponent<DirectModeButton>().ButtonOnPress();
		TamaBase unit = Place(0, 0, -2.2f).GetComponent<TamaBase>();
		GameObject weak = (GameObject)Object.Instantiate(App.ListEnemyData[0].Prefab, new Vector3(-1, 2, 1), Quaternion.identity);
		GameObject strong = (GameObject)Object.Instantiate(App.ListEnemyData[0].Prefab, new Vector3(1, 2, 1), Quaternion.identity);
		strong.GetComponent<EnemyBase>().HP = 20;
		EngineHost.RunFor(0.5f);
		Assert.Same(strong, battle.LockOnBlue_Target);
		Assert.Same(strong.transform, battle.LockOnBlue.transform.parent);
		Assert.True(battle.LockOnBlue.activeSelf);
		// From the unit's resting point (0, -2.13) to the strong enemy's start (1, 2), atan2(4.13,
		// 1) is about 76.4 degrees.
		Assert.Equal(76, unit.unit_true_deg);

		// Sends one EnemyAttack contact per point of the unit's HP; after the next frame, the
		// lock-on is hidden and its target is cleared.
		Touch(unit.gameObject, Contact("EnemyAttack"), unit.HP);
		EngineHost.Frame();
		Assert.False(battle.LockOnBlue.activeSelf);
		Assert.Null(battle.LockOnBlue_Target);
	}
}
