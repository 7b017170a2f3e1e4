/*
 * Coroutine behaviours for several enemy kinds, all driven by the shared Enemy state. Each one
 * waits on the Maingame.I gate, then loops once per frame or physics step until state reaches Die,
 * or TrueDie for kites. Wandering enemies steer by turning a unit direction a little each step and
 * writing it to rigbody2D.velocity, scaled by status.speed and m_speedScale. Attacks show
 * m_attackSign during a wind-up, check state again, then aim at Player.I and spawn bullets through
 * BulletManager.I.SetBullet. A kite parent claims up to four KiteChild enemies from
 * EnemyManager.I.enemyObj by setting their parentTransform and m_parentOffsetPos, and each child
 * copies its parent's position every frame. Kite attacks and the smoke effect run as separate
 * coroutines started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public partial class Enemy : MonoBehaviour {

	/// <summary>
	/// Wanders like EnemyParachute but may also throw knives at the player. _power picks the
	/// volley, and higher values also make it fire more often.
	/// </summary>
	IEnumerator EnemyFly(int _power) {
		// Random starting heading: the up vector turned by a whole angle from 0 to 359, because
		// the int overload of Random.Range excludes its maximum.
		Vector2 _direction = Quaternion.Euler(0,0,Random.Range(0,360)) * Vector3.up;
		float _rotate = Random.Range(-1f,1f);
		// Adding the sign pushes the turn factor away from zero, so -0.3 becomes -1.3 and 0.4
		// becomes 1.4. Its size is always between 1 and 2, so the enemy never flies straight.
		// Mathf.Sign gives 1 for zero.
		_rotate = Mathf.Sign(_rotate) + _rotate;
		// Per-enemy speed factor from 0.5 to 1, rerolled together with the turn factor.
		float _randomSpeed = Random.Range(0.5f,1f);
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory)) 
			yield return null;//階層変更のやつ終わるまでと、プレイ中またはインベントリ以外の間はAIを止める
		while (state != StateEnum.Die){
			// Turns the heading by status.speed * deltaTime * 2 * _rotate degrees each step. With
			// speed 100, deltaTime 0.02 and _rotate 1.5 that is 6 degrees, so faster enemies also
			// curve more sharply.
			_direction = Quaternion.Euler(0,0,status.speed * Time.deltaTime * 2 * _rotate) * _direction;
			// Velocity is rebuilt from the normalized heading every step, so its size is
			// status.speed * _randomSpeed * m_speedScale.
			rigbody2D.velocity = _direction.normalized * status.speed * _randomSpeed * m_speedScale;
			//ランダムで向きを少し変える
			if (Random.Range(0f,1000f) * Time.deltaTime < 1f * m_speedScale){
				_rotate = Random.Range(-1f,1f);
				_rotate = Mathf.Sign(_rotate) + _rotate;
				_randomSpeed = Random.Range(0.5f,1f);
			}
			// Attack chance per step: a roll from 0 to 200/(1+_power) must fall under 60 *
			// deltaTime * m_speedScale. At deltaTime 1/60 and scale 1 the limit is 1, so _power 0
			// fires on about 0.5% of steps and _power 1 on about 1%. CheckDistanceBullet must also
			// pass, and no tutorial may be running.
			if(Random.Range(0f,200f/(1f+_power)) < 60 * Time.deltaTime * m_speedScale && CheckDistanceBullet() && !Tutorial.I.isTutorial){
				m_attackSign.SetActive(true);
				// One-second wind-up with the sign shown; the loop does not update velocity during
				// it.
				yield return new WaitForSeconds(1);
				// The enemy may have died during the wait, in which case the volley is skipped,
				// but the sign is still hidden below.
				if (state != StateEnum.Die) {
					Vector2 _dir = ((Vector2)Player.I.transform.position - (Vector2)transform.position).normalized;
					// _power 0 throws one EnemyKnife0 at the player. _power 1 adds two EnemyKnife1
					// at ±30 degrees. Any other value, negatives included, throws five EnemyKnife1
					// at 0, ±30 and ±60 degrees.
					switch (_power) {
						case 0:
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							break;
						case 1:
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg + 30,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg - 30,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							break;
						default:
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg + 30,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg - 30,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg + 60,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,transform.position,Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg - 60,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
							break;
					}
					SoundManager.I.PlaySE(SELabel.enemyAttack);
				
				}
				m_attackSign.SetActive(false);
			}
			// Steps in time with physics rather than with rendered frames, matching the rigidbody
			// velocity writes.
			yield return new WaitForFixedUpdate();
		}	
		// Stops the body once the enemy reaches Die.
		rigbody2D.velocity = Vector2.zero;
	}

	/// <summary>
	/// Stationary shooter that fires on a timer from a point 60 units below itself. It only sets
	/// velocity once, to zero, after its loop ends.
	/// </summary>
	IEnumerator EnemyHung(int _power) {
		//突進開始
		float _timer = 0;
		// Seconds between attacks: _power 0 gives 1.7 to 2.3, _power 1 gives 1.2 to 1.8 and _power
		// 2 gives 0.7 to 1.3. The jitter is drawn once, so each enemy keeps its own rhythm.
		float _attackTimer = 2 - _power/2f + Random.Range(-0.3f,0.3f);
		// Moves the sign to the same 60-unit downward offset that the bullets spawn from.
		m_attackSign.transform.localPosition = new Vector3(0,-60,0);
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory)) 
			yield return null;//階層変更のやつ終わるまでと、プレイ中またはインベントリ以外の間はAIを止める
		while (state != StateEnum.Die){
			if (_timer > _attackTimer){
				_timer = 0;
				m_animator.Play("attack",0,0f);	
				m_attackSign.SetActive(true);
				// A 1.1-second wind-up while the attack animation plays. If the enemy dies during
				// it, the coroutine ends at once.
				yield return new WaitForSeconds(1.1f);
				if (state == StateEnum.Die) yield break;
			
				// Aims from the spawn point rather than the enemy's centre, so the volley is
				// centred on the player.
				Vector2 _dir = ((Vector2)Player.I.transform.position - (Vector2)(transform.position + Vector3.down * 60)).normalized;
				float _rota = Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg;
				// _power 0 fires three straight EnemyKnife0 at 0 and ±30 degrees. _power 1 fires
				// the same spread as homing EnemySyuriken0. Any other value fires one
				// EnemySyuriken1 straight on plus four EnemySyuriken0 at ±30 and ±60 degrees.
				switch (_power) {
					case 0:
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,(transform.position + Vector3.down * 60),_rota,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,(transform.position + Vector3.down * 60),_rota + 30,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,(transform.position + Vector3.down * 60),_rota - 30,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						break;
					case 1:
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota + 30,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota - 30,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						break;
					default:
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken1,(transform.position + Vector3.down * 60),_rota,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota + 30,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota + 60,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota - 30,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,(transform.position + Vector3.down * 60),_rota - 60,status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
						break;
				}
				m_attackSign.SetActive(false);
				SoundManager.I.PlaySE(SELabel.enemyAttack);
			}
			// The timer only runs while CheckDistanceBullet passes and no tutorial is running. Any
			// failing frame resets it, so the whole interval must pass unbroken before an attack.
			if (CheckDistanceBullet() && !Tutorial.I.isTutorial) 
				_timer += Time.deltaTime * m_speedScale;
			else
				_timer = 0;
			yield return null;
		}	
		rigbody2D.velocity = Vector2.zero;
	}

	/// <summary>
	/// Kite behaviour for both parents and children; _isParent decides whether it wanders and
	/// recruits children or follows its parent. It lives until TrueDie, then plays its own falling
	/// death.
	/// </summary>
	IEnumerator EnemyKite(bool _isParent) {
		m_animator.Play("start",0,0f);
		Vector2 _direction = Quaternion.Euler(0,0,Random.Range(0,360)) * Vector3.up;
		float _rotate = Random.Range(-1f,1f);
		_rotate = Mathf.Sign(_rotate) + _rotate;
		float _randomSpeed = Random.Range(0.5f,1f);

		// The first attack comes 2 to 4 seconds after the main loop starts.
		float _attackTimer = 2 + Random.Range(0f,2f);
		rigbody2D.velocity = Vector2.zero;
		// A parent rescans every frame until it has claimed four children, so it stays in this
		// loop while fewer free KiteChild enemies are active.
		if (_isParent) {
			int _count = 0;
			while(_count < 4) {
				// Children are claimed only while parentTransform is null, so one child is never
				// bound to two parents. The scan stops claiming once _count reaches four, so any
				// extra children stay free for another parent.
				for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++) {if (_count < 4 && EnemyManager.I.enemyObj[i].gameObject.activeSelf && EnemyManager.I.enemyObj[i].status.type == EnemyStatus.TypeEnum.KiteChild && EnemyManager.I.enemyObj[i].parentTransform == null) {
						EnemyManager.I.enemyObj[i].parentTransform = transform;
						// The offsets place the four children at the corners of a square 70 units
						// wide around the parent, in order of claim: bottom-left, bottom-right,
						// top-left, top-right.
						switch (_count) {
							case 0:
								EnemyManager.I.enemyObj[i].m_parentOffsetPos = new Vector2(-35,-35);
								break;
							case 1:
								EnemyManager.I.enemyObj[i].m_parentOffsetPos = new Vector2(35,-35);
								break;
							case 2:
								EnemyManager.I.enemyObj[i].m_parentOffsetPos = new Vector2(-35,35);
								break;
							case 3:
								EnemyManager.I.enemyObj[i].m_parentOffsetPos = new Vector2(35,35);
								break;
						}
						_count ++;
					}
				}
				yield return null;
			}
		}
		while(Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.JumpWait) yield return null;
		//プレイ中またはJumpWaitになるまで待機

		float _timer = 0;
		// The smoke effect runs alongside this routine, which waits only half a second of it
		// before switching to the wait animation.
		StartCoroutine(StartEffect());
		yield return new WaitForSeconds(0.5f);
		m_animator.Play("wait",0,0f);
		// Snaps a child onto its slot straight away instead of waiting for the first loop pass.
		if (parentTransform != null) transform.position = parentTransform.position + m_parentOffsetPos;
		//登場演出
		while (state != StateEnum.TrueDie){
			while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory && Maingame.I.state != Maingame.StateEnum.JumpWait)) yield return null;//階層変更のやつ終わるまでと、プレイ中・インベントリ・JumpWait以外の間はAIを止める

			// The parent wanders with the same turn-and-reroll steering as EnemyFly, but steps
			// once per frame.
			if (_isParent) {
				_direction = Quaternion.Euler(0,0,status.speed * Time.deltaTime * _rotate * 2) * _direction;
				rigbody2D.velocity = _direction.normalized * status.speed * _randomSpeed * m_speedScale;
				//ランダムで向きを少し変える
				if (Random.Range(0f,1000f) * Time.deltaTime < 1f * m_speedScale){
					_rotate = Random.Range(-1f,1f);
					_rotate = Mathf.Sign(_rotate) + _rotate;
					_randomSpeed = Random.Range(0.5f,1f);
				}
			}
			else {
				// A child copies its parent's position each frame instead of moving by velocity; a
				// child with no parent stays where it is.
				if (parentTransform != null) transform.position = parentTransform.position + m_parentOffsetPos;
			}

			// The timer keeps counting below zero while out of range, so an attack starts on the
			// first frame CheckDistanceBullet passes. The next delay is 2 to 4 seconds, or 0.5 to
			// 1.5 seconds when powered up.
			if(CheckDistanceBullet() && _attackTimer < 0 ) {
				_attackTimer = 2 + Random.Range(0f,2f);
				if (isPowerUp) _attackTimer = 0.5f + Random.Range(0f,1f);
				// Runs as its own coroutine so movement continues through the wind-up.
				StartCoroutine(EnemyKiteAttack());
			}
			// During a tutorial the timer is frozen, so kites never attack there.
			if (!Tutorial.I.isTutorial) _attackTimer -= Time.deltaTime * m_speedScale;
			yield return null;
		}
		// Drops items once when the kite reaches TrueDie, before the death animation.
		ItemDrop(true);
		yield return null;
		//死亡演出
		m_animator.Play("trueDie",0,0f);
		_timer = 0;
		rigbody2D.velocity = Vector2.zero;
		while (_timer < 5) {
			// Adds 10 units per second of downward speed each second, reaching about -50 after the
			// five seconds.
			rigbody2D.velocity += Vector2.down * Time.deltaTime * 10;
			// Horizontal speed is reset each frame to +100 or -100 at random, because
			// Random.Range(0,2) gives 0 or 1. This makes the body shake sideways as it falls.
			rigbody2D.velocity = new Vector2(100 * (Random.Range(0,2) * 2 - 1),rigbody2D.velocity.y);
			// At 60 fps the limit is 1, so only a roll of 0 passes, giving one explosion every 30
			// frames on average. Scale is drawn between 0.5 and 1, and the position is offset by
			// -300 on z.
			if (Random.Range(0,30) < Time.deltaTime * 60) {
				EffectManager.I.StartEffect(EffectManager.effectType.Explosion,gameObject.transform.position + new Vector3(Random.Range(-30,30),Random.Range(-30,30),-300),Vector3.one * Random.Range(1f,0.5f),0f);
			}
			_timer += Time.deltaTime;
			yield return null;
		}
		// Deactivates the kite before asking EnemyManager.I to check, so this enemy is already
		// inactive when CheckDestroy runs.
		gameObject.SetActive(false);
		EnemyManager.I.CheckDestroy();
	}

	/// <summary>
	/// One kite volley. It returns without firing if the kite is dead before the wind-up or dies
	/// during it.
	/// </summary>
	IEnumerator EnemyKiteAttack() {
		if (state == StateEnum.TrueDie || state == StateEnum.Die) yield break;
		m_attackSign.SetActive(true);
		// Powered-up kites wind up for 0.2 seconds instead of 1.
		if (isPowerUp) {
			m_animator.Play("attackP",0,0f);
			yield return new WaitForSeconds(0.2f);
		}
		else {
			m_animator.Play("attack",0,0f);
			yield return new WaitForSeconds(1f);
		}
		// The sign is hidden before the second death check, so it never stays visible after a
		// death.
		m_attackSign.SetActive(false);
		if (state == StateEnum.TrueDie || state == StateEnum.Die) yield break;
		Vector2 _dir = ((Vector2)Player.I.transform.position - (Vector2)transform.position).normalized;
		float _rota = Mathf.Atan2(_dir.y,_dir.x) * Mathf.Rad2Deg;
		// Three knives fan out toward the player at 0 and ±45 degrees.
		BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
		BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota + 45,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
		BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota - 45,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
		// Powered-up kites add five more knives, covering all eight 45-degree directions, plus one
		// homing EnemySyuriken0 at a random whole angle from 0 to 359.
		if (isPowerUp) {
			BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota + 90,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
			BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota - 90,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
			BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota + 135,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
			BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota - 135,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
			BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0,transform.position,_rota + 180,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
			BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySyuriken0,transform.position,Random.Range(0,360),status.attack,Bullet.MotionEnum.Homing,1.5f,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f), status.abnormalCondition, status.abnormalConditionTime);
		}
		SoundManager.I.PlaySE(SELabel.enemyAttack);

	}

	/// <summary>
	/// Smoke puffs around the kite for two seconds, thinning out as time passes.
	/// </summary>
	IEnumerator StartEffect() {
		float _timer = 0;
		while (_timer < 2) {
			// The chance per frame falls linearly to zero. At 60 fps it starts at 2 in 20, because
			// rolls of 0 or 1 pass, and is 1 in 20 at the one-second mark. Each puff also plays
			// the smoke sound.
			if (Random.Range(0,20) < Time.deltaTime * 60 * (2 - _timer)) {
				SoundManager.I.PlaySE(SELabel.smoke);
				EffectManager.I.StartEffect(EffectManager.effectType.Smoke,gameObject.transform.position + new Vector3(Random.Range(-30,30),Random.Range(-30,30),-300),Vector3.one * Random.Range(1f,0.5f),0f);
			}
			_timer += Time.deltaTime;
			yield return null;
		}

	}

	/// <summary>
	/// One-shot trap: it waits for the player to enter a strip in front of it, fires a single knife
	/// and ends.
	/// </summary>
	IEnumerator EnemyKnifeTrap(int _power) {
		bool _isAttack = false;
		// Turns the z rotation into a side index, so 0, 90, 180 and 270 degrees give 0 to 3.
		int _surface = Mathf.RoundToInt(transform.eulerAngles.z / 90);
		// Lifts the trap 30 units along its own up direction.
		transform.position += transform.up * 30;
		// Sets depth between -100 and -99, so traps differ slightly on z.
		transform.position = new Vector3(transform.position.x,transform.position.y,-100 + Random.Range(0f,1f));
		// Each case tests the direction that transform.up points for that rotation: above for 0,
		// left for 1, below for 2 and right for 3. The player must be within 50 units sideways and
		// less than 200 units ahead, which makes a 100 by 200 trigger strip.
		while (!_isAttack) {
			switch (_surface){
				case 0:
					if (Mathf.Abs(transform.position.x - Player.I.transform.position.x) < 50 && transform.position.y < Player.I.transform.position.y && Player.I.transform.position.y - transform.position.y < 200) _isAttack = true;
					break;
				case 1:
					if (Mathf.Abs(transform.position.y - Player.I.transform.position.y) < 50 && transform.position.x > Player.I.transform.position.x && transform.position.x - Player.I.transform.position.x < 200) _isAttack = true;
					break;
				case 2:
					if (Mathf.Abs(transform.position.x - Player.I.transform.position.x) < 50 && transform.position.y > Player.I.transform.position.y && transform.position.y - Player.I.transform.position.y < 200) _isAttack = true;
					break;
				case 3:
					if (Mathf.Abs(transform.position.y - Player.I.transform.position.y) < 50 && transform.position.x < Player.I.transform.position.x && Player.I.transform.position.x - transform.position.x < 200) _isAttack = true;
					break;
			}
			// During a tutorial the trigger is cancelled every frame, so the trap never fires.
			if (Tutorial.I.isTutorial) _isAttack = false;
			yield return null;
		}	
		m_animator.Play("attack",0,0f);
		// A delay of one sixth of a second between the start of the animation and the knife.
		yield return new WaitForSeconds(0.16666667f);
		// Fires from 40 units along up at 90 + _surface * 90 degrees: 90 (up) for side 0, 180
		// (left), 270 (down) and 360 (right). This is the same direction the trigger strip faces.
		BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife1,(transform.position + transform.up * 40),90 + _surface * 90,status.attack,Bullet.MotionEnum.Straight,0,AttackStatus.OwnerEnum.EnemyBullet,0,false,new Color(0.5f,0.5f,0.5f,1f),status.abnormalCondition, status.abnormalConditionTime,1,400);
	}

	/// <summary>
	/// The same wandering steering as EnemyFly without any attack. It steps with physics until Die,
	/// then stops.
	/// </summary>
	IEnumerator EnemyParachute(int _power) {
		Vector2 _direction = Quaternion.Euler(0,0,Random.Range(0,360)) * Vector3.up;
		float _rotate = Random.Range(-1f,1f);
		_rotate = Mathf.Sign(_rotate) + _rotate;
		float _randomSpeed = Random.Range(0.5f,1f);
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory)) 
			yield return null;//階層変更のやつ終わるまでと、プレイ中またはインベントリ以外の間はAIを止める
		while (state != StateEnum.Die){
			_direction = Quaternion.Euler(0,0,status.speed * Time.deltaTime * 2 * _rotate) * _direction;
			rigbody2D.velocity = _direction.normalized * status.speed * _randomSpeed * m_speedScale;
			//ランダムで向きを少し変える
			if (Random.Range(0f,1000f) * Time.deltaTime < 1f * m_speedScale){
				_rotate = Random.Range(-1f,1f);
				_rotate = Mathf.Sign(_rotate) + _rotate;
				_randomSpeed = Random.Range(0.5f,1f);
			}
			yield return new WaitForFixedUpdate();
		}	
		rigbody2D.velocity = Vector2.zero;
	}
}
