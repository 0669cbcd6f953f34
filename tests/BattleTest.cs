// The Battle scene built as the scene would hold it, on top of the booted Init object, with the
// prefabs that the battle loads registered; shared by the battle and the unit and enemy tests.
using System;
using System.Linq;
using UnityEngine;

public abstract class BattleTest : GameTest
{
	/// <summary>
	/// Set by BuildBattle; Money, PointDown, PointUp and Place all read it, so they need
	/// BuildBattle to run first.
	/// </summary>
	protected Battle battle;

	/// <summary>
	/// UnitPrefabs and UnitScripts are paired by index in RegisterPrefabs, so both must keep 16
	/// entries in the same order. For example, Tama_Shotgun at index 4 gets Tama_San, and Tama_Tate
	/// at index 8 gets Tama_Ba.
	/// </summary>
	protected static readonly string[] UnitPrefabs = {
		"Tama_Gun", "Tama_Ken", "Tama_Yumi", "Tama_Machinegun", "Tama_Shotgun", "Tama_Grenade", "Tama_Bazooka", "Tama_Beam",
		"Tama_Tate", "Tama_Pulse", "Tama_Kanden", "Tama_Yari", "Tama_Ono", "Tama_Sniper", "Tama_Hakugeki", "Tama_Hammer" };
	static readonly Type[] UnitScripts = {
		typeof(Tama_Gun), typeof(Tama_Ken), typeof(Tama_Gun), typeof(Tama_Gun), typeof(Tama_San), typeof(Tama_Bomb), typeof(Tama_Gun), typeof(Tama_Magic),
		typeof(Tama_Ba), typeof(Tama_Gun), typeof(Tama_Gun), typeof(Tama_Ken), typeof(Tama_Ken), typeof(Tama_Gun), typeof(Tama_Bomb), typeof(Tama_Ken) };
	/// <summary>
	/// Paired by index with the lines of enemy_data.csv in RegisterPrefabs, so the file may have at
	/// most these 19 lines; BuildBattle also makes 19 enemy sprites.
	/// </summary>
	protected static readonly Type[] EnemyScripts = {
		typeof(Enemy_Yowai), typeof(Enemy_Katai), typeof(Enemy_Hayai), typeof(Enemy_Bound), typeof(Enemy_Bunretsu), typeof(Enemy_Drill),
		typeof(Enemy_Mamori), typeof(Enemy_Zip), typeof(Enemy_Warp), typeof(Enemy_Mato), typeof(Enemy_Drop), typeof(Enemy_Toge),
		typeof(Enemy_Moguri), typeof(Enemy_Pile), typeof(Enemy_Kaminari), typeof(Enemy_Bomb), typeof(Enemy_BossA), typeof(Enemy_BossB), typeof(Enemy_BossC) };

	// The child at the path, made where missing.
	protected static GameObject Child(GameObject parent, string path)
	{
		// Transform.Find is given one segment at a time, so each level is looked up among direct
		// children only. For example, Child(go, "sprite/sub1") followed by Child(go,
		// "sprite/sub2") leaves one sprite object holding both children.
		foreach (string part in path.Split('/')) {
			Transform found = parent.transform.Find(part);
			parent = found != null ? found.gameObject : Obj(part, parent);
		}
		return parent;
	}

	// An inactive object with what the game's bodies carry, to finish and register as a prefab.
	protected static GameObject Body(string name, string tag = "Untagged", int layer = 0)
	{
		GameObject go = Obj(name, null, false);
		go.tag = tag;
		go.layer = layer;
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody2D>();
		// Half of this 0.34 box, 0.17, above the ground's top at -2.3 gives the -2.13 where the
		// battle tests find a placed unit.
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.34f, 0.34f);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	// Unit and wall prefabs are saved inactive, the others active; a prefab never wakes.
	protected static GameObject Prefab(string path, GameObject go, bool active = true)
	{
		EngineHost.Register(path, go);
		go.SetActive(active);
		return go;
	}

	protected static GameObject Shot<T>(string name, string tag = "Attack") where T : Component
	{
		// Prefabs are cached by name alone, so every caller of a name shares one prefab, and a
		// later call with another T gets the first object unchanged. The Bomb used by units and by
		// enemies is therefore one object. Effect is itself a Shot, so Pulse and Bazooka build it
		// on first use.
		if (EngineHost.prefabs.TryGetValue("Shot/" + name, out GameObject made)) return made;
		GameObject go = Body(name, tag, 18);
		T script = go.AddComponent<T>();
		if (script is Pulse pulse) pulse.pf_effect = pulse.pf_hit_effect = Effect;
		if (script is Bazooka bazooka) bazooka.pf_effect = Effect;
		Child(go, "effect_pos");
		Child(go, "sprite/sub1");
		Child(go, "sprite/sub2");
		return Prefab("Shot/" + name, go);
	}

