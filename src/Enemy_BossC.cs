/*
 * Boss that drifts sideways, throws four fish every half second from its attack point and, after
 * enough hits, enters a rage cycle that sprays bombs. Damaged counts hits and moves ikari_flg from
 * 0 to 1. EnemyFixedUpdate turns 1 into 2 after a wait, then counts bombs back down to 0. Each
 * bounce off a WorldWallUnit sinks it a little less than the last. On death it hands off through
 * EnemyDestroy("summon_boss"), and SummonBoss spawns pf_enemy_boss in its place. The calm and rage
 * branches share the attack_time and ikari_se_time timers.
 */
using UnityEngine;
using System;

public class Enemy_BossC : EnemyBase
{
    /// <summary>
    /// Hits taken while alive, compared against ikari_damage to start a rage.
    /// </summary>
    int damage;
    float attack_time,     //攻撃した時間
          ikari_time,      //怒りの時間
          ikari_se_time;   //怒りのSEの時間
    int ikari_damage = 750;//怒らせるダメージ量
    float ikari_wait_time = 4f;//怒りのカウントダウンの時間
    Transform attack_position;
    public GameObject pf_enemy_bomb;
    public GameObject pf_enemy_boss;
    int enemy_id;
    /// <summary>
    /// Bombs still to throw in the current rage; each rage adds 100, plus 99999 more once the next
    /// threshold passes MAX_HP.
    /// </summary>
    int ikari_count;
    /// <summary>
    /// Rage state: 0 calm, 1 warning countdown, 2 throwing bombs; only Damaged sets it to 1.
    /// </summary>
    int ikari_flg;
    float down_speed = 0.4f;//上からどこまで下がるか

    protected override void EnemyAwake()
    {
        //最初は上から出すので、座標若干下げる
        t.position = new Vector3(t.position.x, 4, 0);

        // Only the sign of this roll is kept, so xs becomes -1 or 1 and the boss drifts at
        // horizontal speed 1, spinning against its direction (xs 1 gives angular velocity -100).
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        if (xs < 0)
        {
            xs = -1;
        }
        else
        {
            xs = 1;
        }

        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;

        // Spawn point for fish and bombs; if the child path is absent, Find returns null and this
        // line throws.
        attack_position = t.Find("ikimono_yowai/attack_pos").transform;
    }

