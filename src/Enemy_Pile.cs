/*
 * Enemy that moves straight vertically and reacts to hits with a pile animation; PileSound plays
 * SE_LANCE.
 */
using UnityEngine;

//ツラヌキ君

public class Enemy_Pile : EnemyBase
{

    protected override void EnemyAwake()
    {


        xs = 0;
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));

    }

    protected override void Damaged(string colTag, int colLayer)
    {

        // Checked before base.Damaged lowers HP, so a hit at 3 HP still triggers the pile; the
        // pile child takes this object's layer.
        if (HP > 2 && this.gameObject.layer != 20)
        {
            t.FindChild("pile").gameObject.layer = this.gameObject.layer;
            anim.SetTrigger("pile");
        }
        base.Damaged(colTag, colLayer);

    }

    protected override void EnemyDestroy(string TriggerName)
    {
        // pile_quit is set before base.EnemyDestroy runs.
        anim.SetTrigger("pile_quit");
        base.EnemyDestroy(TriggerName);
    }



    //for ANIMEVENT
    public void PileSound()
    {
        ADX2SoundManager.instance.PlaySe("SE_LANCE");
    }
}
