/*
 * A shield that shrinks by 0.1 in scale on every trigger frame, whether entering or staying, and
 * is destroyed in Update once its size falls to 0.3. It regrows by 0.1 per second back toward its
 * starting size. Each hit pushes that regrowth timer five seconds ahead.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
	
	public float shield_size = 2.0f;
	private float max_shield_size;
	private float shield_time;
	
	private Transform t;
	private Rigidbody2D r2d;
	private Animator anim;
	
	private void Awake(){
	     this.t = this.transform;
	     this.anim = this.GetComponent<Animator>();
	     this.max_shield_size = this.shield_size;
	}
	
	//固定フレームでの処理
	void FixedUpdate(){
		if (Time.timeScale < 1f) return;
		// Hits set shield_time five seconds in the future, so regrowth starts six seconds after
		// the last hit and then repeats every second.
		if (this.shield_size < this.max_shield_size && Time.time - this.shield_time >= 1.0f){
			this.shield_size += 0.1f;
			this.t.localScale = new Vector3(this.shield_size, this.shield_size, 1);
			this.anim.SetTrigger("damage");
			this.shield_time = Time.time;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.timeScale < 1f) return;
		if (this.shield_size <= 0.3){
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		ADX2SoundManager.instance.PlaySe("SE_SHIELD_HIT");
		this.anim.SetTrigger("damage");
		this.shield_size -= 0.1f;
		this.t.localScale = new Vector3(this.shield_size, this.shield_size, 1);
		this.shield_time = Time.time + 5f;
	}
	
	void OnTriggerStay2D(Collider2D col){
		ADX2SoundManager.instance.PlaySe("SE_SHIELD_HIT");
		this.anim.SetTrigger("damage");
		this.shield_size -= 0.1f;
		this.t.localScale = new Vector3(this.shield_size, this.shield_size, 1);
		this.shield_time = Time.time + 5f;
	}
}
