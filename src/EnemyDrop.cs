/*
 * A thrown object that launches along its own z rotation, spins as it moves sideways, and plays
 * its bomb trigger on its first contact. Unit walls are the exception: it bounces off them. Past
 * the top edge it is simply destroyed. After the bomb trigger it goes kinematic and ignores
 * further contacts, and DestroyMe removes it.
 */
using UnityEngine;

public class EnemyDrop : MonoBehaviour
{
    public float add_force;

    public string bomb_anime_trigger_name = "bomb";

    private bool bomb_flg;
    private Transform t;
    private Rigidbody2D r2d;
    private Animator anim;
    private Battle battle;


    private void Awake()
    {
        t = transform;
        anim = GetComponent<Animator>();
        r2d = GetComponent<Rigidbody2D>();
        battle = GameObject.FindGameObjectWithTag("GameManager").GetComponent<Battle>();

        //落下物に角度をつける☆(^～^）
        Vector2 force_rad = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));
        // The angle sets the direction: z = 90 gives (0, 1), straight up, scaled by add_force.
        r2d.AddForce(force_rad * add_force);
    }


    /// <summary>
    /// Spin follows sideways speed, so moving right at 0.5 gives -450 degrees per second.
    /// </summary>
    private void FixedUpdate()
    {
        //下方向に回転しながら進んでいく☆（＾～＾）
        r2d.angularVelocity = r2d.velocity.x * -900;
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if (bomb_flg)
        {
            return;
        }

        //いらない壁か敵にぶつかったら跳ね返る☆（＾～＾）
        if (col.transform.tag == "WorldWallUnit")
        {
            r2d.velocity = new Vector2(-r2d.velocity.x, r2d.velocity.y);
            return;
        }

        //地面がダメージ☆（＾～＾）敵専用☆（＾～＾）
        if (col.transform.tag == "Ground" && gameObject.layer == LayerMask.NameToLayer("EnemyAttack"))
        {
            // There is no return here, so a ground hit also goes on to the bomb trigger below.
            battle.GroundDamage(3);
        }

        //一つ上の範囲☆（＾～＾）画面外の爆弾☆（＾～＾）
        if (col.transform.tag == "WorldEndTop")
        {
            Destroy(gameObject);
            return;
        }

        //爆発☆（＾～＾）
        anim.SetTrigger(bomb_anime_trigger_name);
        bomb_flg = true;

        //爆発音☆（＾～＾）
        ADX2SoundManager.instance.PlaySe("SE_BOMB");

        r2d.isKinematic = true;
    }


    public void DestroyMe()
	{
		Destroy(gameObject);
	}
}