	protected static GameObject Effect { get { return Shot<EffectAnimeEndDel>("Effect", "Untagged"); } }

	protected static GameObject UnitPrefab(string name, Type script)
	{
		GameObject go = Body(name, "Unit", 8);
		go.transform.position = new Vector3(10, 10, 0);
		Child(go, "body").AddComponent<SpriteRenderer>();
		Child(go, "attack_pos").transform.localPosition = new Vector3(0.2f, 0, 0);
		Child(go, "sword").AddComponent<Rigidbody2D>().tag = "Attack";
		// The script is a runtime Type, so the generic AddComponent is closed over it with
		// MakeGenericMethod and invoked by reflection.
		TamaBase tama = (TamaBase)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(script).Invoke(go, null);
		tama.HP = 3;
		tama.attack_spped = 1f;
		// Only the first case whose type matches runs; a unit script with no case keeps only HP
		// and attack_spped.
		switch (tama) {
			case Tama_Gun gun: gun.pf_attack = Shot<Arrow>("Arrow"); gun.total_attack_cnt = 3; gun.attack_repeat_time = 0.1f; gun.se_que_name = "SE_GUN"; break;
			case Tama_San san: san.pf_attack = Shot<SanBullet>("SanBullet"); break;
			case Tama_Bomb bomb: bomb.pf_attack = Shot<Bomb>("Bomb"); bomb.se_que_name = "SE_THROW"; break;
			case Tama_Magic magic: magic.pf_beam = Effect; magic.attack_loop_time = 2f; break;
			case Tama_Ba ba: ba.pf_shield = Shot<Shield>("Shield"); break;
			case Tama_Ken ken: ken.se_que_name = "SE_KEN"; break;
			case Tama_Hone hone: hone.pf_effect = Effect; hone.se_que_name = "SE_HONE"; break;
		}
		return Prefab("Prefab/Unit/" + name, go, false);
	}

	protected static GameObject EnemyPrefab(string name, Type script)
	{
		GameObject go = Body(name, "Enemy", 16);
		foreach (string path in new[] { "ikimono_yowai/attack_pos", "pile", "back/hone2/attack_pos_r_1", "back/hone2/attack_pos_r_2",
			"back/hone4/attack_pos_l_1", "back/hone4/attack_pos_l_2" }) Child(go, path);
		for (int i = 1; i <= 10; i++) Child(go, "back/toge" + i);
		EnemyBase enemy = (EnemyBase)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(script).Invoke(go, null);
		enemy.HP = 10;
		enemy.Gold = 10;
		enemy.KnockBack = 1;
		enemy.KnockBack2 = 2;
		enemy.KnockBack3 = 3;
		enemy.se_que_name = "SE_ENEMY";
		enemy.pf_poison = enemy.pf_uzumaki = enemy.pf_thunder = enemy.pf_ice = Effect;
		enemy.pf_bomb = Shot<Bomb>("Bomb");
		enemy.pf_coin = Shot<Coin>("Coin");
		enemy.pf_kanden = Shot<Kanden>("Kanden");
		// Made for every enemy, but the Shot cache returns the same two objects each time.
		GameObject drop = Shot<EnemyDrop>("EnemyDrop", "EnemyAttack"), toge = Shot<Toge>("Toge", "EnemyAttack");
		switch (enemy) {
			// The name guard stops the half prefab, itself an Enemy_Bunretsu, from making another
			// half without end; the half gets bunretsu_stop_flg set instead.
			case Enemy_Bunretsu b when name == "Enemy_Bunretsu":
				b.pf_enemy_self = EnemyPrefab("Enemy_Bunretsu_Half", typeof(Enemy_Bunretsu));
				b.pf_enemy_self.GetComponent<Enemy_Bunretsu>().bunretsu_stop_flg = true;
				break;
			case Enemy_Drop d: d.pf_enemy_bomb = drop; break;
			case Enemy_Moguri m: m.pf_enemy_bomb = drop; break;
			case Enemy_BossDrill m: m.pf_enemy_bomb = drop; break;
			case Enemy_Bomb b: b.pf_enemy_bomb = drop; break;
			case Enemy_BossA a: a.pf_enemy_bomb = drop; break;
			// BossC and BossB build their summoned enemies as further prefabs, which are also
			// registered under Prefab/Enemy and go through this switch again.
			case Enemy_BossC c: c.pf_enemy_bomb = drop; c.pf_enemy_boss = EnemyPrefab("Enemy_BossHone", typeof(Enemy_BossHone)); break;
			case Enemy_BossHone h: h.pf_enemy_toge = toge; h.pf_enemy_laser = Shot<BossLaser>("BossLaser", "EnemyAttack"); break;
			case Enemy_BossB b: b.pf_enemy_toge = toge; b.pf_enemy_16t = EnemyPrefab("Enemy_16t", typeof(Enemy_16t)); break;
			case Enemy_Toge t: t.pf_enemy_toge = toge; break;
			case Enemy_Kaminari k: k.pf_enemy_kaminari = Shot<Kaminari>("Kaminari", "EnemyAttack"); break;
		}
		return Prefab("Prefab/Enemy/" + name, go);
	}

