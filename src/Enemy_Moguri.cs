/*
 * Enemy that drifts with a faster spin. It leaves layer 15 for layer 28 whenever obj_thunder is
 * not set. When destroyed, it leaves a pf_enemy_bomb on its current layer.
 */
using UnityEngine;
using System;

//モグラ君
//壁の下を通る

public class Enemy_Moguri : EnemyBase
{
    public GameObject pf_enemy_bomb;

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -300;
    }


    protected override void FixedUpdate()
    {
        //レイヤーが地中レイヤーで雷にあたってない場合は、普通の状態に戻る
        if (this.gameObject.layer == 15 
            && !obj_thunder
            )
        {
            // This runs before base.FixedUpdate, so the base logic already sees the new layer.
            this.gameObject.layer = 28;
        }

        base.FixedUpdate();
    }


    protected override void EnemyDestroy(string TriggerName)
    {

        GameObject obj = (GameObject)Instantiate(pf_enemy_bomb, t.position, Quaternion.identity);
        // The bomb inherits the current layer before this object moves to layer 20 and is removed.
        obj.layer = this.gameObject.layer;
        this.gameObject.layer = 20;
        DestroyMe();
    }

}
