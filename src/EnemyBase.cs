/*
 * Shared behaviour for enemies and for the friend units they can become. Subclasses add their own
 * movement through the EnemyAwake, EnemyUpdate and EnemyFixedUpdate hooks. Awake caches components
 * and the Battle manager, runs the subclass hook, then either makes the object a friend or scales
 * its HP by stage. Each physics step checks the friend-setup and iced states, ticks poison, runs
 * the hook and then forces horizontal speed to xs. Trigger contacts are sorted by tag, and
 * anything that is not a wall or the ground goes to Damaged. Damaged applies knockback and status
 * effects, takes HP and picks one of several deaths, reporting counts and gold to Battle.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    /// <summary>
    /// Hit points. Awake scales this by stage for non-friends, and the scaled value is kept in
    /// MAX_HP.
    /// </summary>
    public int HP;
    public int Gold;
    /// <summary>
    /// Upward speed from a plain hit, used only when above zero. KnockBack2 and KnockBack3 are for
    /// KnockBack-tagged or layer 14 hits; see Damaged.
    /// </summary>
    public float KnockBack;
    public float KnockBack2;
    public float KnockBack3;
    /// <summary>
    /// Poison ticks left. FixedUpdate spends one every 0.5 s, and each tick costs 1 HP.
    /// </summary>
    public int poison_count;

    /// <summary>
    /// Set in the inspector for placed friends, or at runtime by a lethal AddSennou hit. Friends
    /// have reversed gravity and reversed knockback.
    /// </summary>
    public bool friend_flg;
    /// <summary>
    /// Cue played on a hit that leaves the enemy alive.
    /// </summary>
    public string se_que_name;

    public GameObject pf_bomb;
    public GameObject pf_poison;
    public GameObject pf_coin;
    public GameObject pf_uzumaki;

    public GameObject pf_thunder;
    public GameObject pf_kanden;
    public GameObject  pf_ice;

    /// <summary>
    /// When set, every hit except KnockBack is handled as a plain Attack, and DestroyMe skips the
    /// enemy count refresh.
    /// </summary>
    public bool no_effect_flg;

    /// <summary>
    /// Horizontal speed. FixedUpdate writes it into the rigidbody after the hook, so it overrides
    /// any x velocity set elsewhere.
    /// </summary>
    protected float xs;
    /// <summary>
    /// Set once EnemyDestroy has run; it stops poison ticks.
    /// </summary>
    protected bool ringout_flg;
    /// <summary>
    /// True between SetFriend and SetComplete. Update and FixedUpdate do no movement meanwhile.
    /// </summary>
    protected bool set_friend_flg;
    protected float poison_timer;
    protected int MAX_HP;
    protected GameObject obj_thunder;
    protected int enemy_layer_mask;

    protected bool ice_flg;
    protected bool bomb_flg;
    /// <summary>
    /// Keeps DestroyMe's bookkeeping and Damaged from running after removal has started.
    /// </summary>
    protected bool destroy_flg;

    protected Transform t;
    protected Rigidbody2D r2d;
    protected Animator anim;
    protected Battle battle;

    protected virtual void Awake()
    {
        t = transform;
        anim = GetComponent<Animator>();
        r2d = GetComponent<Rigidbody2D>();
        // Requires an object tagged GameManager with a Battle component in the scene; otherwise
        // this line throws.
        battle = GameObject.FindGameObjectWithTag("GameManager").GetComponent<Battle>();

        //レイヤー用意☆（＾～＾）本体の Awake() より先に。
        enemy_layer_mask =  1 << LayerMask.NameToLayer("Enemy");

        // 本体の Awake()
        EnemyAwake();

        //フレンド☆（＾～＾）
        if (friend_flg)
        {
            SetFriend();

            //浮きになる☆（＾～＾）
            r2d.gravityScale = -r2d.gravityScale;
        }
        //HPを　ステージ進行度に応じて　増やすぜ☆（＾～＾）
        else
        {
            // Each stage past the first adds 50 percent. Stage 3 gives 100 + 50 * 2 = 200, so HP
            // 10 becomes 20.
            int multiply= 100 + (50) * (ApplicationManager.instance.PlayStage - 1);

            // Multiplying before dividing keeps integer precision. HP 3 at stage 2 gives 3 * 150 /
            // 100 = 4.
            HP = HP * multiply / 100;
        }

        //洗脳で復活した時のために HPを保存するぜ☆（＾～＾）
        MAX_HP = HP;
    }

    protected virtual void EnemyAwake()
    {
    }

    protected virtual void Update()
    {
        // フレンドになる動作中は移動なし☆（＾～＾）
        if (set_friend_flg)
        {
            // The trigger is set every frame until SetComplete runs.
            anim.SetTrigger("setting");
            return;
        }

        // KKAAAAN☆（＾～＾）
        if (ice_flg)
        {
            return;
        }

        // 本体の Update()
        EnemyUpdate();
    }

    protected virtual void FixedUpdate()
    {
        if (set_friend_flg)
        {
            return;
        }

        // KKAAAAN☆（＾～＾）
        if (ice_flg)
        {
            // An iced enemy is held still each step. It skips poison, the off-screen check and the
            // xs overwrite.
            r2d.velocity = Vector2.zero;
            return;
        }

        // 画面外☆（＾～＾）
        if (t.position.y < -8f)
        {
            // Below y = -8 the object is removed through DestroyMe, which also refreshes the
            // counts.
            DestroyMe();
            return;
        }

        // 毒☆（＾～＾）
        if (!ringout_flg && poison_count > 0 && Time.time - poison_timer >= 0.5f)
        {
            // Each tick goes through Damaged with the Poison_Time tag, which costs 1 HP. One
            // AddPoison hit adds 3 ticks, about 1.5 s of damage.
            poison_count--;
            poison_timer = Time.time;
            Damaged("Poison_Time", 0);
        }

        // 本体の FixedUpdate()
        EnemyFixedUpdate();

        // ここで velocity を上書きしちゃう☆（＾～＾）
        r2d.velocity = new Vector2(xs, r2d.velocity.y);
    }

    protected virtual void EnemyUpdate()
    {
    }

    protected virtual void EnemyFixedUpdate()
    {
    }

    /// <summary>
    /// Routes a new contact by the other collider's tag. Only the top wall and ground cases end the
    /// enemy here; the rest are bounces or hits.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D col)
    {
        string colTag = col.tag;

        //上の壁☆（＾～＾）
        if (colTag == "WorldWallTop")
        {
            tag = "Destroy";

            //敵か☆（＾～＾）
            if (friend_flg)
            {
                // A friend leaving through the top calls GroundDamage with -1 and refreshes the
                // unit count. An enemy leaving there only refreshes the enemy count.
                battle.GroundDamage(-1);
                battle.UnitCountDisp();
            }
            else
            {
                battle.EnemyCountDisp();
            }

            Destroy(gameObject);

            return;
        }

        //設置した壁か敵かプレイヤーキャラクターか☆（＾～＾）
        if (colTag == "WorldWallUnit")
        {
            //もし、要らないブロックとかに当たったら跳ね返るぜ☆ 動きがおかしいぜだから横に振っておくぜ☆（＾～＾）
            if (t.position.x < 0f)
            {
                // Turns xs toward the centre: left of x = 0 it becomes positive, right of it
                // negative. At exactly 0 it keeps its sign.
                xs = Mathf.Abs(xs);
            }
            else if (t.position.x > 0f)
            {
                xs = -1 * Mathf.Abs(xs);
            }

            r2d.velocity = new Vector2(xs, r2d.velocity.y);

            // Only the first contact reverses spin. OnTriggerStay2D keeps pushing toward the
            // centre without touching rotation.
            r2d.angularVelocity = -r2d.angularVelocity;
        }
        //地面☆（＾～＾）
        else if (colTag == "Ground")
        {
            ADX2SoundManager.instance.PlaySe("SE_ENEMY_GROUND");

            // The ground takes damage equal to the HP left, so an unscaled 10 HP enemy costs 10.
            battle.GroundDamage(HP);
            EnemyDestroy("ground");
        }
        // カタカタ☆（＾～＾）
        else
        {
            // Any other tag counts as a hit, and the other collider's layer helps choose the
            // knockback.
            Damaged(colTag, col.gameObject.layer);
        }
    }

    //貫通☆（＾～＾）
    protected virtual void OnTriggerStay2D(Collider2D col)
    {
        // Runs for as long as the contact lasts, so a lingering hitbox keeps calling Damaged
        // rather than hitting once.
        string colTag = col.tag;

        //設置した壁か敵かプレイヤーキャラクターか☆（＾～＾）
        if (colTag == "WorldWallUnit")
        {
            //もし、要らないブロックとかに当たったら跳ね返るぜ☆ 動きがおかしいぜだから横に振っておくぜ☆（＾～＾）
            if (t.position.x < 0f)
            {
                xs = Mathf.Abs(xs);
            }
            else if (t.position.x > 0f)
            {
                xs = -1 * Mathf.Abs(xs);
            }

            r2d.velocity = new Vector2(xs, r2d.velocity.y);
        }
        // カタカタ☆（＾～＾）
        else
        {
            Damaged(colTag, col.gameObject.layer);
        }
    }

    /// <summary>
    /// Applies one hit in this order: knockback and status effects, one shared HP loss, then either
    /// a hurt reaction or a death chosen by tag. Subclasses may replace it.
    /// </summary>
    protected virtual void Damaged(string colTag, int colLayer)
    {
        // 消去済みなら何もしないぜ☆（＾～＾）
        if (destroy_flg)
        {
            return;
        }

        // ボスはノックバック唾だけ☆（＾～＾）
        if (no_effect_flg && colTag != "KnockBack")
        {
            // This also turns Poison_Time ticks into plain hits that can knock back.
            colTag = "Attack";
        }

        if (colTag == "Poison_Time")
        {
            ADX2SoundManager.instance.PlaySe("SE_POISON");
            Instantiate(pf_poison, t.position, Quaternion.identity);
        }
        else if(!ice_flg)
        {
            // ノックバック
            if (colTag == "KnockBack" && colLayer == 14)
            {
                // KnockBack tag and layer 14 together pick KnockBack3, and either one alone picks
                // KnockBack2. Anything else uses KnockBack only if it is above zero.
                SetKnockBack(KnockBack3);
            }
            else if (colTag == "KnockBack" || colLayer == 14)
            {
                SetKnockBack(KnockBack2);
            }
            else if ( KnockBack > 0.0f )
            {
                SetKnockBack(KnockBack);
            }

            //カーソルタップ☆（＾～＾）
            if (colTag == "AddDamage" || colTag == "AddBomb" || colTag == "KnockBack" || colTag == "AddIce")
            {
                // Tap tags take this extra point plus the shared one below, so AddDamage costs 2
                // HP in all.
                HP--;
            }
            //カーソルスライド☆（＾～＾）
            else if (colTag == "AddPoison")
            {
                poison_count += 3;
            }
            else if (colTag == "AddThunder")
            {
                CreateThunder();
            }
        }

        // Every hit, including poison ticks and hits while iced, costs at least this 1 HP.
        HP--;
        // 飛び散らないようにする☆（＾～＾）
        if (HP > 0)
        {
            if (!ice_flg)
            {
                ADX2SoundManager.instance.PlaySe(se_que_name);
                anim.SetTrigger("yarare");
            }
            else
            {
                // Hits while iced skip the yarare trigger.
                ADX2SoundManager.instance.PlaySe("SE_GRASS");
            }
        }
        // 飛び散る☆（＾～＾）
        else if (colTag == "AddBomb" && !bomb_flg)
        {
            // bomb_flg limits this to once. The enemy is not removed here, and a later lethal hit
            // falls through to the other deaths.
            bomb_flg = true;
            Instantiate(pf_bomb, t.position, t.rotation);
        }
        // 洗脳☆（＾～＾）
        else if (colTag == "AddSennou" && !friend_flg && Random.Range(0.0f, 100.0f) > 50.0f)
        {
            // The 50 percent roll happens only on a lethal AddSennou hit. When it fails, the chain
            // falls through to the normal death below.
            ADX2SoundManager.instance.PlaySe("SE_SENNOU");

            tag = "Friend";

            // The LockOnBlue child is hidden and moved to the parent, and Battle's
            // LockOnBlue_Target is cleared.
            if(t.FindChild("LockOnBlue"))
            {
                t.FindChild("LockOnBlue").gameObject.SetActive(false);
                t.FindChild("LockOnBlue").SetParent(t.parent);
                battle.LockOnBlue_Target = null;
            }

            Instantiate(pf_uzumaki,  t.position,  t.rotation);
            SetSpriteFriendColor();

            friend_flg = true;

            // 反重力☆（＾～＾）
            r2d.gravityScale = -r2d.gravityScale;

            // Friends are turned 180 degrees to match the reversed gravity set just above.
            t.rotation = Quaternion.Euler(0,0,180);

            gameObject.layer = 12;

            // The converted unit returns with its full HP as scaled in Awake.
            HP = MAX_HP;
            r2d.isKinematic = false;

            battle.EnemyCountDisp();
            battle.UnitCountDisp();
        }
        // 氷☆（＾～＾）
        else if (colTag == "AddIce" && ! ice_flg)
        {
            ADX2SoundManager.instance.PlaySe("SE_GRASS");
        
            tag = "Friend";

            if(t.FindChild("LockOnBlue"))
            {
                t.FindChild("LockOnBlue").gameObject.SetActive(false);
                t.FindChild("LockOnBlue").SetParent(t.parent);
                battle.LockOnBlue_Target = null;
            }

            Instantiate(pf_ice,  t.position,  t.rotation);
            anim.SetTrigger("ice");
            r2d.velocity = Vector2.zero;

            gameObject.layer = 12;

            // An iced enemy gets a fixed 10 HP and skips knockback and status effects. Its tenth
            // hit shatters it, unless that hit is an unused AddBomb or a successful AddSennou.
            HP = 10;
            r2d.isKinematic = true;

            // Gold is paid here. The later shatter therefore pays nothing more, and DestroyMe
            // skips the enemy count.
            battle.ChangeMoney(Gold);
            this.ice_flg = true;

            battle.EnemyCountDisp();
        }
        else
        {
            //凍って死ぬと割れます☆（＾～＾）
            if (ice_flg)
            {
                ADX2SoundManager.instance.PlaySe("SE_GRASS");

                Instantiate(pf_ice,  t.position,  t.rotation);
                DestroyMe();
                return;
            }

            // Normal death: gold is paid, AddCoin also drops coins, and EnemyDestroy starts the
            // ringout.
            ADX2SoundManager.instance.PlaySe("SE_ENEMY_DEAD");

            //敵だった時の処理
            battle.ChangeMoney(Gold);

            // KKAAAAN☆（＾～＾）
            if (colTag == "AddCoin")
            {
                // 飛び散らないレイヤーに変えて☆（＾～＾）
                gameObject.layer = 20;

                //　コイン☆（＾～＾）
                Instantiate (pf_coin, t.position, Quaternion.Euler(new Vector3(0,0,80)));
                // Together with the lines around it, this spawns three coins at z angles of 80, 90
                // and 100 degrees.
                Instantiate (pf_coin, t.position, Quaternion.Euler(new Vector3(0,0,90)));
                Instantiate (pf_coin, t.position, Quaternion.Euler(new Vector3(0,0,100)));
            }

            EnemyDestroy("ringout");
        }
    }

    //ノックバック☆（＾～＾）
    protected virtual void SetKnockBack(float power)
    {
        //敵　か　フレンド☆（＾～＾）
        if (!friend_flg)
        {
            // 上方向に飛んで行ったら初期化する☆（＾～＾）
            if (r2d.velocity.y < power)
            {
                // It only ever raises the speed. With power 3, an enemy rising at 1 is set to 3,
                // and one already rising at 5 is left alone.
                r2d.velocity = new Vector2(r2d.velocity.x, power);
            }
        }
        else
        {
            // 下方向に飛んで行ったら初期化する（＾～＾）
            if (r2d.velocity.y > -power)
            {
                // Friends move against reversed gravity, so knockback pushes them down to -power
                // by the same rule.
                r2d.velocity = new Vector2(r2d.velocity.x, -power);
            }
        }
    }

    //感電☆（＾～＾）
    protected virtual void CreateThunder()
    {
        // Half of AddThunder hits spawn pf_kanden. The int Range gives a z angle from 0 to 358.
        if (Random.Range(0.0f, 100.0f) > 50.0f)
        {
            ADX2SoundManager.instance.PlaySe("SE_KANDEN");

            obj_thunder = (GameObject)Instantiate(pf_kanden, t.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 359))));
        }
    }

    /// <summary>
    /// Marks the enemy as finished without removing it. Horizontal motion stops, the body goes
    /// kinematic, poison stops, and it moves to layer 20 with the Destroy tag.
    /// </summary>
    protected virtual void EnemyDestroy(string TriggerName)
    {
        anim.SetTrigger(TriggerName);
        xs = 0;
        r2d.isKinematic = true;
        ringout_flg = true;

        gameObject.layer = 20;

        tag = "Destroy";
    }

    protected virtual void SetSpriteFriendColor()
    {
        // Tints every child sprite with the colour (1, 0.5, 1).
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers)
        {
            r.color = new Color(1, 0.5f, 1, 1);
        }
    }

    //外部からのフレンド化☆（＾～＾）
    public virtual void SetFriend()
    {
        // Called from Awake for placed friends. Layer 20 and a kinematic body keep the unit still
        // until SetComplete.
        SetSpriteFriendColor();

        tag = "Friend";
        // 歩き回っているところに、実体のないまま触れれるように☆（＾～＾）
        gameObject.layer = 20;
        r2d.isKinematic = true;
        set_friend_flg = true;
    }

    public virtual void SetComplete()
    {
        // Ends friend setup: the unit goes to layer 12 with physics on, and EnemyAwake runs again
        // to restart the subclass's movement.
        anim.SetTrigger("idle");

        // 歩き回るモードに戻す（＾～＾）
        gameObject.layer = 12;
        r2d.isKinematic = false;
        set_friend_flg = false;
        EnemyAwake();
    }

    //フレンドの消去☆（＾～＾）
    public virtual void FriendClear()
    {
        // Removes a friend the way a ground landing does, but without damaging the ground.
        ADX2SoundManager.instance.PlaySe("SE_ENEMY_GROUND");

        //消去☆（＾～＾）
        EnemyDestroy("ground");
    }

    public virtual void DestroyMe()
    {
        // destroy_flg makes the bookkeeping run once, while the Destroy below runs on every call.
        if(!this.destroy_flg)
        {
            // 二度呼ばれないようにします。（＾～＾）
            destroy_flg = true;

            //カーソルが残ったままになるのでオブジェクトの親子を入れ替える☆（＾～＾）
            if(t.FindChild("LockOnBlue"))
            {
                t.FindChild("LockOnBlue").gameObject.SetActive(false);
                t.FindChild("LockOnBlue").SetParent(t.parent);
                battle.LockOnBlue_Target = null;
            }

            // Friends refresh the unit count. Only enemies that are neither iced nor no_effect_flg
            // refresh the enemy count, since icing already did.
            if (this.friend_flg)
            {
                battle.UnitCountDisp();
            }
            else if(!this.ice_flg)
            {
                if (!no_effect_flg)
                {
                    battle.EnemyCountDisp();
                }
            }
        }

        Destroy(this.gameObject);
    }
}