	// Every unit, wall, item and enemy prefab that the tables name; before the boot, which loads
	// the enemies.
	protected static void RegisterPrefabs()
	{
		// Tama_Hone follows the sixteen table units. Walls are tagged Wall on layer 0 with 5 HP.
		// Items take their names from the first field of the first 16 lines of item_data.csv.
		for (int i = 0; i < UnitPrefabs.Length; i++) UnitPrefab(UnitPrefabs[i], UnitScripts[i]);
		UnitPrefab("Tama_Hone", typeof(Tama_Hone));
		foreach (string wall in new[] { "Wall_Wood", "Wall_Metal", "Wall_Stone", "Wall_Gold" }) {
			GameObject go = Body(wall, "Wall");
			go.AddComponent<Wall>().HP = 5;
			Prefab("Prefab/Unit/" + wall, go, false);
		}
		string[] items = System.IO.File.ReadAllLines(System.IO.Path.Combine(Resources.folder, "item_data.csv"));
		foreach (string item in items.Take(16).Select(l => l.Split(',')[0])) {
			GameObject go = Obj(item, null, false);
			go.AddComponent<Animator>();
			Child(go, "dynamite");
			Child(go, "shield_pos");
			Prefab("Prefab/Item/" + item, go);
		}
		// Dynamite and MiniShield end up registered twice, under Shot/ and under Prefab/Item/, as
		// one object.
		Prefab("Prefab/Item/Dynamite", Shot<Dynamite>("Dynamite"));
		Prefab("Prefab/Item/MiniShield", Shot<MiniShield>("MiniShield"));
		string[] enemies = System.IO.File.ReadAllLines(System.IO.Path.Combine(Resources.folder, "enemy_data.csv"));
		for (int i = 0; i < enemies.Length; i++) EnemyPrefab(enemies[i].Split(',')[0], EnemyScripts[i]);
	}

	protected static GameObject Labelled(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<UILabel>();
		return go;
	}

