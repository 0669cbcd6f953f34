/*
 * Shared behaviour for a placeable unit. Awake leaves it faded, on layer 20 and facing 90 degrees.
 * Update and FixedUpdate do nothing until SetComplete makes the unit solid, moves it to the Unit
 * layer and starts ground settling. Update handles aiming, the death fall, item visuals and
 * landing before it calls TamaUpdate. FixedUpdate handles lock-on turning before it calls
 * TamaFixedUpdate, which subclasses override for their attacks. SetItem applies an item by
 * item_id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TamaBase : MonoBehaviour {
	[System.NonSerialized]
	public bool set_deg_flg;		//方向を決めているか？
	[System.NonSerialized]
	public Vector3 setPosition;		//方向を決める目的地
	protected bool damaged_flg;		//ダメージ判定中か？
	protected bool ringout_flg;		//リングアウト中か？
	protected bool set_complete_flg;
	[System.NonSerialized]
	public int unit_true_deg;		//ユニットの向くべき方向(絶対)
	protected bool attack_flg;		//攻撃
	public bool clear_flg;			//ゲームクリアフラグ
	public float attack_time;		//攻撃間隔を測るための時間
	protected int lockon_deg;		//ロックオンモードにした際に相手の方向になる角度
	protected Vector3 lockon_Position;//ロックオンモードにした際に相手の位置情報を特定する
	public int HP;					//ユニットの体力
	public float attack_spped;		//攻撃スピード
	protected float xs;			//ダメージでのX軸速度
	protected float ys;			//ダメージでのY軸速度
	protected float ground_y;		//着地座標
	public string attack_set_tag = "Attack";	//攻撃に与えるタグ
	protected int ground_layer_mask;//Groundレイヤをレイヤーマスク化
	protected int wall_layer_mask;	//Wallレイヤをレイヤーマスク化

	public GameObject pf_item;		//アイテムのプレハぶ
	public int item_id = -1;		//アイテム機能番号
	protected bool item_set_flg;		//アイテム配置タイミング
	protected Transform item_pos;	//アイテム配置座標
	protected GameObject item_obj;	//アイテムのオブジェクト格納
	
	public int ground_check_mode;	//地面または壁に設置したか判定する 0=判定終了 1=地面判定ちう 2=壁判定中
	public string se_yarare_que_name = "SE_UNIT_DEAD";
	protected float set_y;
	protected Transform t;
	protected Animator tamaAnim;
	protected Battle sceneManager;
	
	
	protected virtual void Awake() {
				this.t = this.transform;
				this.tamaAnim = this.GetComponent<Animator>();
	            this.sceneManager = GameObject.Find("SceneManager").GetComponent<Battle>();
				this.ground_layer_mask = (1 << LayerMask.NameToLayer("Ground")) + (1 << LayerMask.NameToLayer("Wall"));
				this.wall_layer_mask = (1 << LayerMask.NameToLayer("Wall"));
				SetDeg(90);
				SetSpriteAlpha(0.3f);
				// Layer 20 is kept while the unit is still being placed; SetComplete switches it
				// to layer 8.
				this.gameObject.layer = 20;
				this.set_complete_flg = false;
	}
	
	protected virtual void Start () {
		
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if (this.sceneManager.paused_flg) return;
		if (!this.set_complete_flg) return;
		
		//方向を決めている時の処理
		if (this.set_deg_flg) { ChangeDirection(); }
		
		// A dying unit drifts sideways by xs each frame while ys loses 0.3 per second, so it arcs
		// up and then falls. Below y = -8 it is removed. The return skips the item, ground and
		// subclass logic.
		if (this.ringout_flg) {
			this.tamaAnim.SetTrigger("ringout");
			this.ys -= 0.3f * Time.deltaTime;
			this.t.position = new Vector3(t.position.x + this.xs, t.position.y + this.ys, 0);
			// SetComplete detached the jetpack from the unit, so it has to be moved by hand to
			// stay 0.038 units behind the facing side.
			if (this.item_id == 6) this.pf_item.transform.position = new Vector3(this.t.position.x - 0.038f * this.t.localScale.x, this.t.position.y, 1f);
			if (this.t.position.y < -8){
				ObjectDestroy();
			}
			return;
		}
		
		// The mini shield is created once after SetComplete, at the shield_pos child and rotated
		// to the heading. item_set_flg is cleared, so a destroyed shield is not recreated.
		if (this.item_id == 8){
			if (this.item_set_flg && !this.item_obj){
				this.item_set_flg = false;
				this.item_pos = this.t.FindChild("body/a_shield(Clone)/shield_pos").transform;
				this.item_obj = (GameObject)Instantiate(this.pf_item, this.item_pos.position, Quaternion.Euler (new Vector3 (0,0,this.unit_true_deg)));
			}
			if (this.item_obj){
				this.item_obj.transform.position = this.item_pos.position;
				this.item_obj.transform.localRotation = Quaternion.Euler (new Vector3 (0,0,this.unit_true_deg));
			}
		}
		
		// Jetpack units hover. ys serves as a clock, and the sine term bobs the unit by up to 0.01
		// per frame. Ground checking is switched off, so these units never fall.
		if (this.item_id == 6){
			this.ys += Time.deltaTime;
			this.t.position = new Vector3(t.position.x, t.position.y + Mathf.Sin(this.ys * 10) / 100, 0);
			this.pf_item.transform.position = new Vector3(this.t.position.x - 0.038f * this.t.localScale.x, this.t.position.y, 1f);
			this.ground_check_mode = 0;
		}
		
		if (this.ground_check_mode != 0){
			// The probe point is 0.17 below the unit position, the same offset that is added back
			// when the unit lands.
			Vector2 flag_pos = new Vector2(this.t.position.x, this.t.position.y - 0.17f);
			List<Collider2D> contact_obj_list = new List<Collider2D>(Physics2D.OverlapPointAll (flag_pos, this.wall_layer_mask));			
			// Mode 1, falling: if the probe already overlaps a wall, switch to mode 2. Otherwise
			// fall under growing speed toward the first Ground or Wall surface below and snap onto
			// it. Example: a ray hit at y = -2 gives ground_y = -1.83.
			if (this.ground_check_mode == 1){
				if (contact_obj_list.Count > 0){
					this.ground_check_mode = 2;
				} else {
					this.ground_y = Physics2D.Raycast (flag_pos, -Vector2.up, Mathf.Infinity, this.ground_layer_mask).point.y + 0.17f;
					this.ys -= 0.3f * Time.deltaTime;
					this.t.position = new Vector3 (t.position.x, t.position.y + ys, 0);
					if (this.t.position.y <= this.ground_y){
						this.t.position = new Vector3 (t.position.x, this.ground_y, 0);
						this.ground_check_mode = 0;
						this.ys = 0;
					}
				}
			}
			
			// Mode 2, on walls: the unit stays 0.33 above the highest overlapping wall's transform
			// for as long as the probe overlaps any wall. Once it overlaps none, checking ends.
			if (this.ground_check_mode == 2){
				if (contact_obj_list.Count == 0){
					this.ground_check_mode = 0;
				} else {
					this.ground_check_mode = 2;
				}
				
				if (this.ground_check_mode == 2){
					contact_obj_list.Sort((Collider2D a, Collider2D b) => { return b.transform.position.y.CompareTo (a.transform.position.y); });
					this.t.position = new Vector3 (t.position.x, contact_obj_list[0].transform.position.y + 0.33f, 0);
				}
			}
		}
		TamaUpdate();
	}
	
	//固定フレームでの処理
	protected virtual void FixedUpdate(){
		// damaged_flg is cleared here, so a hit skips the next fixed step's lock-on and attack
		// logic. Continuous contact keeps skipping it.
		if (this.ringout_flg || this.damaged_flg || this.set_deg_flg || !this.set_complete_flg) {
			this.damaged_flg = false;
			return;
		}
		
		bool enabled_lockon_mode = false;
		// With the lock-on item, the unit turns toward the scene manager's blue target by one
		// degree per fixed step, if a target exists.
		if (this.item_id == 4){
			if (this.sceneManager.LockOnBlue_Target){
				enabled_lockon_mode = true;
				this.lockon_Position = this.sceneManager.LockOnBlue_Target.transform.position;
			}
		}
		
		if (enabled_lockon_mode){
			this.lockon_deg = getLockonDirection();
			if (this.lockon_deg > this.unit_true_deg){
				this.unit_true_deg++;
				SetDeg(this.unit_true_deg);
			}else if (this.lockon_deg < this.unit_true_deg){
				this.unit_true_deg--;
				SetDeg(this.unit_true_deg);
			}
		}
		TamaFixedUpdate();
	}
	
	protected virtual void TamaUpdate() {
		
	}
	
	protected virtual void TamaFixedUpdate() {
		
	}
	
	/// <summary>
	/// The angle is truncated to int and wrapped once into 0-360. When it is strictly between 90
	/// and 270, the unit mirrors x and rotates by deg - 180 so the sprite stays upright. Example:
	/// 135 gives scale x = -1 and rotation -45.
	/// </summary>
	protected virtual void SetDeg(float setDeg){
		this.unit_true_deg = (int)setDeg;
		if (this.unit_true_deg > 360) this.unit_true_deg -= 360;
		else if (this.unit_true_deg < 0) this.unit_true_deg += 360;
		if (this.unit_true_deg > 90 && this.unit_true_deg < 270){
			this.t.localScale = new Vector3(-1, 1, 1);
			this.t.localRotation = Quaternion.Euler (new Vector3 (0,0,this.unit_true_deg - 180));
		}else{
			this.t.localScale = new Vector3(1, 1, 1);
			this.t.localRotation = Quaternion.Euler (new Vector3 (0,0, this.unit_true_deg));
		}
		if (this.item_id == 6){
			this.pf_item.transform.localScale = this.t.localScale;
			this.pf_item.transform.rotation = Quaternion.Euler (new Vector3 (0,0,0));
			this.pf_item.transform.position = new Vector3(this.t.position.x - 0.038f * this.t.localScale.x, this.t.position.y, 1f);
		}
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D col){
		Damaged();
	}
	
	protected virtual void OnTriggerStay2D(Collider2D col){
		Damaged();
	}
	
	/// <summary>
	/// Each call costs one HP. At 0 or below the unit gets tag Ringout, layer 20 and a random
	/// launch. Items then react: the dynamite spawns its prefab at the dynamite's angle, the
	/// jetpack stops, the skull spawns and the unit is removed at once, and the mini shield is
	/// destroyed. Calls during ringout are ignored.
	/// </summary>
	protected virtual void Damaged(){
		if (this.ringout_flg){
			return;
		}
		this.damaged_flg = true;
		this.tamaAnim.SetTrigger("yarare");
		this.HP--;
		if (this.HP <= 0){
			ADX2SoundManager.instance.PlaySe(this.se_yarare_que_name);
			this.gameObject.layer = 20;
			this.tag = "Ringout";
			this.ringout_flg = true;
			this.ys = Random.Range(0.05f, 0.1f);
			this.xs = Random.Range(-0.05f, 0.05f);
			this.sceneManager.CheckLockOnUnit(this.item_id);
			
			if (this.item_id == 3){
				GameObject dynamite = this.t.FindChild("body/a_dynamite(Clone)/dynamite").gameObject;
				Instantiate(this.pf_item, this.t.position, Quaternion.Euler (new Vector3 (0, 0, dynamite.transform.rotation.eulerAngles.z)));
				dynamite.SetActive(false);
			}
			if (this.item_id == 6){
				this.pf_item.GetComponent<Animator>().SetTrigger("stop");
			}
			if (this.item_id == 7){
				ADX2SoundManager.instance.PlaySe("SE_HONE_YARARE");
				GameObject skull = (GameObject)Instantiate(this.pf_item, this.t.position, Quaternion.Euler (new Vector3 (0,0,this.unit_true_deg)));
				skull.SetActive(true);
				this.sceneManager.UnitCountDisp();
				ObjectDestroy();
			}
			if (this.item_id == 8){
				if (this.item_obj) Destroy (this.item_obj);
			}
		}
	}
	
	/// <summary>
	/// Returns the angle to the target in whole degrees, shifted by 360 so it lies within 180 of
	/// unit_true_deg and FixedUpdate turns the short way. Example: heading 350 with the target at
	/// -10 gives 350, so there is no turn.
	/// </summary>
	protected virtual int getLockonDirection(){
		float xd = this.lockon_Position.x - this.t.position.x;
		float yd = this.lockon_Position.y - this.t.position.y;
		float atan = Mathf.Atan2(yd, xd);
		int deg = (int)Mathf.Round(atan * Mathf.Rad2Deg);
		
		if (this.unit_true_deg - 180 > deg){ deg += 360; }
		if (this.unit_true_deg + 180 < deg){ deg -= 360; }
		return deg;
	}
	
	protected virtual void SetSpriteAlpha (float alpha) {
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer sr in renderers) {
			sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,alpha);
		}
	}
	
	public virtual void SetSpriteOrder (int spriteOrderAdjust) {
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer sr in renderers) {
			// Keeps the last digit of each renderer's order and adds the offset: 23 with 40
			// becomes 43.
			sr.sortingOrder = sr.sortingOrder % 10 + spriteOrderAdjust;
		}
	}
	
	public virtual void SetDirectionMode(bool Mode){
		if (Mode){
			// The aim point starts one unit ahead along the current heading, so ChangeDirection
			// keeps the same angle until setPosition changes.
			Vector3 direction = new Vector3(Mathf.Cos(this.unit_true_deg * Mathf.Deg2Rad), Mathf.Sin(this.unit_true_deg * Mathf.Deg2Rad), 1);
			this.setPosition = this.t.position + direction * 1;
			this.set_deg_flg = true;
			this.attack_flg = false;
			this.tamaAnim.SetTrigger("idle");
		}else{
			this.set_deg_flg = false;
			// Leaving direction mode restarts the attack timer, so the next attack waits a full
			// interval.
			this.attack_time = Time.fixedTime;
		}
	}
	
	/// <summary>
	/// Called once placement ends. The jetpack is reparented to the unit's parent, which is why
	/// Update and SetDeg position it by hand.
	/// </summary>
	public virtual void SetComplete(){
		SetSpriteAlpha(1f);
		this.gameObject.layer = 8; //layer Unit
		this.set_complete_flg = true;
		this.ground_check_mode = 1;
		if (this.item_id == 6){
			this.pf_item.transform.SetParent(gameObject.transform.parent);
			this.set_y = this.t.position.y + 0.01f;
		}
		if (this.item_id == 8){
			this.item_set_flg = true;
		}
		this.attack_time = Time.fixedTime;
		this.sceneManager.CheckLockOnUnit(this.item_id);
	}
	
	public virtual void ChangeDirection(){
		float xd = this.setPosition.x - this.t.position.x;
		float yd = this.setPosition.y - this.t.position.y;
		float atan = Mathf.Atan2(yd, xd);
		SetDeg(atan * Mathf.Rad2Deg);
	}
	
	/// <summary>
	/// Id 4 and ids outside 0-15 change nothing here; FixedUpdate reads id 4. Case 2 halves HP with
	/// integer division, so 5 becomes 2. Case 5 shortens the attack interval to 75 percent.
	/// </summary>
	public virtual void SetItem(int set_item_id){
		this.item_id = set_item_id;
		switch(this.item_id){
			case 0://HP回復
				HP = HP + 20;
				break;
			case 1://攻撃力UP
				attack_set_tag = "AddDamage";
				break;
			case 2://二回転生
				HP = HP / 2;
				break;
			case 3://爆発
				this.pf_item = (GameObject)Resources.Load("Prefab/Item/Dynamite");
				break;
			case 4://ロックオン
				break;
			case 5://攻撃速度UP
				this.attack_spped = this.attack_spped * 0.75f;
				break;
			case 6://ジェットパック
				this.pf_item = this.transform.FindChild("body/a_jetpack(Clone)").gameObject;
				break;
			case 7://骸骨
				this.pf_item = (GameObject)Resources.Load("Prefab/Unit/Tama_Hone");
				break;
			case 8://ミニシールド
				this.pf_item = (GameObject)Resources.Load("Prefab/Item/MiniShield");
				break;
			case 9://ノックバック
				attack_set_tag = "KnockBack";
				break;
			case 10://爆弾
				attack_set_tag = "AddBomb";
				break;
			case 11://毒
				attack_set_tag = "AddPoison";
				break;
			case 12://お金
				attack_set_tag = "AddCoin";
				break;
			case 13://洗脳
				attack_set_tag = "AddSennou";
				break;
			case 14://雷
				attack_set_tag = "AddThunder";
				break;
			case 15://氷
				attack_set_tag = "AddIce";
				break;
		}
		
		// Only child bodies still tagged Attack take the new tag, so a later SetItem leaves
		// children that were already retagged unchanged.
		Rigidbody2D[] rigit_childs = GetComponentsInChildren<Rigidbody2D>(true);
		foreach (Rigidbody2D rc in rigit_childs) {
			if (rc.tag == "Attack") rc.tag = this.attack_set_tag;
		}
	}
	
	/// <summary>
	/// Removes the attached item object and the detached jetpack. It moves the direction arrow and
	/// the selection effect to the parent so they outlive the unit. It then updates the unit count
	/// and destroys the unit.
	/// </summary>
	public virtual void ObjectDestroy(){
		if (this.item_obj){
			Destroy (this.item_obj);
		}
		if (this.item_id == 6) Destroy (this.pf_item);
		
		if (this.t.FindChild("DirectionArrow")){
			this.t.FindChild("DirectionArrow").SetParent(this.t.parent);
		}
		
		if (this.t.FindChild("UnitSelectedEffect")){
			this.t.FindChild("UnitSelectedEffect").SetParent(this.t.parent);
		}
		this.sceneManager.UnitCountDisp();
		Destroy (this.gameObject);
	}
}
