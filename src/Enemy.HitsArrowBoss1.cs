/*
 * Partial Enemy code for taking hits from the player, timed status ailments, and two behaviour
 * coroutines: a stationary archer and a walking boss. PlayerAttack runs a burst of hits whose
 * damage comes from PlayerAttackDamage, the combo and the player's speed, and each hit goes
 * through UpdateHP. SetAbnormalCondition also calls UpdateHP for poison and fire ticks. It keeps
 * per-condition countdowns in status.abnormalConditionTimer and pushes attack and speed
 * multipliers into UpdateStatus every frame. EnemyArrow and Boss1 are state machines that play an
 * animation on each state change, then act; they stop on Die and TrueDie respectively, and Boss1
 * then runs the death sequence and item drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public partial class Enemy : MonoBehaviour
{
    /// <summary>
    /// Runs up to attackNumMax hits in one contact, each with its own critical roll, combo step,
    /// sound, hit stop and effects. Its waits are real-time, so they are not affected by
    /// Time.timeScale.
    /// </summary>
    IEnumerator PlayerAttack(Attack _attack)
    {
        int _count = 0;
        while (_count < Player.I.status.attackNumMax)
        {
            //プレイヤー情報
            Player.I.state = Player.StateEnum.Attack;
            Player.I.stateOld = Player.StateEnum.Null; //抜けた後プレイヤーのステートを戻す為

            int _isCritical = 0; //クリティカル　０：ノーマル　１：クリティカル　２：超クリティカル

            //攻撃情報
            if (UnityEngine.Random.Range(0f, 100f) < Player.I.status.luck) _isCritical = 1; //クリティカル確定
            // Order matters: the luck roll comes first, then an attack with isTame set forces
            // value 1, then the DoubleCritical roll can upgrade either result to 2. Each skill
            // level adds 10 percent, so level 3 gives a 30 percent chance.
            if (_attack.status.isTame) _isCritical = 1;
            if (Player.I.status.skillNum[(int)ItemData.Skill.DoubleCritical] * 10 > UnityEngine.Random.Range(0, 100)) _isCritical = 2;


            // The combo count becomes a multiplier: a count of 1 gives a factor of 1, and with
            // ComboScale 0.1 a count of 3 gives 1.2.
            int _comboNum = Combo.I.StartCombo(Player.I.status.ComboTime); //攻撃情報
            //ダメージ
            int _damage = Mathf.RoundToInt( PlayerAttackDamage(_attack, _isCritical) * (1f + (_comboNum-1) * Player.I.status.ComboScale));
            // Damage is then scaled by the player's speed divided by 1000. Example: attack 100
            // with a roll of 1.0 and a combo factor of 1.2 gives 120; at speed 500 this becomes
            // 60, and at speed 0 the hit deals 0.
            _damage = Mathf.RoundToInt(_damage * Player.I.rigbody.velocity.magnitude / 1000f);

            // Value 2 replaces whatever was rolled, and this large negative number also feeds the
            // drain formula below.
            if (_isCritical == 2)   _damage = -99999999;

            UpdateHP(_damage, Player.I.rigbody.velocity, true, _isCritical, false);

            //演出
            if (status.HP <= 0)
            {
                // The first HitStop argument is 0.3 for a killing hit, 0.4 for either critical and
                // 0.2 otherwise. A kill takes priority over the critical sound and stop.
                Maingame.I.HitStop(0.3f, 0, true, true);
                SoundManager.I.PlaySE(SELabel.destroy);
            }
            else if (_isCritical == 1 || _isCritical == 2)
            {
                Maingame.I.HitStop(0.4f);
                SoundManager.I.PlaySE(SELabel.critical);
            }
            else
            {
                Maingame.I.HitStop(0.2f);
                if (UnityEngine.Random.Range(0, 2) == 0) SoundManager.I.PlaySE(SELabel.attack0);
                else SoundManager.I.PlaySE(SELabel.attack1);
            }

            //スキル
            Player.I.status.jumpNum += Player.I.status.skillNum[(int)ItemData.Skill.CriticalHeel];
            // Each hit adds jumps equal to the CriticalHeel skill level, clamped to jumpNumMax.
            if (Player.I.status.jumpNum > Player.I.status.jumpNumMax)
                Player.I.status.jumpNum = Player.I.status.jumpNumMax;

            // Drain is the skill level times the negated damage, divided by 20, so it only heals
            // when _damage is negative. With level 2 and damage -100, the player gains 10 HP.
            int _KyuuketuHp = Mathf.RoundToInt(Player.I.status.skillNum[(int)ItemData.Skill.attackDrain] * -_damage / 20f);
            if (_KyuuketuHp > 0)
                Player.I.UpdateHp(_KyuuketuHp, true, false);


            _count++;
            if (status.HP <= 0)
            {
                // A kill pushes the counter far past attackNumMax so the loop ends, but only after
                // this hit's waits and effects below have played.
                _count += 10000;
            }

            // Velocity is captured before the wait, so the slash effects follow the direction of
            // travel at the moment of the hit, plus up to 60 degrees of random spread.
            Vector2 _v = Player.I.rigbody.velocity;
            // The gap shrinks as attackNumMax grows. With 1 hit it is 1/12 s (about 0.083 s); with
            // 4 hits it is 1/12 divided by 4^0.7 (about 2.64), roughly 0.032 s.
            yield return new WaitForSecondsRealtime((1f / 12f) / Mathf.Pow(Player.I.status.attackNumMax, 0.7f));

            //生成
            if (_isCritical == 1 || _isCritical == 2)
            {
                CameraController.I.Shake(20f, 0.2f);
                EffectManager.I.StartEffect(EffectManager.effectType.Critical0, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, Vector3.one * 1.5f, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg + UnityEngine.Random.Range(-60, 60), true);
                EffectManager.I.StartEffect(EffectManager.effectType.Critical1, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, Vector3.one * 1f, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg + UnityEngine.Random.Range(-60, 60), true);
                // Range(0, 2) returns 0 or 1, so the x scale becomes -1 or 1 and randomly mirrors
                // the light effect. This effect is placed at a different depth from the slashes.
                EffectManager.I.StartEffect(EffectManager.effectType.LightBig, transform.position + Vector3.forward * (-10f - Maingame.ENEMYZPOS - 100f) + (Vector3)m_effectOffsetPos, new Vector3(UnityEngine.Random.Range(0, 2) * 2 - 1, 1, 1), UnityEngine.Random.Range(0, 90), true);
            }
            else
            {
                CameraController.I.Shake(15f, 0.1f);
                EffectManager.I.StartEffect(EffectManager.effectType.Slash0, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, Vector3.one * 1.5f, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg + UnityEngine.Random.Range(-60, 60), true);
                EffectManager.I.StartEffect(EffectManager.effectType.Slash1, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, Vector3.one * 1f, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg + UnityEngine.Random.Range(-60, 60), true);
            }
            EffectManager.I.StartEffect(EffectManager.effectType.LightSmall, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, new Vector3(UnityEngine.Random.Range(0, 2) * 2 - 1, 1, 1), UnityEngine.Random.Range(0, 90), true);

            // A fixed 0.1 s real-time pause after the effects, before the next hit.
            yield return new WaitForSecondsRealtime(.1f);
        }
    }
    /// <summary>
    /// Rolls damage as attack times a factor between 0.9 and 1.1, rounded. Value 1 rolls again at
    /// double attack: attack 50 gives 45 to 55 normally, or 90 to 110 as a critical. Value 2 gets
    /// the normal roll, which PlayerAttack then overwrites.
    /// </summary>
    int PlayerAttackDamage(Attack _attack, int _isCritical)
    {
        //ダメージ
        int _damage = UnityEngine.Mathf.RoundToInt(_attack.status.attack * UnityEngine.Random.Range(0.9f, 1.1f));
        if (_isCritical == 1)
            _damage = UnityEngine.Mathf.RoundToInt(_attack.status.attack * 2f * UnityEngine.Random.Range(0.9f, 1.1f));

        return _damage;
    }
    /// <summary>
    /// Only the first call for a given condition runs the countdown loop. A call made while that
    /// timer is still positive just resets it to _time, so the running loop continues with the
    /// refreshed duration instead of a second loop stacking.
    /// </summary>
    public IEnumerator SetAbnormalCondition(AttackStatus.AbnormalEnum _abnormalCondition, float _time)
    {
        if (status.abnormalConditionTimer[(int)_abnormalCondition] <= 0)
        {
            status.abnormalConditionTimer[(int)_abnormalCondition] = _time;

            float _n = 0, _effectTimer = 0;
            while (status.abnormalConditionTimer[(int)_abnormalCondition] > 0)
            {
                status.abnormalConditionTimer[(int)_abnormalCondition] -= Time.deltaTime;
                // Die or TrueDie forces the timer to zero, so the loop ends and the multipliers
                // are restored below.
                if (state == StateEnum.Die || state == StateEnum.TrueDie) status.abnormalConditionTimer[(int)_abnormalCondition] = 0;


                _effectTimer += Time.deltaTime;

                switch (_abnormalCondition)
                {
                    // Poison and Fire share the same damage and the same particle effect.
                    case AttackStatus.AbnormalEnum.Poison:
                    case AttackStatus.AbnormalEnum.Fire:
                        if (_effectTimer > 0.5)
                        {
                            _effectTimer = 0;
                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Poison, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, Vector3.one, 0, 2, transform);
                        }

                        // _n gains HPMax/50 per second and pays out each time it passes HPMax/100,
                        // about every 0.5 s. With HPMax 1000 each tick deals 11 to 20 damage,
                        // because integer Range excludes its upper bound. Mathf.Min(-1, ...) keeps
                        // at least 1 damage when HPMax is small.
                        _n += (status.HPMax / 50f) * Time.deltaTime;
                        // Using a while loop lets a long frame pay out more than one tick.
                        while (_n > status.HPMax / 100f)
                        {
                            _n -= status.HPMax / 100f;
                            UpdateHP(Mathf.Min(-1, UnityEngine.Random.Range(-Mathf.RoundToInt(status.HPMax / 50f), -Mathf.RoundToInt(status.HPMax / 100f))), Player.I.rigbody.velocity, true, 0, false);
                        }
                        break;


                    case AttackStatus.AbnormalEnum.Paralysis:
                        m_speedScale = 0;
                        if (_effectTimer > 0.5)
                        {
                            _effectTimer = 0;
                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Paralysis, transform.position + Vector3.forward * -10f + (Vector3)m_effectOffsetPos, Vector3.one, 0, 2, transform);
                        }
                        break;


                    case AttackStatus.AbnormalEnum.SpeedDown:
                        // Skipped while Paralysis has time left, so the halved speed never
                        // replaces paralysis's zero.
                        if (status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.Paralysis] <= 0)
                            m_speedScale = 0.5f;
                        break;


                    case AttackStatus.AbnormalEnum.AttackDown:
                        // Applied every frame, so the scale stays at 0.5 while active.
                        m_attackScale = 0.5f;
                        break;

                    case AttackStatus.AbnormalEnum.Silence:
                        break;

                    case AttackStatus.AbnormalEnum.Blind:
                        break;

                    case AttackStatus.AbnormalEnum.AttackUp:
                        break;

                    default:
                        break;
                }
                // Re-applies both multipliers every frame from the shared m_attackScale and
                // m_speedScale fields, which other active conditions may also be writing.
                UpdateStatus(m_attackScale, m_speedScale);

                yield return null;
            }

            // Only the three conditions that change a multiplier reset it to 1 when their time
            // runs out.
            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Paralysis:
                    m_speedScale = 1;
                    break;
                case AttackStatus.AbnormalEnum.AttackDown:
                    m_attackScale = 1;
                    break;
                case AttackStatus.AbnormalEnum.SpeedDown:
                    m_speedScale = 1;
                    break;
                default:
                    break;
            }
            UpdateStatus(m_attackScale, m_speedScale);
        }
        else
        {
            // On this refresh path no new effect starts; the existing loop picks up the new time.
            status.abnormalConditionTimer[(int)_abnormalCondition] = _time;
        }
    }
    /// <summary>
    /// Rebuilds attack and speed from the initial values on each call, so the multipliers never
    /// compound. Example: attackInit 10, Lv 5 and LvPowerUpScalse 0.1 give 10 * 1.5 = 15 times the
    /// attack scale. Speed gets a fifth of the level bonus: 1 + 0.1 = 1.1 times speedInit.
    /// </summary>
    private void UpdateStatus(float _attackScale, float _speedScale)
    {
        status.attack = status.attackInit * (1 + status.Lv * status.LvPowerUpScalse) * _attackScale;
        status.speed = status.speedInit * (1 + status.Lv * status.LvPowerUpScalse / 5f) * _speedScale;
    }
    /// <summary>
    /// True when the player is under 350 units away in the x-y plane; depth is ignored.
    /// </summary>
    bool CheckDistanceBullet()
    {
        if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 350)
            return true;
        return false;
    }





    /// <summary>
    /// Runs after every Update, copying the current sprite and its visibility from index 0 to index
    /// 2 each frame.
    /// </summary>
    void LateUpdate()
    {
        m_sprite[2].sprite = m_sprite[0].sprite;
        m_sprite[2].enabled = m_sprite[0].enabled;
    }
    /// <summary>
    /// Archer loop. In state 0 it waits until the player is in front and in the line of fire; state
    /// 1 winds up, fires one arrow and returns to waiting. _power sets the wind-up time and the
    /// arrow's second-to-last argument.
    /// </summary>
    IEnumerator EnemyArrow(int _power)
    {
        int _actionState = 0, _actionStateOld = -1;

        rigbody2D.velocity = Vector2.zero;
        m_attackSign.transform.localPosition = new Vector3(10, 0, 0);

        // Holds the enemy idle until the floor change has finished and the game state is either
        // the enum's default value or Inventory.
        while (Maingame.I.m_isEndChangeFloor == false || (Maingame.I.state != default(Maingame.StateEnum) && Maingame.I.state != Maingame.StateEnum.Inventory))
        {
            yield return null;
        }
        while (state != StateEnum.Die)
        {
            // The animation restarts only when the state changes.
            if (_actionState != _actionStateOld)
            {
                _actionStateOld = _actionState;

                switch (_actionState)
                {
                    case 0:
                        m_animator.Play("wait", 0, 0);
                        break;
                    case 1:
                        m_animator.Play("attack", 0, 0);
                        break;
                    default:
                        break;
                }
            }
            switch (_actionState)
            {
                case 0:

                    // The distance, height and facing checks run before the box cast: within 300
                    // units, a vertical gap under 50, and facing the player by the sign of
                    // localScale.x.
                    if (((Vector2)Player.I.transform.position - (Vector2)transform.position).magnitude < 300 && Mathf.Abs(Player.I.transform.position.y - transform.position.y) < 50)
                    {
                        if ((transform.localScale.x > 0 && Player.I.transform.position.x > transform.position.x) ||
                            (transform.localScale.x < 0 && Player.I.transform.position.x < transform.position.x))
                        {
                            // A 30 by 30 box starting 30 units ahead sweeps 300 units forward
                            // against layers 8 and 10. The arrow is triggered only if the first
                            // thing hit is tagged Player, so any other collider on those layers in
                            // between blocks the shot.
                            RaycastHit2D _hit2D = Physics2D.BoxCast(transform.position + new Vector3(0 + transform.localScale.x * 30, 0, 0), Vector2.one * 30, 0, Vector2.right * transform.localScale.x, 300, (1 << 8) | (1 << 10));
                            if (_hit2D && _hit2D.collider.tag == "Player")
                            {
                                _actionState = 1;
                                // This break leaves the switch without the 0.1 s wait, so the
                                // attack state starts on the next fixed update.
                                break;
                            }
                        }
                    }

                    yield return new WaitForSeconds(0.1f);
                    break;

                case 1:

                    m_attackSign.SetActive(true);

                    // Higher power means a shorter wind-up: 88/60 (about 1.47 s), 58/60 (about
                    // 0.97 s) or 32/60 (about 0.53 s). Any other value fires nothing but still
                    // plays the sound.
                    switch (_power)
                    {
                        case 0:
                            yield return new WaitForSeconds(88f / 60f);
                            // The death check after the wait stops an enemy killed during the
                            // wind-up from firing. The angle (localScale.x - 1) / 2 * 180 is 0 for
                            // a scale of 1 and -180 for -1, and 1 + _power / 2f gives 1, 1.5 or 2.
                            if (state != StateEnum.Die)
                                BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyArrow0, transform.position + new Vector3(transform.localScale.x * 50, 10, 0), (transform.localScale.x - 1) / 2f * 180, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1 + _power / 2f, 0);
                            break;
                        case 1:
                            yield return new WaitForSeconds(58 / 60f);
                            if (state != StateEnum.Die)
                                BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyArrow0, transform.position + new Vector3(transform.localScale.x * 50, 10, 0), (transform.localScale.x - 1) / 2f * 180, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1 + _power / 2f, 0);
                            break;
                        case 2:
                            yield return new WaitForSeconds(32f / 60f);
                            if (state != StateEnum.Die)
                                BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyArrow0, transform.position + new Vector3(transform.localScale.x * 50, 10, 0), (transform.localScale.x - 1) / 2f * 180, status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1 + _power / 2f, 0);
                            break;
                        default:
                            break;
                    }

                    SoundManager.I.PlaySE(SELabel.enemyAttack);
                    m_attackSign.SetActive(false);

                    // Setting the old state as well skips the transition block, so the wait
                    // animation is not restarted after the shot.
                    _actionState = 0; _actionStateOld = 0;

                    break;

                default:
                    break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Boss loop that runs until TrueDie. From state 0 it randomly picks a step to either side or a
    /// heavy attack, and once the loop ends it plays the death sequence. Its walking stays within
    /// 350 units either side of the starting x.
    /// </summary>
    IEnumerator Boss1(int _power)
    {
        int _actionState = 0, _actionStateOld = -1;
        // Facing is fixed once, at start, from the sign of the x scale.
        int _direction = (int)Mathf.Sign(transform.localScale.x);

        float _initPosx = transform.position.x;

        rigbody2D.velocity = Vector2.zero;
        transform.position += Vector3.down * 12 + Vector3.forward * 2;

        while (state != StateEnum.TrueDie)
        {
            if (_actionState != _actionStateOld)
            {
                _actionStateOld = _actionState;

                switch (_actionState)
                {
                    case 0:
                        m_animator.Play("wait", 0, 0);
                        break;
                    case 1:
                        m_animator.Play("leftWalk", 0, 0);
                        break;
                    case 2:
                        m_animator.Play("rightWalk", 0, 0);
                        break;
                    case 3:
                        rigbody2D.velocity = Vector2.zero;

                        m_animator.Play("attack", 0, 0);
                        break;
                    default:
                        break;
                }
            }

            switch (_actionState)
            {
                case 0:
                    float _distance = Player.I.transform.position.x - transform.position.x;
                    Debug.Log(_distance);

                    // At 60 fps, Time.deltaTime * 60 is 1, so this fires when Range(0, 5) is under
                    // 1, about one frame in five. At 30 fps the factor is 2 and the chance per
                    // frame halves to one in ten. The attack also needs the player 100 to 250
                    // units on the negative side of _direction. Because the branches are checked
                    // in order, the attack wins over walking.
                    if (_distance * _direction > -250 && _distance * _direction < -100 && UnityEngine.Random.Range(0f, 5f) * Time.deltaTime * 60 < 1) //短いとき
                    {
                        _actionState = 3;
                    }
                    else if (Player.I.transform.position.x < transform.position.x + 50 * _direction && UnityEngine.Random.Range(0, 30f) * Time.deltaTime * 60 < 1 && _initPosx - transform.position.x < 350)
                    {
                        // The left walk needs the player left of x + 50 * _direction and the boss
                        // less than 350 units left of _initPosx. At 60 fps its chance is one in
                        // thirty per frame.
                        _actionState = 1;
                    }
                    else if (Player.I.transform.position.x > transform.position.x + 50 * _direction && UnityEngine.Random.Range(0, 10f) * Time.deltaTime * 60 < 1 && _initPosx - transform.position.x > -350)
                    {
                        // The right walk mirrors this, with the boss less than 350 units right of
                        // _initPosx and a chance of one in ten per frame at 60 fps.
                        _actionState = 2;
                    }
                    break;

                case 1: //足
                    // After 35/60 s the foot lands. The effects and two rocks, at 70 and 110
                    // degrees with half attack, spawn 80 units along -_direction and 20 units
                    // below.
                    yield return new WaitForSeconds(35f / 60f);
                    CameraController.I.Shake(20, 0.2f);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.forward * -10f + Vector3.left * 80 * _direction + Vector3.down * 20, Vector3.one, 90);
                    EffectManager.I.StartEffect(EffectManager.effectType.JumpRed, transform.position + Vector3.forward * -10f + Vector3.left * 80 * _direction + Vector3.down * 20, Vector3.one, 90, false);
                    SoundManager.I.PlaySE(SELabel.bigFootStep);

                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyRock, transform.position + Vector3.forward * -10f + Vector3.left * 80 * _direction + Vector3.down * 20, 70, status.attack * 0.5f, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 0.5f, 0);
                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyRock, transform.position + Vector3.forward * -10f + Vector3.left * 80 * _direction + Vector3.down * 20, 110, status.attack * 0.5f, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 0.5f, 0);

                    yield return new WaitForSeconds(40 / 60f);
                    // The step moves the boss 38 units in world x regardless of _direction.
                    // Setting the old state as well avoids replaying the wait animation that was
                    // just started.
                    transform.position += Vector3.left * 38;
                    m_animator.Play("wait", 0, 0);
                    _actionState = 0; _actionStateOld = 0;
                    break;
                case 2:
                    yield return new WaitForSeconds(40f / 60f);
                    CameraController.I.Shake(20, 0.2f);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.forward * -10f + Vector3.right * 100 * _direction + Vector3.down * 20, Vector3.one, 90);
                    EffectManager.I.StartEffect(EffectManager.effectType.JumpRed, transform.position + Vector3.forward * -10f + Vector3.right * 100 * _direction + Vector3.down * 20, Vector3.one, 90, false);
                    SoundManager.I.PlaySE(SELabel.bigFootStep);

                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyRock, transform.position + Vector3.forward * -10f + Vector3.right * 100 * _direction + Vector3.down * 20, 70, status.attack * 0.5f, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 0.5f, 0);
                    BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyRock, transform.position + Vector3.forward * -10f + Vector3.right * 100 * _direction + Vector3.down * 20, 110, status.attack * 0.5f, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 0.5f, 0);

                    yield return new WaitForSeconds(40 / 60f);
                    // The same step to the right: the foot lands 100 units along _direction after
                    // 40/60 s.
                    transform.position += Vector3.right * 38;
                    m_animator.Play("wait", 0, 0);
                    _actionState = 0; _actionStateOld = 0;
                    break;
                case 3:
                    yield return new WaitForSeconds(50 / 60f);
                    CameraController.I.Shake(30, 0.5f);
                    EffectManager.I.StartEffect(EffectManager.effectType.JumpRed, transform.position + Vector3.forward * -10f + Vector3.left * 200 * _direction, Vector3.one * 5, 90, false);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.forward * -10f + Vector3.left * 200 * _direction, Vector3.one * 5, 90);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.forward * -10f + Vector3.left * 200 * _direction, Vector3.one * 5, 90);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.forward * -10f + Vector3.left * 180 * _direction, Vector3.one * 2, 90);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position + Vector3.forward * -10f + Vector3.left * 220 * _direction, Vector3.one * 2, 90);
                    SoundManager.I.PlaySE(SELabel.bigAttack);

                    // Five rocks fan out at 90 plus or minus 30 degrees, each with a last argument
                    // of 500 plus or minus 50, from 200 units along -_direction.
                    for (int i = 0; i < 5; i++)
                   BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyRock, transform.position + Vector3.forward * -10f + Vector3.left * 200 * _direction, 90 + UnityEngine.Random.Range(-30f, 30f), status.attack * 0.5f, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 2, false, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 0.5f, 500 + UnityEngine.Random.Range(-50f, 50f));

                    yield return new WaitForSeconds(80 / 60f);
                    // Unlike the walks, only the state is reset here, so the transition block sees
                    // a change from 3 and replays the wait animation.
                    _actionState = 0;
                    break;

                default:
                    break;
            }

            yield return new WaitForFixedUpdate();
        }

        // Death sequence: the running red damage coroutine is stopped, then after one second come
        // five seconds of explosions while the sprite darkens from grey to black.
        m_animator.Play("die", 0, 0);

        //DIEの時の処理
        float _timer = 0;
        if (m_damageRedIEnumerator != null) StopCoroutine(m_damageRedIEnumerator);
        yield return new WaitForSeconds(1f);
        while (_timer < 5f)
        {
            // At 60 fps, Range(0, 2) < 1 spawns an explosion about every other frame. Range(1f,
            // 0.5f) still returns a scale between 0.5 and 1.
            if (UnityEngine.Random.Range(0f, 2f) < Time.deltaTime * 60f)
                EffectManager.I.StartEffect(EffectManager.effectType.Explosion, transform.position + new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(0, 100), -300), Vector3.one * UnityEngine.Random.Range(1f, 0.5f), 0, false);

            m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 5f);
            _timer += Time.deltaTime;

            yield return null;
        }
        // The item drop and destroy check happen only after the fade completes.
        ItemDrop(true);
        EnemyManager.I.CheckDestroy();
    }
}