	protected void BuildBattle(int stage = 1)
	{
		// Order matters here: the prefabs and the UnitButton prefab are registered before
		// Program.Boot, and the stage is set and its data loaded before any scene object is made.
		RegisterPrefabs();
		GameObject button = Obj("UnitButton", null, false);
		button.AddComponent<BoxCollider2D>();
		button.AddComponent<UIWidget>();
		button.AddComponent<Animator>();
		button.AddComponent<UnitButton>();
		foreach (string part in new[] { "NoSet", "Selected", "CostCheck" }) Child(button, "UnitButtonGraphics/" + part).SetActive(false);
		Labelled("UnitName", Child(button, "UnitButtonGraphics"));
		Labelled("UnitPrice", Child(button, "UnitButtonGraphics"));
		Child(button, "UnitButtonGraphics/BG").AddComponent<UI2DSprite>();
		Child(button, "UnitButtonGraphics/UnitPictureContainer");
		Prefab("Prefab/UI/UnitButton", button);

		Program.Boot();
		App.PlayStage = stage;
		App.LoadStageData(stage);

		Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		Obj("UI Camera").AddComponent<Camera>();
		GameObject ground = Obj("Ground");
		ground.tag = "Ground";
		// The layer index comes from TagManager.asset. The 6 x 1.4 box centred at y -3 spans -3.7
		// to -2.3.
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.transform.position = new Vector3(0, -3, 0);
		ground.AddComponent<BoxCollider2D>().size = new Vector2(6, 1.4f);
		foreach (string label in new[] { "LabelWAVE", "LabelUNITS", "LabelENEMYS", "LabelMoney" }) Labelled(label);
		foreach (string sprite in new[] { "HpGageMain", "HpGageSub", "MenuBG", "Fade" }) Obj(sprite).AddComponent<UI2DSprite>();
		Obj("HPContainer").AddComponent<Animator>();
		Obj("GroundSprite").AddComponent<SpriteRenderer>();
		Obj("GameBG_Ground").AddComponent<SpriteRenderer>();
		Obj("MainContainer").AddComponent<UIWidget>();
		Obj("ButtonZone").AddComponent<UIWidget>();

		// The manager stays inactive until every Battle field below is wired, and SetActive(true)
		// comes only after the last one.
		GameObject manager = Obj("SceneManager", null, false);
		manager.tag = "GameManager";
		battle = manager.AddComponent<Battle>();
		battle.pauseBG = Obj("PauseBG", null, false);
		battle.quitMenu = Obj("QuitMenu", null, false);
		foreach (bool yes in new[] { true, false }) {
			GameObject select = Obj(yes ? "ButtonQuitYes" : "ButtonQuitNo", battle.quitMenu);
			select.AddComponent<Animator>();
			select.AddComponent<GameQuitSelect>().yes_flg = yes;
		}
		battle.waveDisp = Obj("WaveDisp", null, false);
		Labelled("WaveText", battle.waveDisp);
		GameObject graphics = Obj("EnemyGraphics", battle.waveDisp);
		Labelled("UnitName", graphics);
		Labelled("UnitText", graphics).GetComponent<UILabel>().width = 160;
		Child(graphics, "UnitPictureContainer/EnemySprite").AddComponent<UI2DSprite>();
		battle.waveDispAnimeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		// Each name is a public field of Battle set by reflection; GetField returns null for a
		// missing name, which then fails at SetValue. Only tapEffect starts active.
		foreach (string name in new[] { "setArrow", "setEffect", "tapEffect", "GuideLineX", "GuideLineY", "LockOnBlue" }) {
			GameObject go = Obj(name, null, name == "tapEffect");
			go.AddComponent<Animator>();
			typeof(Battle).GetField(name).SetValue(battle, go);
		}
		Obj("sprite", battle.setEffect).AddComponent<SpriteRenderer>();
		battle.gameOverFlash = Obj("GameOverFlash", null, false);
		battle.gameOverFlash.AddComponent<UI2DSprite>();
		battle.textDisp = Obj("TextDisp", null, false);
		Labelled("TitleText", battle.textDisp);
		Labelled("EtcText", battle.textDisp);
		battle.AllUnitDamage = Obj("AllUnitDamage", null, false);
		battle.AllEnemyGround = Obj("AllEnemyGround", null, false);
		battle.AllEnemyDamage = Obj("AllEnemyDamage", null, false);
		battle.enemySprite = Enumerable.Range(0, 19).Select(i => new Sprite()).ToArray();
		manager.SetActive(true);

		// The mode and quit buttons get their graphics first and their script by reflection while
		// inactive, then are switched on. The one Frame at the end lets the new objects run before
		// the test body starts.
		foreach (Type mode in new[] { typeof(RepeatModeButton), typeof(DirectModeButton), typeof(GameQuitButton) }) {
			GameObject go = Obj(mode.Name, null, false);
			go.AddComponent<Animator>();
			Child(go, "UnitButtonGraphics/BG").AddComponent<UI2DSprite>();
			Labelled("ButtonTitle", Child(go, "UnitButtonGraphics"));
			Child(go, "UnitButtonGraphics/Selected").SetActive(false);
			typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(mode).Invoke(go, null);
			go.SetActive(true);
		}
		EngineHost.Frame();
	}

