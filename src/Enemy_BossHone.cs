/*
 * Boss that sinks slowly, throws four fish from a fixed roster every 0.4 s, fires spike volleys
 * from four points and, after enough hits, runs a rage cycle that ends in one laser. Damaged moves
 * ikari_flg from 0 to 1. After ikari_wait_time it goes to 2, to 3 when the laser fires, and back
 * to 0 a second later, with each rage shortening the spike interval. Fish and spikes run only in
 * state 0. Anything it touches is weakened in OnTriggerEnter2D, and its death calls
 * battle.BossDestroy.
 */
using UnityEngine;
using System;

//骨型
public class Enemy_BossHone : EnemyBase
{
    int damage;
    float attack_time,     //攻撃した時間
          toge_time,      //攻撃した時間
          ikari_time,      //怒りの時間
          ikari_se_time;   //怒りのSEの時間
    int ikari_damage = 2200;
    float ikari_wait_time = 4f;
    Transform attack_position;
    public GameObject pf_enemy_toge;
    public GameObject pf_enemy_laser;
    int enemy_id;
    /// <summary>
    /// Rage state: 0 calm, 1 warning, 2 waiting to fire the laser, 3 holding after it.
    /// </summary>
    int ikari_flg;
    /// <summary>
    /// Set once after the first second and never cleared, so only the first volley waits that extra
    /// second.
    /// </summary>
    bool toge_start_flg;
    float down_speed = 0.02f;//上からどこまで下がるか
    /// <summary>
    /// Seconds between spike volleys; each rage lowers it by 0.01 toward about 0.01 (0.05, 0.04,
    /// 0.03...), so volleys come more often.
    /// </summary>
    float toge_speed = 0.05f;//とげだすスピード
    /// <summary>
    /// Indices into ListEnemyData, thrown in this order four at a time and then repeated.
    /// </summary>
    int[] enemy_index = new int[] { 13, 11, 6, 9, 14, 12 };

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        if (xs < 0)
        {
            // xs is plus or minus 0.2, a slow drift, so spin is 20 degrees per second against the
            // drift.
            xs = -0.2f;
        }
        else
        {
            xs = 0.2f;
        }
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;


        attack_position = t.Find("ikimono_yowai/attack_pos").transform;
        // The first spike volley comes about 1 s plus toge_speed after spawn: the flag is set at
        // one second, then the timer restarts.
        toge_time = Time.time;
    }

    protected override void EnemyFixedUpdate()
    {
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
                // Warning time shrinks by one second per rage: 4 s, 3 s, 2 s.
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

            if (Time.time - attack_time >= 2f)
            {
                //怒りマックス
                ADX2SoundManager.instance.PlaySe("SE_BOSS_ATTACK");
                // Fish stop during state 1, so after a 4 s warning attack_time is already over 2 s
                // old and the laser fires on the first step of state 2.
                Instantiate(pf_enemy_laser, attack_position.position, Quaternion.identity);

                ikari_flg = 3;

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
        else if (ikari_flg == 3)
        {
            //ビーム攻撃を食らった後

            if (Time.time - attack_time >= 1f)
            {
                anim.ResetTrigger("ikari");
                anim.SetTrigger("idle");

                ikari_flg = 0;
                if (toge_speed > 0.01f)
                {
                    //とげだすスピードを遅くする
                    toge_speed -= 0.01f;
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



        if (ikari_flg == 0)
        {
            //魚が湧いているのでそれを飛ばす　怒り状態の時は飛ばさない
            if (Time.time - attack_time >= 0.4f)
            {
                ADX2SoundManager.instance.PlaySe("SE_POI");
                // enemy_index maps the rotating enemy_id to a ListEnemyData entry; enemy_id 0
                // throws four of entry 13.
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_index[enemy_id]].Prefab, attack_position.position, Quaternion.identity);
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_index[enemy_id]].Prefab, attack_position.position, Quaternion.identity);
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_index[enemy_id]].Prefab, attack_position.position, Quaternion.identity);
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_index[enemy_id]].Prefab, attack_position.position, Quaternion.identity);
                battle.EnemyCountDisp();
                enemy_id++;
                // Wrapping at the array length keeps enemy_id a valid index into enemy_index.
                if (enemy_id >= enemy_index.Length)
                {
                    enemy_id = 0;
                }

                //攻撃時間リセット
                attack_time = Time.time;
            }
                
            //とげだす
            //トゲ出すモーションの切り替え
            if (!toge_start_flg && Time.time - toge_time >= 1)
            {
                toge_start_flg = true;
                toge_time = Time.time;
            }
            else if (toge_start_flg && Time.time - toge_time >= toge_speed)
            {
                // Each volley makes four spikes, from positions 1 and 2 under back/hone2 and under
                // back/hone4, each taking that child's rotation.
                ADX2SoundManager.instance.PlaySe("SE_IAI");
                for (int i = 1; i <= 2; i++)
                {
                    Transform t = transform.FindChild("back/hone2/attack_pos_r_" + i);
                    Instantiate(pf_enemy_toge, t.position, t.rotation);

                    Transform t2 = transform.FindChild("back/hone4/attack_pos_l_" + i);
                    Instantiate(pf_enemy_toge, t2.position, t2.rotation);
                }
                toge_time = Time.time;
            }
        }


    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        //下の壁と接触するとちょっと下がる
        if (col.tag == "WorldWallUnit")
        {
            // Unlike BossC, the sink speed stays fixed at 0.02.
            r2d.velocity = new Vector2(r2d.velocity.x, -down_speed);

        }

        //壁やタマを削除したり魚の動き変えたり
        TamaBase tama = col.gameObject.GetComponent<TamaBase>();
        // Bullets and walls it touches are left with 1 HP, and other enemies lose half their HP by
        // integer division, so 5 becomes 2 and 1 becomes 0.
        if (tama != null)
        {
            tama.HP = 1;
        }

        Wall wall = col.gameObject.GetComponent<Wall>();
        if (wall != null)
        {
            wall.HP = 1;
        }

        EnemyBase enemy = col.gameObject.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            enemy.HP = enemy.HP / 2;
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
            HP--;
        }
        else if (colTag == "AddPoison")
        {
            poison_count += 3;
        }
        else if (colTag == "AddThunder")
        {
           // Thunder is created whatever the layer.
           CreateThunder();
        }

        //魚はやわい
        HP--;

        if (HP > 0)
        {
            ADX2SoundManager.instance.PlaySe(se_que_name);
            // damage counts hits; rage thresholds run 2200, 3600, 5000 and so on.
            damage++;

            //怒りシーン
            if (ikari_flg == 0 && damage > ikari_damage)
            {
                //怒り
                ikari_damage += 1400;

                ikari_flg = 1;
                anim.SetTrigger("ikari");

                ikari_time = Time.time;
            }

            if (ikari_flg == 0)
            {
                //怒っていない時

                //通常状態
                anim.SetTrigger("yarare");

            }


        }
        else
        {
            // Death goes through EnemyDestroy("ringout") and battle.BossDestroy, with no layer or
            // tag change here.
            ADX2SoundManager.instance.PlaySe("SE_BOSS_DEAD");
            anim.ResetTrigger("ikari");
            anim.ResetTrigger("ikari_max");
            EnemyDestroy("ringout");
            battle.BossDestroy();
        }
    }




}
