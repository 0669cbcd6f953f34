/*
 * Spins two child sprites of a laser on each physics step, starting from random angles at random
 * speeds. On trigger contact with Ground it starts the "delete" animation and freezes its body.
 * Any other collider gets HP set to 1 on whichever TamaBase, Wall or EnemyBase components it
 * carries.
 */
using UnityEngine;

public class BossLaser : MonoBehaviour {
	private Transform t;
	private Transform ts1;
	private Transform ts2;
	private Rigidbody2D r2d;
	private float rot1;
	private float rot2;
	private float xs1;
	private float xs2;
	private Animator anim;

	void Awake(){
		t = transform;
		r2d = GetComponent<Rigidbody2D> ();
		anim = GetComponent<Animator> ();
		ts1 = t.FindChild ("sprite/sub1");
		ts2 = t.FindChild ("sprite/sub2");
		rot1 = Random.Range(0.0f, 360.0f);
		rot2 = Random.Range(0.0f, 360.0f);
		ts1.rotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, rot1));
		ts2.rotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, rot2));
		xs1 = Random.Range (10.0f, 20.0f);
		// This step is negative, so sub2 turns the opposite way to sub1, by 20 to 30 degrees per
		// physics step.
		xs2 = Random.Range (-20.0f, -30.0f);
	}

	void FixedUpdate () {
		rot1 += xs1;
		rot2 += xs2;
		ts1.rotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, rot1));
		ts2.rotation = Quaternion.Euler (new Vector3(0.0f, 0.0f, rot2));
	
	}

	void OnTriggerEnter2D(Collider2D col) {
		string colTag = col.tag;
		if(colTag == "Ground") {
			anim.SetTrigger ("delete");
			// Making the body kinematic stops the physics engine from moving it further while the
			// delete animation plays.
			r2d.isKinematic = true;
		} else {
			TamaBase _subTama = col.gameObject.GetComponent<TamaBase>();
			if(_subTama != null){
				_subTama.HP = 1;
			}
			Wall _subWall = col.gameObject.GetComponent<Wall>();
			if (_subWall != null) {
				_subWall.HP = 1;
			}
			EnemyBase _subEnemyBase = col.gameObject.GetComponent<EnemyBase>();
			if(_subEnemyBase != null){
				_subEnemyBase.HP = 1;
			}
		}
	}

	public void DestroyMe() {
		Destroy(this.gameObject);
	}
}
