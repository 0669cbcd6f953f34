/*
 * A boss that stays at height 4 and moves sideways at speed 1. While calm, it spawns list enemies
 * every 0.4 s and fires ten pf_enemy_toge every 1.5 s. Its ikari phases run in order: ikari_flg 1
 * waits, 2 drops one pf_enemy_16t, 3 pauses 1 s and returns to 0, with all spawning halted
 * throughout. Anything it touches is weakened: TamaBase and Wall objects drop to 1 HP, and other
 * enemies lose half. Its Damaged gives no knockback, icing or AddSennou conversion, and its death
 * calls Battle.BossDestroy.
 */
using UnityEngine;

public class Enemy_BossB : EnemyBase
{
    public GameObject pf_enemy_toge;
    public GameObject pf_enemy_16t;

    int damage;
    float attack_time;
    float toge_time;
    float ikari_time;
    float ikari_se_time;

    /// <summary>
    /// The first ikari phase starts on the 751st surviving hit, and later ones every 800 more.
    /// </summary>
    int ikari_damage = 750;
    /// <summary>
    /// Drops by 1 per phase, so later waits are shorter.
    /// </summary>
    float ikari_wait_time = 4f;

    Transform attack_position;
    int enemy_id;
    int ikari_flg;


    /// <summary>
    /// Fall speed after a unit-wall contact, lowered by 0.05 per contact while above 0.05.
    /// </summary>
    float down_speed = 0.3f;

    // 普通版☆（＾～＾）
    int[] enemy_index = { 10, 7, 8, 13, 12 };


    protected override void EnemyAwake()
    {
        t.position = new Vector3(t.position.x, 4f, 0f);

        //ランダム☆（＾～＾）
        xs = Random.Range(-1f, 1f);
        if (xs < 0)
        {
            xs = -1;
        }
        else
        {
            xs = 1;
        }

        r2d.velocity = new Vector2(xs, Random.Range(0, 0.1f));
        r2d.angularVelocity = xs * -100;  //x　はランダムな値か

        //子オブジェクトにある☆（＾～＾）
        attack_position = t.Find("ikimono_yowai/attack_pos");
    }

    protected override void EnemyFixedUpdate()
    {
        // 破片として散っているときは何もしない☆（＾～＾）
        if (this.gameObject.layer == 20 || this.HP <= 0)
        {
            return;
        }

        //怒り状態☆（＾～＾）攻撃しなくなるぜ☆（＾～＾）
        if (ikari_flg == 1)
        {
            if (Time.time - ikari_time >= ikari_wait_time)
            {
                ikari_flg = 2;
                anim.SetTrigger("ikari_max");
                ikari_wait_time--;
            }

            //怒っている音☆（＾～＾）
            if (Time.time - ikari_se_time >= 0.5f)
            {
                ikari_se_time = Time.time;
                ADX2SoundManager.instance.PlaySe("SE_BOSS_IKARI");
            }
        }
        else if (ikari_flg == 2)
        {
            //吐くと口を元に戻す（＾～＾）唾は怒っている時は出しなく（激しく）なるぜ☆（＾～＾）
            if (Time.time - attack_time >= 2f)
            {
                // attack_time still holds the last calm spawn. After the first 4 s wait, this
                // therefore fires on the first ikari_flg 2 step.
                ADX2SoundManager.instance.PlaySe("SE_POI");
                Instantiate(pf_enemy_16t, attack_position.position, Quaternion.identity);

                ikari_flg = 3;
                attack_time = Time.time;
            }

            //怒っている音☆（＾～＾）
            if (Time.time - ikari_se_time >= 0.1f)
            {
                ikari_se_time = Time.time;
                ADX2SoundManager.instance.PlaySe("SE_BOSS_IKARI");
            }
        }
        else if (ikari_flg == 3)
        {
            // One second after the drop the boss returns to 0. attack_time is reset, so the next
            // spawn waits 0.4 s.
            if (Time.time - attack_time >= 1f)
            {
                anim.ResetTrigger("ikari");
                anim.SetTrigger("idle");
                ikari_flg = 0;
                attack_time = Time.time;
            }

            //怒っている音☆（＾～＾）
            if (Time.time - ikari_se_time >= 0.1f)
            {
                ikari_se_time = Time.time;
                ADX2SoundManager.instance.PlaySe("SE_BOSS_IKARI");
            }
        }

        // 唾を吐かない怒り中は、唾を吐かないぜ☆（＾～＾）
        if (ikari_flg == 0)
        {
            // 歯♪
            if (Time.time - attack_time >= 0.4f)
            {
                //敵☆（＾～＾）
                ADX2SoundManager.instance.PlaySe("SE_POI");
                // Spawns cycle through list entries 10, 7, 8, 13, 12 and wrap.
                Instantiate(ApplicationManager.instance.ListEnemyData[enemy_index[enemy_id]].Prefab, attack_position.position, Quaternion.identity);

                battle.EnemyCountDisp();
                enemy_id++; if (enemy_id >= enemy_index.Length) enemy_id = 0;
                attack_time = Time.time;
            }

            // とげ
            if (Time.time - toge_time >= 1.5f)
            {
                //敵☆（＾～＾）
                ADX2SoundManager.instance.PlaySe("SE_IAI");

                anim.SetTrigger("shot");

                //10本のとげを出すぜ☆（＾～＾）
                for (int i = 1; i <= 10; i++)
                {
                    // Requires child objects back/toge1 to back/toge10. Each spawn takes its
                    // point's position and rotation.
                    var pos = transform.FindChild("back/toge" + i);
                    Instantiate(pf_enemy_toge, pos.position, pos.rotation);
                }

                // One count refresh covers the whole volley.
                battle.EnemyCountDisp();
                toge_time = Time.time;
            }
        }

    }


