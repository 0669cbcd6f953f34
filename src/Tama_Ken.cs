/*
 * Every attack_spped seconds the unit triggers its attack animation and plays se_que_name; no
 * object is spawned here.
 */
using UnityEngine;

public class Tama_Ken : TamaBase {
	public string se_que_name;
	
	protected override void Awake() {
		base.Awake();
	}
	
	//固定フレームでの処理
	protected override void TamaFixedUpdate(){
		if (Time.time - this.attack_time >= this.attack_spped){
			this.attack_time = Time.time;
			this.tamaAnim.SetTrigger("attack");
			ADX2SoundManager.instance.PlaySe(this.se_que_name);
		}
	}
}
