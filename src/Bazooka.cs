/*
 * Rocket projectile: its direction is fixed from the starting z angle in Awake, a force is added
 * along it every physics step, and a trail effect is spawned at the child "effect_pos". On its
 * first trigger it either vanishes on a "WorldWall" or plays the "bomb" animation with a sound and
 * turns kinematic.
 */
using UnityEngine;
///
///　Bazookaクラス：バズーカ
///
///バズーカの爆発処理を記述しています。
///	

public class Bazooka : MonoBehaviour
{

    //自身のTransfrom
    Transform t;
    float effect_time;
    Vector2 attack_rot;
    //自身のリジッドコンポーネント
    Rigidbody2D r2d;
    //自身のアニメーターコンポーネント
    Animator anim;
    //加速力
    public float add_force = 0.01f;
    //爆発エフェクト
    public GameObject pf_effect;
    //エフェクト表示位置のゲームオブジェクト
    Transform et;
    //爆発フラグ
    bool bomb_flg = false;
    ///
    /// Awake:初期化処理を記述しています。
    /// 
    void Awake()
    {
        t = transform;
        anim = GetComponent<Animator>();
        r2d = GetComponent<Rigidbody2D>();


        attack_rot = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));

        // Requires a child named "effect_pos", because Find returns null otherwise and this line
        // throws.
        et = t.Find("effect_pos").gameObject.transform;

        effect_time = Time.time;
    }

    void Start()
    {

        // A "SpeedUP" tag is swapped for "Attack" and the per-step force is doubled, for example
        // from 0.01 to 0.02.
        if (this.tag == "SpeedUP")
        {
            this.tag = "Attack";  
            add_force = add_force * 2;
        }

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

        if (col.tag == "WorldWall")
        {
            Destroy(gameObject);
            return;
        }

        anim.SetTrigger("bomb");
        bomb_flg = true;
        ADX2SoundManager.instance.PlaySe("SE_BOMB");

        //r2dの物理を外す
        r2d.isKinematic = true;
    }

    ///
    /// FixedUpdate:少し加速して自身の向きに合わせて移動させます。
    /// 
    void FixedUpdate()
    {
        r2d.AddForce(attack_rot * add_force);

        // Spawns at most one effect per 0.01 s of game time, which is every step whenever the
        // fixed step is longer than that. This runs whether or not bomb_flg is set.
        if ((Time.time - effect_time) >= 0.01f)
        {
            Instantiate(pf_effect, et.position, Quaternion.identity);
            effect_time = Time.time;
        }
    }

    ///
    /// DestroyMe:消去処理
    /// 
    public void DestroyMe()
    {
        Destroy(gameObject);
    }

}
