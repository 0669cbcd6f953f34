/*
 * Arrow projectile: pushed once along its starting z angle and turned each frame to face its
 * velocity. On a trigger contact it takes a random angle, plays the "delete" animation, becomes
 * kinematic and moves to layer 20.
 */
using UnityEngine;
///
///　Arrowクラス：矢
///
///弓の当たり判定処理を記述しています。
///    

public class Arrow : MonoBehaviour
{

    //自分のTransform
    Transform t;
    //矢の加速力
    public float add_force = 0.025f;
    //自身のリジッドコンポーネント
    Rigidbody2D r2d;
    //自身のアニメーターコンポーネント
    Animator anim;
    //矢が自身の向きで飛ぶかどうか
    public bool arrow_flg = true;
    ///
    /// Awake:初期化処理を記述しています。
    /// 
    void Awake()
    {

        t = transform;

        anim = GetComponent<Animator>();

        r2d = GetComponent<Rigidbody2D>();

        // The z angle gives the push direction: 0° pushes along +x and 90° along +y. The push
        // happens only once, and the physics body carries the rest of the flight.
        Vector2 v = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));

        r2d.AddForce(v * add_force);
    }

    ///
    /// OnTriggerEnter2D:接触判定処理を記述しています。
    /// 
    /// <param name="col">Col.</param>
    void OnTriggerEnter2D(Collider2D col)
    {

        t.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
        arrow_flg = false;

        //消去アニメーションを設定
        anim.SetTrigger("delete");

        //r2dの物理を外す
        r2d.isKinematic = true;

        //レイヤーを変更
        gameObject.layer = 20;
    }

    ///
    /// Update:矢の向きを飛んでいる方向に合わせます。
    /// 
    void Update()
    {
        if (arrow_flg == true)
        {
            Vector2 v = r2d.velocity;
            // Atan2 of the velocity gives the travel heading in degrees, so the sprite's +x axis
            // points the way it is moving.
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

            //矢を放射方向に従って回転させる
            r2d.MoveRotation(angle);
        }
    }

    ///
    /// DestroyMe:消去イベント
    /// 
    public void DestroyMe()
    {
        Destroy(gameObject);
    }
}
