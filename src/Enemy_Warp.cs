/*
 * Enemy that stays on EnemyToumei or FriendEnemyToumei until it touches something not tagged
 * WorldWallUnit, then switches to Enemy or FriendEnemy. SetComplete puts it on FriendEnemyToumei
 * and reruns EnemyAwake, so it restarts with a new random drift.
 */
using UnityEngine;

//ワープ君

public class Enemy_Warp : EnemyBase
{

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;

    }


    
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        //通過判定
        //WorldWallUnitの下に入る何かとぶつかったら敵に変わる
        if (this.gameObject.layer == LayerMask.NameToLayer("EnemyToumei")
            && col.tag != "WorldWallUnit"
            )
        {
            // The enemy version also takes the Enemy tag; the friend version below changes layer
            // only and keeps its tag.
            this.gameObject.layer = LayerMask.NameToLayer("Enemy");
            this.gameObject.tag = "Enemy";
        }
        else if (this.gameObject.layer == LayerMask.NameToLayer("FriendEnemyToumei")
                && col.tag != "WorldWallUnit"
                )
        {
            this.gameObject.layer = LayerMask.NameToLayer("FriendEnemy");
        }

        base.OnTriggerEnter2D(col);
    }


    public override void SetComplete()
    {

        anim.SetTrigger("toumei");

        this.gameObject.layer = LayerMask.NameToLayer("FriendEnemyToumei");
        // Physics is turned back on before EnemyAwake, so the new random velocity and spin take
        // effect.
        r2d.isKinematic = false;

        //フラグを戻さないとまたプレイヤーがくっつける
        set_friend_flg = false;
        //戦闘モードに移行
        EnemyAwake();
    }


}
