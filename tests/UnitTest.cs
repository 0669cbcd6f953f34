using UnityEngine;
using Xunit;

public class UnitTest : BattleTest
{
	// A unit placed and finished as the battle does on release.
	static TamaBase Ready(string prefab, float x = 0, float y = -2.13f)
	{
		TamaBase tama = Spawn("Prefab/Unit/" + prefab, x, y, 90).GetComponent<TamaBase>();
		tama.SetComplete();
		return tama;
	}

	[Fact]
	public void UnitsLandOnGroundOrWallsAndWallsDropThemWhenTheyBreak()
	{
		BuildBattle();
		TamaBase tama = Spawn("Prefab/Unit/Tama_Ken", 0, 0).GetComponent<TamaBase>();
		Assert.Equal((20, 0.3f), (tama.gameObject.layer, tama.GetComponent<SpriteRenderer>().color.a));
		tama.SetComplete();
		Assert.Equal((8, 1f), (tama.gameObject.layer, tama.GetComponent<SpriteRenderer>().color.a));
		EngineHost.RunFor(1.5f);
		Assert.Equal(-2.13f, tama.transform.position.y, 3);
		Assert.Equal(0, tama.ground_check_mode);

		Wall wall = Spawn("Prefab/Unit/Wall_Metal", 1, -2f).GetComponent<Wall>();
		wall.se_flg = 1;
		// Something on the unit layer that is not a unit, found before the unit on the wall.
		Contact("Untagged", LayerMask.NameToLayer("Unit")).transform.position = new Vector3(1, -1.7f, 0);
		Assert.Equal(20, wall.gameObject.layer);
		wall.SetComplete();
		Assert.Equal(10, wall.gameObject.layer);
		TamaBase onWall = Ready("Tama_Ken", 1, -1.7f);
		EngineHost.Frame();
		Assert.Equal(-1.67f, onWall.transform.position.y, 3);
		Assert.Equal(2, onWall.ground_check_mode);

		Touch(wall.gameObject, Contact("EnemyAttack"), 4);
		foreach (string stage in new[] { "damage1", "damage2", "damage3", "damage4" }) Assert.True(Triggered(wall.gameObject, stage));
		Assert.Equal(4, Sound.played.FindAll(cue => cue == "SE_METAL").Count);
		Touch(wall.gameObject, Contact("EnemyAttack"));
		Assert.True(Triggered(wall.gameObject, "delete"));
		Assert.Equal(20, wall.gameObject.layer);
		Assert.Equal(1, onWall.ground_check_mode);
		EngineHost.RunFor(1f);
		Assert.Equal(-2.13f, onWall.transform.position.y, 3);

		Wall seat = Spawn("Prefab/Unit/Wall_Wood", 1, -2f).GetComponent<Wall>();
		seat.SetComplete();
		Assert.Equal(2, onWall.ground_check_mode);
		seat.DestroyMe();
		Assert.Equal("Ringout", seat.tag);
	}

	[Theory]
	[InlineData(1, "AddDamage")]
	[InlineData(4, "Attack")]
	[InlineData(9, "KnockBack")]
	[InlineData(10, "AddBomb")]
	[InlineData(11, "AddPoison")]
	[InlineData(12, "AddCoin")]
	[InlineData(13, "AddSennou")]
	[InlineData(14, "AddThunder")]
	[InlineData(15, "AddIce")]
	public void ItemsSetTheAttackTag(int item, string tag)
	{
		BuildBattle();
		TamaBase tama = Spawn("Prefab/Unit/Tama_Ken", 0, 0).GetComponent<TamaBase>();
		tama.SetItem(item);
		Assert.Equal(tag, tama.attack_set_tag);
		Assert.Equal(tag, tama.transform.Find("sword").tag);
		Assert.Equal("Unit", tama.tag);
	}

	[Fact]
	public void ItemsChangeHpSpeedAndWhatTheUnitCarries()
	{
		BuildBattle();
		TamaBase tama = Spawn("Prefab/Unit/Tama_Ken", 0, 0).GetComponent<TamaBase>();
		tama.SetItem(0);
		Assert.Equal(23, tama.HP);
		tama.SetItem(2);
		Assert.Equal(11, tama.HP);
		tama.SetItem(5);
		Assert.Equal(0.75f, tama.attack_spped);
		tama.SetItem(3);
		Assert.Same(Resources.Load("Prefab/Item/Dynamite"), tama.pf_item);
		tama.SetItem(7);
		Assert.Same(Resources.Load("Prefab/Unit/Tama_Hone"), tama.pf_item);
		tama.SetItem(8);
		Assert.Same(Resources.Load("Prefab/Item/MiniShield"), tama.pf_item);
	}

