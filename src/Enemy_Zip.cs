/*
 * An enemy drifting at a random speed and spinning against its horizontal direction, which grows
 * by 0.1 per hit up to scale 1 unless frozen.
 */
using UnityEngine;

public class Enemy_Zip : EnemyBase {
	protected override void EnemyAwake() {
		xs = Random.Range (-1f, 1f);
		r2d.velocity = new Vector2 (xs, Random.Range (0f, 0.1f));
		r2d.angularVelocity = xs * -100f;
	}

	protected override void Damaged (string colTag, int colLayer) {
		if (!ice_flg) {
			// A scale of 0.95 becomes 1.05 in one hit; the next hit snaps it back to 1.
			if (t.localScale.x < 1f) {
				t.localScale = new Vector3 (t.localScale.x + 0.1f, t.localScale.y + 0.1f, 1f);
			} else {
				t.localScale = new Vector3 (1f, 1f, 1f);
			}
		}
		base.Damaged (colTag, colLayer);
	}
}
