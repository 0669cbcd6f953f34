/*
 * Target enemy whose EnemyAwake sets no velocity. Anything it touches is weakened as in BossHone.
 * It dies through EnemyDestroy("ringout") with the boss death sound.
 */
using UnityEngine;

//マト君

public class Enemy_Mato : EnemyBase
{
    int damage;

    protected override void EnemyAwake()
    {

    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        //壁やタマを削除したり魚の動き変えたり
        TamaBase tama = col.gameObject.GetComponent<TamaBase>();
        if (tama != null)
        {
            tama.HP = 1;
        }

        Wall wall = col.gameObject.GetComponent<Wall>();
        if (wall != null)
        {
            wall.HP = 1;
        }

        EnemyBase enemy = col.gameObject.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            // Integer halving, so an enemy with 3 HP drops to 1.
            enemy.HP = enemy.HP / 2;
        }

        base.OnTriggerEnter2D(col);
    }

    protected override void Damaged(string colTag, int colLayer)
    {
        //ダメージ取る場合の処理
        if (colTag == "Poison_Time")
        {
            //毒時間だけ毒ダメージ
            ADX2SoundManager.instance.PlaySe("SE_POISON");
            Instantiate(pf_poison, t.position, Quaternion.identity);
        }
        else if (colTag == "AddDamage" || colTag == "AddBomb" || colTag == "KnockBack" || colTag == "AddIce")
        {
            // These tags cost two HP per hit in all, one here and one below.
            HP--;
            damage++;
        }
        else if (colTag == "AddPoison")
        {
            poison_count += 3;
        }
        else if (colTag == "AddThunder")
        {
           CreateThunder();
        }

        damage++;

        //魚はやわい
        HP--;

        // While HP remains, only the hit sound and animation play; there is no rage cycle.
        if (HP > 0)
        {
            ADX2SoundManager.instance.PlaySe(se_que_name);
            anim.SetTrigger("yarare");
        }
        else
        {
            ADX2SoundManager.instance.PlaySe("SE_BOSS_DEAD");
            EnemyDestroy("ringout");
        }


    }




}