	[Fact]
	public void BeatenUnitsRingOutAndLeaveTheirItemsEffects()
	{
		PlayerPrefs.SetInt("ListUserDeckItem0", 3);
		PlayerPrefs.SetInt("ListUserDeckItem1", 7);
		PlayerPrefs.SetInt("ListUserDeckItem2", 8);
		PlayerPrefs.SetInt("ListUserDeckItem3", 6);
		BuildBattle();
		Money = 5000;
		GameObject.Find("DirectModeButton").GetComponent<DirectModeButton>().ButtonOnPress();
		GameObject dynamite = Place(0, -1.5f, -2.2f), skull = Place(1, -0.5f, -2.2f), shield = Place(2, 0.5f, -2.2f), jet = Place(3, 1.5f, 1);
		EngineHost.Frame();
		Assert.Equal(1, Count("MiniShield(Clone)"));
		Assert.Equal(1f, jet.transform.position.y, 1);
		Assert.Same(jet.transform.parent, jet.GetComponent<TamaBase>().pf_item.transform.parent);

		Touch(dynamite, Contact("EnemyAttack"), 3);
		Assert.Equal(("Ringout", 20), (dynamite.tag, dynamite.layer));
		Assert.Contains("SE_UNIT_DEAD", Sound.played);
		Assert.Equal(1, Count("Dynamite(Clone)"));
		Assert.False(dynamite.transform.Find("body/a_dynamite(Clone)/dynamite").gameObject.activeSelf);
		EngineHost.RunFor(3f);
		Assert.False(dynamite);

		Touch(skull, Contact("EnemyAttack"), 3);
		EngineHost.Frame();
		Assert.False(skull);
		Assert.Equal(1, Count("Tama_Hone(Clone)"));
		Assert.Equal(8, GameObject.Find("Tama_Hone(Clone)").layer);

		Touch(shield, Contact("EnemyAttack"), 3);
		EngineHost.Frame();
		Assert.Equal(0, Count("MiniShield(Clone)"));
	}

	[Fact]
	public void GunsFireInBursts()
	{
		BuildBattle();
		TamaBase gun = Ready("Tama_Gun");
		EngineHost.RunFor(1.15f);
		Assert.Equal(2, Count("Arrow(Clone)"));
		EngineHost.RunFor(0.1f);
		Assert.Equal(3, Count("Arrow(Clone)"));
		EngineHost.RunFor(0.5f);
		Assert.Equal(3, Count("Arrow(Clone)"));
		Assert.Equal(3, Sound.played.FindAll(cue => cue == "SE_GUN").Count);
		Assert.Equal(90f, GameObject.Find("Arrow(Clone)").transform.rotation.eulerAngles.z, 1);
	}

	[Fact]
	public void SwordsBombsAndShotgunsAttackOnTheirCycle()
	{
		BuildBattle();
		TamaBase ken = Ready("Tama_Ken", -1), bomb = Ready("Tama_Grenade", 0), san = Ready("Tama_Shotgun", 1);
		EngineHost.RunFor(1.1f);
		Assert.True(Triggered(ken.gameObject, "attack") && Triggered(bomb.gameObject, "attack") && Triggered(san.gameObject, "attack"));
		Assert.Contains("SE_KEN", Sound.played);
		EngineHost.Send(bomb.gameObject, "SetAttackFlg");
		EngineHost.Send(san.gameObject, "SetAttackFlg");
		EngineHost.Frame();
		Assert.Equal(1, Count("Bomb(Clone)"));
		Assert.Equal(5, Count("SanBullet(Clone)"));
		Assert.Contains("SE_SHOTGUN", Sound.played);
	}

	[Fact]
	public void ShieldsAndBeamsHoldTheirAttackThenRest()
	{
		BuildBattle();
		TamaBase ba = Ready("Tama_Tate", -1), magic = Ready("Tama_Beam", 1);
		EngineHost.Frame();
		Assert.True(Triggered(ba.gameObject, "core_on"));
		EngineHost.Send(ba.gameObject, "SetAttackFlg");
		GameObject shield = GameObject.Find("Shield(Clone)");
		EngineHost.Frame();
		Assert.Equal(ba.transform.Find("attack_pos").position.x, shield.transform.position.x, 3);
		UnityEngine.Object.Destroy(shield);
		EngineHost.RunFor(0.1f);
		Assert.True(Triggered(ba.gameObject, "core_off"));

		EngineHost.RunFor(1f);
		Assert.True(Triggered(magic.gameObject, "attack"));
		EngineHost.Send(magic.gameObject, "SetAttackFlg");
		EngineHost.Frame();
		Assert.Equal(10f, GameObject.Find("Effect(Clone)").transform.localScale.x);
		EngineHost.RunFor(2f);
		Assert.Equal(0, Count("Effect(Clone)"));
		Assert.True(Triggered(magic.gameObject, "idle"));
	}

	[Fact]
	public void SkullUnitsStartReadyAndAttack()
	{
		BuildBattle();
		TamaBase hone = Spawn("Prefab/Unit/Tama_Hone", 0, -2.13f, 45).GetComponent<TamaBase>();
		Assert.Equal(45, hone.unit_true_deg);
		Assert.Equal(1, Count("Effect(Clone)"));
		EngineHost.RunFor(1.1f);
		Assert.True(Triggered(hone.gameObject, "attack"));
		Assert.Contains("SE_HONE", Sound.played);
	}
}
