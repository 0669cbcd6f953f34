/*
 * Enemy that launches sideways at a speed of about five to six in a random direction and spins
 * against it, with no behaviour beyond the EnemyBase defaults.
 */
using UnityEngine;

//バウンド君
public class Enemy_Bound : EnemyBase
{

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        if (xs < 0)
        {
            xs = UnityEngine.Random.Range(-5.0f, -6.0f);
        }
        else
        {
            xs = UnityEngine.Random.Range(5.0f, 6.0f);
        }

        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;
    }
}