    //逃げ道を残すために　細くならないように調整は入っています（＾～＾）
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        //設置した壁に触れると、進むのが遅くなるぜ☆（＾～＾）
        if (col.tag == "WorldWallUnit")
        {
            r2d.velocity = new Vector2(r2d.velocity.x, -down_speed);

            //だんだん遅くなるぜーん☆（＾～＾）
            if (down_speed > 0.05f)
            {
                down_speed -= 0.05f;
            }
        }

        // This runs for every contact before the base handling, so a TamaBase that hits the boss
        // is left at 1 HP.
        var tama = col.gameObject.GetComponent<TamaBase>();
        if (tama != null)
        {
            tama.HP = 1;
        }

        var wall = col.gameObject.GetComponent<Wall>();
        if (wall != null)
        {
            wall.HP = 1;
        }

        var enemy = col.gameObject.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            // Integer halving: 5 HP becomes 2, and 1 HP becomes 0.
            enemy.HP = enemy.HP / 2;
        }

        base.OnTriggerEnter2D(col);
    }


    protected override void Damaged(string colTag, int colLayer)
    {
        if (colTag == "Poison_Time")
        {
            ADX2SoundManager.instance.PlaySe("SE_POISON");
            Instantiate(pf_poison, t.position, Quaternion.identity);
        }
        //カーソルタップ☆（＾～＾）
        else if (colTag == "AddDamage" || colTag == "AddBomb" || colTag == "KnockBack" || colTag == "AddIce")
        {
            // Tap tags cost 2 HP but count only once toward damage.
            HP--;
        }
        //カーソルスライド☆（＾～＾）
        else if (colTag == "AddPoison")
        {
            this.poison_count += 3;
        }
        else if (colTag == "AddThunder")
        {
            this.CreateThunder();
        }

        HP--;
        if (HP > 0)
        {
            //共通
            ADX2SoundManager.instance.PlaySe(se_que_name);

            damage++;

            if (ikari_flg == 0 && damage > ikari_damage)
            {
                // The threshold goes from 750 to 1550 after the first phase.
                ikari_damage += 800;

                ikari_flg = 1;

                anim.SetTrigger("ikari");

                ikari_time = Time.time;
            }

            if (ikari_flg == 0)
            {
                // The yarare trigger is skipped during the ikari phases.
                anim.SetTrigger("yarare");
            }
        }
        else
        {
            ADX2SoundManager.instance.PlaySe("SE_BOSS_DEAD");

            // 怒った音止めないと、怒ってなくても音がなってるぜ☆（＾～＾）
            anim.ResetTrigger("ikari");
            anim.ResetTrigger("ikari_max");

            // Death uses the base EnemyDestroy with ringout, then tells Battle the boss is gone.
            EnemyDestroy("ringout");
            battle.BossDestroy();
        }
    }
}
