/*
 * A beam unit. After attack_spped idle seconds it starts the attack animation, and SetAttackFlg
 * then keeps a beam alive, stretched along the heading and flickering in width. The beam lasts
 * until attack_loop_time has passed since the animation started or the game is cleared. Entering
 * direction mode cancels it.
 */
using UnityEngine;

public class Tama_Magic : TamaBase {
	
	public float attack_loop_time;
	public GameObject pf_beam;
	protected bool attack_continue_flg;
	protected GameObject attack_obj;//攻撃オブジェクト
	protected GameObject attack_position;//攻撃オブジェクトの座標
	protected float laser_length = 10f;
	
	protected override void Awake() {
		base.Awake();
		this.attack_position = this.t.Find("attack_pos").gameObject;
	}
	
	protected override void TamaUpdate() {
		if (this.set_deg_flg) SetDammaged();
	}
	
	//固定フレームでの処理
	protected override void TamaFixedUpdate(){
		if (this.attack_continue_flg){
			// The beam is created on the first fixed step after SetAttackFlg, and again if it was
			// removed while the attack continues.
			if (!this.attack_obj){
				this.attack_obj = (GameObject)Instantiate(this.pf_beam, this.attack_position.transform.position, Quaternion.identity);
				this.attack_obj.tag = this.attack_set_tag;
			}
			Vector3 direction = new Vector3(Mathf.Cos(this.unit_true_deg * Mathf.Deg2Rad), Mathf.Sin(this.unit_true_deg * Mathf.Deg2Rad), 1);
			// The centre sits half the length ahead, so one end starts at attack_pos. The
			// direction's z of 1 also lifts the beam 5 units in z.
			this.attack_obj.transform.position = this.attack_position.transform.position + direction * this.laser_length / 2;
			// A random height between 0.5 and 0.8 on each fixed step makes the beam flicker.
			this.attack_obj.transform.localScale = new Vector3 (this.laser_length, Random.Range(0.5f, 0.8f), 1);
			this.attack_obj.transform.rotation = Quaternion.Euler(new Vector3(0,0, this.unit_true_deg));
			// attack_time was set when the animation began, so the loop time includes the wind-up
			// before SetAttackFlg.
			if (Time.time - this.attack_time >= this.attack_loop_time || this.clear_flg){
				Destroy (this.attack_obj);
				this.attack_flg = false;
				this.attack_continue_flg = false;
				this.attack_time = Time.time;
				this.tamaAnim.SetTrigger("idle");
			}
		} else if (!this.attack_flg && Time.time - this.attack_time >= this.attack_spped && !this.clear_flg){
			this.attack_time = Time.time;
			this.attack_flg = true;
			this.tamaAnim.ResetTrigger("idle");
			this.tamaAnim.SetTrigger("attack");
		}
	}
	//攻撃を開始
	public virtual void SetAttackFlg(){
		ADX2SoundManager.instance.PlaySe("SE_BEAM");
		this.attack_continue_flg = true;
	}
	
	public virtual void SetDammaged(){
		this.attack_flg = false;
		this.attack_continue_flg = false;
		this.attack_time = Time.time;
		if (this.attack_obj){
			Destroy (this.attack_obj);
		}
	}
}
