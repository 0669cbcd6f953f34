/*
 * A projectile pushed once along its rotation that ends at its first trigger contact of any kind,
 * damaging the ground by 1 only when it is on layer EnemyAttack.
 */
using UnityEngine;

public class Toge : MonoBehaviour {

	Transform t;
	Rigidbody2D r2d;
	Animator anim;
	Battle battle;
	float add_force = 15f * 0.001f;

	// Use this for initialization
	void Awake () {
		t = transform;
		anim = GetComponent<Animator> ();
		r2d = GetComponent<Rigidbody2D> ();
		battle = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<Battle>();
		// At 180 degrees dir is (-1, 0), so the 0.015 force pushes left.
		Vector2 dir = new Vector2 (Mathf.Cos (t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin (t.localEulerAngles.z * Mathf.Deg2Rad)); 
		r2d.AddForce (dir * add_force);
	}

	void OnTriggerEnter2D (Collider2D col) {
		// エネミーの攻撃玉だったらダメージ処理
		if (col.tag == "Ground" && gameObject.layer == LayerMask.NameToLayer ("EnemyAttack")) {
			battle.GroundDamage (1);
		}
		
		t.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, Random.Range (0, 360)));
		anim.SetTrigger ("delete");
		r2d.isKinematic = true;
		gameObject.layer = 20;
	}

	public void DestroyMe () {
		GameObject.Destroy (gameObject);
	}

}
