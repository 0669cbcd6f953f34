/*
 * Enemy that drifts slowly, at most 0.25 sideways, and spins against its drift; xs 0.2 gives -20.
 */
using UnityEngine;

//カタイ君
public class Enemy_Katai : EnemyBase
{


    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-0.25f, 0.25f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;

    }


}
