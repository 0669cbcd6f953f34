/*
 * Models a destructible wall placed in battle. It starts as a faded preview on layer 20, with its
 * starting HP stored as the maximum. SetComplete makes it opaque, moves it to layer 10 and sets
 * nearby Unit-layer objects' ground_check_mode to 2. Each trigger enter or stay costs one HP and
 * plays a damage-stage animation; at zero HP the wall plays delete, returns to layer 20 and sets
 * objects on top of it to mode 1. DestroyMe retags the wall, updates the unit count and destroys
 * it.
 */
using UnityEngine;

/**
 * ウォールクラス
 */
public class Wall : MonoBehaviour
{
	// パブリック変数
	public int HP;
	public int se_flg; // 1 : METAL 2 : WOOD
	// プロテクトな変数
	protected int HP_MAX;
	protected int tama_layer_mask;
	protected Transform t;
	protected Animator anim;
	protected Battle sceneManager;

	// アウェイク関数
	protected virtual void Awake()
	{
		// Transform型を取得
		t = transform;
		// アニメーターのキャッシュを生成
		anim = GetComponent<Animator>();

		sceneManager = GameObject.Find("SceneManager").GetComponent<Battle>();

		// 玉レイヤー取得
		tama_layer_mask = 1 << LayerMask.NameToLayer("Unit");

		// スプライト透明度設定
		SetSpriteAlpha(0.3f);
		// レイヤー設定
		gameObject.layer = 20; // SetUnit中

		// HP保存
		HP_MAX = HP;
	}

	// スタート関数
	protected virtual void Start()
	{
	}

	// アップデート
	protected virtual void Update()
	{
		// レイヤーがSetUnit中なら
		if (gameObject.layer == 20)
		{
			// 処理終了
			return;
		}
	}

	// フィックスドアップデート
	protected virtual void FixedUpdate()
	{
	}

	// ダメージ処理
	protected virtual void Damaged()
	{
		// HPチェック
		if (HP <= 0)
		{
			// Zero HP returns early, so stay triggers after destruction do no further damage.
			return;
		}

		// アニメを実行
		anim.SetTrigger("hit");

		// HP減算
		HP--;

		// HP判定
		float hp_per = (float)HP / HP_MAX;

		// For example, with HP_MAX 10 and HP now 3, hp_per is 0.3 and damage3 fires; at 9 of 10
		// (0.9) no stage trigger fires.
		if (HP == 0)
		{
			anim.SetTrigger("delete");
			// レイヤーをSetUnit中に変更
			gameObject.layer = 20;

			// 演出
			if (se_flg == 2)
			{
				ADX2SoundManager.instance.PlaySe("SE_GRASS");
			}

			// 玉を検索
			Vector2 p1 = new Vector2(t.position.x - 0.4f, t.position.y + 0.3f);
			// The search box is 0.8 wide and only 0.3 to 0.4 above the wall's centre, so it
			// catches objects resting on top.
			Vector2 p2 = new Vector2(t.position.x + 0.4f, t.position.y + 0.4f);
			Collider2D[] cols = Physics2D.OverlapAreaAll(p1, p2, tama_layer_mask);
			foreach (Collider2D col in cols)
			{
				TamaBase s_tama = col.gameObject.GetComponent<TamaBase>();
				if (s_tama == null)
				{
					Debug.Log(col.gameObject.name);
					continue;
				}
				s_tama.ground_check_mode = 1;
			}
		}
		else if (hp_per <= 0.2f)
		{
			anim.SetTrigger("damage4");
		}
		else if (hp_per <= 0.4f)
		{
			anim.SetTrigger("damage3");
		}
		else if (hp_per <= 0.6f)
		{
			anim.SetTrigger("damage2");
		}
		else if (hp_per <= 0.8f)
		{
			anim.SetTrigger("damage1");
		}

		// SE
		if (se_flg == 1)
		{
			ADX2SoundManager.instance.PlaySe("SE_METAL");
		}
	}

	// トリガー2D関数
	protected virtual void OnTriggerEnter2D(Collider2D col)
	{
		// ダメージ
		Damaged();
	}

	// トリガー2dステイ関数
	protected virtual void OnTriggerStay2D(Collider2D col)
	{
		// ダメージ
		Damaged();
	}

	// スプライトオーダー設定
	public virtual void SetSpriteOrder(int spriteOrderAdjust)
	{
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer spr in sprites)
		{
			// Keeps only the last digit of each existing order and adds the offset; for example,
			// 27 with an offset of 40 becomes 47.
			spr.sortingOrder = spr.sortingOrder % 10 + spriteOrderAdjust;
		}
	}

	// スプライト透明度設定
	protected virtual void SetSpriteAlpha(float alpha)
	{
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spr in sprites)
		{
			spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
		}
	}

	// 完成関数
	public virtual void SetComplete()
	{
		// スプライト透明度設定
		SetSpriteAlpha(1.0f);
		// レイヤー設定
		gameObject.layer = 10; // 実行中

		// 玉を検索
		Vector2 p1 = new Vector2(t.position.x - 0.4f, t.position.y - 0.4f);
		// This box is 0.8 by 0.8 and centred on the wall.
		Vector2 p2 = new Vector2(t.position.x + 0.4f, t.position.y + 0.4f);
		Collider2D[] cols = Physics2D.OverlapAreaAll(p1, p2, tama_layer_mask);
		foreach (Collider2D col in cols)
		{
			TamaBase s_tama = col.gameObject.GetComponent<TamaBase>();
			if (s_tama != null)
			{
				s_tama.ground_check_mode = 2;
			}
		}
	}

	// デストロイ関数
	public virtual void DestroyMe()
	{
		// タグ取り替え
		tag = "Ringout";
		// ユニット数更新
		sceneManager.UnitCountDisp();
		// GameObject破棄
		Destroy(gameObject);
	}
}
