/*
 * A launcher unit that starts its attack animation every attack_spped seconds. Once SetAttackFlg
 * is called, the next fixed step spawns one projectile at attack_pos along the heading, tagged
 * with attack_set_tag.
 */
using UnityEngine;

public class Tama_Bomb : TamaBase {
	public GameObject pf_attack;
	public string se_que_name;
	protected Transform attack_position;//攻撃オブジェクトの座標
	protected GameObject attack_object;//攻撃オブジェクト
	
	protected override void Awake() {
		base.Awake();
		this.attack_position = this.t.Find("attack_pos").transform;
	}
	
	//固定フレームでの処理
	protected override void TamaFixedUpdate(){
		if (this.attack_flg){
			ADX2SoundManager.instance.PlaySe(this.se_que_name);
			this.attack_flg = false;
			this.attack_object = (GameObject)Instantiate(this.pf_attack, this.attack_position.position, Quaternion.Euler(new Vector3(0,0, this.unit_true_deg)));
			this.attack_object.tag = this.attack_set_tag;
		} else if (Time.time - this.attack_time >= this.attack_spped){ //通常の攻撃間隔を管理
			this.attack_time = Time.time;
			this.tamaAnim.SetTrigger("attack");
		}
	}
	
	//設定された時間間隔でグレネードランチャーによる攻撃をする
	public virtual void SetAttackFlg(){
		// Used up by the next TamaFixedUpdate, which skips that step's timer check.
		this.attack_flg = true;
	}
}
