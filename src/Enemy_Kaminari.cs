/*
 * Enemy that drifts, fires a pair of pf_enemy_kaminari shots every 1.5 s and every 10 s gets a new
 * downward push, reversed for allies. Damaged sets damaged_flg so the following EnemyFixedUpdate
 * is skipped once. Unlike most enemies here, it sets no spin.
 */
using UnityEngine;

//カミナリ君

public class Enemy_Kaminari : EnemyBase
{
    float down_time,
        attack_time;
    public GameObject pf_enemy_kaminari;
    bool damaged_flg;


    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.5f, 1.5f);

        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(-0.5f, -1.0f));
        if (this.friend_flg)
        {
            //味方の場合プラス方向にする
            r2d.velocity = new Vector2(r2d.velocity.x, -r2d.velocity.y);
        }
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

        // Layer 20, no HP or a hit in the last step each skip this step; the flag is cleared so
        // only one step is lost per hit.
        if (this.gameObject.layer == 20 || HP <= 0 || damaged_flg)
        {
            damaged_flg = false;
            return;
        }

        //たまに下に行く
        if (Time.time - down_time >= 10)
        {
            // Only the vertical speed is replaced, so sideways drift is kept.
            r2d.velocity = new Vector2(r2d.velocity.x, UnityEngine.Random.Range(-0.5f, -1.0f));
            down_time = Time.time;
            if (this.friend_flg)
            {
                //味方の場合プラス方向にする
                r2d.velocity = new Vector2(r2d.velocity.x, -r2d.velocity.y);
            }
        }

        //雷を撃つ
        if (Time.time - attack_time >= 1.5f)
        {
            ADX2SoundManager.instance.PlaySe("SE_KANDEN");
            anim.SetTrigger("shot");
            // The shots leave at 45 and 135 degrees below the body's rotation, 90 degrees apart;
            // with the body at 0 they point at -45 and -135.
            GameObject obj = (GameObject)Instantiate(pf_enemy_kaminari, t.position, Quaternion.Euler(new Vector3(0, 0, t.localEulerAngles.z - 45)));
            GameObject obj1 = (GameObject)Instantiate(pf_enemy_kaminari, t.position, Quaternion.Euler(new Vector3(0, 0, t.localEulerAngles.z - 135)));
            // Shots join EnemyAttack only when this object is on the Enemy layer; otherwise they
            // go to Attack and their first SpriteRenderer is tinted (1, 0.5, 1).
            if (this.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                obj.layer = LayerMask.NameToLayer("EnemyAttack");
                obj1.layer = LayerMask.NameToLayer("EnemyAttack");
            }
            else
            {
                //味方攻撃は光弾の色を変える
                obj.layer = LayerMask.NameToLayer("Attack");
                obj1.layer = LayerMask.NameToLayer("Attack");
                obj.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1, 0.5f, 1, 1);
                obj1.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1, 0.5f, 1, 1);
            }

            attack_time = Time.time;
        }
    }

}
