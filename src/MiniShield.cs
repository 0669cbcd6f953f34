/*
 * Small shield that loses one hp per trigger callback, both on entry and on every stay step, and
 * plays a hit sound each time. At 0 it moves to layer 20 and plays "destroy", otherwise "damage",
 * and after that it ignores further contacts.
 */
using UnityEngine;
///
///　MiniShieldクラス：小盾
///
///小盾の耐久力による状態変化処理を記述しています。
///	

public class MiniShield : MonoBehaviour
{
	//小盾に当たった時の削除フラグ
	private bool delete_flg = false;
	//小盾の残り耐久回数
	public int hp = 5;
	//自身のアニメーターコンポーネント
	private Animator anim;
	
	///
	/// Awake:初期化処理を記述しています。
	/// 
	void Awake(){
		anim = GetComponent<Animator>();
	}
	
	///
	/// OnTriggerEnter2D:接触判定処理を記述しています。
	/// 
	/// <param name="col">Col.</param>
	void OnTriggerEnter2D(Collider2D col){
		HitCheck();
	}
	
	///
	/// OnTriggerStay2D:継続接触判定処理を記述しています。
	/// 
	/// <param name="col">Col.</param>
	void OnTriggerStay2D(Collider2D col){
		// Stay also counts, so a collider resting inside drains one hp per physics step, and the
		// default 5 lasts the entry plus four steps.
		HitCheck();
	}
	
	///
	/// HitCheck:呼ばれたら割り当てられた耐久値を減収させる処理を記述しています。
	/// 
	void HitCheck(){
		if(delete_flg == true){
			return;
		}
		
		hp--;

        ADX2SoundManager.instance.PlaySe("SE_SHIELD_HIT");

        if (hp <= 0){
			delete_flg = true;
			
			//当たり判定を無くす
			gameObject.layer = 20;
			
			//破壊アニメーションを再生する
			anim.SetTrigger("destroy");
		}
		else{
			anim.SetTrigger("damage");
		}
	}

    ///
    /// DestroyMe:消去処理を記述しています。
    /// 
    public void DestroyMe(){
		Destroy(this.gameObject);
	}
	
}
