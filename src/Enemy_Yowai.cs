/*
 * Basic enemy that drifts up to one unit sideways with a slight vertical speed and spins against
 * its drift.
 */
using UnityEngine;

//ヨワイ君

public class Enemy_Yowai : EnemyBase
{

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;

    }
}