    protected override void EnemyFixedUpdate()
    {
        // Layer 20 is set on death, so this check and the HP check stop all spawning once the boss
        // is finished.
        if (this.gameObject.layer == 20 || HP <= 0)
        {
            return;
        }

        if (ikari_flg == 1)
        {
            //怒り状態

            if (Time.time - ikari_time >= ikari_wait_time)
            {
                //怒り状態になる
                ikari_flg = 2;
                anim.SetTrigger("ikari_max");
                // Each rage shortens the next warning by one second: 4 s, then 3 s, then 2 s.
                ikari_wait_time -= 1f;

            }
            //怒りによる耳鳴りSE
            if (Time.time - ikari_se_time >= 0.5f)
            {
                ikari_se_time = Time.time;
                ADX2SoundManager.instance.PlaySe("SE_BOSS_IKARI");

            }

        }
        else if (ikari_flg == 2)
        {
            //怒りまくり状態

            if (Time.time - attack_time >= 0.1f)
            {
                //怒りマックス
                ikari_count--;

                ADX2SoundManager.instance.PlaySe("SE_POI");
                // ikari_count is decremented first, so with 100 queued the first bomb is rotated
                // 297 degrees and the last 0, fanning the burst at one bomb per 0.1 s, about ten
                // seconds.
                Instantiate(pf_enemy_bomb, attack_position.position, Quaternion.Euler(new Vector3(0, 0, ikari_count * 3)));

                if (ikari_count == 0)
                {
                    anim.ResetTrigger("ikari");
                    anim.SetTrigger("idle");
                    ikari_flg = 0;
                }

                //攻撃時間リセット
                attack_time = Time.time;
            }

            //怒りによる耳鳴りSE
            if (Time.time - ikari_se_time >= 0.1f)
            {
                ikari_se_time = Time.time;
                ADX2SoundManager.instance.PlaySe("SE_BOSS_IKARI");

            }



        }
            
        //魚が湧いているのでそれを飛ばす　怒り中は飛ばさない
        if (ikari_flg != 2)
        {
            // Runs when calm and during the warning countdown; it reuses attack_time, so the last
            // rage bomb also delays the next fish volley by half a second.
            if (Time.time - attack_time >= 0.5f)
            {
                ADX2SoundManager.instance.PlaySe("SE_POI");
                // Four copies of the current ListEnemyData entry per volley; enemy_id then steps
                // through entries 0 to 6 and wraps.
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_id].Prefab, attack_position.position, Quaternion.identity);
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_id].Prefab, attack_position.position, Quaternion.identity);
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_id].Prefab, attack_position.position, Quaternion.identity);
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_id].Prefab, attack_position.position, Quaternion.identity);
                battle.EnemyCountDisp();
                enemy_id++;
                if (enemy_id > 6)
                {
                    enemy_id = 0;
                }

                //攻撃時間リセット
                attack_time = Time.time;
            }

        }


    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        
       
        //下の壁と接触すると少し下がる
        if (col.tag == "WorldWallUnit")
        {
            // Only the vertical speed is replaced; down_speed drops by 0.05 per contact, so
            // bounces sink at 0.4, 0.35, 0.3 and so on until it is no longer above 0.05.
            r2d.velocity = new Vector2(r2d.velocity.x, -down_speed);
            //少し下がる動きを遅くする
            if (down_speed > 0.05f)
            {
                //少し下がる動きを遅くする
                down_speed -= 0.05f;
            }
        }

        base.OnTriggerEnter2D(col);

    }

    protected override void Damaged(string colTag, int colLayer)
    {
        //ダメージ取る場合の処理
        if (colTag == "Poison_Time")
        {
            //毒時間だけ毒ダメージ
            ADX2SoundManager.instance.PlaySe("SE_POISON");
            Instantiate(pf_poison, t.position, Quaternion.identity);
        }
        else if (colTag == "AddDamage" || colTag == "AddBomb" || colTag == "KnockBack" || colTag == "AddIce")
        {
            // These tags cost one extra HP on top of the unconditional decrement below, two in
            // all.
            HP--;
        }
        else if (colTag == "AddPoison")
        {
            poison_count += 3;
        }
        else if (colTag == "AddThunder")
        {
            // Thunder is created only when the boss is not on layer 15.
            if (this.gameObject.layer != 15)
            {
                CreateThunder();
            }
        }

        //魚はやわい
        HP--;

        if (HP > 0)
        {

            ADX2SoundManager.instance.PlaySe(se_que_name);
            // damage counts hits, not HP lost, so a two-HP hit still adds one.
            damage++;

            //怒りシーン
            if (ikari_flg == 0 && damage > ikari_damage)
            {
                //怒り
                ikari_damage += 1000;

                ikari_count += 100;
                // Thresholds run 750, 1750, 2750 and so on; once the new threshold exceeds MAX_HP,
                // 99999 extra bombs are queued so this rage effectively never ends.
                if (ikari_damage > MAX_HP)
                {
                    //最大HPを超えたら怒りを止めない
                    ikari_count += 99999;
                }

                ikari_flg = 1;
                anim.SetTrigger("ikari");

                ikari_time = Time.time;
            }

            // While raging, no hit animation is triggered.
            if (ikari_flg == 0)
            {
                //怒っていない時

                //通常状態
                anim.SetTrigger("yarare");

            }


        }
        else
        {
            // Layer 20 and the Destroy tag make EnemyFixedUpdate stop at its first check before
            // the hand-off to EnemyDestroy.
            this.gameObject.layer = 20;
            this.tag = "Destroy";
            ADX2SoundManager.instance.PlaySe("SE_BOSS_DEAD");

            anim.ResetTrigger("ikari");
            anim.ResetTrigger("ikari_max");
            EnemyDestroy("summon_boss");

        }
    }




    public virtual void SummonBoss()
    {
        //死んだ時に体力減らないようにする。。。
        if (t.FindChild("LockOnBlue"))
        {
            // If a LockOnBlue child exists, it is moved to this object's parent so it is not
            // removed with DestroyMe.
            t.FindChild("LockOnBlue").SetParent(t.parent);
        }


        //ボスを召喚する
        ADX2SoundManager.instance.PlaySe("SE_BOSS_SUMMON");
        // The new boss appears at this position, and the enemy count display is refreshed before
        // this object is removed.
        Instantiate(pf_enemy_boss, t.position, Quaternion.identity);
        battle.EnemyCountDisp();
        DestroyMe(); //こうしないとカウントおかしくなる
    }


}
