/*
 * Dynamite: thrown with a random upward velocity rather than a force. It explodes on its first
 * trigger or after bomb_limit_time seconds, playing "bomb_dynamite" and SE_BOMB once and turning
 * kinematic, and its spin follows horizontal speed.
 */
using UnityEngine;
///
///　Dynamiteクラス：ダイナマイト
///
///ダイナマイトの移動増加及び爆発処理を記述しています。
///	

public class Dynamite : MonoBehaviour
{

    //自身のリジッドコンポーネント
    Rigidbody2D r2d;
    //自身のアニメーターコンポーネント
    Animator anim;
    //指定時間爆弾をするための変数類
    float bomb_time;
    public float bomb_limit_time = 2f;
    //爆発フラグ
    bool bomb_flg = false;

    //自身のTransfrom
    Transform t;

    ///
    /// Awake:初期化処理を記述しています。
    /// 
    void Awake()
    {
        anim = GetComponent<Animator>();
        r2d = GetComponent<Rigidbody2D>();

        //ランダムな速度を与える
        r2d.velocity = new Vector2(
            (UnityEngine.Random.Range(-1f, 1f)), UnityEngine.Random.Range(4f, 5f));

        // The start velocity has x between -1 and 1 and y between 4 and 5, so it always leaves
        // upward with a small sideways drift. The fuse is timed from here.
        bomb_time = Time.time;
    }

    ///
    /// OnTriggerEnter2D:接触判定処理を記述しています。
    /// 
    /// <param name="col">Col.</param>
    void OnTriggerEnter2D(Collider2D col)
    {

        if (bomb_flg == true)
        {
            return;
        }

        //爆弾処理
        anim.SetTrigger("bomb_dynamite");
        bomb_flg = true;

        ADX2SoundManager.instance.PlaySe("SE_BOMB");

        //r2dの物理を外す
        r2d.isKinematic = true;
    }

    ///
    /// FixedUpdate:規定時間が立つと爆発します。
    /// 
    void FixedUpdate()
    {

        //指定秒数が立ったら爆発
        if ((Time.time - bomb_time >= bomb_limit_time) && bomb_flg == false)
        {
            anim.SetTrigger("bomb_dynamite");
            bomb_flg = true;

            ADX2SoundManager.instance.PlaySe("SE_BOMB");

            //r2dの物理を外す
            r2d.isKinematic = true;
        }

        // With velocity.x = -1 the spin is +300 degrees per second, counter-clockwise while moving
        // left.
        r2d.angularVelocity = r2d.velocity.x * -300;
    }

    ///
    ///
    /// DestroyMe:消去処理を記述しています。
    public void DestroyMe()
    {
        Destroy(this.gameObject);
    }

}
