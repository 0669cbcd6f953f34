using UnityEngine;
using Xunit;

public class ShotTest : BattleTest
{
	[Fact]
	public void CoinsPayOnlyOnTheGround()
	{
		BuildBattle();
		GameObject coin = Spawn("Shot/Coin", 0, 0), other = Spawn("Shot/Coin", 0, 0);
		Touch(coin, Contact("Ground"));
		Touch(other, Contact("Unit"));
		Assert.Equal(501, Money);
		Assert.True(Triggered(coin, "ground") && Triggered(other, "hit"));
		Assert.Equal((20, 20), (coin.layer, other.layer));
	}

	[Theory]
	[InlineData("Shot/EnemyDrop", 17, 0.985f)]
	[InlineData("Shot/EnemyDrop", 18, 1f)]
	[InlineData("Shot/Toge", 17, 0.995f)]
	[InlineData("Shot/Toge", 18, 1f)]
	[InlineData("Shot/Kaminari", 17, 0.995f)]
	[InlineData("Shot/Kaminari", 18, 1f)]
	public void OnlyEnemyShotsHurtTheGround(string shot, int layer, float gauge)
	{
		BuildBattle();
		GameObject go = Spawn(shot, 0, 0);
		go.layer = layer;
		Touch(go, Contact("Ground"));
		Assert.Equal(gauge, Gauge, 3);
	}

	[Fact]
	public void BombsAndDynamiteExplodeOnceOnContactOrFuse()
	{
		BuildBattle();
		GameObject bomb = Spawn("Shot/Bomb", 0, 0), dynamite = Spawn("Prefab/Item/Dynamite", 0, 0), hit = Spawn("Shot/Bomb", 0, 0);
		Assert.InRange(dynamite.GetComponent<Rigidbody2D>().velocity.y, 4f, 5f);
		Touch(hit, Contact("Enemy"));
		Touch(hit, Contact("Enemy"));
		Assert.Equal(1, Sound.played.FindAll(cue => cue == "SE_BOMB").Count);
		EngineHost.RunFor(1.9f);
		Assert.False(Triggered(bomb, "bomb") || Triggered(dynamite, "bomb_dynamite"));
		EngineHost.RunFor(0.2f);
		Assert.True(Triggered(bomb, "bomb") && Triggered(dynamite, "bomb_dynamite"));
		Assert.True(bomb.GetComponent<Rigidbody2D>().isKinematic && dynamite.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(3, Sound.played.FindAll(cue => cue == "SE_BOMB").Count);
	}

	[Fact]
	public void ShieldsWearDown()
	{
		BuildBattle();
		GameObject mini = Spawn("Prefab/Item/MiniShield", 0, 0), shield = Spawn("Shot/Shield", 0, 0);
		EngineHost.Send(mini, "OnTriggerEnter2D", Contact("Enemy"));
		for (int i = 0; i < 4; i++) EngineHost.Send(mini, "OnTriggerStay2D", Contact("Enemy"));
		Assert.Equal(20, mini.layer);
		Assert.True(Triggered(mini, "destroy"));
		Assert.Equal(5, Sound.played.FindAll(cue => cue == "SE_SHIELD_HIT").Count);

		Touch(shield, Contact("Enemy"));
		Assert.Equal(1.9f, shield.transform.localScale.x, 3);
		for (int i = 0; i < 16; i++) EngineHost.Send(shield, "OnTriggerStay2D", Contact("Enemy"));
		EngineHost.Frame();
		Assert.False(shield);
	}

	[Fact]
	public void ShotsHitThenStop()
	{
		BuildBattle();
		Shot<Pulse>("Pulse");
		GameObject kanden = Spawn("Shot/Kanden", 0, 0), arrow = Spawn("Shot/Arrow", 0, 0, 30), san = Spawn("Shot/SanBullet", 0, 0);
		GameObject pulse = Spawn("Shot/Pulse", 0, 0), wall = Spawn("Shot/Pulse", 0, 0), laser = Spawn("Shot/BossLaser", 0, 0);
		Assert.Equal(0.0217f, arrow.GetComponent<Rigidbody2D>().force.x, 4);
		EngineHost.Frame();
		Assert.Equal(9, kanden.layer);
		Touch(arrow, Contact("Enemy"));
		Assert.Equal(20, arrow.layer);
		Assert.True(Triggered(arrow, "delete") && arrow.GetComponent<Rigidbody2D>().isKinematic);
		EngineHost.RunFor(0.1f);
		Assert.True(Triggered(san, "delete"));
		Touch(pulse, Contact("Enemy"));
		Touch(wall, Contact("WorldWallUnit"));
		EngineHost.Frame();
		Assert.False(wall);
		Assert.Contains("SE_PULSE_HIT", Sound.played);

		TamaBase tama = Spawn("Prefab/Unit/Tama_Ken", 0, 0).GetComponent<TamaBase>();
		Touch(laser, tama.GetComponent<BoxCollider2D>());
		Assert.Equal(1, tama.HP);
		Touch(laser, Contact("Ground"));
		Assert.True(Triggered(laser, "delete"));
	}

	[Fact]
	public void SpeededBazookasPushHarderAndVanishAtTheWorldWall()
	{
		BuildBattle();
		GameObject fast = Spawn("Shot/" + Shot<Bazooka>("Bazooka", "SpeedUP").name, 0, 0), plain = Spawn("Shot/Bazooka", 0, 0);
		plain.tag = "Attack";
		EngineHost.Frame();
		Assert.Equal("Attack", fast.tag);
		Assert.Equal(2 * plain.GetComponent<Bazooka>().add_force, fast.GetComponent<Bazooka>().add_force, 5);
		Touch(plain, Contact("Enemy"));
		Assert.True(Triggered(plain, "bomb"));
		Touch(fast, Contact("WorldWall"));
		EngineHost.Frame();
		Assert.False(fast);
	}

	[Fact]
	public void AnimationEndsRemoveEffectsAndStopArrows()
	{
		BuildBattle();
		GameObject effect = Spawn("Shot/Effect", 0, 0);
		GameObject arrow = Obj("DirectionArrow");
		arrow.AddComponent<DirectionArrow>();
		EngineHost.Send(effect, "DestroyMe");
		EngineHost.Send(arrow, "SetStop");
		EngineHost.Frame();
		Assert.False(effect);
		Assert.False(arrow.activeSelf);
	}
}
