/*
 * Runs two multi-part bosses as coroutines on the shared Enemy class: a crab whose body spawns and
 * carries a head, two hands and two legs, and a rider that spawns a car and stays at a fixed
 * offset above it. Each coroutine first waits until the floor change has finished and the game is
 * in Game or Inventory state. It then runs a state machine once per physics step: a change of
 * _state runs one-time entry code and resets _timer, then per-state update code picks the next
 * state from timers or random rolls. When the head or the rider dies, a death sequence fades
 * sprites to black, spawns explosions, drops items and deactivates the objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Enemy : MonoBehaviour
{
    // ボスガニの状態
    private enum BossCrabState
    {
        /// <summary>
        /// Stored as ints in _state; each *_END value must stay exactly one above its BUBBLE value,
        /// because the bubble update advances with _state += 1.
        /// </summary>
        NONE = 0,
        MOVELEFT = 1,
        MOVERIGHT = 2,
        BUBBLELEFT = 3,
        BUBBLELEFT_END = 4,
        BUBBLERIGHT = 5,
        BUBBLERIGHT_END = 6,
        PLEASURE = 7,
        PLEASURE_ATTACK1 = 8,
        PLEASURE_ATTACK2 = 9,
        PLEASURE_ATTACK3 = 10,
    }

    // ボス祭の状態
    private enum BossFestivalState
    {
        /// <summary>
        /// Only distinctness matters here: _state holds these as ints and BossFestival does no
        /// arithmetic on them, so the gaps between values change nothing.
        /// </summary>
        WAIT = 0,
        WIND = 1,
        FIREWORKPRE = 4,
        FIREWORKSTART = 5,
        FIREWORK = 6,
        JUMPPRE = 10,
        JUMP = 11,
    }

    // ボスガニ/胴体
    private IEnumerator BossCrabBody()
    {
        // _timer counts seconds scaled by m_speedScale since the last state change, and _stateOld
        // starts at -1 so the first pass runs the NONE entry code.
        float _timer = 0.0f;
        int _state = 0;
        int _stateOld = -1;
        // _randomSpeed is rolled on each move entry, and _attackNum holds how many bubbles the
        // current PLEASURE volley still fires.
        float _randomSpeed = 0;
        int _attackNum = 0;
        passNum = -1;

        // All five parts are spawned at the body's integer position and only take their real
        // offsets at the end of the first loop pass; the head uses data entry 44, the hands share
        // 46 and the legs share 45.
        Enemy _head = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[44], false);
        Enemy _leftHand = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[46], false);
        Enemy _rightHand = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[46], false);
        // The right hand and the right leg reuse the left-side data and are mirrored with a
        // negative x scale.
        _rightHand.transform.localScale = new Vector3(-1, 1, 1);
        Enemy _leftLeg = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[45], false);
        Enemy _rightLeg = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[45], false);
        _rightLeg.transform.localScale = new Vector3(-1, 1, 1);
        _head.m_animator.Play("wait");

        bool _isFace = false;
        bool _isFaceOld = false;

        // A 40x40 box is cast straight down for up to 100 units against layer mask 33792, starting
        // 5 units above the body.
        RaycastHit2D _hit = Physics2D.BoxCast(transform.position + Vector3.up * 5, Vector2.one * 40, 0, Vector2.down, 100f, 33792);
        if (_hit)
        {
            // Moves the body down by the hit distance and then up by 60; a hit at distance 30
            // gives a net rise of 30.
            transform.position = new Vector3(transform.position.x, transform.position.y - _hit.distance + 60f, transform.position.z);
        }

        // One frame passes before the floor check, so every spawned part exists before the loop
        // reads its state.
        yield return null;
        //フロア移動中は止める
        while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory)) yield return null;


        // The fight ends only when the head dies; the body's own state is never checked here.
        while (_head.state != StateEnum.Die && _head.state != StateEnum.TrueDie)
        {
            // Entry block: it runs once per state change, after every attack sign has been hidden,
            // so only the sign switched on by the new state is visible.
            if (_state != _stateOld)
            {
                _stateOld = _state;
                _timer = 0.0f;

                m_attackSign.SetActive(false);
                _head.m_attackSign.SetActive(false);
                _leftHand.m_attackSign.SetActive(false);
                _rightHand.m_attackSign.SetActive(false);
                _leftLeg.m_attackSign.SetActive(false);
                _rightLeg.m_attackSign.SetActive(false);

                switch (_state)
                {
                    case (int)BossCrabState.NONE:
                        // Leg animators are frozen at speed 0 on "wait", so the legs hold still
                        // until a move state sets the speed back to 1.
                        _leftLeg.m_animator.speed = 0;
                        _rightLeg.m_animator.speed = 0;
                        _leftLeg.m_animator.Play("wait");
                        _rightLeg.m_animator.Play("wait");

                        rigbody2D.velocity = Vector2.zero;

                        break;
                    case (int)BossCrabState.MOVELEFT:
                        _leftLeg.m_animator.speed = 1;
                        _rightLeg.m_animator.speed = 1;

                        // The legs play opposite walk clips ("walk" and "rWalk"), and MOVERIGHT
                        // swaps them to mirror the gait.
                        _leftLeg.m_animator.Play("walk");
                        _rightLeg.m_animator.Play("rWalk");

                        // Rolled once per move, this scales status.speed for the whole move,
                        // between half and one and a half times the base speed.
                        _randomSpeed = UnityEngine.Random.Range(0.5f, 1.5f);
                        break;
                    case (int)BossCrabState.MOVERIGHT:
                        _leftLeg.m_animator.speed = 1;
                        _rightLeg.m_animator.speed = 1;

                        _leftLeg.m_animator.Play("rWalk");
                        _rightLeg.m_animator.Play("walk");

                        _randomSpeed = UnityEngine.Random.Range(0.5f, 1.5f);
                        break;
                    case (int)BossCrabState.BUBBLELEFT:
                        _leftLeg.m_animator.speed = 0;
                        _rightLeg.m_animator.speed = 0;
                        _leftLeg.m_animator.Play("wait");
                        _rightLeg.m_animator.Play("wait");

                        // The attack clip restarts from normalized time 0 on layer 0, so it always
                        // plays from the start even if it was already playing.
                        _leftHand.m_animator.Play("attack", 0, 0f);
                        _rightHand.m_animator.Play("wait");

                        _leftHand.m_attackSign.SetActive(true);

                        rigbody2D.velocity = Vector2.zero;

                        break;
                    case (int)BossCrabState.BUBBLELEFT_END:
                        // Impact of the left-hand attack: a camera shake and a large dust effect
                        // 150 units to the left and 60 below the body.
                        CameraController.I.Shake(30, 0.5f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.back * 10 + Vector3.down * 60 + Vector3.left * 150, Vector3.one * 5, 90, 2);

                        rigbody2D.velocity = Vector2.zero;

                        break;
                    case (int)BossCrabState.BUBBLERIGHT:
                        _leftLeg.m_animator.speed = 0;
                        _rightLeg.m_animator.speed = 0;
                        _leftLeg.m_animator.Play("wait");
                        _rightLeg.m_animator.Play("wait");
                        _leftHand.m_animator.Play("wait");
                        _rightHand.m_animator.Play("attack", 0, 0f);

                        _rightHand.m_attackSign.SetActive(true);
                        rigbody2D.velocity = Vector2.zero;

                        break;
                    case (int)BossCrabState.BUBBLERIGHT_END:
                        CameraController.I.Shake(30, 0.5f);
                        // Mirror of the left impact, placed 150 units to the right.
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.back * 10 + Vector3.down * 60 + Vector3.right * 150, Vector3.one * 5, 90, 2);

                        rigbody2D.velocity = Vector2.zero;

                        break;
                    case (int)BossCrabState.PLEASURE:
                        _leftLeg.m_animator.speed = 0;
                        _rightLeg.m_animator.speed = 0;
                        _leftLeg.m_animator.Play("wait");
                        _rightLeg.m_animator.Play("wait");
                        _leftHand.m_animator.Play("pleasureWait");
                        _rightHand.m_animator.Play("pleasureWait");
                        _head.m_animator.Play("attackWait", 0, 0f);

                        _head.m_attackSign.SetActive(true);
                        rigbody2D.velocity = Vector2.zero;
                        // Starting _timer at a random 0 to 0.5 s shortens the fixed 1.5 s wind-up,
                        // so the first shot comes 1.0 to 1.5 s after entry.
                        _timer = UnityEngine.Random.Range(0.0f, 0.5f);
                        // The integer Range excludes its upper bound, so a volley has 3, 4 or 5
                        // shots.
                        _attackNum = UnityEngine.Random.Range(3, 6);
                        break;
                    case (int)BossCrabState.PLEASURE_ATTACK1:
                        _leftLeg.m_animator.speed = 0;
                        _rightLeg.m_animator.speed = 0;
                        // Each shot replays the head's attack clip from the start; this state
                        // lasts 0.25 s before PLEASURE_ATTACK2 fires.
                        _head.m_animator.Play("attack", 0, 0f);

                        rigbody2D.velocity = Vector2.zero;

                        _head.m_attackSign.SetActive(true);
                        break;
                    case (int)BossCrabState.PLEASURE_ATTACK2:
                        // The aim is the normalized vector from the head to the player, turned
                        // into degrees with Atan2 for SetBullet.
                        Vector2 _vec = (Vector2)Player.I.transform.position - (Vector2)_head.transform.position;
                        _vec = _vec.normalized;

                        // Each shot has an even chance of being a big bubble or a normal one; both
                        // home and use the head's attack value with the body's abnormal condition
                        // settings.
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyBubbleBig, _head.transform.position,
                                                        Mathf.Atan2(_vec.y, _vec.x) * Mathf.Rad2Deg,
                                                        _head.status.attack, Bullet.MotionEnum.Homing, 1, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1),
                                                        status.abnormalCondition, status.abnormalConditionTime, 1f, 0f);
                        }
                        else
                        {
                            BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyBubble, _head.transform.position,
                                                        Mathf.Atan2(_vec.y, _vec.x) * Mathf.Rad2Deg,
                                                        _head.status.attack, Bullet.MotionEnum.Homing, 1.5f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1),
                                                        status.abnormalCondition, status.abnormalConditionTime, 1f, 0f);


                        }
                        rigbody2D.velocity = Vector2.zero;

                        break;
                    case (int)BossCrabState.PLEASURE_ATTACK3:

                        break;
                }
            }

            // The head's appear or hide clip plays only when _isFace changes, not on every tick.
            if (_isFace != _isFaceOld)
            {
                _isFaceOld = _isFace;

                if (_isFace)
                {
                    _head.m_animator.Play("appear");
                }
                else
                {
                    _head.m_animator.Play("hide");
                }
            }

            switch (_state)
            {
                // Each tick runs four independent rolls, and a later success overwrites an earlier
                // one, so PLEASURE beats bubble, bubble beats moving right and moving right beats
                // moving left.
                case (int)BossCrabState.NONE:
                    // With a 1/60 s step and m_speedScale 1, the threshold is 1 out of 300, a
                    // chance of 1/300 per tick; a higher m_speedScale raises it in proportion.
                    if (UnityEngine.Random.Range(0.0f, 300.0f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        RaycastHit2D _testHit = Physics2D.BoxCast(transform.position + Vector3.up * 5 + Vector3.right * 5, Vector2.one * 10, 0, -Vector2.right, 300, 33792);
                        Debug.Log(_testHit.distance);
                        // A left move starts only when no wall lies within 150 units to the left,
                        // the same distance at which MOVELEFT stops.
                        if (!_testHit || _testHit.distance > 150)
                        {
                            _state = (int)BossCrabState.MOVELEFT;
                        }
                    }
                    if (UnityEngine.Random.Range(0.0f, 300.0f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        RaycastHit2D _testHit = Physics2D.BoxCast(transform.position + Vector3.up * 5 - Vector3.right * 5, Vector2.one * 10, 0, Vector2.right, 300, 33792);
                        if (!_testHit || _testHit.distance > 150)
                        {
                            _state = (int)BossCrabState.MOVERIGHT;
                        }
                    }
                    // At a 1/60 s step this is 1/150 per tick; the bubble goes to the side where
                    // the player is, and BUBBLELEFT is chosen when the body is to the player's
                    // right.
                    if (UnityEngine.Random.Range(0.0f, 150.0f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        if (transform.position.x > Player.I.transform.position.x)
                        {
                            _state = (int)BossCrabState.BUBBLELEFT;
                        }
                        else
                        {
                            _state = (int)BossCrabState.BUBBLERIGHT;
                        }
                    }
                    // PLEASURE can start only while the face is shown, at 1/100 per tick for a
                    // 1/60 s step.
                    if (UnityEngine.Random.Range(0.0f, 100f) < 60 * Time.deltaTime * m_speedScale && _isFace)
                    {
                        _state = (int)BossCrabState.PLEASURE;
                    }
                    break;
                case (int)BossCrabState.MOVELEFT:
                    // The cast starts 5 units right of the body's centre and looks 300 units left.
                    RaycastHit2D _hitLeft = Physics2D.BoxCast(transform.position + Vector3.up * 5 + Vector3.right * 5, Vector2.one * 10, 0, -Vector2.right, 300, 33792);
                    if (_hitLeft)
                    {
                        // Reaching a wall within 150 units ends the move with a shake.
                        if (_hitLeft.distance < 150)
                        {
                            _state = (int)BossCrabState.NONE;
                            CameraController.I.Shake(20, 0.2f);
                        }
                    }
                    // A move can also end at random, at 1/300 per tick for a 1/60 s step.
                    if (UnityEngine.Random.Range(0.0f, 300.0f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        _state = (int)BossCrabState.NONE;
                    }
                    // This roll ignores m_speedScale; at a 1/60 s step it passes one tick in ten
                    // and puts a small dust puff under each side, 110 to 130 units out.
                    if (UnityEngine.Random.Range(0.0f, 10.0f) < 60.0f * Time.deltaTime)
                    {
                        CameraController.I.Shake(10, 0.1f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.back * 10 + Vector3.down * 60 + Vector3.left * (120 + UnityEngine.Random.Range(-10f, 10f)), Vector3.one * 1, 90, 2);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.back * 10 + Vector3.down * 60 + Vector3.right * (120 + UnityEngine.Random.Range(-10f, 10f)), Vector3.one * 1, 90, 2);
                    }
                    // The lerp factor is _timer squared over 4, and _timer resets on entry, so
                    // each move eases in: 0.25 at 1 s, then full target speed from 2 s, since
                    // Vector2.Lerp clamps at 1.
                    rigbody2D.velocity = Vector2.Lerp(rigbody2D.velocity, Vector2.left * status.speed * _randomSpeed * m_speedScale, (_timer * _timer) / 4);
                    break;
                case (int)BossCrabState.MOVERIGHT:
                    // Mirror of MOVELEFT: the cast starts 5 units left of centre and looks right.
                    RaycastHit2D _hitRight = Physics2D.BoxCast(transform.position + Vector3.up * 5 - Vector3.right * 5, Vector2.one * 10, 0, Vector2.right, 300, 33792);
                    if (_hitRight)
                    {
                        if (_hitRight.distance < 150)
                        {
                            _state = (int)BossCrabState.NONE;
                            CameraController.I.Shake(20, 0.2f);
                        }
                    }
                    if (UnityEngine.Random.Range(0.0f, 300.0f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        _state = (int)BossCrabState.NONE;
                    }
                    if (UnityEngine.Random.Range(0.0f, 10.0f) < 60 * Time.deltaTime)
                    {
                        CameraController.I.Shake(10, 0.1f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.back * 10 + Vector3.down * 60 + Vector3.left * (120 + UnityEngine.Random.Range(-10f, 10f)), Vector3.one * 1, 90, 2);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.back * 10 + Vector3.down * 60 + Vector3.right * (120 + UnityEngine.Random.Range(-10f, 10f)), Vector3.one * 1, 90, 2);
                    }
                    rigbody2D.velocity = Vector2.Lerp(rigbody2D.velocity, Vector2.right * status.speed * _randomSpeed * m_speedScale, (_timer * _timer) / 4);
                    break;
                case (int)BossCrabState.BUBBLELEFT:
                case (int)BossCrabState.BUBBLERIGHT:
                    // Waits 89/30 s, about 2.97 s, for the hand attack before stepping to the
                    // matching *_END value.
                    if (_timer > 89f / 30f)
                    {
                        _state += 1;
                    }
                    break;
                case (int)BossCrabState.BUBBLELEFT_END:
                case (int)BossCrabState.BUBBLERIGHT_END:
                    // Impact recovery lasts 0.8 s before the crab goes idle again.
                    if (_timer > 0.8f)
                    {
                        _state = (int)BossCrabState.NONE;
                    }
                    break;
                case (int)BossCrabState.PLEASURE:
                    if (_timer > 1.5f)
                    {
                        _state = (int)BossCrabState.PLEASURE_ATTACK1;
                    }
                    break;
                case (int)BossCrabState.PLEASURE_ATTACK1:
                    if (_timer > 0.25f)
                    {
                        _state = (int)BossCrabState.PLEASURE_ATTACK2;
                    }
                    break;
                // _attackNum is decremented after each shot, so a volley of 3 fires in ATTACK2
                // three times: 3 to 2, 2 to 1, then 1 to 0 ends it.
                case (int)BossCrabState.PLEASURE_ATTACK2:
                    if (_timer > 0.5f)
                    {
                        _attackNum--;

                        if (_attackNum > 0)
                        {
                            _state = (int)BossCrabState.PLEASURE_ATTACK1;
                        }
                        else
                        {
                            _state = (int)BossCrabState.NONE;

                            // The hands leave their pleasure pose only when the whole volley ends,
                            // not between shots.
                            _leftHand.m_animator.Play("pleasureEnd");
                            _rightHand.m_animator.Play("pleasureEnd");
                        }
                    }
                    break;
            }

            // The face toggles at about 1/300 per tick at a 1/60 s step, but never during PLEASURE
            // or its first two attack states, so the head cannot hide in the middle of a volley.
            if (UnityEngine.Random.Range(0.0f, 300.0f) < 60 * Time.deltaTime)
            {
                if (_state != (int)BossCrabState.PLEASURE && _state != (int)BossCrabState.PLEASURE_ATTACK1 && _state != (int)BossCrabState.PLEASURE_ATTACK2)
                    _isFace = !_isFace;
            }

            // Timer increments are scaled by m_speedScale, so every timed wait shortens when
            // m_speedScale is above 1.
            _timer += Time.deltaTime * m_speedScale;

            // The parts are snapped to fixed offsets from the body after each tick's movement, and
            // their negative z puts them in front of the body.
            _leftHand.transform.position = transform.position + new Vector3(-50, -5, -0.2f);
            _rightHand.transform.position = transform.position + new Vector3(50, -5, -0.2f);
            _leftLeg.transform.position = transform.position + new Vector3(-60, -35, -0.1f);
            _rightLeg.transform.position = transform.position + new Vector3(60, -35, -0.1f);
            _head.transform.position = transform.position + new Vector3(0, -10, -0.1f);

            // Waiting for the fixed update ties each tick to the physics step that applies
            // rigbody2D.velocity.
            yield return new WaitForFixedUpdate();
        }

        // 破壊処理
        m_attackSign.SetActive(false);
        // Death sequence: every sign is hidden, and the limbs loop their idle clips at raised
        // speed while the head replays its attack wind-up.
        _leftLeg.m_attackSign.SetActive(false);
        _rightLeg.m_attackSign.SetActive(false);
        _leftHand.m_attackSign.SetActive(false);
        _rightHand.m_attackSign.SetActive(false);
        _head.m_attackSign.SetActive(false);

        _leftLeg.m_animator.speed = 3;
        _rightLeg.m_animator.speed = 3;
        _leftHand.m_animator.speed = 2;
            _rightHand.m_animator.speed = 2;
        _leftLeg.m_animator.Play("wait");
        _rightLeg.m_animator.Play("wait");
        _leftHand.m_animator.Play("pleasureWait");
        _rightHand.m_animator.Play("pleasureWait");
        _head.m_animator.Play("attackWait", 0, 0f);

        _timer = 0;
        passNum = 0;
        // Any coroutine held in m_damageRedIEnumerator is stopped before the fade below starts
        // writing sprite colours.
        if (m_damageRedIEnumerator != null)
        {
            StopCoroutine(m_damageRedIEnumerator);
        }

        // The head is set to Die even if the loop ended because it was TrueDie.
        _head.state = StateEnum.Die;

        // This loop yields every frame and uses unscaled increments, so the fade always takes 3 s
        // whatever m_speedScale is.
        while (_timer < 3)
        {
            _timer += Time.deltaTime;
            // At a 1/60 s frame the chance is one in three, giving about one explosion every three
            // frames within 80 units of the body.
            if(UnityEngine.Random.Range(0.0f, 3.0f) < 60.0f * Time.deltaTime)
            {                
                EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + new Vector3(UnityEngine.Random.Range(-80,80), UnityEngine.Random.Range(-80, 80), -300), Vector3.one * UnityEngine.Random.Range(1.0f,0.5f),0f,false);

            }
            // Each sprite goes from mid grey to black; at 1.5 s the factor is 0.5, which gives
            // grey 0.25.
            m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            _leftLeg.m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            _rightLeg.m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            _leftHand.m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            _rightHand.m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            _head.m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            yield return null;
        }
        // A final burst of ten explosions within 50 units marks the moment the boss is destroyed.
        for (int i = 0; i < 10; i++)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), -300), Vector3.one * UnityEngine.Random.Range(1.0f, 0.5f), 0f,false);

        }
        rigbody2D.velocity = Vector2.zero;
        CameraController.I.Shake(20, 0.2f);
        SoundManager.I.PlaySE(SELabel.bigFootStep, 1, 0);
        ItemDrop(true);
        // A frame passes between the item drop and the deactivation below.
        yield return null;

        _leftLeg.gameObject.SetActive(false);
        _rightLeg.gameObject.SetActive(false);
        _leftHand.gameObject.SetActive(false);
        _rightHand.gameObject.SetActive(false);
        _head.gameObject.SetActive(false);
        // The parts are deactivated before the body, and CheckDestroy is called last, after all
        // six are inactive.
        gameObject.SetActive(false);
        EnemyManager.I.CheckDestroy();
    }

    //ボス祭
    private IEnumerator BossFestival()
    {
        // _direction is -1 or 1; it sets the wind side, the facing, and the side the rocks come
        // from.
        float _timer = 0.0f;
        int _state = 0;
        int _stateOld = -1;
        int _direction = -1;
        // The rider sits at the car's position plus _offSetXpos and _offSetYpos; the jump raises
        // _offSetYpos above its resting value of 125.
        float _offSetYpos = 0;
        float _offSetXpos = -25;
        float _offSetYposInit = 125;
        float _jumpSpeed = 0;
        int _attackNum = 0;

        // The attack sign is placed 40 units above the rider before any state can show it.
        m_attackSign.transform.localPosition = new Vector3(0, 40, 0);
        passNum = -1;
        // The car comes from data entry 42 and is the object the rider follows all through the
        // fight.
        Enemy _car = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[42], false);

        yield return null;
        //フロア移動中は止める
        while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
        {
            // During the floor wait the rider is still held at its resting spot on the car, so it
            // moves with the car before the fight starts.
            _offSetYpos = _offSetYposInit;
            transform.position = _car.transform.position + Vector3.up * _offSetYpos + Vector3.right * _offSetXpos;
            yield return null;
        }

        // Unlike the crab, this fight ends on the rider's own death.
        while (state != StateEnum.Die && state != StateEnum.TrueDie)
        {
            if (_state != _stateOld)
            {
                _stateOld = _state;
                _timer = 0.0f;
                // Every state change resets passNum to 0, hides the sign, puts the rider back at
                // resting height and sets animator speed to 1; a state needing other values sets
                // them after this.
                passNum = 0;

                m_attackSign.SetActive(false);
                _offSetYpos = _offSetYposInit;
                m_animator.speed = 1;
                switch (_state)
                {
                    case (int)BossFestivalState.WAIT:
                        m_animator.Play("wait", 0, 0f);
                        break;
                    case (int)BossFestivalState.WIND:
                        m_animator.Play("swing", 0, 0f);
                        // The fog is pushed sideways in the wind direction; the 200f and 100f
                        // values are passed to ChangeParticleFogSetting as given.
                        GameManager.I.ChangeParticleFogSetting(Vector2.right * 500 * _direction * 2, 100f, 200f);
                        // This set happens after the reset to 0 above, so the value holds for the
                        // whole WIND state.
                        passNum = -_direction;
                        m_animator.speed = 0.3f;
                        break;
                    case (int)BossFestivalState.FIREWORKPRE:
                        m_attackSign.SetActive(true);
                        // The integer Range excludes 10, so a volley has 5 to 9 shots.
                        _attackNum = UnityEngine.Random.Range(5, 10);
                        break;
                    case (int)BossFestivalState.FIREWORKSTART:
                        m_animator.Play("attack", 0, 0f);
                        break;
                    case (int)BossFestivalState.FIREWORK:
                        // The rider turns toward the player before each shot and is mirrored with
                        // -_direction.
                        if (transform.position.x < Player.I.transform.position.x)
                        {
                            _direction = 1;
                        }
                        else
                        {
                            _direction = -1;
                        }
                        transform.localScale = new Vector3(_direction * -1, 1, 1);
                        // The angle is 90 - 40 * _direction with up to 20 degrees of jitter: 50
                        // degrees when the player is to the right, 130 when to the left, so the
                        // shot arcs up toward the player.
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFireWorks, transform.position + Vector3.up * 84 + Vector3.right * -18 * _direction, _direction * -40 + 90 + UnityEngine.Random.Range(-20f, 20f), status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1f, 0f);
                        EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + Vector3.up * 84 + Vector3.right * -18 * _direction + Vector3.back * 100f, Vector3.one * UnityEngine.Random.Range(1.0f, 0.5f), 0f, false);
                        SoundManager.I.PlaySE(SELabel.bigFootStep, 1, 0);

                        // The count drops on entry, so the shots fired equal the starting
                        // _attackNum.
                        _attackNum--;
                        break;
                    case (int)BossFestivalState.JUMPPRE:
                        m_animator.Play("jumpStart", 0, 0f);
                        // The jump starts at 200 units/s upward and loses 400 each second, which
                        // peaks about 50 units up after 0.5 s and comes back down about 1 s after
                        // the start.
                        _jumpSpeed = 200;
                        m_attackSign.SetActive(true);
                        break;
                    case (int)BossFestivalState.JUMP:
                        m_animator.Play("jumpEnd", 0, 0f);
                        // Maps 0 or 1 to -1 or 1 at random, so the wind after the landing can blow
                        // either way.
                        _direction = UnityEngine.Random.Range(0, 2) * 2 - 1;
                        transform.localScale = new Vector3(_direction * -1, 1, 1);
                        break;
                }
            }

            switch (_state)
            {
                case (int)BossFestivalState.WAIT:
                    // With a 1/60 s step and m_speedScale 1, this gives a 1/100 chance per tick to
                    // start an attack, split evenly between jump and fireworks.
                    if (UnityEngine.Random.Range(0.0f, 100.0f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            _state = (int)BossFestivalState.JUMPPRE;
                        }
                        else
                        {
                            _state = (int)BossFestivalState.FIREWORKPRE;
                        }
                    }
                    break;
                case (int)BossFestivalState.WIND:
                    // After 3 s the wind ends at random, at 1/100 per tick for a 1/60 s step; it
                    // clears Maingame.I.wind and the fog push.
                    if (_timer > 3 && UnityEngine.Random.Range(0.0f, 100.0f) < 60 * Time.deltaTime)
                    {
                        _state = (int)BossFestivalState.WAIT;
                        Maingame.I.wind = Vector2.zero;
                        GameManager.I.ChangeParticleFogSetting(null, 10f, 10f);
                    }
                    // The wind grows in a straight line for the first 2 s, to about twice
                    // WINDPOWER, then keeps its last value until it ends.
                    if (_timer < 2)
                    {
                        Maingame.I.wind = Vector2.right * _direction * _timer * 1 * Maingame.WINDPOWER;
                    }
                    if (UnityEngine.Random.Range(0.0f, 20.0f) < 60 * Time.deltaTime)
                    {
                        // Rocks spawn 400 units upwind of the player at a random height of up to
                        // 200, and fly at 0 degrees when _direction is 1 or 180 when it is -1, so
                        // they travel with the wind.
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyRock, Player.I.transform.position + Vector3.up * UnityEngine.Random.Range(-200, 200) + Vector3.right * -400 * _direction, -90 * _direction + 90, status.attack,
                                          Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, UnityEngine.Random.Range(0.3f,1f),0);

                    }
                    // The swing clip starts at 0.3 speed on entry and speeds up by half a unit per
                    // second while the wind lasts.
                    m_animator.speed += Time.deltaTime / 2;
                    break;
                case (int)BossFestivalState.FIREWORKPRE:
                    if (_timer > 1)
                    {
                        _state = (int)BossFestivalState.FIREWORKSTART;
                    }
                    break;
                case (int)BossFestivalState.FIREWORKSTART:
                    if (_timer > 0.3f)
                    {
                        _state = (int)BossFestivalState.FIREWORK;
                    }
                    break;
                case (int)BossFestivalState.FIREWORK:
                    // Each shot leaves 23/60 * 2, about 0.77 s, before the next wind-up or the
                    // return to WAIT.
                    if (_timer > 23f / 60f * 2)
                    {
                        if (_attackNum <= 0)
                        {
                            _state = (int)BossFestivalState.WAIT;
                        }
                        else
                        {
                            _state = (int)BossFestivalState.FIREWORKSTART;
                        }
                    }
                    break;
                case (int)BossFestivalState.JUMPPRE:
                    // Simple per-tick integration: the height rises by the current speed times
                    // deltaTime, then the speed drops by 400 per second.
                    _offSetYpos += _jumpSpeed * Time.deltaTime;
                    _jumpSpeed -= Time.deltaTime * 400;
                    // The jump ends as soon as the rider falls below its resting height; JUMP's
                    // entry code then puts it back at exactly 125.
                    if (_offSetYpos < _offSetYposInit)
                    {
                        _state = (int)BossFestivalState.JUMP;
                    }
                    break;
                case (int)BossFestivalState.JUMP:
                    // JUMP lasts only 10/60 s and always leads into WIND.
                    if (_timer > 10f / 60f)
                    {
                        _state = (int)BossFestivalState.WIND;
                    }
                    break;
            }

            // The position is rebuilt from the car each tick, so the rider follows the car's
            // motion with its jump offset added.
            transform.position = _car.transform.position + Vector3.up * _offSetYpos + Vector3.right * _offSetXpos;
            _timer += Time.deltaTime * m_speedScale;

            yield return new WaitForFixedUpdate();
        }

        // 破壊処理
        m_attackSign.SetActive(false);
        _timer = 0;
        // Death sequence: the die clip starts at half speed and speeds up by one unit per second
        // during the fade.
        m_animator.Play("die", 0, 0f);
        m_animator.speed = 0.5f;
        passNum = 0;
        // Wind and fog are cleared here as well, because the rider can die in the middle of WIND.
        Maingame.I.wind = Vector2.zero;
        GameManager.I.ChangeParticleFogSetting(null, 10f, 10f);

        if (m_damageRedIEnumerator != null)
        {
            StopCoroutine(m_damageRedIEnumerator);

        }
        // The car is set to Die when the rider dies.
        _car.state = StateEnum.Die;


        while (_timer < 3)
        {
            _timer += Time.deltaTime;
            // Same 3 s grey-to-black fade as the crab, applied only to the rider's own sprite.
            m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            if (UnityEngine.Random.Range(0.0f, 3.0f) < 60.0f * Time.deltaTime)
            {
               
                // Explosions are centred 100 units above the car rather than on the rider.
                EffectManager.I.StartEffect(EffectManager.effectType.Explosion, _car.transform.position+Vector3.up*100 + new Vector3(UnityEngine.Random.Range(-80, 80), UnityEngine.Random.Range(-80, 80), -300), Vector3.one * UnityEngine.Random.Range(1.0f, 0.5f),0f,false);

            }
            // The rider keeps following the car during the fade, at the height it had when it
            // died.
            transform.position = _car.transform.position + Vector3.up * _offSetYpos + Vector3.right * _offSetXpos;
            m_animator.speed += Time.deltaTime;
            yield return null;
        }
        // The final burst has twenty explosions, twice the crab's count, spread within 80 units.
        for (int i = 0; i < 20; i++)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Explosion, _car.transform.position + Vector3.up * 100 + new Vector3(UnityEngine.Random.Range(-80, 80), UnityEngine.Random.Range(-80, 80), -300), Vector3.one * UnityEngine.Random.Range(1.0f, 0.5f), 0f, false);

        }
        CameraController.I.Shake(20, 0.2f);
        SoundManager.I.PlaySE(SELabel.bigFootStep, 1, 0);
        ItemDrop(true);
        yield return null;

        // passNum is set to 10 just before deactivation, and CheckDestroy runs only after the
        // rider is inactive.
        passNum = 10;
        gameObject.SetActive(false);
        EnemyManager.I.CheckDestroy();
    }
}
