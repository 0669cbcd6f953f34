/*
 * An enemy with a random sideways speed between -1 and 1. Instead of a ringout it spawns
 * pf_enemy_bomb, giving it the layer it had at death, and removes itself at once.
 */
using UnityEngine;

public class Enemy_Bomb : EnemyBase
{
    public GameObject pf_enemy_bomb;


    protected override void EnemyAwake()
    {
        //ランダム☆（＾～＾）
        xs = Random.Range(-1f, 1f);

        r2d.velocity = new Vector2(xs, Random.Range(0, 0.1f));
        r2d.angularVelocity = xs * -100;  //x　はランダムな値か
    }


    protected override void EnemyDestroy(string TriggerName)
    {
        GameObject enemy = (GameObject)Instantiate(pf_enemy_bomb, t.position, Quaternion.identity);
        enemy.layer = gameObject.layer;

        gameObject.layer = 20;


        DestroyMe();
    }
}
