/*
 * Moves a projectile along its own facing angle and leaves a jittered trail of effects behind it.
 * Awake pushes it once and FixedUpdate spawns trail effects at the effect_pos child. A trigger
 * with a wall tag removes it. Any other trigger only raises a flag, which the next Update turns
 * into a hit effect and sound.
 */
using UnityEngine;

public class Pulse : MonoBehaviour {
	
	public GameObject pf_effect;    //指定するエフェクトのプレハブを代入するプロパティ
	public GameObject pf_hit_effect;
	private bool effect_create_flg;
	private float effect_time;
	public float add_force = 0.03f;
	
	private Transform et;
	private Transform t;
	private Rigidbody2D r2d;
	
	private void Awake(){
	     this.t = this.transform;
	     this.r2d = this.GetComponent<Rigidbody2D>();
		 // The heading comes from the z rotation: 90 degrees gives (0, 1), so the push goes
		 // straight up.
		 Vector2 direction = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));
		 r2d.AddForce(direction * this.add_force);
		 this.et = this.t.Find("effect_pos").gameObject.transform;
		 this.effect_time = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.effect_create_flg){
			this.effect_create_flg = false;
			Instantiate(this.pf_hit_effect, this.t.position, this.t.rotation); //エフェクト発生
			ADX2SoundManager.instance.PlaySe("SE_PULSE_HIT");
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "WorldWallUnit" || col.tag == "WorldWallTop"){
			Destroy(gameObject);
		}else{
			this.effect_create_flg = true;
		}
	}
	
	void OnTriggerStay2D(Collider2D col){
		
	}
	
	//固定フレームでの処理
	void FixedUpdate(){
		if (Time.time - this.effect_time >= 0.01f){
			// A new trail effect is spawned every 0.01 seconds, offset up to 0.06 in x and y.
			Instantiate( this.pf_effect, new Vector3(this.et.position.x + Random.Range(-0.06f,0.06f), this.et.position.y + Random.Range(-0.06f,0.06f), this.et.position.z) , this.t.rotation); //エフェクト発生
			this.effect_time = Time.time;
		}
	}
}
