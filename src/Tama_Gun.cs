/*
 * A burst gun. When the interval runs out it fires a shot, and until total_attack_cnt shots are
 * done, each further shot comes attack_repeat_time later. Example: interval 2, repeat 0.1 and
 * total 3 fire at 2, 2.1 and 2.2 seconds, and the next burst starts at 4.2.
 */
using UnityEngine;

public class Tama_Gun : TamaBase {
	public GameObject pf_attack;
	public int total_attack_cnt;
	public float attack_repeat_time;
	public string se_que_name;
	protected Transform attack_position;//攻撃オブジェクトの座標
	protected int attack_cnt;
	protected GameObject attack_object;//攻撃オブジェクト
	
	protected override void Awake() {
		base.Awake();
		this.attack_position = this.t.Find("attack_pos").transform;
	}
	
	
	//固定フレームでの処理
	protected override void TamaFixedUpdate(){
		
			if (Time.time - this.attack_time >= this.attack_spped){ //通常の攻撃間隔を管理
			this.tamaAnim.SetTrigger("attack");
			ADX2SoundManager.instance.PlaySe(this.se_que_name);
			this.attack_object = (GameObject)Instantiate(this.pf_attack, this.attack_position.position, Quaternion.Euler(new Vector3(0,0, this.unit_true_deg)));
			this.attack_object.tag = this.attack_set_tag;
			this.attack_cnt++;
			if (attack_cnt >= this.total_attack_cnt){
				this.attack_time = Time.time;
				this.attack_cnt = 0;
			} else {
				this.attack_time += this.attack_repeat_time;
			}
		}
	}
	
	protected override void Damaged(){
		base.Damaged();
		// Damage taken mid-burst makes the next shot the last one of the burst.
		if (this.attack_cnt > 0) this.attack_cnt = total_attack_cnt;
	}
}
