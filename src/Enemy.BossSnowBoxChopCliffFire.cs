/*
 * Coroutine behaviours for several enemy kinds, each a loop that adds gravity to `rigbody2D` by
 * hand, advances a local state number, and yields once per frame or physics step until the shared
 * `state` field reaches a die value. Every behaviour that takes part in combat first idles until
 * `Maingame.I` reports the floor change finished and the game is in the Game or Inventory state.
 * All of them drive the shared `m_animator`, `status`, `m_speedScale` and `m_attackSign`, and fire
 * through `BulletManager.I`. Opening a box sets `state` to Die, which is also what ends the box's
 * gravity loop. The boss ends on TrueDie and then plays its own death, drop and fade sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Enemy : MonoBehaviour
{
	/// <summary>
	/// Boss state machine with two parts per pass: an entry block that runs once whenever `_state`
	/// changes (it resets `_timer` and starts an animation), then a per-pass block that moves to
	/// the next state. The cycle is 0 idle, 1 jump start, 2 five bounces, 3 landed, 9 attack start,
	/// 10 aim, 11 fire, 12 count down, then back to 10 or on to 99, and from 99 back to 1.
	/// </summary>
	IEnumerator BossSnow()
	{
		float _timer = 0;
		int _state = 0;
		int _stateOld = -1;
		// Bounces left in the current jump sequence. State 1 resets it to 5.
		int _jumpNum = 5;
		Vector2 _jumpVector = Vector2.zero;
		// Integer `Random.Range` excludes its upper bound, so a volley has 5 to 9 shots.
		int _attackNum = Random.Range(5, 10);
		Vector2 _bulletOffset = Vector2.zero;
		// Strong initial downward speed so the boss drops onto the floor.
		rigbody2D.velocity = Vector2.down * 1000;
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
			yield return null;
		}
		while (state != StateEnum.TrueDie)
		{
			// Entry actions. Because `_timer` is cleared here, every state's timing starts from
			// zero.
			if (_state != _stateOld)
			{
				_stateOld = _state;
				_timer = 0;
				switch (_state)
				{
					case 0:
						break;
					case 1:
						m_animator.Play("jumpStart", 0, 0);
						_jumpNum = 5;
						// `Random.Range(0, 2) * 2 - 1` gives -1 or +1, so the horizontal jump
						// speed is 300 to 600 to either side. The upward speed is fixed at 400.
						_jumpVector = new(Random.Range(300f, 600f) * (Random.Range(0, 2) * 2 - 1), 400);
						break;
					case 2:
						m_animator.Play("jump", 0, 0);
						break;
					case 3:
						rigbody2D.velocity = Vector2.zero;
						m_animator.Play("rand", 0, 0);
						break;
					case 4:
						break;
					case 5:
						break;
					case 6:
						break;
					case 7:
						break;
					case 8:
						break;
					case 9:
						m_animator.Play("attackStart", 0, 0);
						_attackNum = Random.Range(5, 10);
						break;
					case 10:
						// Picks the animation and muzzle offset on the player's side: 128 up and
						// 10 toward the player.
						if (Player.I.transform.position.x < transform.position.x)
						{
							m_animator.Play("attack", 0, 0);
							_bulletOffset = new Vector2(-10,128);
						}
						else
						{
							m_animator.Play("attackRight", 0, 0);
							_bulletOffset = new Vector2(10, 128);
						}
						break;
					case 11:
						// Aim angle in degrees from the muzzle to the player.
						Vector2 _attackDiff = Player.I.transform.position - (transform.position + (Vector3)_bulletOffset);
						Vector2 _attackDir = _attackDiff.normalized;
						float _attackAngle;
						_attackAngle = Mathf.Atan2(_attackDir.y, _attackDir.x) * Mathf.Rad2Deg;
						// Adds ±30° of random spread plus a term of horizontal distance / 10,
						// which tilts the shot upward on either side. Example: with the player 300
						// to the left, dx = -300 - (-10) = -290, so an angle near 180° drops by
						// about 29°, aiming higher to the left.
						if (Player.I.transform.position.x < transform.position.x)
						{
							_attackAngle -= Random.Range(-30f, 30f) + Mathf.Abs((Player.I.transform.position.x - transform.position.x - _bulletOffset.x)/10);
						}
						else
						{
							_attackAngle += Random.Range(-30f, 30f) + Mathf.Abs((Player.I.transform.position.x - transform.position.x - _bulletOffset.x) / 10);
						}
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySnowBall, (Vector2)transform.position + _bulletOffset, _attackAngle, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime,1);
						SoundManager.I.PlaySE(SELabel.enemyAttack);
						break;
					case 12:
						// Setting `_state` inside the entry block makes the next pass run the
						// entry of 10 or 99 immediately. Going from 12 to 10 counts as a change,
						// so each remaining shot re-aims.
						_attackNum--;
						if (_attackNum > 0)
						{
							_state = 10;
						}
						else
						{
							_state = 99;
						}
						break;
					case 99:
						m_animator.Play("attackEnd", 0, 0);
						break;
				}
			}
			// Gravity is applied on every pass of the main loop, whatever the state.
			rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
			switch (_state)
			{
				case 0:
					_timer += Time.deltaTime * m_speedScale;
					if (_timer > 1)
					{
						_state = 1;
						// This wait suspends the whole loop, so no gravity is added for these 2
						// seconds.
						yield return new WaitForSeconds(2);
					}
					break;
				case 1:
					_timer += Time.deltaTime * m_speedScale;
					// `_timer` grows by deltaTime × `m_speedScale`, so a faster speed scale
					// shortens this wait of about 1.08 s.
					if (_timer > 1.0833334f)
					{
						_state = 2;
					}
					break;
				case 2:
					// Ground probe: a 40×40 box starting 20 above the pivot, cast 30 down against
					// layers 10 and 15. It counts as a landing only when the hit is closer than 19
					// and the boss is not rising.
					RaycastHit2D _hit = Physics2D.BoxCast((Vector2)transform.position + Vector2.up * 20, Vector2.one * 40, 0, Vector2.down, 30, 1 << 10 | 1 << 15);
					if (_hit && _hit.distance < 19 && rigbody2D.velocity.y <= 0)
					{
						if (_jumpNum <= 0)
						{
							_state = 3;
						}
						else
						{
							// The first bounce uses 80–100% of the random horizontal speed. Later
							// bounces keep the current horizontal velocity, which a wall hit may
							// already have reversed.
							if (_jumpNum == 5)
							{
								rigbody2D.velocity = new Vector2(_jumpVector.x * Random.Range(0.8f, 1), _jumpVector.y);
							}
							else
							{
								rigbody2D.velocity = new Vector2(rigbody2D.velocity.x, _jumpVector.y);
							}
							// Starting from 5, bounces happen at counts 5 through 1. The landing
							// at 0 goes to state 3, so each sequence has five bounces.
							_jumpNum--;
							// Each bounce throws three snowballs in an upward fan.
							// `Random.Range(-45, 45) + 90` gives 45°–134°, and each does a third
							// of the attack value.
							for (int i = 0; i < 3; i++)
							{
								BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySnowBall, transform.position,
									Random.Range(-45, 45) + 90, status.attack / 3f, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime,Random.Range(0.5f,1), Random.Range(200f, 300f));
							}
						}
						// Pushes the boss up by the overlap so it rests 19 above the hit. Example:
						// a hit distance of 15 lifts it by 4.
						transform.position += Vector3.up * (19 - _hit.distance);
						CameraController.I.Shake(20, 0.2f);
						SoundManager.I.PlaySE(SELabel.bigFootStep);
					}

					// Side probes start 5 behind their cast direction. Hitting a wall while moving
					// toward it sets the horizontal speed to the jump speed away from that wall
					// and pushes the boss out by the overlap.
					RaycastHit2D _hitRight = Physics2D.BoxCast((Vector2)transform.position + Vector2.up * 5 - Vector2.right*5, Vector2.one * 40, 0, Vector2.right, 30, 1 << 10 | 1 << 15);
					if (_hitRight && _hitRight.distance < 19 && rigbody2D.velocity.x >= 0)
					{
						rigbody2D.velocity = new Vector2(-Mathf.Abs(_jumpVector.x), rigbody2D.velocity.y);
						CameraController.I.Shake(20, 0.2f);
						SoundManager.I.PlaySE(SELabel.bigFootStep);
						transform.position -= Vector3.right * (19 - _hitRight.distance);
					}
					RaycastHit2D _hitLeft = Physics2D.BoxCast((Vector2)transform.position + Vector2.up * 5 + Vector2.right * 5, Vector2.one * 40, 0, -Vector2.right, 30, 1 << 10 | 1 << 15);
					if (_hitLeft && _hitLeft.distance < 19 && rigbody2D.velocity.x <= 0)
					{
						rigbody2D.velocity = new Vector2(Mathf.Abs(_jumpVector.x), rigbody2D.velocity.y);
						CameraController.I.Shake(20, 0.2f);
						SoundManager.I.PlaySE(SELabel.bigFootStep);
						transform.position += Vector3.right * (19 - _hitLeft.distance);
					}
					break;
				case 3:
					_timer += Time.deltaTime * m_speedScale;
					// After 2 s this is a per-frame chance of 60·dt / 30, about 1 in 30 at 60 fps,
					// so the average delay barely depends on frame rate.
					if (_timer > 2 && Random.Range(0f, 30f) < 60 * Time.deltaTime)
					{

						_state = 9;
					}
					break;
				case 9:
					_timer += Time.deltaTime * m_speedScale;
					// About a 1 in 60 chance per frame at 60 fps once the 0.92 s minimum has
					// passed.
					if (_timer > 0.9166667f && Random.Range(0f, 60f) < 60 * Time.deltaTime)
					{
						_state = 10;
					}
					break;
				case 10:
					_timer += Time.deltaTime * m_speedScale;
					if (_timer > 0.18333334f)
					{
						_state = 11;
					}
					break;
				case 11:
					_timer += Time.deltaTime * m_speedScale;
					// About 1 in 10 per frame at 60 fps, which spaces the shots of a volley.
					if (_timer > 0.16666667f && Random.Range(0f, 10f) < 60 * Time.deltaTime)
					{
						_state = 12;
					}
					break;
				case 99:
					_timer += Time.deltaTime * m_speedScale;
					if (_timer > 0.9166667f)
					{
						// After the attack ends the boss goes straight back to jumping, not to
						// idle state 0.
						_state = 1;
					}
					break;
				case 4:
					break;
				case 5:
					break;
				case 6:
					break;
				case 7:
					break;
				case 8:
					break;
			}
			yield return new WaitForFixedUpdate();
		}
		// Death sequence: stop the red-flash coroutine, wait 1 s, show explosions for about 2.67
		// s, wait 0.75 s, shake, drop items, call `CheckDestroy`, then fade the sprites.
		m_animator.Play("die", 0, 0);
		_timer = 0;
		if (m_damageRedIEnumerator != null)StopCoroutine(m_damageRedIEnumerator);
		yield return new WaitForSeconds(1);
		while (_timer<2.6666667f)
		{
			// The chance is 30·dt per frame, so about every other frame at 60 fps.
			if (Random.Range(0f,2f)< Time.deltaTime * 60)
			{
				// Explosions appear at random within 100 to either side and up to 100 above a
				// point 40 over the boss, at z offset -300.
				EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + Vector3.up * 40 + new Vector3(Random.Range(-100, 100), Random.Range(0, 100), -300), Vector2.one * Random.Range(1f, 0.5f), 0, false);
			}
			_timer += Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(0.75f);
		CameraController.I.Shake(20, 0.2f);
		SoundManager.I.PlaySE(SELabel.bigFootStep);
		ItemDrop(true);
		EnemyManager.I.CheckDestroy();
		_timer = 0;
		while(_timer < 2)
		{
			// `_timer / 2` runs from 0 to 1 over 2 s. Example: at 1 s each sprite is at 0.25 grey.
			m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f), new Color(0f, 0f, 0f), _timer / 2);
			m_sprite[1].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f), new Color(0f, 0f, 0f), _timer / 2);
			_timer += Time.deltaTime;
			yield return null;
		}
	}
	/// <summary>
	/// Gravity-only loop for a box enemy that lasts until `state` becomes Die.
	/// </summary>
	IEnumerator EnemyBox()
	{
		while (state != StateEnum.Die)
		{
			rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
			yield return null;
		}
	}
	IEnumerator OpenBox()
	{
		// Setting Die first ends the `EnemyBox` gravity loop.
		state = StateEnum.Die;
		m_animator.Play("open", 0, 0);
		SoundManager.I.PlaySE(SELabel.box);
		ParticleManager.I.StartEffect(ParticleManager.TypeEnum.EnemyKill, transform.position - Vector3.forward * 10+(Vector3)m_effectOffsetPos, Vector2.one, 90, 2);
		EffectManager.I.StartEffect(EffectManager.effectType.Critical1, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector2.one, Random.Range(-180, 180), true);
		// Mirrors the light effect's x scale at random to -1 or +1.
		EffectManager.I.StartEffect(EffectManager.effectType.LightBig, transform.position - Vector3.forward * (10+Maingame.ENEMYZPOS+100) + (Vector3)m_effectOffsetPos, new Vector3(Random.Range(0, 2) * 2 - 1, 1, 1), Random.Range(0, 90), true);
		yield return new WaitForSeconds(0.1f);
		int _num = 0;
		// Box0, Box1 and Box2 drop 3, 5 and 8 items. Any other type drops none.
		switch (status.type)
		{
			case EnemyStatus.TypeEnum.Box0:
				_num = 3;
				break;
			case EnemyStatus.TypeEnum.Box1:
				_num = 5;
				break;
			case EnemyStatus.TypeEnum.Box2:
				_num = 8;
				break;
			default:
				break;
		}
		for (int i = 0; i < _num; i++)
		{
			ItemStatus _status = Inventory.I.DropItem(Inventory.DropItemType.Enemy, status.type);
			ItemManager.I.SetItem(_status, transform.position + (Vector3)m_effectOffsetPos, true, true);
		}
		yield return new WaitForSeconds(1);
		// The object is hidden 1 s after the items spawn.
		gameObject.SetActive(false);
	}
	#region EnemyChop
	IEnumerator EnemyChop(int _power)
	{
		float _timer = 0;
		// Power 1 waits 2 s before the first attack check, and power 2 waits 1 s.
		float _attackTimer = 3 - _power;
		int _state = 0;
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
			// Damps horizontal speed toward 0 by a factor of dt × 10 each frame.
			rigbody2D.velocity = new Vector2(Mathf.Lerp(rigbody2D.velocity.x, 0, Time.deltaTime * 10), rigbody2D.velocity.y);
			yield return null;
		}
		while (state!=StateEnum.Die)
		{
			switch (_state)
			{
				case 0://待機状態
					rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
					rigbody2D.velocity = new Vector2(Mathf.Lerp(rigbody2D.velocity.x, 0, Time.deltaTime * 10), rigbody2D.velocity.y);
					if (!Tutorial.I.isTutorial)
					{
						_timer += Time.deltaTime * m_speedScale;
					}
					if (_timer * m_speedScale > _attackTimer)
					{
						float _distance = Vector2.Distance(Player.I.transform.position, transform.position);
						// `&&` binds tighter than `||`, so this reads as two whole clauses. A
						// positive x scale attacks a player to the left, and a negative one
						// attacks a player to the right. The reach is 200·(power/2 + 1): 300 at
						// power 1 and 400 at power 2.
						if (transform.localScale.x > 0 && Player.I.transform.position.x < transform.position.x && _distance < 200 * (_power / 2f + 1) || transform.localScale.x < 0 && Player.I.transform.position.x > transform.position.x && _distance < 200 * (_power / 2f + 1))//向いている側の攻撃圏内
						{
							m_animator.Play("attack", 0, 0);
							m_attackSign.SetActive(true);
							yield return new WaitForSeconds(0.6666667f);//タメのアニメーション分待つ
							_state = 2;
							_timer = 0;
							// Leaps toward the facing side. A positive x scale gives negative x
							// speed. Power 1 gives 300 sideways and 187.5 up.
							rigbody2D.velocity = new Vector2(-200 * transform.localScale.x * (_power / 2f + 1), 150 * (_power / 4f + 1));
							SoundManager.I.PlaySE(SELabel.enemyAttackLow);
						}
					}
					else
					{
						// About a 1 in 100 chance per frame at 60 fps to turn around while the
						// attack timer runs.
						if (Random.Range(0f, 100f) * Time.deltaTime * 60 < 1)//確率で旋回できる
						{
							_state = 0;
							m_animator.Play("turn", 0, 0);
							yield return new WaitForSeconds(0.43333334f);//旋回のアニメーション分待つ
							// Flips the facing and forces y and z scale back to 1.
							transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);
						}
					}
					break;
				case 2://攻撃発動
					m_attackSign.SetActive(false);
					rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
					_timer += Time.deltaTime * m_speedScale;
					// While airborne, knives fly in random directions every 0.15 s at power 1 and
					// every 0.1 s at power 2. Other powers throw none.
					switch (_power)
					{
						case 1:
							if (_timer > 0.15)
							{
								BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0, transform.position, Random.Range(0, 360), status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime,1);
								_timer = 0;
							}
							break;
						case 2:
							if (_timer > 0.1)
							{
								BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0, transform.position, Random.Range(0, 360), status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime, 1);
								_timer = 0;
							}
							break;
						default:
							break;
					}
					// Landing counts only while falling. The boss then recovers for about 1.17 s
					// (0.5 + 0.167 + 0.25 + 0.25) with gravity and damping.
					if (Physics2D.BoxCast(transform.position, Vector2.one * 20, 0, Vector2.down, 10, 1 << 10 | 1 << 15) && rigbody2D.velocity.y < 0)
					{
						_state = 0;
						_timer = 0;
						m_animator.Play("ground", 0, 0);
						float _t = 0;
						while (_t < 0.5f + 0.16666667f + 0.25f + 0.25f)
						{
							rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
							rigbody2D.velocity = new Vector2(Mathf.Lerp(rigbody2D.velocity.x, 0, Time.deltaTime * 10), rigbody2D.velocity.y);
							_t += Time.deltaTime;
							yield return null;
						}
					}
					break;
			}
			yield return new WaitForFixedUpdate();
		}
		// Stops the body once the loop ends on death.
		rigbody2D.velocity = Vector2.zero;
	}
	#endregion
	#region EnemyCliff
	/// <summary>
	/// Moves the enemy vertically along a surface and only acts while the player is within 400.
	/// `_attackScale` is 1.5 at power 1 and 2 at power 2.
	/// </summary>
	IEnumerator EnemyCliff(int _power)
	{
		int _actionState = 0;
		int _actionStateOld = -1;
		int _direction = 0;
		float _attackScale = _power / 2f + 1;
		m_attackSign.transform.localPosition = new Vector3(5, 10, 0);
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			rigbody2D.velocity = Vector2.zero;
			yield return null;
		}
		while (state != StateEnum.Die)
		{
			if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 400)
			{
				if (_actionState != _actionStateOld)
				{
					_actionStateOld = _actionState;
					switch (_actionState)
					{
						case 0:
							rigbody2D.velocity = Vector2.zero;
							m_animator.Play("wait", 0, 0);
							break;
						case 1:
							_direction = Random.Range(0, 2) * 2 - 1;
							m_animator.Play("walk", 0, 0);
							// Walking is vertical: 50 × direction × attack scale × speed scale.
							rigbody2D.velocity = new Vector2(0, 50 * _direction * _attackScale * m_speedScale);
							break;
						case 2:
							rigbody2D.velocity = Vector2.zero;
							m_attackSign.SetActive(true);
							m_animator.Play("attack", 0, 0);
							break;
						default:
							break;
					}
				}
				switch (_actionState)
				{
					case 0:
						// At scale 1 and 60 fps, walking starts with a 1 in 100 chance per frame.
						// A separate 1 in 10 roll then attacks only if the player is within 50 and
						// no tutorial is running.
						if (Random.Range(0f, 100f) * Time.deltaTime * 60 < _attackScale * m_speedScale)
						{
							_actionState = 1;
						}
						if (Random.Range(0f, 10f) * Time.deltaTime * 60 < _attackScale * m_speedScale)
						{
							if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 50 && !Tutorial.I.isTutorial)
							{
								_actionState = 2;
								rigbody2D.velocity = Vector2.zero;
							}
						}
						break;
					case 1:
						if (Random.Range(0f, 100f) * Time.deltaTime * 60 < 1)
						{
							_actionState = 0;
							rigbody2D.velocity = Vector2.zero;
						}
						if (Random.Range(0f, 10f) * Time.deltaTime * 60 < _attackScale * m_speedScale)
						{
							if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 50 && !Tutorial.I.isTutorial)
							{
								_actionState = 2;
								rigbody2D.velocity = Vector2.zero;
							}
						}
						// Surface probe: a 4×4 box placed 10 toward the scale side and 30 along
						// the travel direction, cast back 20 against layer 10. No hit means the
						// surface has ended, so the enemy stops.
						RaycastHit2D _hit = Physics2D.BoxCast((Vector2)transform.position + Vector2.right * transform.localScale.x * 10 + Vector2.up * _direction * 30, Vector2.one * 4, 0, Vector2.right * transform.localScale.x * -1, 20, 1 << 10);
						if (!_hit)
						{
							_actionState = 0;
							rigbody2D.velocity = Vector2.zero;
						}
						// A random reversal flips both `_direction` and the vertical velocity.
						if (Random.Range(0f, 100f) * Time.deltaTime * 60 < 1)
						{
							_direction *= -1;
							rigbody2D.velocity = new Vector2(rigbody2D.velocity.x, rigbody2D.velocity.y * -1);
						}
						break;
					case 2:
						// Holds the sign for 0.53 s, hides it, then pauses 0.73 s. Setting
						// `_actionStateOld` to 0 as well skips the state 0 entry, so the wait
						// animation is not restarted here.
						yield return new WaitForSeconds(0.53333336f);
						m_attackSign.SetActive(false);
						SoundManager.I.PlaySE(SELabel.enemyAttackLow);
						rigbody2D.velocity = Vector2.zero;
						yield return new WaitForSeconds(0.73333335f);
						_actionState = 0;
						_actionStateOld = 0;
						break;
					default:
						break;
				}
			}
			else
			{
				// Out of range, the enemy is forced to wait. The stop and the wait animation run
				// only on the first pass after leaving range.
				_actionState = 0;
				if (_actionState != _actionStateOld)
				{
					rigbody2D.velocity = Vector2.zero;
					_actionStateOld = _actionState;
					m_animator.Play("wait", 0, 0);
				}
			}
			yield return new WaitForFixedUpdate();
		}
		rigbody2D.velocity = Vector2.zero;
	}
	#endregion
	#region EnemyFire
	IEnumerator EnemyFire(int _power)
	{
		float _timer = 0;
		// Power 1 attacks after about 1.5 ± 0.3 s and power 2 after 1.0 ± 0.3 s.
		float _attackTimer = 2 - (float)_power / 2 + Random.Range(-0.3f, 0.3f);
		int _state = 0;
		rigbody2D.velocity = Vector2.down * 1000;
		m_attackSign.transform.localScale =  Vector3.one *1.3f;
		// No gravity is applied during this wait; the initial downward speed carries the enemy.
		while(!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			yield return null;
		}
		while (state != StateEnum.Die)
		{
			switch (_state)
			{
				case 0:
					rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
					rigbody2D.velocity = new Vector2(Mathf.Lerp(rigbody2D.velocity.x, 0, Time.deltaTime * 10), rigbody2D.velocity.y);
					// The attack timer advances only while `CheckDistanceBullet` is true and no
					// tutorial is running.
					if (CheckDistanceBullet() && !Tutorial.I.isTutorial)
					{
						_timer += Time.deltaTime * m_speedScale;
					}
					if (_timer > _attackTimer)
					{
						_state = 1;
						m_animator.Play("attack", 0, 0);
						m_attackSign.SetActive(true);
						_timer = 0;
						// Hops up at 400 with a random sideways speed from -100 to 99.
						rigbody2D.velocity = new Vector2(Random.Range(-100, 100), 400);
					}
					break;
				case 1:
					if (Player.I.transform.position.x > transform.position.x)
					{
						// The enemy faces the player: a player to the right gives x scale -1.
						transform.localScale = new Vector3(-1, 1, 1);
					}
					else
					{
						transform.localScale = new Vector3(1, 1, 1);
					}
					// Hovers for 0.8 s, measured without `m_speedScale`. Downward speed is clamped
					// to 0, so the enemy rises and then holds its height.
					while (_timer < 0.8f)
					{
						_timer += Time.deltaTime;
						rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
						if (rigbody2D.velocity.y < 0)
						{
							rigbody2D.velocity = new Vector2(rigbody2D.velocity.x, 0);
						}
						yield return new WaitForFixedUpdate();
					}
					if (Player.I.transform.position.x > transform.position.x)
					{
						transform.localScale = new Vector3(-1, 1, 1);
					}
					else
					{
						transform.localScale = new Vector3(1, 1, 1);
					}
					if (state == StateEnum.Die)
					{
						// Dying mid-hover leaves at once without firing, and also skips the
						// velocity reset at the end.
						yield break;
					}
					// Aims from a point 60 below the pivot toward the player.
					Vector2 _attackDiff = Player.I.transform.position - (transform.position + Vector3.down * 60);
					Vector2 _attackDir = _attackDiff.normalized;
					float _attackAngle;
					_attackAngle = Mathf.Atan2(_attackDir.y, _attackDir.x) * Mathf.Rad2Deg;
					m_attackSign.SetActive(false);
					// Powers 1 and 2 add two shots at ±30°, with a last argument of 0.5 or 2. The
					// centre shot's last argument is 1 + power/2.
					switch (_power)
					{
						case 1:
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position, _attackAngle + 30, status.attack, Bullet.MotionEnum.Homing, 1.5f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime,0.5f);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position, _attackAngle - 30, status.attack, Bullet.MotionEnum.Homing, 1.5f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime, 0.5f);
							break;
						case 2:
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position, _attackAngle + 30, status.attack, Bullet.MotionEnum.Homing, 1.5f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime,2);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position, _attackAngle - 30, status.attack, Bullet.MotionEnum.Homing, 1.5f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime, 2);
							break;
						default:
							break;
					}
					SoundManager.I.PlaySE(SELabel.enemyAttackLow);
					BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position, _attackAngle, status.attack, Bullet.MotionEnum.Homing, 1.5f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f), status.abnormalCondition, status.abnormalConditionTime,1 + ((float)_power / 2));
					_state = 2;
					_timer = 0;
					break;
				case 2:
					rigbody2D.velocity += Vector2.down * status.gravityScale * Time.deltaTime;
					// Lands when a 12.5 box cast 20 down hits layer 10 or 15. Vertical speed is
					// not checked here.
					if (Physics2D.BoxCast(transform.position, Vector2.one * 12.5f, 0, Vector2.down, 20, 1 << 10 | 1 << 15))
					{
						_state = 0;
						m_animator.Play("ground", 0, 0);
					}
					break;
				
			}
			yield return new WaitForFixedUpdate();
		}
		rigbody2D.velocity = Vector2.zero;
	}
	#endregion
}
