/*
 * Boss projectile that flies along its own facing, keeps turning to face its velocity and leaves a
 * pf_enemy_bomb when destroyed.
 */
using UnityEngine;

public class Enemy_BossDrill : EnemyBase
{


    public GameObject pf_enemy_bomb;

    protected override void EnemyAwake()
    {

        //とりあえず上に進む
        Vector2 vv = new Vector2(Mathf.Cos((t.localEulerAngles.z - 90) * Mathf.Deg2Rad), Mathf.Sin((t.localEulerAngles.z - 90) * Mathf.Deg2Rad));
        // At z rotation 0 the angle is -90 degrees, giving velocity (0, -1) at speed 1.
        r2d.velocity = vv * 1f;


        //XだけSTAGE外に行かない為に使う
        xs = r2d.velocity.x;

    }



    protected override void EnemyUpdate()
    {
        if (ringout_flg)
        {
            return;
        }
        Vector2 vv = r2d.velocity;
        float f = Mathf.Atan2(vv.y, vv.x) * Mathf.Rad2Deg + 90f;
        r2d.MoveRotation(f);
    }

    protected override void EnemyDestroy(string TriggerName)
    {
        // Replaces the base destroy: the bomb inherits this object's current layer, then the drill
        // moves to layer 20 and is removed.
        GameObject obj = (GameObject)Instantiate(pf_enemy_bomb, t.position, Quaternion.identity);
        obj.layer = this.gameObject.layer;
        this.gameObject.layer = 20;
        DestroyMe();
    }
}
