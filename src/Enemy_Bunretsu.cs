/*
 * Enemy that, when destroyed, splits into two copies of pf_enemy_self unless bunretsu_stop_flg is
 * set or the trigger is "ground". The copies inherit the friend flag and poison count.
 * SetFriendBunretsu turns an object into an ally by flipping its gravity and knockback.
 */
using UnityEngine;

//爆裂君
public class Enemy_Bunretsu : EnemyBase
{
    public bool bunretsu_stop_flg;
    public GameObject pf_enemy_self;

    protected override void EnemyAwake()
    {
        xs = UnityEngine.Random.Range(-1.0f, 1.0f);
        r2d.velocity = new Vector2(xs, UnityEngine.Random.Range(0.0f, 0.1f));
        r2d.angularVelocity = xs * -100;

    }

    protected override void EnemyDestroy(string TriggerName)
    {

        // The copies take the parent's position and rotation, and the matching count display is
        // refreshed; the parent moves to layer 20 and is removed without running base
        // EnemyDestroy.
        if (!bunretsu_stop_flg && TriggerName != "ground")
        {
            GameObject obj = (GameObject)Instantiate(pf_enemy_self, t.position, t.rotation);
            obj.GetComponent<Enemy_Bunretsu>().SetFriendBunretsu(this.friend_flg);
            obj.GetComponent<Enemy_Bunretsu>().poison_count = this.poison_count;
            GameObject obj1 = (GameObject)Instantiate(pf_enemy_self, t.position, t.rotation);
            obj1.GetComponent<Enemy_Bunretsu>().SetFriendBunretsu(this.friend_flg);
            obj1.GetComponent<Enemy_Bunretsu>().poison_count = this.poison_count;
            if (this.friend_flg)
            {
                battle.UnitCountDisp();
            }
            else
            {
                battle.EnemyCountDisp();
            }
            this.gameObject.layer = 20;
            DestroyMe();

        }
        else
        {
            base.EnemyDestroy(TriggerName);
        }

    }

    public void SetFriendBunretsu(bool set_friend_flg)
    {
        friend_flg = set_friend_flg;
        if (friend_flg)
        {
            //味方爆裂くん
            SetSpriteFriendColor();

            this.tag = "Friend";
            this.gameObject.layer = LayerMask.NameToLayer("FriendEnemy");
            //さかさまになるのでスケール負
            r2d.gravityScale = -r2d.gravityScale;
            KnockBack = -KnockBack;



        }
    }
}
