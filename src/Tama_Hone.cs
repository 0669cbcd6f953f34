/*
 * A projectile that replaces TamaBase's Awake, setting its fields and spawning pf_effect itself,
 * and plays its attack animation and se_que_name cue on a timer.
 */
using UnityEngine;

public class Tama_Hone : TamaBase {

	public string se_que_name;
	public GameObject pf_effect;

	protected override void Awake () {
		t = transform;
		tamaAnim = GetComponent<Animator> ();
		sceneManager = GameObject.Find ("SceneManager").GetComponent<Battle>();
		ground_layer_mask = (1 << LayerMask.NameToLayer ("Ground")) + (1 << LayerMask.NameToLayer ("Wall"));
		wall_layer_mask = (1 << LayerMask.NameToLayer ("Wall"));

		// generatorから発射された角度を求める
		SetDeg ((int)t.rotation.eulerAngles.z);
		set_complete_flg = true;

		Instantiate (pf_effect, t.position, Quaternion.identity);
	}
		
	protected override void TamaFixedUpdate () {
		// With attack_spped 0.5 the attack fires at most twice per second, timed on Time.time.
		if (Time.time - attack_time >= attack_spped) {
			attack_time = Time.time;

			tamaAnim.SetTrigger ("attack");
			ADX2SoundManager.instance.PlaySe (se_que_name);
		}
	}

}
