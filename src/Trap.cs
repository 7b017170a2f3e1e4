/*
 * Sets up one trap and runs its behaviour each frame in a Unity scene. Init must run first: it
 * plays the clip for the trap's type, builds a damage status from a per-type table scaled by stage
 * or infinity-room score, tints the sub sprite by depth, and starts at most one behaviour
 * coroutine for types that move or spawn things. The coroutines then share the type, the animation
 * states and m_replayTime, rewriting type to switch clips. FallingFloor depends on isTouchPlayer
 * being changed from outside, and several loops run until the object is deactivated.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Trap : MonoBehaviour
{
	/// <summary>
	/// Animation clips are indexed by the numeric type, so each type value must have a clip at that
	/// index. A nonzero _trapAttack replaces the table damage before scaling.
	/// </summary>
	public void Init(TrapManager.Type _type, bool _isCheckErace, float _trapAttack = 0f)
	{
		this.type = _type;
		this.m_simpleAnimation.PlayIndex((int)this.type);
		int attackNum = 2;
		AttackStatus.AbnormalEnum ab = AttackStatus.AbnormalEnum.Null;
		float abLength = 0f;
		// Damage is stored as a negative number; types not listed in the switch keep this -10 and
		// these other defaults.
		float attack = -10f;
		bool isFlipX = true;
		bool isAttackStay = false;
		// The minimap marker and material 0 are reset on every call, so only the ice, water, mist
		// and air cases hide the marker and only the water cases keep material 1.
		this.m_minimap.SetActive(true);
		this.m_sprite.material = this.m_material[0];
		switch (this.type)
		{
		case TrapManager.Type.Sow1S:
		case TrapManager.Type.Sow1M:
		case TrapManager.Type.Sow1L:
		case TrapManager.Type.Needle1:
			attack = -30f;
			ab = AttackStatus.AbnormalEnum.Poison;
			abLength = 30f;
			break;
		case TrapManager.Type.Pendulum0S:
		case TrapManager.Type.Pendulum0M:
		case TrapManager.Type.Pendulum0L:
		case TrapManager.Type.NeedleDinamic0:
			attack = -20f;
			break;
		case TrapManager.Type.Pendulum1S:
		case TrapManager.Type.Pendulum1M:
		case TrapManager.Type.Pendulum1L:
		case TrapManager.Type.NeedleDinamic1:
			attack = -60f;
			break;
		case TrapManager.Type.CreateLightSide:
		case TrapManager.Type.Terrace:
			isFlipX = false;
			break;
		case TrapManager.Type.Sow0:
		case TrapManager.Type.Sow1:
			isAttackStay = true;
			break;
		case TrapManager.Type.IceFloor0:
		case TrapManager.Type.IceFloor1:
			isAttackStay = true;
			ab = AttackStatus.AbnormalEnum.FrictionDown;
			attack = 0f;
			abLength = 0.01f;
			this.m_minimap.SetActive(false);
			break;
		case TrapManager.Type.Mist:
			attack = 0f;
			this.m_minimap.SetActive(false);
			break;
		case TrapManager.Type.PoisonMist:
			attack = -5f;
			ab = AttackStatus.AbnormalEnum.Poison;
			abLength = 30f;
			break;
		case TrapManager.Type.Water0:
		case TrapManager.Type.Water1:
		case TrapManager.Type.Water2:
			isAttackStay = true;
			ab = AttackStatus.AbnormalEnum.Water;
			attack = 0f;
			abLength = 0.01f;
			this.m_minimap.SetActive(false);
			this.m_sprite.material = this.m_material[1];
			break;
		case TrapManager.Type.Air:
			attack = 0f;
			ab = AttackStatus.AbnormalEnum.Air;
			abLength = 0.01f;
			this.m_minimap.SetActive(false);
			break;
		}
		// Because 0 means "no override", this parameter cannot force a trap's damage to zero.
		if (_trapAttack != 0f)
		{
			attack = _trapAttack;
		}
		// Damage scales with depth: at stageNum 4, addNum is 4/2+1 = 3, so a Pendulum1M hits for
		// -60*3 = -180.
		float addNum = Maingame.I.stageNum / 2f + 1f;
		Maingame.FloorType floorType = Maingame.I.StageNumToFloorType();
		// Infinity floors scale by that room's score instead, e.g. a score of 250 gives 250/100+1
		// = 3.5.
		if (floorType == Maingame.FloorType.UpInfinity || floorType == Maingame.FloorType.DownInfinity)
		{
			addNum = RiseRoomInfinity.I.score / 100f + 1f;
		}
		else if (floorType == Maingame.FloorType.RightInfinity || floorType == Maingame.FloorType.LeftInfinity)
		{
			addNum = SideRoomInfinity.I.score / 100f + 1f;
		}
		this.attack.Init(new AttackStatus(attack * addNum, attackNum, AttackStatus.OwnerEnum.Trap, false, ab, abLength, isAttackStay, false), true);
		bool isCheckErace = _isCheckErace;
		if (isCheckErace)
		{
			base.StartCoroutine(this.CheckErace());
		}
		if (isFlipX)
		{
			// Each trap that allows flipping has an even chance of facing either way.
			this.m_sprite.flipX = (UnityEngine.Random.Range(0, 2) == 0);
		}
		Color color = BGObjManager.I.OffsetColor(GameManager.I.StageNumToWallType(Maingame.I.stageNum));
		// The blend factor grows with depth: z = 50 gives t = 0.5, halfway to the wall colour,
		// while any z at or below 0 gives t <= 0, which Color.Lerp clamps, leaving plain gray.
		if (this.m_subSprite.transform.position.z > -100f)
		{
			this.m_subSprite.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1f), color, this.m_subSprite.transform.position.z / 100f);
		}
		else
		{
			this.m_subSprite.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1f), color, this.m_subSprite.transform.position.z / 300f);
		}
		// Only the types listed below get a behaviour coroutine; the rest stay as static hazards
		// driven by their clip and attack.
		TrapManager.Type type = this.type;
		switch (type)
		{
		case TrapManager.Type.FlameThrower:
			this.m_replayTime = UnityEngine.Random.Range(2f, 4f);
			base.StartCoroutine(this.FlameThrower());
			break;
		case TrapManager.Type.FallingFloor:
			base.StartCoroutine(this.FallingFloor());
			break;
		case TrapManager.Type.KnifeTrap:
		case TrapManager.Type.KnifeTrapAttack:
			base.StartCoroutine(this.KnifeTrap());
			break;
		case TrapManager.Type.vanishStone:
		case TrapManager.Type.vanishStoneVanish:
		case TrapManager.Type.vanishStoneVisible:
			base.StartCoroutine(this.VanishStone());
			break;
		case TrapManager.Type.CreateLight:
			base.StartCoroutine(this.CreateLight(Vector3.up * 60f));
			break;
		case TrapManager.Type.CreateLightSide:
			// The sideways offset is multiplied by localScale.x, so a mirrored trap drops its item
			// on the other side.
			base.StartCoroutine(this.CreateLight(Vector3.right * base.transform.localScale.x * 18f + Vector3.up * 28f));
			break;
		case TrapManager.Type.Needle0:
		case TrapManager.Type.Needle1:
		case TrapManager.Type.PoisonMist:
			// Each needle or poison-mist trap draws its own pause of 1 to 5 seconds, so
			// neighbouring traps fall out of step.
			this.m_replayTime = UnityEngine.Random.Range(1f, 5f);
			base.StartCoroutine(this.WaitReplay());
			break;
		case TrapManager.Type.Air:
			base.StartCoroutine(this.Air());
			break;
		}
	}

	/// <summary>
	/// The pause timer only runs once the clip has finished (normalizedTime &gt;= 1); with a 3 s
	/// replay time the clip plays, waits 3 s, then restarts from 0.
	/// </summary>
	private IEnumerator WaitReplay()
	{
		float time = 0f;
		while (this.gameObject.activeSelf)
		{
			if (time > this.m_replayTime)
			{
				this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
				time = 0f;
			}
			if (this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime >= 1f)
			{
				time += Time.deltaTime;
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Uses three states: 0 idles at the last frame until the player is within 300 units for
	/// m_replayTime seconds, 1 plays the clip to a fixed time, holds it there and fires bullets,
	/// and 2 lets the clip finish before returning to 0. The firing length is drawn once here, so a
	/// trap keeps it for its whole life.
	/// </summary>
	private IEnumerator FlameThrower()
	{
		float time = 0f;
		float attackTimer = 10f;
		float attackLengthPlusInit = UnityEngine.Random.Range(0.5f, 2f);
		float attackLengthPlusTimer = 0f;
		bool isAttackCheck = false;
		// Rotation is rounded to quarter turns: 90° gives surface 1 and flips the sprite, 270°
		// gives 3 and unflips it, and 0° or 180° keep the random flip from Init.
		int surface = Mathf.RoundToInt(base.transform.eulerAngles.z / 90f);
		if (surface != 1)
		{
			if (surface == 3)
			{
				this.m_sprite.flipX = false;
			}
		}
		else
		{
			this.m_sprite.flipX = true;
		}
		int state = 0;
		// Parking at the last frame with speed 0 shows the idle pose until the first attack.
		this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 1f;
		this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 0f;
		// Nothing fires until the floor change is finished and the game is in play or the
		// inventory is open.
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			yield return null;
		}
		while (this.gameObject.activeSelf)
		{
			if (state != 0)
			{
				if (state != 1)
				{
					if (state == 2)
					{
						if (this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime >= 1f)
						{
							this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 1f;
							this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 0f;
							state = 0;
						}
					}
				}
				else
				{
					// Once the clip reaches this time it is frozen at a slightly later fixed time
					// and stays there while bullets fire.
					if (this.m_simpleAnimation.GetStateIndex((int)this.type).time >= 0.16666667f && !isAttackCheck)
					{
						isAttackCheck = true;
						this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 0f;
						this.m_simpleAnimation.GetStateIndex((int)this.type).time = 0.18333334f;
					}
					if (isAttackCheck)
					{
						attackTimer += Time.deltaTime;
						attackLengthPlusTimer += Time.deltaTime;
						// Bullets fire every 0.2 s; attackTimer is set to 1 on entering state 1,
						// so the first bullet leaves on the first frame after the freeze.
						if ((double)attackTimer >= 0.2)
						{
							float pow = 200f;
							// The stored damage is negated to the positive value the bullet takes,
							// and the trap's ailment and its duration go with it; the angle 90 +
							// surface*90 follows the trap's rotation.
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, base.transform.position + base.transform.up * 10f, 90 + surface * 90, -this.attack.status.attack, Bullet.MotionEnum.Straight, 0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1f), this.attack.status.abnormalCondition, this.attack.status.abnormalConditionTime, 1f, pow);
							attackTimer = 0f;
						}
						if (attackLengthPlusTimer > attackLengthPlusInit)
						{
							state = 2;
							time = 0f;
							this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
							isAttackCheck = false;
						}
					}
				}
			}
			else
			{
				// The idle timer only advances while the player is within 300 units, so a distant
				// trap never starts an attack.
				if (Vector2.Distance(base.transform.position, Player.I.transform.position) < 300f)
				{
					time += Time.deltaTime;
					if (time > this.m_replayTime)
					{
						this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
						this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
						time = 0f;
						state = 1;
						isAttackCheck = false;
						attackTimer = 1f;
						attackLengthPlusTimer = 0f;
					}
				}
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Needs isTouchPlayer to go from 0 to 1 and then to any other value. Touching nudges the clip
	/// forward and holds it, leaving plays the fall, and a dust effect follows after a short delay.
	/// The coroutine runs once.
	/// </summary>
	private IEnumerator FallingFloor()
	{
		this.isTouchPlayer = 0;
		this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
		this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 0f;
		while (this.isTouchPlayer == 0)
		{
			yield return null;
		}
		this.m_simpleAnimation.GetStateIndex((int)this.type).time = 0.016666668f;
		this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 0f;
		while (this.isTouchPlayer == 1)
		{
			yield return null;
		}
		this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
		yield return new WaitForSeconds(0.033333335f);
		ParticleManager.I.StartEffect(ParticleManager.TypeEnum.FallingFloor, base.transform.position, Vector2.one, 0f, 2f, null);
		yield break;
	}

	/// <summary>
	/// Checks each frame whether the player stands within 50 units sideways and 0 to 200 units in
	/// front of the trap's face, where surface 0 faces up, 1 left, 2 down and 3 right. On a hit it
	/// switches to the attack clip and throws one knife, then ends.
	/// </summary>
	private IEnumerator KnifeTrap()
	{
		bool isAttack = false;
		int surface = Mathf.RoundToInt(base.transform.eulerAngles.z / 90f);
		while (!isAttack)
		{
			if (surface != 0)
			{
				if (surface != 1)
				{
					if (surface != 2)
					{
						if (surface == 3)
						{
							if (Mathf.Abs(base.transform.position.y - Player.I.transform.position.y) < 50f && base.transform.position.x < Player.I.transform.position.x && Player.I.transform.position.x - base.transform.position.x < 200f)
							{
								isAttack = true;
							}
						}
					}
					else
					{
						if (Mathf.Abs(base.transform.position.x - Player.I.transform.position.x) < 50f && base.transform.position.y > Player.I.transform.position.y && base.transform.position.y - Player.I.transform.position.y < 200f)
						{
							isAttack = true;
						}
					}
				}
				else
				{
					if (Mathf.Abs(base.transform.position.y - Player.I.transform.position.y) < 50f && base.transform.position.x > Player.I.transform.position.x && base.transform.position.x - Player.I.transform.position.x < 200f)
					{
						isAttack = true;
					}
				}
			}
			else
			{
				if (Mathf.Abs(base.transform.position.x - Player.I.transform.position.x) < 50f && base.transform.position.y < Player.I.transform.position.y && Player.I.transform.position.y - base.transform.position.y < 200f)
				{
					isAttack = true;
				}
			}
			yield return null;
		}
		this.type = TrapManager.Type.KnifeTrapAttack;
		this.m_simpleAnimation.PlayIndex((int)this.type);
		this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
		this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
		// AlwaysAnimate keeps the attack clip playing even when the trap is off screen.
		this.m_simpleAnimation.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		yield return new WaitForSeconds(0.16666667f);
		// Passes a fixed 10 where FlameThrower passes its scaled damage, so the knife ignores the
		// value set up in Init.
		BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1, base.transform.position + base.transform.up * 40f, 90 + surface * 90, 10f, Bullet.MotionEnum.Straight, 0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1f), AttackStatus.AbnormalEnum.Null, 0f, 1f, 400f);
		yield break;
	}

	/// <summary>
	/// State 0 is visible and switches to the vanish clip after vanishTime; state 1 is vanished and
	/// counts toward reappearing only while the player is more than 60 units away, so the stone
	/// does not reappear on top of them. Both durations are drawn once per trap.
	/// </summary>
	private IEnumerator VanishStone()
	{
		int state = 0;
		float visibleTime = UnityEngine.Random.Range(3f, 5f);
		float vanishTime = UnityEngine.Random.Range(3f, 5f);
		float time = 0f;
		for (;;)
		{
			if (state != 0)
			{
				if (state == 1)
				{
					if (Vector2.Distance(base.transform.position, Player.I.transform.position) > 60f)
					{
						time += Time.deltaTime;
						if (visibleTime < time)
						{
							this.type = TrapManager.Type.vanishStoneVisible;
							this.m_simpleAnimation.PlayIndex((int)this.type);
							this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
							this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
							state = 0;
							time = 0f;
						}
					}
				}
			}
			else
			{
				time += Time.deltaTime;
				if (vanishTime < time)
				{
					this.type = TrapManager.Type.vanishStoneVanish;
					this.m_simpleAnimation.PlayIndex((int)this.type);
					this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
					this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
					state = 1;
					time = 0f;
				}
				// When the clip at state index 27 is nearly done, the trap switches to the plain
				// vanishStone clip and restarts it.
				if ((double)this.m_simpleAnimation.GetStateIndex(27).normalizedTime > 0.98)
				{
					this.type = TrapManager.Type.vanishStone;
					this.m_simpleAnimation.PlayIndex((int)this.type);
					this.m_simpleAnimation.GetStateIndex((int)this.type).speed = 1f;
					this.m_simpleAnimation.GetStateIndex((int)this.type).normalizedTime = 0f;
				}
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Yields each frame while the object is active and has no other effect.
	/// </summary>
	private IEnumerator CheckErace()
	{
		while (this.gameObject.activeSelf)
		{
			yield return null;
		}
		yield break;
	}

	private IEnumerator CreateLight(Vector3 _offsetPos)
	{
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			yield return null;
		}
		// Starting at 40 means the first item spawns one frame after play begins.
		float timer = 40f;
		for (;;)
		{
			if (timer > 40f)
			{
				// After each spawn the timer restarts at a whole number from 0 to 29, so the next
				// item comes 11 to 40 seconds later; a roll of 25 gives 15 s.
				timer = UnityEngine.Random.Range(0, 30);
				// The item is found by its key in the item database and placed at the trap plus
				// the offset given by Init.
				ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("松明"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), base.transform.position + _offsetPos, false, true, -1);
			}
			timer += Time.deltaTime;
			yield return null;
		}
		yield break;
	}

	private IEnumerator Air()
	{
		float timer = 0f;
		while (true)
		{
			timer += Time.deltaTime;
			if (timer > 0.5f)
			{
				timer = 0f;
				// Every 0.5 s a bubble of random scale 1.5 to 2 spawns 10 units nearer the camera
				// than the trap.
				ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Bubble, base.transform.position - Vector3.forward * 10f, Vector3.one * UnityEngine.Random.Range(1.5f, 2f), 0f, 2f, null);
			}
			yield return null;
		}
		yield break;
	}

	[SerializeField]
	private Attack attack;

	[SerializeField]
	private SpriteRenderer m_sprite;

	[SerializeField]
	private SpriteRenderer m_subSprite;

	[SerializeField]
	private SimpleAnimation m_simpleAnimation;

	[SerializeField]
	private GameObject m_minimap;

	[SerializeField]
	private Material[] m_material;

	/// <summary>
	/// Pause between plays for WaitReplay and FlameThrower, set in Init only for the types that use
	/// it.
	/// </summary>
	private float m_replayTime;

	/// <summary>
	/// Also the animation index; coroutines rewrite it to switch clips, so its value after Init may
	/// differ from the type passed in.
	/// </summary>
	public TrapManager.Type type;

	/// <summary>
	/// Read only by FallingFloor, which expects 0 before contact, 1 during it and any other value
	/// after.
	/// </summary>
	public int isTouchPlayer;
}
