/*
 * Thrown bomb: pushed once along its starting z angle, it explodes on its first trigger contact or
 * when bomb_limit_time seconds have passed since Awake, whichever comes first. Both paths play the
 * configured animation trigger and SE_BOMB and make the body kinematic, and bomb_flg limits this
 * to once.
 */
using UnityEngine;
///
///　Bombクラス：爆弾
///
///爆弾の爆発処理を記述しています。
///	

public class Bomb : MonoBehaviour
{

	//自身のTransfrom
	Transform t;
    //指定時間爆弾をするための変数類
    float bomb_time;
    public float bomb_limit_time = 2f;
    //爆発フラグ
    bool bomb_flg = false;
    //自身のリジッドコンポーネント
    Rigidbody2D r2d;
    //自身のアニメーターコンポーネント
    Animator anim;
    //爆発開始時の点火アニメーション
    public string bomb_anime_trigger_name = "bomb";
    //加速力
    public float add_force = 0.025f;


    ///
    /// Awake:初期化処理を記述しています。
    /// 
    void Awake()
	{
		//初期化
		t = transform;
		anim = GetComponent<Animator>();
		r2d = GetComponent<Rigidbody2D>();

		Vector2 v = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));
 
		r2d.AddForce(v * add_force);
        bomb_time = Time.time;
    }

    ///
    /// OnTriggerEnter2D:あたり判定処理を記述しています。
    /// 
    /// <param name="col">自身のコライダー.</param>
    void OnTriggerEnter2D(Collider2D col)
    {

        if (bomb_flg == true)
        {
            return;
        }

        //爆弾処理
        anim.SetTrigger(bomb_anime_trigger_name);
        bomb_flg = true;

        ADX2SoundManager.instance.PlaySe("SE_BOMB");

        //r2dの物理を外す
        r2d.isKinematic = true;
	}

    ///
    /// FixedUpdate:指定時間が立たせると爆発します。
    /// 
    void FixedUpdate()
    {

        //指定秒数が立ったら爆発
        if ((Time.time - bomb_time >= bomb_limit_time) && bomb_flg == false)
        {
            anim.SetTrigger(bomb_anime_trigger_name);
            bomb_flg = true;

            ADX2SoundManager.instance.PlaySe("SE_BOMB");

            //r2dの物理を外す
            r2d.isKinematic = true;
        }
    
		// Spin follows horizontal speed: at velocity.x = 0.5 the body turns at -150 degrees per
		// second, a clockwise roll while moving right. It is set every step, even after the
		// explosion.
		r2d.angularVelocity = r2d.velocity.x * -300;
	}

	///
	/// DestroyMe:消去処理を記述しています。
	/// 
	public void DestroyMe()
	{
		Destroy(this.gameObject);
	}
	
}
