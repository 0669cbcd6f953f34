/*
 * A short-lived pellet that is pushed once along its facing angle. After delete_limit_time
 * seconds, or on its first trigger contact, it freezes, spins to a random angle and starts its
 * delete animation. DestroyMe removes the whole GameObject.
 */
using UnityEngine;

public class SanBullet : MonoBehaviour {
	
	private float delete_time;
	private bool delete_flg;
	public bool arrow_flg = true;
	public float add_force = 0.025f;
	public float delete_limit_time = 0.1f;
	
	private Transform t;
	private Rigidbody2D r2d;
	private Animator anim;
	
	private void Awake(){
	     this.t = this.transform;
	     this.anim = this.GetComponent<Animator>();
	     this.r2d = this.GetComponent<Rigidbody2D>();
		 Vector2 direction = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));
		 r2d.AddForce(direction * this.add_force);
		 this.delete_time = Time.time;
	}
	
	//固定フレームでの処理
	void FixedUpdate(){
		// delete_flg stops the timeout from running the delete steps again once a trigger has
		// already started them.
		if (!delete_flg && Time.time - this.delete_time >= delete_limit_time){
			this.delete_flg = true;
			this.t.localRotation = Quaternion.Euler (new Vector3 (0,0,Random.Range(0,360)));
			this.anim.SetTrigger("delete");
			// Making the body kinematic stops physics from moving it any further.
			this.r2d.isKinematic = true;
			this.gameObject.layer = 20;
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		this.delete_flg = true;
		this.t.localRotation = Quaternion.Euler (new Vector3 (0,0,Random.Range(0,360)));
		this.anim.SetTrigger("delete");
		this.r2d.isKinematic = true;
		this.gameObject.layer = 20;
	}
	
	public void DestroyMe(){
		Destroy (this.gameObject);
	}
}
