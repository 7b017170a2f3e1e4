/*
 * Two coroutine behaviours for the Enemy class. EnemyShot drops the body for half a second, then
 * holds it still until the floor change has finished and the game is in the Game or Inventory
 * state. After that it runs a wait/walk/attack state machine once per physics step, but only while
 * the player is within 400 units, and fires a fan of bullets whose size depends on _power.
 * EnemyVanishStone loops forever, switching between "vanish" and "visible" animations on random
 * timers, and pauses the reappear countdown while the player stands close. Both read Player.I and
 * drive the shared m_animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public partial class Enemy : MonoBehaviour
    {
        private IEnumerator EnemyShot(int _power)
        {
            int _actionState = 0;
            int _actionStateOld = -1;
            int _direction = 0;
            // Grows by half per power level: power 0 gives 1, power 1 gives 1.5, power 2 gives 2.
            // It scales walk speed, the chance rolls and the bullet scale.
            float _attackScale = _power / 2f + 1;
            float _attackTimer = 0;

            // WaitForSecondsRealtime ignores Time.timeScale, so this drop always lasts half a real
            // second.
            rigbody2D.velocity = Vector2.down * 500;
            yield return new WaitForSecondsRealtime(0.5f);
            rigbody2D.velocity = Vector2.zero;

            m_attackSign.transform.localScale = Vector3.one * 1.3f;
            // Velocity is zeroed on every frame of this wait so the enemy cannot drift before play
            // starts.
            while (!Maingame.I.m_isEndChangeFloor || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory))
            {
                rigbody2D.velocity = Vector2.zero;
                yield return null;
            }
            while (state != StateEnum.Die)
            {
                //プレイヤーが近くにきたら
                if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 400)
                {
                    //行動の初期化（切り替わったらなるように）
                    if (_actionState != _actionStateOld)
                    {
                        // The setup switch below runs only once per state change, because old and
                        // new now match until _actionState is reassigned.
                        _actionStateOld = _actionState;
                        switch (_actionState)
                        {
                            case 0:
                                rigbody2D.velocity = Vector2.zero;
                                m_animator.Play("wait", 0, 0);
                                break;
                            case 1:
                                // Integer Random.Range excludes its upper bound, so this yields 0
                                // or 1, mapped to -1 (left) or 1 (right).
                                _direction = Random.Range(0, 2) * 2 - 1;
                                m_animator.Play("walk", 0, 0);
                                rigbody2D.velocity = new Vector2(20 * _direction * _attackScale * m_speedScale, 0);
                                break;
                            case 2:
                                rigbody2D.velocity = Vector2.zero;
                                // The cooldown is set when an attack begins: 3 s at power 0, 2.5 s
                                // at 1, 2 s at 2. It starts at 0, so the first attack needs no
                                // wait. It only counts down while the player is within 400 units.
                                _attackTimer = 3f - _power / 2f;
                                m_attackSign.SetActive(true);
                                break;
                            default:
                                break;
                        }
                    }
                    _attackTimer -= Time.deltaTime;
                    switch (_actionState)
                    {
                        //待機状態
                        case 0:
                            //移動状態への抽選
                            if (Random.Range(0, 50f) * Time.deltaTime * 60 < _attackScale * m_speedScale)
                            {
                                // At about one step per 1/60 s, Random.Range(0,50)*dt*60 is
                                // roughly Random(0,50). With _attackScale 1 and m_speedScale 1 the
                                // walk roll succeeds about 1 time in 50. The attack roll checked
                                // next is evaluated in the same step and overrides this one if
                                // both pass.
                                _actionState = 1;
                            }
                            //攻撃への抽選とチュートリアルの時は攻撃しない
                            if (Random.Range(0, 100f) * Time.deltaTime * 60f < _attackScale * m_speedScale && ((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 250 && _attackTimer < 0 && !Tutorial.I.isTutorial)
                            {
                                _actionState = 2;
                                rigbody2D.velocity = Vector2.zero;
                            }
                            break;
                        //通常移動状態
                        case 1:
                            // A negative x scale mirrors the sprite so it faces the walking
                            // direction.
                            transform.localScale = new Vector3(_direction, 1, 1);
                            //移動終了の抽選
                            if (Random.Range(0, 100f) * Time.deltaTime * 60f < 1)
                            {
                            // Ends the walk about 1 time in 100 per step, independent of power.
                            _actionState = 0;
                                rigbody2D.velocity = Vector2.zero;
                            }
                            //攻撃への抽選
                            if (Random.Range(0, 100f) * Time.deltaTime * 60f < _attackScale * m_speedScale)
                            {
                                // The range, cooldown and tutorial checks run only after the
                                // chance roll passes.
                                if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 250 && _attackTimer < 0 && !Tutorial.I.isTutorial)
                                {
                                    _actionState = 2;
                                    rigbody2D.velocity = Vector2.zero;
                                }
                            }
                            //崖に近づいたら停止
                            if (!Physics2D.BoxCast((Vector2)transform.position + Vector2.down * 10 + Vector2.right * _direction * 30, Vector2.one * 4, 0, Vector2.down, 20, 1 << 10))
                            {
                            // The 4x4 box sits 30 units ahead and 10 below, and is cast 20 units
                            // down against layer 10 only. If nothing is hit, there is no ground
                            // ahead, so the walk stops.
                            _actionState = 0;
                                rigbody2D.velocity = Vector2.zero;
                            }
                            //気まぐれでUターン
                            if (Random.Range(0, 100f) * Time.deltaTime * 60 < 1)
                            {
                                // Direction and current velocity are both flipped here, because
                                // the state stays 1 and the setup switch will not recompute
                                // velocity.
                                _direction *= -1;
                            rigbody2D.velocity = new Vector2(rigbody2D.velocity.x * -1, rigbody2D.velocity.y);
                            }
                            break;
                        //攻撃状態
                        case 2:
                            //攻撃モーションの前の待機時間
                            yield return new WaitForSeconds(32f / 60 / 1);
                            //攻撃
                            m_animator.Play("attack", 0, 0);
                            float angle = 60 + Random.Range(-10, 10f);
                            //プレイヤー方向へ向く
                            if (Player.I.transform.position.x > transform.position.x)
                            {
                                transform.localScale = new Vector3(1, 1, 1);
                            }
                            else
                            {
                                transform.localScale = new Vector3(-1, 1, 1);
                                angle = 120 + Random.Range(-10, 10f);
                            }
                            rigbody2D.velocity = Vector2.zero;
                            // The wind-up is 32/60 s before the animation and 28/60 s after,
                            // followed by 24/60 s of recovery. Unlike the opening drop, these
                            // waits follow Time.timeScale. Player distance is not rechecked during
                            // them.
                            yield return new WaitForSeconds(28f / 60 / 1);
                            m_attackSign.SetActive(false);
                            // If the enemy died during the wind-up, no bullets are fired. The
                            // coroutine ends here without reaching the final velocity reset.
                            if (state == StateEnum.Die)
                            {
                                yield break;
                            }
                            // Power 1 adds two side shots at ±30 degrees and power 2 adds four at
                            // ±20 and ±40. Any other power fires only the centre shot below. Side
                            // shots use _attackScale/3 and the centre shot /2; at power 2 that is
                            // about 0.67 and 1. All shots spawn 30 units up and 20 units toward
                            // the facing side.
                            switch (_power)
                            {
                                case 1:
                                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle + 30, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 3, 0);

                                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle - 30, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 3, 0);
                                    break;
                                case 2:
                                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle + 20, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 3, 0);

                                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle - 20, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 3, 0);

                                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle + 40, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 3, 0);

                                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle - 40, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 3, 0);
                                    break;
                                default:
                                    break;
                            }
                            BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyShot0, transform.position + Vector3.up * 30 + Vector3.right * 20 * transform.localScale.x, angle, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, _attackScale / 2, 0);
                            SoundManager.I.PlaySE(SELabel.enemyAttackLow);
                            yield return new WaitForSeconds(24f / 60 / 1);
                            // Setting both fields to 0 skips the setup switch, so the "wait"
                            // animation is not replayed after an attack. The cooldown set at
                            // attack entry keeps running.
                            _actionState = 0;
                            _actionStateOld = 0;
                            break;
                        default:
                            break;
                    }
                }
                //プレイヤーが遠いなら
                else
                {
                    //行動の停止
                    _actionState = 0;
                    // Forcing state 0 while the player is away means the stop and "wait" animation
                    // happen only once, on the first step out of range.
                    if (_actionState != _actionStateOld)
                    {
                        rigbody2D.velocity = Vector2.zero;
                        _actionStateOld = _actionState;
                        m_animator.Play("wait", 0, 0);
                    }
                }
                // Each pass of the loop is aligned with the physics step rather than with
                // rendering frames.
                yield return new WaitForFixedUpdate();
            }
            // Leaves the body motionless once the loop exits on death.
            rigbody2D.velocity = Vector2.zero;
        }

        private IEnumerator EnemyVanishStone()
        {
            // State 0 counts toward vanishing; state 1 is vanished and counts toward reappearing.
            int _state = 0;

            // Both durations are drawn once per coroutine run and reused on every cycle.
            // _vanishTime times the shown phase and _visibleTime the hidden phase.
            float _visibleTime = Random.Range(3f,5f);
            float _vanishTime = Random.Range(3f,5f);
            float _time = 0;

            // There is no exit condition, so this runs until the coroutine is stopped or its
            // object is deactivated or destroyed.
            while (true)
            {
                switch (_state)
                {
                    case 0:
                        _time += Time.deltaTime;
                        if(_vanishTime < _time)
                        {
                            m_animator.Play("vanish", 0, 0);
                            _state = 1;
                            _time = 0;
                        }
                        break;
                    case 1:
                        // While the player is within 60 units the hidden timer does not advance,
                        // so the stone stays vanished. The time already counted is kept rather
                        // than reset.
                        if (Vector2.Distance(transform.position,Player.I.transform.position) > 60)
                        {
                            _time += Time.deltaTime;
                            if (_visibleTime < _time)
                            {
                                m_animator.Play("visible", 0, 0);
                                _state = 0;
                                _time = 0;
                            }
                        }
                        break;
                }
                // Advances once per rendered frame using Time.deltaTime.
                yield return null;
            }
        }
    }
