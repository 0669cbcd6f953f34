/*
 * Enemy that drifts and every 3 s fires six spikes from its back/toge1 to back/toge6 children,
 * using each child's position and rotation. Because attack_time starts at spawn, the first volley
 * comes three seconds in. Damaged sets damaged_flg, so the next EnemyFixedUpdate is skipped once.
 */
using UnityEngine;
using System;

//トゲ君

public class Enemy_Toge : EnemyBase
{
    float attack_time;
    public GameObject pf_enemy_toge;
    bool damaged_flg;

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;


        //とりあえず打つ
        attack_time = Time.time;
    }

    protected override void Damaged(string colTag, int colLayer)
    {

        damaged_flg = true;
        base.Damaged(colTag, colLayer);

    }

    protected override void EnemyFixedUpdate()
    {
        if (this.gameObject.layer == 20 || HP <= 0 || damaged_flg)
        {
            damaged_flg = false;
            return;
        }

        //とげ
        if (Time.time - attack_time >= 3f)
        {
            ADX2SoundManager.instance.PlaySe("SE_IAI");
            anim.SetTrigger("shot");
            for (int i = 1; i <= 6; i++)
            {
                // Each child must exist, or Find returns null and the next line throws.
                Transform t = transform.FindChild("back/toge" + i);
                GameObject obj = (GameObject)Instantiate(pf_enemy_toge, t.position, t.rotation);

                // Spikes become EnemyAttack only from the Enemy layer; from any other layer they
                // are Attack and tinted (1, 0.5, 1).
                if (this.gameObject.layer == LayerMask.NameToLayer("Enemy"))
                {
                    obj.layer = LayerMask.NameToLayer("EnemyAttack");
                }
                else
                {
                    //味方攻撃は光弾の色を変える
                    obj.layer = LayerMask.NameToLayer("Attack");
                    obj.GetComponentsInChildren<SpriteRenderer>()[0].color = new Color(1, 0.5f, 1, 1);
                }
            }

            attack_time = Time.time;
        }
    }


}
