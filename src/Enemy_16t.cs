/*
 * An enemy that starts with no sideways speed and rises at speed 1. It costs the ground 5 on
 * landing. Anything it touches that has a TamaBase, Wall or EnemyBase is set to 1 HP before this
 * enemy takes the hit itself.
 */
using UnityEngine;

public class Enemy_16t : EnemyBase
{
	
	protected override void EnemyAwake()
	{
		xs=0f;

		r2d.velocity = new Vector2(xs, 1f);
	}
	
	protected override void OnTriggerEnter2D(Collider2D col)
	{
		string colTag = col.tag;

		if (colTag == "Ground")
		{
			ADX2SoundManager.instance.PlaySe("SE_ENEMY_GROUND");

			battle.GroundDamage(5);
			EnemyDestroy("ringout");

		}
		else
		{
			// 触れたものは一撃で消えるようにしておく☆（＾～＾）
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
				enemy.HP = 1;
			}
			Damaged(colTag, col.gameObject.layer);
		}
	}

}
