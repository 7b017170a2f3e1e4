/*
 * Breaks a trigger object when a collider on layer 8, 9, 11 or 12 enters it: it plays a fume
 * effect aimed along the intruder's velocity and a box sound that fades with distance, then
 * deactivates itself.
 */
using UnityEngine;

public class BreakObj : MonoBehaviour
{
	public SpriteRenderer[] spriteRenderer;

	private void OnTriggerEnter2D(Collider2D _col)
	{
		if (_col.gameObject.layer != 8 && _col.gameObject.layer != 9 && _col.gameObject.layer != 11 && _col.gameObject.layer != 12)
		{
			return;
		}

		// The Rigidbody2D is looked up on the collider's parent, then on its grandparent; with
		// neither, the effect points at Atan2(1, 0), which is 90 degrees.
		Rigidbody2D rd = _col.transform.parent.GetComponent<Rigidbody2D>();
		if (rd == null)
		{
			rd = _col.transform.parent.parent.GetComponent<Rigidbody2D>();
		}
		float particleScale = Random.Range(0.5f, 1f);
		if (rd != null)
		{
			ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10f, Vector3.one * particleScale, Mathf.Atan2(rd.velocity.y, rd.velocity.x) * Mathf.Rad2Deg);
		}
		else
		{
			ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10f, Vector3.one * particleScale, Mathf.Atan2(1, 0f) * Mathf.Rad2Deg);
		}

		// The volume is halved and falls off over 300 units: at 150 units it is (1 - 0.5) * 0.5 =
		// 0.25, and at 300 or more it is not positive, so no sound plays.
		float soundDis = Mathf.Min(1f - (Vector2.Distance(Player.I.transform.position, transform.position) / 300f), 1f) * 0.5f;
		if (soundDis > 0)
		{
			SoundManager.I.PlaySE(SELabel.box, soundDis);
		}

		gameObject.SetActive(false);
	}
}