	protected int Money
	{
		get { return Field<int>(battle, "Money"); }
		// Money is a private instance field, so the setter reaches it with the NonPublic and
		// Instance binding flags.
		set { typeof(Battle).GetField("Money", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(battle, value); }
	}

	protected static float Gauge { get { return GameObject.Find("HpGageMain").GetComponent<UI2DSprite>().fillAmount; } }

	protected static CriAtomSource Sound { get { return App.GetComponent<CriAtomSource>(); } }

	// A copy switched on, as the battle places one.
	protected static GameObject Spawn(string path, float x, float y, float deg = 0)
	{
		// Unit and wall prefabs are kept inactive, so the copy is switched on here; the angle
		// turns it about z only.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), new Vector3(x, y, 0), Quaternion.Euler(0, 0, deg));
		go.SetActive(true);
		return go;
	}

	// What a contact hands over: a collider of that tag and layer, away from the field.
	protected static Collider2D Contact(string tag, int layer = 0)
	{
		GameObject go = Obj("Contact " + tag);
		go.transform.position = new Vector3(100, 100, 0);
		go.tag = tag;
		go.layer = layer;
		return go.AddComponent<BoxCollider2D>();
	}

	protected static void Touch(GameObject target, Collider2D col, int times = 1)
	{
		for (int i = 0; i < times; i++) EngineHost.Send(target, "OnTriggerEnter2D", col);
	}

	protected static int Count(string name)
	{
		// The go && check drops entries that convert to false before any names are compared.
		return EngineHost.objects.FindAll(go => go && go.name == name).Count;
	}

	// The unit help window of the Edit and Gacha scenes, hidden.
	protected static GameObject HelpWindow(GameObject parent = null)
	{
		GameObject help = Obj("UnitHelp", parent, false);
		GameObject graphics = Child(help, "ButtonUnitHelp/UnitButtonGraphics");
		Child(graphics, "BG").AddComponent<UI2DSprite>();
		Labelled("UnitName", graphics);
		Labelled("UnitText", graphics).GetComponent<UILabel>().width = 320;
		Child(graphics, "UnitPictureContainer");
		return help;
	}

	// A scene button that the UI kit presses with OnPress.
	protected static T Button<T>(string id, bool inMenu = false) where T : MonoBehaviour
	{
		GameObject go = Obj("Button" + id, null, false);
		go.AddComponent<Animator>();
		T b = go.AddComponent<T>();
		// T must have public button_id and pause_flg fields: GetField gives null otherwise, and
		// SetValue then throws.
		typeof(T).GetField("button_id").SetValue(b, id);
		typeof(T).GetField("pause_flg").SetValue(b, inMenu);
		go.SetActive(true);
		return b;
	}

	// A tap as the UI kit sends it, then the release animation's event if one played.
	protected static void Press(MonoBehaviour b)
	{
		// OnPress true followed by false makes one full tap.
		EngineHost.Send(b.gameObject, "OnPress", true);
		EngineHost.Send(b.gameObject, "OnPress", false);
		if (b.GetComponent<Animator>().triggers.Remove("release")) EngineHost.Send(b.gameObject, "AnimeReleaseEnd");
	}

	protected static bool Triggered(GameObject go, string trigger) { return go.GetComponent<Animator>().triggers.Contains(trigger); }

	// A label's text on a unit button of the battle or the team edit.
	protected static string Text(Component b, string part) { return b.transform.Find("UnitButtonGraphics/" + part).GetComponent<UILabel>().text; }

	/// <summary>
	/// The battle's buttons are found by the name "UnitButton " followed by the slot number.
	/// </summary>
	protected static UnitButton Button(int slot) { return GameObject.Find("UnitButton " + slot).GetComponent<UnitButton>(); }

	// The screen point over a world point, for the camera as the battle fits it on 576 x 1024.
	protected static Vector3 ScreenAt(float x, float y) { return new Vector3(288 + x * 1024 / 6.96f, 512 + y * 1024 / 6.96f, 0); }

	protected void PointDown(float x, float y)
	{
		EngineHost.SetInput(ScreenAt(x, y));
		// The handler is called at once with the mouse already moved, then one Frame lets
		// per-frame code see the same position.
		battle.MainWindowPointDown();
		EngineHost.Frame();
	}

	protected void PointUp(float x, float y)
	{
		EngineHost.SetInput(ScreenAt(x, y));
		battle.MainWindowPointUp();
		EngineHost.Frame();
	}

	// Selects the slot's button, then presses and releases on the spot.
	protected GameObject Place(int slot, float x, float y)
	{
		Button(slot).UnitOnPress();
		Button(slot).UnitOnRelease();
		PointDown(x, y);
		// setUnit is read between the down and the up, after the down that placed the unit.
		GameObject placed = battle.setUnit;
		PointUp(x, y);
		return placed;
	}
}
