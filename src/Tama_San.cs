/*
 * Every attack_spped seconds the unit starts its attack animation. After SetAttackFlg, the next
 * fixed step fires a fan of five pellets 15 degrees apart from attack_pos, each tagged with
 * attack_set_tag.
 */
using UnityEngine;

public class Tama_San : TamaBase {
	public GameObject pf_attack;
	protected Transform attack_position;//攻撃オブジェクトの座標
	protected int attack_cnt;
	protected GameObject attack_object;//攻撃オブジェクト
	
	protected override void Awake() {
		base.Awake();
		this.attack_position = this.t.Find("attack_pos").gameObject.transform;
	}
	
	//固定フレームでの処理
	protected override void TamaFixedUpdate(){
		if (this.attack_flg){
			ADX2SoundManager.instance.PlaySe("SE_SHOTGUN");
			this.attack_flg = false;
			
			// The spread runs from -30 to +30 around the heading: heading 90 gives 60, 75, 90, 105
			// and 120. attack_object ends up holding only the last pellet.
			int deg = this.unit_true_deg - 30;
			for (int i = 0 ; i < 5 ; i++){
				this.attack_object = (GameObject)Instantiate(this.pf_attack, this.attack_position.position, Quaternion.Euler(new Vector3(0,0, deg)));
				this.attack_object.tag = this.attack_set_tag;
				deg = deg + 15;
			}
		
		} else if (Time.time - this.attack_time >= this.attack_spped){ //通常の攻撃間隔を管理
			this.attack_time = Time.time;
			this.tamaAnim.SetTrigger("attack");
		}
	}
	
	public virtual void SetAttackFlg(){
		this.attack_flg = true;
	}
}
