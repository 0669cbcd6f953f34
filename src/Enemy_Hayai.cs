/*
 * Enemy that drifts sideways and slightly downward and always turns to face its velocity. Its
 * empty fixed update gives it no timed actions.
 */
using UnityEngine;

//ハッヤーイ

public class Enemy_Hayai : EnemyBase
{


    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, -0.1f));
    }

    protected override void EnemyUpdate()
    {
        if (ringout_flg)
        {
            return;
        }
        Vector2 vv = r2d.velocity;
        // Adding 90 degrees means velocity (1, 0) gives rotation 90 and (0, -1) gives 0.
        float f = Mathf.Atan2(vv.y, vv.x) * Mathf.Rad2Deg + 90f;
        r2d.MoveRotation(f);
    }
    protected override void EnemyFixedUpdate()
    {
    }

}
