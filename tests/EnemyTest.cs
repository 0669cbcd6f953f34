/*
 * Spawns enemies from the enemy table's prefabs into a built battle and hits them with contacts
 * whose tag and layer stand for attacks, ground, walls and shots. Each test checks what a contact
 * does to HP, upward velocity, poison, tag, layer and money, what objects are created, and how the
 * special enemy rows and the three bosses behave over simulated time. Foe instantiates a table
 * row's prefab at a point with z 1, and Alive counts Enemy-tagged objects that carry a given
 * component.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTest : BattleTest
{
	static EnemyBase Foe(int row, float x = 0, float y = 2)
	{
		return ((GameObject)Object.Instantiate(App.ListEnemyData[row].Prefab, new Vector3(x, y, 1), Quaternion.identity)).GetComponent<EnemyBase>();
	}

	static int Alive<T>() where T : EnemyBase
	{
		return GameObject.FindGameObjectsWithTag("Enemy").Count(e => e.GetComponent<T>() != null);
	}

	[Theory]
	[InlineData(1, 10)]
	[InlineData(2, 15)]
	[InlineData(3, 20)]
	public void EnemyHpGrowsWithDifficulty(int stage, int hp)
	{
		// Deck slot 7 holds unit 20, so Place puts that enemy on the field. Its HP follows the
		// stage the same way as a spawned foe: 10, 15 and 20 for stages 1 to 3.
		PlayerPrefs.SetInt("ListUserDeck7", 20);
		BuildBattle(stage);
		Assert.Equal(hp, Foe(0).HP);
		Assert.Equal(hp, Place(7, 0, 1).GetComponent<EnemyBase>().HP);
	}

	/// <summary>
	/// From HP 10, Attack costs 1 while AddDamage and KnockBack cost 2. Upward velocity is 1, or 2
	/// for KnockBack, plus 1 on layer 14. AddPoison also sets poison_count to 3.
	/// </summary>
	[Theory]
	[InlineData("Attack", 0, 9, 1f, 0)]
	[InlineData("AddDamage", 0, 8, 1f, 0)]
	[InlineData("KnockBack", 0, 8, 2f, 0)]
	[InlineData("KnockBack", 14, 8, 3f, 0)]
	[InlineData("Attack", 14, 9, 2f, 0)]
	[InlineData("AddPoison", 0, 9, 1f, 3)]
	public void AttackTagsSetDamageKnockBackAndPoison(string tag, int layer, int hp, float knockBack, int poison)
	{
		BuildBattle();
		EnemyBase foe = Foe(0);
		Touch(foe.gameObject, Contact(tag, layer));
		Assert.Equal((hp, knockBack, poison), (foe.HP, foe.GetComponent<Rigidbody2D>().velocity.y, foe.poison_count));
		Assert.True(Triggered(foe.gameObject, "yarare"));
	}

	[Fact]
	public void KillsPayAndLeaveCoinsBombsOrIce()
	{
		BuildBattle();
		EnemyBase plain = Foe(0), coin = Foe(0), bomb = Foe(0), ice = Foe(0);
		plain.HP = coin.HP = 1;
		bomb.HP = ice.HP = 2;
		Touch(plain.gameObject, Contact("Attack"));
		// A kill tags the body Destroy, puts it on layer 20 and plays ringout; money reads 510
		// after this first kill.
		Assert.Equal(("Destroy", 20, 510), (plain.tag, plain.gameObject.layer, Money));
		Assert.True(Triggered(plain.gameObject, "ringout"));
		Touch(coin.gameObject, Contact("AddCoin"));
		// An AddCoin kill leaves three coins, and an AddBomb kill leaves one bomb.
		Assert.Equal(3, Count("Coin(Clone)"));
		Touch(bomb.gameObject, Contact("AddBomb"));
		Assert.Equal(1, Count("Bomb(Clone)"));
		Touch(ice.gameObject, Contact("AddIce"));
		// AddIce turns the foe into a kinematic friend on layer 12 with HP 10, and money rises to
		// 530.
		Assert.Equal(("Friend", 12, 10, 530), (ice.tag, ice.gameObject.layer, ice.HP, Money));
		Assert.True(ice.GetComponent<Rigidbody2D>().isKinematic);
		// Enough hits destroy the frozen body a frame later, and money stays at 530, so breaking
		// it pays nothing more.
		Touch(ice.gameObject, Contact("Attack"), 10);
		EngineHost.Frame();
		Assert.False(ice);
		Assert.Equal(530, Money);
	}

	[Fact]
	public void PoisonTicksEveryHalfSecond()
	{
		BuildBattle();
		EnemyBase foe = Foe(0);
		Touch(foe.gameObject, Contact("AddPoison"));
		// AddPoison costs 1, taking HP to 9. Three ticks at 0.5, 1.0 and 1.5 s, each playing
		// SE_POISON, bring it to 6 and use up poison_count.
		EngineHost.RunFor(1.6f);
		Assert.Equal((6, 0), (foe.HP, foe.poison_count));
		Assert.Equal(3, Sound.played.Count(cue => cue == "SE_POISON"));
	}

	[Fact]
	public void GroundAndTopWallContacts()
	{
		PlayerPrefs.SetInt("ListUserDeck7", 20);
		BuildBattle();
		EnemyBase foe = Foe(0), leaving = Foe(0);
		// A foe reaching the ground leaves the gauge at 0.95, is tagged Destroy and plays ground.
		// A foe that touches the top wall is gone a frame later.
		Touch(foe.gameObject, Contact("Ground"));
		Assert.Equal(0.95f, Gauge, 3);
		Assert.Equal("Destroy", foe.tag);
		Assert.True(Triggered(foe.gameObject, "ground"));
		Touch(leaving.gameObject, Contact("WorldWallTop"));
		EngineHost.Frame();
		Assert.False(leaving);

		GameObject friend = Place(7, 0, 1);
		// A friendly unit leaving through the top wall raises the gauge by 0.005, from 0.95 to
		// 0.955, and is removed within a second.
		Touch(friend, Contact("WorldWallTop"));
		EngineHost.RunFor(1f);
		Assert.Equal(0.955f, Gauge, 3);
		Assert.False(friend);
	}

	[Fact]
	public void BrainwashingAndThunderWorkHalfTheTime()
	{
		BuildBattle();
		EnemyBase[] foes = Enumerable.Range(0, 8).Select(i => Foe(0)).ToArray();
		foreach (EnemyBase foe in foes) {
			foe.HP = 1;
			Touch(foe.gameObject, Contact("AddSennou"));
		}
		// The AddSennou outcome is random, so with eight foes the test only requires at least one
		// conversion to a friend and at least one kill.
		Assert.InRange(foes.Count(f => f.tag == "Friend" && f.gameObject.layer == 12 && f.HP == 10), 1, 7);
		Assert.InRange(foes.Count(f => f.tag == "Destroy"), 1, 7);
		EnemyBase shocked = Foe(0);
		shocked.HP = 100;
		Touch(shocked.gameObject, Contact("AddThunder"), 8);
		// AddThunder is also random, so the number of Kanden clones must land between 1 and 7.
		Assert.InRange(Count("Kanden(Clone)"), 1, 7);
	}

	[Fact]
	public void SplittersSplitGrowersGrowAndWarpersTurnSolid()
	{
		BuildBattle();
		// When a row 4 foe dies it splits into two halves that keep its poison_count of 2 and
		// start at HP 10.
		EnemyBase split = Foe(4), grounded = Foe(4);
		split.HP = 1;
		split.poison_count = 2;
		Touch(split.gameObject, Contact("Attack"));
		EngineHost.Frame();
		Assert.False(split);
		EnemyBase[] halves = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<EnemyBase>()).Where(e => e != grounded && e is Enemy_Bunretsu).ToArray();
		Assert.Equal(new[] { (2, 10), (2, 10) }, halves.Select(e => (e.poison_count, e.HP)));
		Touch(grounded.gameObject, Contact("Ground"));
		// The grounded row 4 foe is no longer counted and adds no halves. Killing one half leaves
		// a single one, so halves do not split again.
		Assert.Equal(2, Alive<Enemy_Bunretsu>());
		halves[0].HP = 1;
		Touch(halves[0].gameObject, Contact("Attack"));
		EngineHost.Frame();
		Assert.Equal(1, Alive<Enemy_Bunretsu>());

		// A hit makes the row 7 foe grow: scale 0.5 becomes 0.6.
		EnemyBase zip = Foe(7);
		zip.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		Touch(zip.gameObject, Contact("Attack"));
		Assert.Equal(0.6f, zip.transform.localScale.x, 3);

		// Row 8 stays on its see-through layer when it touches a unit wall and turns solid Enemy
		// when hit. After SetComplete it moves between the friendly pair of layers the same way.
		EnemyBase warp = Foe(8);
		warp.gameObject.layer = LayerMask.NameToLayer("EnemyToumei");
		Touch(warp.gameObject, Contact("WorldWallUnit"));
		Assert.Equal(LayerMask.NameToLayer("EnemyToumei"), warp.gameObject.layer);
		Touch(warp.gameObject, Contact("Attack"));
		Assert.Equal(LayerMask.NameToLayer("Enemy"), warp.gameObject.layer);
		warp.SetComplete();
		Assert.Equal(LayerMask.NameToLayer("FriendEnemyToumei"), warp.gameObject.layer);
		Touch(warp.gameObject, Contact("Attack"));
		Assert.Equal(LayerMask.NameToLayer("FriendEnemy"), warp.gameObject.layer);
	}

	[Fact]
	public void DiggersPilesTargetsAndWeightsHaveTheirOwnRules()
	{
		BuildBattle();
		// A row 12 foe placed on layer 15 is on layer 28 one frame later.
		EnemyBase mole = Foe(12);
		mole.gameObject.layer = 15;
		EngineHost.Frame();
		Assert.Equal(28, mole.gameObject.layer);

		// A hit on row 13 puts its child pile on layer 16 and plays pile. A killing hit plays
		// pile_quit, and the PileSound event plays SE_LANCE.
		EnemyBase pile = Foe(13);
		Touch(pile.gameObject, Contact("Attack"));
		Assert.Equal(16, pile.transform.Find("pile").gameObject.layer);
		Assert.True(Triggered(pile.gameObject, "pile"));
		pile.HP = 1;
		Touch(pile.gameObject, Contact("Attack"));
		Assert.True(Triggered(pile.gameObject, "pile_quit"));
		EngineHost.Send(pile.gameObject, "PileSound");
		Assert.Contains("SE_LANCE", Sound.played);

		TamaBase tama = Spawn("Prefab/Unit/Tama_Ken", 0, 0).GetComponent<TamaBase>();
		EnemyBase mato = Foe(9), other = Foe(0);
		// The row 9 target passes contact damage on: the Tama_Ken shot drops to HP 1 and the
		// touching row 0 foe to 5. AddDamage leaves the target itself at 6.
		Touch(mato.gameObject, tama.GetComponent<BoxCollider2D>());
		Touch(mato.gameObject, other.GetComponent<BoxCollider2D>());
		Assert.Equal((1, 5), (tama.HP, other.HP));
		Touch(mato.gameObject, Contact("AddDamage"));
		Assert.Equal(6, mato.HP);

		// Enemy_16t is built from its own prefab. It takes a shot from HP 3 to 1, and its landing
		// leaves the gauge at 0.975.
		EnemyBase weight = EnemyPrefab("Enemy_16t", typeof(Enemy_16t)).GetComponent<EnemyBase>();
		weight = ((GameObject)Object.Instantiate(weight.gameObject)).GetComponent<EnemyBase>();
		tama.HP = 3;
		Touch(weight.gameObject, tama.GetComponent<BoxCollider2D>());
		Assert.Equal(1, tama.HP);
		Touch(weight.gameObject, Contact("Ground"));
		Assert.Equal(0.975f, Gauge, 3);
	}

	[Fact]
	public void ShootersFireEnemyOrFriendlyShots()
	{
		BuildBattle();
		EnemyBase drop = Foe(10), friendDrop = Foe(10, 1), thunder = Foe(14), spikes = Foe(11);
		friendDrop.gameObject.layer = 12;
		// By 1.6 s row 10 has dropped a shot on layer 17 and its friendly copy one on layer 18
		// that falls upward with gravity -1, and row 14 has two layer-17 Kaminari. By 3.1 s row 11
		// has six layer-17 spikes.
		EngineHost.RunFor(1.6f);
		GameObject[] drops = EngineHost.objects.FindAll(go => go.name == "EnemyDrop(Clone)").ToArray();
		Assert.Equal(new[] { 17, 18 }, drops.Select(d => d.layer).OrderBy(l => l));
		GameObject friendly = drops.First(d => d.layer == 18);
		Assert.Equal(-1f, friendly.GetComponent<Rigidbody2D>().gravityScale);
		Assert.True(Triggered(friendly, "bomb_drop_friend"));
		Assert.Equal(2, EngineHost.objects.Count(go => go.name == "Kaminari(Clone)" && go.layer == 17));
		EngineHost.RunFor(1.5f);
		Assert.Equal(6, EngineHost.objects.Count(go => go.name == "Toge(Clone)" && go.layer == 17));
	}

	[Fact]
	public void BombersLeaveABombWhenBeaten()
	{
		BuildBattle();
		EnemyBase drill = ((GameObject)Object.Instantiate(EnemyPrefab("Enemy_BossDrill", typeof(Enemy_BossDrill)))).GetComponent<EnemyBase>();
		// Row 15, row 12 and the drill boss each leave a layer-16 drop when killed and are no
		// longer counted.
		foreach (EnemyBase foe in new[] { Foe(15), Foe(12), drill }) {
			foe.HP = 1;
			Touch(foe.gameObject, Contact("Attack"));
		}
		EngineHost.Frame();
		Assert.Equal(3, EngineHost.objects.Count(go => go.name == "EnemyDrop(Clone)" && go.layer == 16));
		Assert.Equal(0, Alive<Enemy_Bomb>() + Alive<Enemy_Moguri>() + Alive<Enemy_BossDrill>());
	}

	[Fact]
	public void BossASpawnsRagesSpitsBombsAndEndsTheBattle()
	{
		BuildBattle();
		EnemyBase boss = Foe(16);
		// The row 16 boss is placed at y 4 and has summoned one Enemy_Yowai by 0.6 s. The big hit
		// starts ikari, ikari_max follows 4.2 s later, and 3 to 6 drops fall. Its death sets event
		// -5 and plays SE_BOSS_DEAD.
		Assert.Equal(4f, boss.transform.position.y);
		EngineHost.RunFor(0.6f);
		Assert.Equal(1, Alive<Enemy_Yowai>());
		boss.HP = 5000;
		Touch(boss.gameObject, Contact("Attack"), 751);
		Assert.True(Triggered(boss.gameObject, "ikari"));
		EngineHost.RunFor(4.2f);
		Assert.True(Triggered(boss.gameObject, "ikari_max"));
		EngineHost.RunFor(0.5f);
		Assert.InRange(Count("EnemyDrop(Clone)"), 3, 6);
		boss.HP = 1;
		Touch(boss.gameObject, Contact("Attack"));
		Assert.Equal(-5, battle.nowEventID);
		Assert.Contains("SE_BOSS_DEAD", Sound.played);
	}

	[Fact]
	public void BossBSpawnsShootsSpikesAndDropsAWeightInRage()
	{
		BuildBattle();
		EnemyBase boss = Foe(17);
		EngineHost.RunFor(1.6f);
		// The row 17 boss has ten spikes and some Enemy_Drop out by 1.6 s, and 6.1 s after its
		// rage one Enemy_16t is present.
		Assert.Equal(10, Count("Toge(Clone)"));
		Assert.True(Alive<Enemy_Drop>() > 0);
		boss.HP = 5000;
		Touch(boss.gameObject, Contact("Attack"), 751);
		EngineHost.RunFor(6.1f);
		Assert.Equal(1, Alive<Enemy_16t>());
	}

	[Fact]
	public void BossCSummonsTheBoneBossWhichFiresLasersInRage()
	{
		BuildBattle();
		EnemyBase boss = Foe(18);
		EngineHost.RunFor(0.6f);
		// The row 18 boss summons four Enemy_Yowai. SummonBoss then replaces it with a single
		// Enemy_BossHone, which fires one laser in rage and sets event -5 on death.
		Assert.Equal(4, Alive<Enemy_Yowai>());
		EngineHost.Send(boss.gameObject, "SummonBoss");
		EngineHost.Frame();
		Assert.False(boss);
		EnemyBase bone = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Enemy_BossHone>()).Single(e => e != null);
		bone.HP = 5000;
		Touch(bone.gameObject, Contact("Attack"), 2201);
		EngineHost.RunFor(6.1f);
		Assert.Equal(1, Count("BossLaser(Clone)"));
		bone.HP = 1;
		Touch(bone.gameObject, Contact("Attack"));
		Assert.Equal(-5, battle.nowEventID);
	}
}
