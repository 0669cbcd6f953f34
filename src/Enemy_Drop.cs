/*
 * Enemy that drifts, drops a bomb from its toge6 child every 1.5 s and gets a fresh downward push
 * every 10 s. For allies, the vertical direction and the bomb's gravity are inverted. Damaged
 * raises damaged_flg, so the next EnemyFixedUpdate only clears it.
 */
using UnityEngine;

//ビットボール

public class Enemy_Drop : EnemyBase
{
    float down_time,
        attack_time;
    public GameObject pf_enemy_bomb;
    Transform toge_t;
    bool damaged_flg;

    protected override void EnemyAwake()
    {
        toge_t = transform.FindChild("back/toge6");
        xs = UnityEngine.Random.Range(-1.5f, 1.5f);

        // Vertical speed is between 0.5 and 1 downward, negated for allies.
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(-0.5f, -1.0f));
        if (this.friend_flg)
        {
            //味方の場合プラス方向にする
            r2d.velocity = new Vector2(r2d.velocity.x, -r2d.velocity.y);
        }

        r2d.angularVelocity = xs * -100;

        down_time = Time.time;
        attack_time = Time.time;
    }

    protected override void Damaged(string colTag, int colLayer)
    {

        damaged_flg = true;
        base.Damaged(colTag, colLayer);

    }

    protected override void EnemyFixedUpdate()
    {

        // Timers keep running during a skipped step, so an overdue bomb fires on the following
        // step.
        if (this.gameObject.layer == 20 || HP <= 0 || damaged_flg)
        {
            damaged_flg = false;
            return;
        }


        //たまに下に行く
        if (Time.time - down_time >= 10)
        {
            r2d.velocity = new Vector2(r2d.velocity.x, UnityEngine.Random.Range(-0.5f, -1.0f));
            down_time = Time.time;
            if (this.friend_flg)
            {
                //味方の場合プラス方向にする
                r2d.velocity = new Vector2(r2d.velocity.x, -r2d.velocity.y);
            }
        }

        //爆弾落とす
        if (Time.time - attack_time >= 1.5f)
        {
            ADX2SoundManager.instance.PlaySe("SE_POI");
            anim.SetTrigger("shot");
            // The bomb is rotated 90 degrees less than the body; a body at 0 gives -90.
            GameObject obj = (GameObject)Instantiate(pf_enemy_bomb, toge_t.position, Quaternion.Euler(new Vector3(0, 0, t.localEulerAngles.z - 90)));
            // Only an object on the Enemy layer makes EnemyAttack bombs. From any other layer,
            // bombs go to Attack with the friend animation and inverted gravity.
            if (this.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                obj.layer = LayerMask.NameToLayer("EnemyAttack");
            }
            else
            {
                obj.layer = LayerMask.NameToLayer("Attack");
                obj.GetComponent<Animator>().SetTrigger("bomb_drop_friend");
                //さかさなのでスケール負にする
                obj.GetComponent<Rigidbody2D>().gravityScale = -obj.GetComponent<Rigidbody2D>().gravityScale;
            }

            attack_time = Time.time;
        }
    }


}
