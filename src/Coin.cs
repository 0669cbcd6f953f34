/*
 * Coin projectile: pushed once along its starting z angle. It pays add_gold to the Battle
 * component when it touches "Ground", and plays a hit animation at a random angle on anything
 * else. Either way it then becomes kinematic and moves to layer 20.
 */
using UnityEngine;
///
///　Coinクラス：コイン
///
///コインの加算所持金処理を記述しています。
///	

public class Coin : MonoBehaviour
{
	//自身のTransfrom
	Transform t;
	//コインの加算金額
	public int add_gold = 1;
	//加速力
	public float add_force = 0.025f;
	//自身のアニメーターコンポーネント
	Animator anim;
	//自身のリジッドコンポーネント
	Rigidbody2D r2d;
	//規定クラスコンポーネント
	protected Battle battle;	// 規定用クラスの取得

	///
	/// Awake:初期化処理を記述しています。
	/// 
	void Awake()
	{
		t = transform;
		anim = GetComponent<Animator>();
		r2d = GetComponent<Rigidbody2D>();

		Vector2 v = new Vector2(Mathf.Cos(t.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(t.localEulerAngles.z * Mathf.Deg2Rad));
 
		r2d.AddForce(v * add_force);

        // An object tagged "GameManager" with a Battle component must exist when the coin wakes,
        // or this line throws.
        battle = GameObject.FindGameObjectWithTag("GameManager").GetComponent<Battle>();
    }

    void Update()
    {

    }

    ///
    /// OnTriggerEnter2D:接触判定処理を記述しています。
    /// 
    /// <param name="col">Col.</param>
    void OnTriggerEnter2D(Collider2D col)
	{
		//地べたについて入ればアニメを変え、バトル側にお金を足して帰る
		if(col.tag == "Ground"){
			anim.SetTrigger("ground");
            ADX2SoundManager.instance.PlaySe("SE_COIN_DROP");
            // Money is added only on a trigger with the "Ground" tag.
            battle.ChangeMoney(add_gold);
        }
		else{
			//角度をランダムに決めて、ヒットアニメーションを設定
			t.localRotation = Quaternion.Euler(new Vector3(0,0,Random.Range(0,360)));
			anim.SetTrigger("hit");
		}
		
		//r2dの物理を外す
		r2d.isKinematic = true;
		
		//レイヤーを変更
		gameObject.layer = 20;
	}
	
	///
	/// DestroyMe:消去処理を記述しています。
	/// 
	public void DestroyMe()
	{
		Destroy(this.gameObject);
	}
	
}
