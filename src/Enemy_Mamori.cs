/*
 * Enemy that drifts and spins five times as fast per unit of drift as most enemies here (xs 1
 * gives -500). Every 10 s it resets its vertical speed to a downward value, upward for allies.
 */
using UnityEngine;

//マモリ君

public class Enemy_Mamori : EnemyBase
{
    float down_time;


    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.5f, 1.5f);

        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(-0.5f, -1.0f));
        if (this.friend_flg)
        {
            //味方の場合プラス方向にする
            r2d.velocity = new Vector2(r2d.velocity.x, -r2d.velocity.y);
        }
        r2d.angularVelocity = xs * -500;

        down_time = Time.time;

    }

    protected override void EnemyFixedUpdate()
    {
        // Only layer 20 stops the push; unlike Drop and Kaminari, there is no HP or hit check.
        if (this.gameObject.layer == 20)
        {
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
    }


}
