/*
 * Enemy that moves straight vertically, with no sideways drift or spin.
 */
using UnityEngine;

//ドリル君

public class Enemy_Drill : EnemyBase
{

    protected override void EnemyAwake()
    {
        xs = 0;
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
    }

}
