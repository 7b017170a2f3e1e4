/*
 * Handles a short parry window against enemy bullets. Init opens the window at most once per real
 * second and sets its length from the player's status. Update closes it as unscaled time runs out.
 * While the window is open, each enemy bullet it touches plays hit feedback and is either turned
 * into a player bullet or erased.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Parry : MonoBehaviour
{
	public void Init()
	{
		// Within one real second of the last opening, the window is not reopened and parryTime
		// becomes -1, so the next Update deactivates it.
		if (this.LastParryTime + 1f <= Time.realtimeSinceStartup)
		{
			this.LastParryTime = Time.realtimeSinceStartup;
			base.gameObject.SetActive(true);
			this.parryTime = Player.I.status.parryTime;
			base.transform.localPosition = Vector3.zero;
			return;
		}
		this.parryTime = -1f;
	}

	private void Update()
	{
		// Uses unscaled time so that hit stop or slow motion does not lengthen the window.
		this.parryTime -= Time.unscaledDeltaTime;
		if (this.parryTime <= 0f)
		{
			base.gameObject.SetActive(false);
		}
	}

	private void OnTriggerStay2D(Collider2D _col)
	{
		// The Bullet component is looked up on the collider's parent, not on the collider itself.
		Bullet bullet = _col.transform.parent.GetComponent<Bullet>();
		if (bullet == null)
		{
			return;
		}
		// Only enemy bullets whose isBreak is not 3 are parried; all others pass through
		// untouched.
		if (bullet.m_attack.status.owner != AttackStatus.OwnerEnum.EnemyBullet || bullet.m_attack.status.isBreak == 3)
		{
			return;
		}
		// Feedback plays before the type check, so bullets that are then erased still trigger
		// sound, hit stop, shake and effects.
		Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Attack);
		SoundManager.I.PlaySE(SELabel.parry, 1f, 0f);
		Maingame.I.HitStop(0.1f, 0f, true, false);
		CameraController.I.Shake(20f, 0.1f);
		// Maps each enemy bullet type to a player type; types with no entry are erased instead of
		// reflected.
		Bullet.TypeEnum bulletType = Bullet.TypeEnum.Knife0;
		Player.I.UseItemAnimation(Player.I.transform.localScale, ItemData.TypeEnum.subWepon);
		EffectManager.I.StartEffect(EffectManager.effectType.Critical1, bullet.transform.position - Vector3.forward * 10f, Vector3.one, UnityEngine.Random.Range(-60, 60), true, null);
		EffectManager.I.StartEffect(EffectManager.effectType.LightSmall, bullet.transform.position + Vector3.forward * (-Maingame.BULLETZPOS + 10f), new Vector3(UnityEngine.Random.Range(0, 2) * 2 - 1, 1f, 1f), UnityEngine.Random.Range(0, 90), true, null);
		switch (bullet.type)
		{
		case Bullet.TypeEnum.EnemyKnife0:
			bulletType = Bullet.TypeEnum.Knife0;
			break;
		case Bullet.TypeEnum.EnemyKnife1:
			bulletType = Bullet.TypeEnum.Knife1;
			break;
		case Bullet.TypeEnum.EnemyArrow0:
			bulletType = Bullet.TypeEnum.Knife1;
			break;
		case Bullet.TypeEnum.EnemyFire:
			bulletType = Bullet.TypeEnum.Fire;
			break;
		case Bullet.TypeEnum.EnemyShot0:
			bulletType = Bullet.TypeEnum.Fire;
			break;
		case Bullet.TypeEnum.EnemySyuriken0:
			bulletType = Bullet.TypeEnum.Syuriken0;
			break;
		case Bullet.TypeEnum.EnemySyuriken1:
			bulletType = Bullet.TypeEnum.Syuriken1;
			break;
		default:
			bullet.EraceBullet(false);
			return;
		}
		// Turns the bullet around by 180 degrees, then re-initialises it as a player bullet. Its
		// damage is the player's subAttack minus the bullet's own attack, and it keeps the
		// bullet's abnormal condition and that condition's time.
		bullet.transform.Rotate(new Vector3(0f, 0f, 180f));
		bullet.Init(bulletType, Player.I.status.subAttack - bullet.m_attack.status.attack, 500f, Bullet.MotionEnum.Straight, 0f, AttackStatus.OwnerEnum.PlayerBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1f), bullet.m_attack.status.abnormalCondition, bullet.m_attack.status.abnormalConditionTime, true);
	}

	public float parryTime;

	public float LastParryTime;
}
