/*
 * A shield-bearing unit. FixedUpdate starts its first attack immediately, then starts another
 * after every attack_spped seconds of idling. SetAttackFlg creates the shield at attack_pos, and
 * FixedUpdate keeps the shield there while it exists. When the shield is gone, the unit returns to
 * idle and restarts the timer. Entering direction mode cancels the attack and destroys the shield.
 */
using UnityEngine;

public class Tama_Ba : TamaBase {
	public GameObject pf_shield;
	protected bool attack_continue_flg;
	protected bool first_attack_flg = true;
	protected GameObject attack_obj;//攻撃オブジェクト
	protected Transform attack_position;
	
	protected override void Awake() {
		base.Awake();
		this.attack_position = this.t.Find("attack_pos").transform;
	}
	
	protected override void TamaUpdate() {
		if (this.set_deg_flg) SetDammaged();
	}
	
	//固定フレームでの処理
	protected override void TamaFixedUpdate(){
		if (this.attack_continue_flg){
			// An attack ends only when the shield object disappears; there is no time limit.
			if (!this.attack_obj){
				this.attack_flg = false;
				this.attack_continue_flg = false;
				this.attack_time = Time.time;
				this.tamaAnim.SetTrigger("idle");
				this.tamaAnim.SetTrigger("core_off");
			}else{
				this.attack_obj.transform.position = this.attack_position.position;
			}
		} else if (this.first_attack_flg || (!this.attack_flg && Time.time - this.attack_time >= this.attack_spped)){
			this.first_attack_flg = false;
			this.attack_time = Time.time;
			this.attack_flg = true;
			this.tamaAnim.ResetTrigger("idle");
			this.tamaAnim.SetTrigger("attack");
			this.tamaAnim.SetTrigger("core_on");
		}
	}
	//攻撃を開始
	public virtual void SetAttackFlg(){
		
		ADX2SoundManager.instance.PlaySe("SE_SHIELD");
		this.attack_continue_flg = true;
		this.attack_obj = (GameObject)Instantiate(this.pf_shield, this.attack_position.position, Quaternion.identity);
		this.attack_obj.tag = this.attack_set_tag;
		
	}
	
	/// <summary>
	/// Also called every frame while the direction is being set.
	/// </summary>
	public virtual void SetDammaged(){
		this.tamaAnim.SetTrigger("core_off");
		this.attack_flg = false;
		this.attack_continue_flg = false;
		this.attack_time = Time.time;
		if (this.attack_obj){
			Destroy (this.attack_obj);
		}
	}
}
