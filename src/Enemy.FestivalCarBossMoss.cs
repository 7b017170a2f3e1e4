/*
 * Two boss coroutines for the partial Enemy class, coupled through the passNum field.
 * BossFestivalCar claims the first BossFestival enemy whose passNum is -1 by setting it to 0, then
 * reads that parent's passNum each physics step as a push that accelerates it sideways, stopping
 * at walls on layer 10. After its own death it copies the parent's sprite colour until the
 * parent's passNum reaches 10, then hides itself. BossMoss sets its passNum to -1, spawns one
 * large hand and six small hands, and keeps the group near the camera. It runs two independent
 * attack state machines, and on death plays a darkening, chasing and exploding sequence before
 * disabling everything and resetting the bossShooter fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class Enemy : MonoBehaviour
{
	private IEnumerator BossFestivalCar()
	{
		float _speed = 0;
		// Stays null if no BossFestival enemy with passNum -1 exists; the first match is claimed
		// by setting its passNum to 0, so a second car cannot bind to the same parent.
		Enemy _parent = null;
		int _state = 0;
		int _stateOld = -1;
		bool _move = false;
		for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++)
		{
			if (EnemyManager.I.enemyObj[i].status.type == EnemyStatus.TypeEnum.BossFestival && EnemyManager.I.enemyObj[i].passNum == -1)
			{
				parentTransform = EnemyManager.I.enemyObj[i].transform;
				_parent = EnemyManager.I.enemyObj[i];
				_parent.passNum = 0;
				break;
			}
		}
		// Snaps the car so it rests 60 units above the layer-10 ground below it; a hit at distance
		// 80 moves it by 60 - 80 = -20, that is 20 units down.
		RaycastHit2D _ray = Physics2D.Raycast(transform.position, Vector2.down, 300, 1 << 10);
		if (_ray)
		{
			transform.position += Vector3.up * (60 - _ray.distance);
		}
		// Baseline height for the random vertical jitter applied while moving.
		float _initYpos = transform.position.y;

		// Holds the car still until the floor change has finished and the game is in the Game or
		// Inventory state.
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			yield return null;
		}
		while (state != StateEnum.Die && state != StateEnum.TrueDie)
		{
			// Animations are started only when the state changes, because calling Play with time 0
			// every step would keep restarting the clip at its first frame.
			if (_state != _stateOld)
			{
				_stateOld = _state;
				switch (_state)
				{
					case 0:
						m_animator.Play("wait", 0, 0);
						break;
					case 1:
						m_animator.Play("move", 0, 0);
						break;
					case 2:
						m_animator.Play("moveAttack", 0, 0);
						break;
				}
			}

			if (_parent.passNum != 0)
			{
				// The parent's passNum acts as a signed push: with passNum 1 and a step of 1/60 s,
				// speed grows by 200/60 ≈ 3.3 per step.
				_speed += _parent.passNum * 200 * Time.deltaTime;
				_move = true;
			}
			else
			{
				_move = false;
			}
			transform.position += new Vector3(_speed * Time.deltaTime, 0, 0);

			// The car comes to rest only when nothing is pushing and the residual speed is under
			// 1. It is then snapped to exactly 0, and the wait animation is used.
			if (Mathf.Abs(_speed) < 1 && !_move)
			{
				_speed = 0;
				_state = 0;
			}
			else
			{
				// Above 10 units/s the car uses the attack-move animation; slower motion uses the
				// plain move animation.
				if (Mathf.Abs(_speed) > 10)
				{
					_state = 2;
				}
				else
				{
					_state = 1;
				}
				// Friction: each step removes a Time.deltaTime fraction of the speed, about 1.7%
				// at 1/60 s, so the car coasts down gradually once the push stops.
				_speed = Mathf.Lerp(_speed, 0, Time.deltaTime);
				// Casts 60 units ahead in the direction of travel, from 30 units above the pivot.
				// On a wall hit, the car is pushed back by the overlap so it stays 60 units from
				// the wall, and its speed is zeroed.
				_ray = Physics2D.Raycast((Vector2)transform.position + Vector2.up * 30, Vector2.right * _speed, 60, 1 << 10);
				if (_ray)
				{
					transform.position -= Vector3.right * (60 - _ray.distance) * Mathf.Sign(_speed);
					if (_speed > 10)
					{
						// Only a rightward impact faster than 10 shakes the camera.
						CameraController.I.Shake(20, 0.2f);
					}
					_speed = 0;
				}
				// Animation rate follows speed: 50 units/s plays at normal rate, and 25 plays at
				// half.
				m_animator.speed = Mathf.Abs(_speed) / 50;
				// The chance of a bump per step grows with speed. At 50 units/s and a 1/60 s step
				// the threshold is 50*20/60 ≈ 16.7 out of 100. The integer Random.Range(-1, 2)
				// then gives an offset of -1, 0 or 1 from the baseline height.
				if (UnityEngine.Random.Range(0f, 100f) < Mathf.Abs(_speed) * 20 * Time.deltaTime)
				{
					transform.position = new Vector3(transform.position.x,  _initYpos + UnityEngine.Random.Range(-1, 2), transform.position.z);
				}
			}
			yield return new WaitForFixedUpdate();
		}
		// After death the car keeps mirroring the parent's colour, so it darkens along with the
		// parent until the parent's passNum becomes 10.
		m_animator.Play("wait", 0, 0);
		while (_parent.passNum != 10)
		{
			m_sprite[0].color = _parent.m_sprite[0].color;
			yield return null;
		}
		gameObject.SetActive(false);
	}
	private IEnumerator BossMoss()
	{
		float _timer = 0;
		float _handTimer = 0;
		int _state = 0;
		int _stateOld = -1;
		int _handState = 0;
		int _handStateOld = -1;
		int _cameraOffsetX = 100;
		Vector3 _randomPos = Vector3.zero;
		// Marks this enemy as unclaimed; BossFestivalCar searches for passNum == -1 when it binds
		// to a parent.
		passNum = -1;
		Enemy[] _handS = new Enemy[6];
		Enemy _handL0;
		// The large hand and the small hands are spawned 500 units to the right and then eased
		// toward their offsets.
		_handL0 = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x + 500, (int)transform.position.y), EnemyDataBase.data[49]);
		Vector2[] _handSOffsetPos = new Vector2[_handS.Length];
		for (int i = 0; i < _handS.Length; i++)
		{
			_handS[i] = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x + 500, (int)transform.position.y), EnemyDataBase.data[48]);
			// Each small hand gets its own random offset from the body; the integer Random.Range
			// excludes its upper bound, so x is in -350..19.
			_handSOffsetPos[i] = new Vector2(UnityEngine.Random.Range(-350, 20), UnityEngine.Random.Range(-10, 240));
		}
		Vector2 _handLOffsetPos = new Vector2(UnityEngine.Random.Range(-150, 20), UnityEngine.Random.Range(-10, 200));
		_handL0.m_attackSign.transform.localPosition = new Vector3(-480, 30, 0);
		// Box-casts down against layers 10 and 15 and uses the last hit in the returned array to
		// set the body 60 units above it.
		RaycastHit2D[] _rays = Physics2D.BoxCastAll(transform.position + Vector3.up * 5, Vector2.one * 40, 0, Vector2.down, 100, 1 << 10 | 1 << 15); ;
		if (_rays.Length != 0 && _rays[_rays.Length - 1])
		{
			transform.position = new Vector3(transform.position.x, transform.position.y -  _rays[_rays.Length - 1].distance + 60, transform.position.z);
		}
		yield return null;
		// Intro phase: until play starts, the boss follows the camera and rumbles, but it does not
		// attack.
		while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
		{
			_rays = Physics2D.BoxCastAll(transform.position + Vector3.up * 30, Vector2.one * 40, 0, Vector2.down, 500, 1 << 10 | 1 << 15); ;
			// At a 1/60 s step the threshold is 1 out of 10, so the drift target is re-rolled on
			// about 10% of frames.
			if (UnityEngine.Random.Range(0f, 10f) < 60 * Time.deltaTime)
			{
				_randomPos = new Vector3(UnityEngine.Random.Range(-80, 40), UnityEngine.Random.Range(-10, 10), 0);
			}
			Vector3 target;
			// Falls back to the player's height when the box cast finds no ground.
			target = new Vector3(CameraController.I.transform.position.x + _cameraOffsetX, Player.I.transform.position.y, transform.position.z) + _randomPos;
			if (_rays.Length != 0)
			{
				target = new Vector3(CameraController.I.transform.position.x + _cameraOffsetX, transform.position.y - _rays[_rays.Length - 1].distance + 30, transform.position.z) + _randomPos;
			}
			// Eases toward the target by Time.deltaTime*3 of the remaining gap each frame, about
			// 5% at 60 fps.
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 3);
			if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
			{
				_handLOffsetPos = new Vector2(UnityEngine.Random.Range(-150, 20), UnityEngine.Random.Range(-10, 200));
			}
			_handL0.transform.position = Vector3.Lerp(_handL0.transform.position, transform.position + new Vector3(400, 0, -0.2f) + (Vector3)_handLOffsetPos, Time.deltaTime * 1);
			
			for (int i = 0; i < _handS.Length; i++)
			{
				if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
				{
					_handSOffsetPos[i] = new Vector2(UnityEngine.Random.Range(-350, 20), UnityEngine.Random.Range(-10, 240));
				}
				// The first two small hands get z -0.5 and the rest get +0.5, which splits them
				// between the two sides of the body in depth.
				float offset = -0.5f;
				if (i >= 2)
				{
					offset = 0.5f;
				}
				_handS[i].transform.position = Vector3.Lerp(_handS[i].transform.position, transform.position + new Vector3(300, 0, offset) + (Vector3)_handSOffsetPos[i], Time.deltaTime * 1);
			}
			if (UnityEngine.Random.Range(0f, 10f) < 60 * Time.deltaTime)
			{
				CameraController.I.Shake(5, 0.2f);
				ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 60 + Vector3.left * UnityEngine.Random.Range(-10f, 10f), Vector3.one * UnityEngine.Random.Range(1f, 2f), 90, 2, null);
			}
			yield return null;
		}
		while (state != StateEnum.Die && state != StateEnum.TrueDie)
		{
			// Entering a state resets its timer and hides the attack sign before the case shows it
			// again where needed.
			if (_state != _stateOld)
			{
				_timer = 0;
				m_attackSign.SetActive(false);
				_stateOld = _state;
				switch (_state)
				{
					case 0:
						m_animator.Play("wait", 0, 0);
						break;
					case 1:
						m_animator.Play("attack", 0, 0);
						m_attackSign.SetActive(true);
						break;
					case 2:
						m_attackSign.SetActive(true);
						break;
					case 3:
						// Fires one smoke bullet straight left, since Atan2(0, -1) is 180 degrees,
						// on entering state 3.
						BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySmoke, transform.position, Mathf.Atan2(0, -1) * Mathf.Rad2Deg, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 3, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1);
						break;
				}
			}
			if (_handState != _handStateOld)
			{
				_handTimer = 0;
				_handStateOld = _handState;
				_handL0.m_attackSign.SetActive(false);
				switch (_handState)
				{
					case 0:
						_handL0.m_animator.Play("wait");
						break;
					case 1:
						_handL0.m_attackSign.SetActive(true);
						break;
					case 2:
						_handL0.m_animator.Play("attack");
						break;
				}
			}
			switch (_state)
			{
				case 0:
					// Idle to telegraph happens at random. With speedScale 1 and a 1/60 s step the
					// threshold is 1 out of 300, about 5 seconds on average.
					if (UnityEngine.Random.Range(0f, 300f) < 60 * Time.deltaTime * m_speedScale)
					{
						_state = 1;
					}
					break;
				// Timed body sequence: 1 s telegraph with the attack animation, 20/60 s with the
				// sign only, then fire and hold 52/60 s before returning to idle.
				case 1:
					if (_timer > 1)
					{
						_state = 2;
					}
					break;
				case 2:
					if (_timer > 20.0f / 60)
					{
						_state = 3;
					}
					break;
				case 3:
					if (_timer > 52.0f / 60)
					{
						_state = 0;
					}
					break;
			}

			switch (_handState)
			{
				case 0:
					// The large hand must idle at least 1 s before it can randomly start its own
					// telegraph, independently of the body's state.
					if (UnityEngine.Random.Range(0f, 300f) < 60 * Time.deltaTime * m_speedScale && _handTimer > 1)
					{
						_handState = 1;
					}
					if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
					{
						_handLOffsetPos = new Vector2(UnityEngine.Random.Range(-150, 20), UnityEngine.Random.Range(-10, 200));
					}
					_handL0.transform.position = Vector3.Lerp(_handL0.transform.position, transform.position + new Vector3(400, 0, -0.2f) + (Vector3)_handLOffsetPos, Time.deltaTime * 1);
					break;
				case 1:
					if (_handTimer > 1)
					{
						_handState = 2;
					}
					if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
					{
						_handLOffsetPos = new Vector2(UnityEngine.Random.Range(-150, 20), UnityEngine.Random.Range(-10, 200));
					}
					_handL0.transform.position = Vector3.Lerp(_handL0.transform.position, transform.position + new Vector3(400, 0, -0.2f) + (Vector3)_handLOffsetPos, Time.deltaTime * 1);
					break;
				case 2:
					// Strike: the hand sweeps fast, at Lerp factor deltaTime*10, toward 100 units
					// right of the body while keeping its height. After 1 s it returns to idle.
					_handL0.transform.position = Vector3.Lerp(_handL0.transform.position, new Vector3(transform.position.x + 100, _handL0.transform.position.y, -0.2f), Time.deltaTime * 10);
					if (_handTimer > 1)
					{
						_handState = 0;
					}
					break;
			}

			// Timers advance after the switches, so a state entered this step starts counting from
			// 0 on the next step.
			_timer += Time.deltaTime;
			_handTimer += Time.deltaTime;
			_rays = Physics2D.BoxCastAll(transform.position + Vector3.up * 30, Vector2.one * 40, 0, Vector2.down, 500, 1 << 10 | 1 << 15); ;
			if (UnityEngine.Random.Range(0f, 10f) < 60 * Time.deltaTime)
			{
				_randomPos = new Vector3(UnityEngine.Random.Range(-80, 40), UnityEngine.Random.Range(-10, 10), 0);
			}
			Vector3 target;
			target = new Vector3(CameraController.I.transform.position.x + _cameraOffsetX, Player.I.transform.position.y, transform.position.z) + _randomPos;
			if (_rays.Length != 0)
			{
				target = new Vector3(CameraController.I.transform.position.x + _cameraOffsetX, transform.position.y - _rays[_rays.Length - 1].distance + 30, transform.position.z) + _randomPos;
			}
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 3);
			for (int i = 0; i < _handS.Length; i++)
			{
				if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
				{
					_handSOffsetPos[i] = new Vector2(UnityEngine.Random.Range(-350, 20), UnityEngine.Random.Range(-10, 240));
				}
				float offset = -0.5f;
				if (i >= 2)
				{
					offset = 0.5f;
				}
				_handS[i].transform.position = Vector3.Lerp(_handS[i].transform.position, transform.position + new Vector3(300, 0, offset) + (Vector3)_handSOffsetPos[i], Time.deltaTime * 1);
			}
			if (UnityEngine.Random.Range(0f, 10f) < 60 * Time.deltaTime)
			{
				CameraController.I.Shake(5, 0.2f);
				ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 60 + Vector3.left * UnityEngine.Random.Range(-10f, 10f), Vector3.one * UnityEngine.Random.Range(1f, 2f), 90, 2, null);
			}
			yield return new WaitForFixedUpdate()	;
		}
		// Death sequence: everything animates at triple speed, the hands are put in Die, and
		// passNum returns to 0.
		m_attackSign.SetActive(false);
		m_animator.speed = 3;

		_handL0.m_animator.speed = 3;
		_handL0.m_animator.Play("wait",0,0);
		for(int i = 0; i < _handS.Length; i++)
		{
			_handS[i].m_animator.speed = 3;
			_handS[i].state = Enemy.StateEnum.Die;
			_handS[i].m_animator.Play("wait", 0, 0);
		}
		m_animator.Play("wait", 0, 0);
		_timer = 0;
		passNum = 0;
		// Stops the damage flash coroutine so it cannot overwrite the colour fade below.
		if (m_damageRedIEnumerator != null)
		{
			StopCoroutine(m_damageRedIEnumerator);
		}
		_handL0.state = Enemy.StateEnum.Die;
		Vector3 _offsetPos = Vector3.zero;

		// Three-second fade of the body and all hands from mid grey to black; at 1.5 s the colour
		// is halfway, 0.25 grey.
		while (_timer < 3)
		{
			_timer += Time.deltaTime;
			if (UnityEngine.Random.Range(0f, 5f) < 60 * Time.deltaTime)
			{
				EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + new Vector3(Random.Range(-80, 80), Random.Range(-80, 80), -300), Vector3.one * Random.Range(1f, 0.5f), 0);
				CameraController.I.Shake(20, 0.2f);
				ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 60 + Vector3.left * UnityEngine.Random.Range(-10f, 10f), Vector3.one * UnityEngine.Random.Range(1f, 2f), 90, 2, null);
				switch (UnityEngine.Random.Range(0, 3))
				{
					case 0:
						SoundManager.I.PlaySE(SELabel.bigFootStep);
						break;
					case 1:
						SoundManager.I.PlaySE(SELabel.attack1);
						break;
					case 2:
						SoundManager.I.PlaySE(SELabel.attack0);
						break;
				}
			}
			m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
			_handL0.m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
			for (int i = 0; i < _handS.Length; i++)
			{				
				_handS[i].m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
			}
			_rays = Physics2D.BoxCastAll(transform.position + Vector3.up * 30, Vector2.one * 40, 0, Vector2.down, 500, 1 << 10 | 1 << 15);
			Vector3 target = new Vector3(CameraController.I.transform.position.x + _cameraOffsetX, Player.I.transform.position.y, transform.position.z);
			// The body sinks diagonally at 50 units/s right and down; after 3 s the accumulated
			// offset is (150, -150).
			_offsetPos += Vector3.right * 50 * Time.deltaTime + Vector3.down * 50 * Time.deltaTime;
			if (_rays.Length != 0)
			{
				// With ground found, the target uses the camera x without the 100-unit offset,
				// plus the sinking offset; otherwise it tracks the player's height.
				target = new Vector3(CameraController.I.transform.position.x + 0, transform.position.y - _rays[_rays.Length - 1].distance + 30, transform.position.z) + _offsetPos;
			}
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 3);
			if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
			{
				_handLOffsetPos = new Vector2(UnityEngine.Random.Range(-150, 20), UnityEngine.Random.Range(-10, 200));
			}
			_handL0.transform.position = Vector3.Lerp(_handL0.transform.position, transform.position + new Vector3(400, 0, -0.2f) + (Vector3)_handLOffsetPos, Time.deltaTime * 1);

			for (int i = 0; i < _handS.Length; i++)
			{
				if (UnityEngine.Random.Range(0f, 30f) < 60 * Time.deltaTime)
				{
					_handSOffsetPos[i] = new Vector2(UnityEngine.Random.Range(-350, 20), UnityEngine.Random.Range(-10, 240));
				}
				float offset = -0.5f;
				if (i >= 2)
				{
					offset = 0.5f;
				}
				_handS[i].transform.position = Vector3.Lerp(_handS[i].transform.position, transform.position + new Vector3(300, 0, offset) + (Vector3)_handSOffsetPos[i], Time.deltaTime * 1);
			}
			yield return null;
		}
		_timer = 0;
		// Then the body chases the player until within 50 units. Its Lerp factor grows with
		// elapsed time, from 3 up, so the chase always closes in.
		while (Vector2.Distance(Player.I.transform.position, transform.position) > 50)
		{
			_rays = Physics2D.BoxCastAll(transform.position + Vector3.up * 30, Vector2.one * 40, 0, Vector2.down, 500, 1 << 10 | 1 << 15); 
			Vector3 target = new Vector3(Player.I.transform.position.x, Player.I.transform.position.y, transform.position.z);
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * (_timer + 3));
			_timer += Time.deltaTime;

			if (UnityEngine.Random.Range(0f, 5f) < 60 * Time.deltaTime)
			{
				EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + new Vector3(Random.Range(-80, 80), Random.Range(-80, 80), -300), Vector3.one * Random.Range(1f, 0.5f), 0);
				CameraController.I.Shake(20, 0.2f);
				ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 60 + Vector3.left * UnityEngine.Random.Range(-10f, 10f), Vector3.one * UnityEngine.Random.Range(1f, 2f), 90, 2, null);
				switch (UnityEngine.Random.Range(0, 3))
				{
					case 0:
						SoundManager.I.PlaySE(SELabel.bigFootStep);
						break;
					case 1:
						SoundManager.I.PlaySE(SELabel.attack1);
						break;
					case 2:
						SoundManager.I.PlaySE(SELabel.attack0);
						break;
				}
			}
			yield return null;
		}
		// A final burst of 10 explosions marks the end of the boss.
		for (int i = 0; i < 10; i++)
		{
			EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -300), Vector3.one * Random.Range(1f, 0.5f), 0);
		}
		rigbody2D.velocity = Vector2.zero;
		CameraController.I.Shake(20, 0.2f);
		SoundManager.I.PlaySE(SELabel.bigFootStep);
		SoundManager.I.PlaySE(SELabel.attack1);
		SoundManager.I.PlaySE(SELabel.attack0);
		// Waits one frame so the final effects start before the boss and its hands are disabled.
		yield return null;
		
		_handL0.gameObject.SetActive(false);
		for (int i = 0; i < _handS.Length; i++)
		{
			_handS[i].gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
		// CheckDestroy runs after the body and hands are inactive, and the bossShooter scroll and
		// run time are reset to 0.
		EnemyManager.I.CheckDestroy();
		Maingame.I.bossShooter.m_cameraScrollSpeed = 0;
		Maingame.I.bossShooter.m_carAnimator.Play("wait");
		Maingame.I.bossShooter.runTime = 0;
	}
}
