/*
 * Shock bullet: pushed once with a fixed force of 0.03 along its z angle. It switches to layer 9
 * after no_hit_count physics steps, and on any trigger contact it plays "delete", turns kinematic
 * and moves to layer 20.
 */
using UnityEngine;
///
///　Kandenクラス：感電
///
///感電弾の衝突処理を記述しています。
///	

public class Kanden : MonoBehaviour
{
	//自身のTransfrom
	Transform t;
	//当たり判定を消すまでのヒット回数
	public int no_hit_count = 1;	// ヒットしなくなる回数
	//自身のアニメーターコンポーネント
	Animator anim;
	//自身のリジッドコンポーネント
	Rigidbody2D r2d;

	///
	/// Awake:初期化処理を記述しています。
	/// 
	void Awake(){
		t = transform;
		anim = GetComponent<Animator>();
		r2d = GetComponent<Rigidbody2D>();
		
		Vector2 v = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));

		r2d.AddForce(v * 0.03f);

		anim.SetTrigger("bullet");
	}

	///
	/// FixedUpdate:指定したフレーム数が経つと、レイヤーを切り替える。
	/// 
	void FixedUpdate(){
		
		// ヒットしなくなる処理
		if(no_hit_count > 0) {
			
			// With the default of 1 the switch happens on the first FixedUpdate, and a starting
			// value of 0 or less means no switch.
			no_hit_count--;
			
			if(no_hit_count == 0) {
				gameObject.layer = 9;
			}
		}
	}

	///
	/// OnTriggerEnter2D:接触判定処理を記述しています。
	///
	/// <param name="col">Col.</param>
	void OnTriggerEnter2D(Collider2D col){
		//消去アニメーションを設定
		anim.SetTrigger("delete");
		
		//r2dの物理を外す
		r2d.isKinematic = true;
		
		//レイヤーを変更
		gameObject.layer = 20;
	}
	
	///
	/// DestroyMe:消去処理を記述しています。
	/// 
	public void DestroyMe(){
		Destroy(this.gameObject);
	}
	
}
