/*
 * A capsule that falls under physics until it enters the trigger GachaGet, then becomes kinematic
 * and flies toward the world origin, spinning and growing; near the origin it plays its open
 * animation, and GachaOpenAnimeEnd passes it to Gacha.OpenGacha and destroys it.
 */
using UnityEngine;

public class GachaBall : MonoBehaviour {

	Transform t, nt;
	Animator anim;
	Gacha sceneManager;

	public int UnitID = -1;
	public int ItemID = -1;
	public int UnlockID = -1;
	/// <summary>
	/// 0 while falling, 1 while flying, 2 once opened.
	/// </summary>
	int OpenFlg;

	float xs, ys;
	float tx, ty;

	void Awake () {
		t = transform;
		nt = t.FindChild ("nakami_center");
		anim = GetComponent<Animator> ();
		sceneManager = GameObject.Find ("SceneManager").GetComponent<Gacha>();
	}


	void FixedUpdate () {
		nt.rotation = Quaternion.Euler (new Vector3 (0f, 0f, 0f));
		if (OpenFlg == 1) {
			// tx and ty are never set, so the target is the origin: speed gains 0.002 per step
			// toward it and loses 0.0005 toward zero, a damped pull.
			if (t.position.x > tx) {
				xs -= 0.002f;
			} else if (t.position.x < tx) {
				xs += 0.002f;
			}

			if (t.position.y > ty) {
				ys -= 0.002f;
			} else if (t.position.y < ty) {
				ys += 0.002f;
			}
			if (xs > 0) {
				xs -= 0.0005f;
			} else if (xs < 0) {
				xs += 0.0005f;
			}
			if (ys > 0) {
				ys -= 0.0005f;
			} else if (ys < 0) {
				ys += 0.0005f;
			}
			t.position = new Vector3 (t.position.x + xs, t.position.y + ys, 0f);

			t.rotation = Quaternion.Euler (new Vector3 (0f, 0f, t.localEulerAngles.z - 5f));
			// Growing 0.01 per step takes a scale-1 capsule to 2 in 100 steps.
			if (t.localScale.x < 2f) {
				t.localScale = new Vector3 (t.localScale.x + 0.01f, t.localScale.y + 0.01f, 1f);
			}

			float dist = Vector3.Distance (t.position, Vector3.zero);
			if (dist < 0.2f) {
				OpenFlg = 2;
				ADX2SoundManager.instance.PlaySe ("SE_GACHA_GET");
				anim.SetTrigger ("Open");
			}
		}
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.name == "GachaDropSound") {
			ADX2SoundManager.instance.PlaySe ("SE_GACHA_DROP");
		} else if (col.name == "GachaGet") {
			OpenFlg = 1;
			gameObject.GetComponent<Rigidbody2D> ().isKinematic = true;
			gameObject.layer = LayerMask.NameToLayer ("UI");

			// レイヤーソート調整（全関連対象モノ）
			SpriteRenderer[] spRenderer = GetComponentsInChildren<SpriteRenderer> (true);
			foreach (SpriteRenderer sRender in spRenderer) {
				sRender.sortingLayerName = "UI";
				sRender.sortingOrder += 100;
			}
		}
	}

	public void GachaOpenAnimeEnd () {
		sceneManager.OpenGacha (gameObject);
		GameObject.Destroy (gameObject);
	}
}
