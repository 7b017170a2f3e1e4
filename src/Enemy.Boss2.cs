/*
 * Runs a boss built from seven extra Enemy parts, using three coroutines that each step once per
 * physics update until their owner reaches TrueDie. Boss2 spawns the parts and wanders around an
 * anchor that drifts after the player horizontally. It also drops random fire from above, tints
 * every part with one shared color, and starts an arm attack by setting passNum to 0 on the
 * Boss2Left or Boss2Right part. Each arm answers through passNum: 0 starts its attack, 1 keeps it
 * busy, and -1 frees it again, so Boss2 only triggers an arm while both are free. When Boss2 dies
 * it darkens and sinks the parts for five seconds, hides them and drops items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// エネミーを管理するクラス
/// </summary>
public partial class Enemy : MonoBehaviour
{
    /// <summary>
    /// Main coroutine of the boss. It spawns the parts and then drives their shared color, the
    /// head's position and, after death, their fall and removal.
    /// </summary>
    private IEnumerator Boss2()
    {
        // Movement below is done by moving the transform directly, so any rigidbody velocity is
        // cleared first.
        rigbody2D.velocity = Vector2.zero;
        // Raises the boss 70 units and moves it one unit along -z before the parts are spawned at
        // this point.
        transform.position += Vector3.back * 1.0f + Vector3.up * 70.0f;
        // Every part is spawned at the boss position truncated to whole numbers; the arm
        // coroutines find the Body part and this Boss2 enemy by type in EnemyManager.I.enemyObj.
        Enemy _body = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2Body], false);
        Enemy _right = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2Right], false);
        Enemy _left = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2Left], false);
        Enemy _rightArm = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2RightArm], false);
        Enemy _leftArm = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2LeftArm], false);
        Enemy _neck = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2Neck], false);
        Enemy _head = EnemyManager.I.SetEnemy(new Vector2Int((int)transform.position.x, (int)transform.position.y), EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss2Head], false);
        // Wander parameters are a turning rate of 5–10 and a cruise speed of 20–30 units per
        // second, re-rolled whenever a new target is chosen.
        float _curveSpeed = Random.Range(5.0f, 10.0f);
        float _speed = Random.Range(20.0f, 30.0f);
        Vector2 _velocity = Vector2.zero;
        // The wander area stays centered on the starting height, so vertical drift is limited to
        // ±10 units while x follows the player.
        float _initYpos = transform.position.y;
        Vector2 _target = new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(-10.0f, 10.0f)) + new Vector2(transform.position.x, _initYpos);
        Vector2 _dir = _target - (Vector2)transform.position;
        Color _c = new Color(Random.Range(0.3f, 0.6f), Random.Range(0.2f, 0.5f), Random.Range(0.0f, 0.1f), 1.0f);
        // Loops once per physics step until state becomes TrueDie.
        while (state != StateEnum.TrueDie)
        {
            _dir = _target - (Vector2)transform.position;
            // Blends the old heading toward the target by curveSpeed*deltaTime and scales the
            // result by speed. Mid-turn the blend of two unit vectors is shorter than one, so the
            // boss slows while turning. From a zero velocity the first steps point straight at the
            // target at only a fraction of the speed, e.g. 7/60 ≈ 0.12 of it.
            _velocity = Vector2.Lerp(_velocity.normalized, _dir.normalized, _curveSpeed * Time.deltaTime) * _speed;
            // A new target is picked when the boss is within 5 units or by chance. At a 1/60 s
            // step, 60*deltaTime is 1, so the chance is 1 in 300 per step, about once every five
            // seconds.
            if(_dir.magnitude < 5.0f || Random.Range(0.0f, 300.0f) < 60.0f * Time.deltaTime)
            {
                _target = new Vector2(Random.Range(-5.0f, 5.0f), Random.Range(-10.0f, 10.0f)) + new Vector2(transform.position.x, _initYpos);
                _curveSpeed = Random.Range(5.0f, 10.0f);
                _speed = Random.Range(20.0f, 30.0f);
            }
            // The tint is only driven while m_damageRedIEnumerator is null, so the sprite color is
            // left alone while that coroutine runs.
            if (m_damageRedIEnumerator == null)
            {
                // Roughly 1 step in 20 at 1/60 s, a new tint is rolled; the sprite then eases
                // toward it by 10*deltaTime per step.
                if(Random.Range(0.0f, 20.0f) < Time.deltaTime * 60.0f)
                {
                    _c = new Color(Random.Range(0.4f, 0.6f), Random.Range(0.0f, 0.4f), Random.Range(0.0f, 0.1f), 1.0f);
                }
                m_sprite[0].color = Color.Lerp(m_sprite[0].color, _c, Time.deltaTime * 10.0f);
            }
            // About 1 step in 100, if both arms are free (passNum -1), Boss2Left starts when the
            // player is to the right of the boss. The matching check below starts Boss2Right when
            // the player is to the left. The two tests exclude each other, and at equal x neither
            // fires.
            if(Random.Range(0.0f, 100.0f) < Time.deltaTime * 60.0f && _left.passNum == -1 && _right.passNum == -1 && transform.position.x < Player.I.transform.position.x)
            {
                _left.passNum = 0;
            }
            if(Random.Range(0.0f, 100.0f) < Time.deltaTime * 60.0f && _left.passNum == -1 && _right.passNum == -1 && transform.position.x > Player.I.transform.position.x)
            {
                _right.passNum = 0;
            }
            // About once a second at 60 steps per second, a gray fire bullet is spawned 200 units
            // above the boss. It appears between -300 and 299 units across (integer Random.Range
            // excludes 300) at angle -90, with half of status.attack.
            if(Random.Range(0.0f, 60.0f) < Time.deltaTime * 60.0f)
            {
                BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 200.0f + Vector3.right * Random.Range(-300, 300), -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime);
            }
            // Horizontal chase speed grows with distance: 10 units/s plus 10 for each 100 units of
            // gap. For example, a 200-unit gap gives 10*(2+1) = 30 units/s.
            float _speedVal = 10.0f * ((Mathf.Abs(transform.position.x - Player.I.transform.position.x) / 100.0f) + 1.0f);
            // Inside a 50-unit dead zone the boss stops chasing. Outside it, the target and the
            // body move together, so the wander area travels with the boss instead of pulling it
            // back.
            if (transform.position.x < Player.I.transform.position.x && Mathf.Abs(transform.position.x - Player.I.transform.position.x) > 50.0f)
            {
                _target += Vector2.right * _speedVal * Time.deltaTime;
                transform.position += Vector3.right * _speedVal * Time.deltaTime;
            }
            else if(transform.position.x > Player.I.transform.position.x && Mathf.Abs(transform.position.x - Player.I.transform.position.x) > 50.0f)
            {
                _target += Vector2.left * _speedVal * Time.deltaTime;
                transform.position += Vector3.left * _speedVal * Time.deltaTime;
            }
            // The head is placed 2 units toward -z at the position before this step's wander
            // motion is added, so it trails by one step of velocity.
            _head.transform.position = transform.position + new Vector3(0.0f, 0.0f, -2.0f);
            transform.position += (Vector3)_velocity * Time.deltaTime;
            // Copies the current tint to every part so the whole boss changes color together.
            _body.m_sprite[0].color = m_sprite[0].color;
            _rightArm.m_sprite[0].color = m_sprite[0].color;
            _right.m_sprite[0].color = m_sprite[0].color;
            _leftArm.m_sprite[0].color = m_sprite[0].color;
            _left.m_sprite[0].color = m_sprite[0].color;
            _neck.m_sprite[0].color = m_sprite[0].color;
            _head.m_sprite[0].color = m_sprite[0].color;
            yield return new WaitForFixedUpdate();
        }
        // Marking these parts TrueDie ends the arm coroutines' loops, which leaves them where they
        // stopped.
        _right.state = StateEnum.TrueDie;
        _left.state = StateEnum.TrueDie;
        _body.state = StateEnum.TrueDie;
        _rightArm.state = StateEnum.TrueDie;
        _leftArm.state = StateEnum.TrueDie;
        _neck.state = StateEnum.TrueDie;
        float _timer = 5.0f;
        float _dieDownSpeed = 0.0f;
        // Restarts "die" from time 0 on this enemy and sets both arms to "wait".
        m_animator.Play("die", 0 ,0.0f);
        _left.GetComponent<Animator>().Play("wait");
        _right.GetComponent<Animator>().Play("wait");
        // For five seconds, the lerp factor 1 - timer/5 rises from 0 to 1, so the parts reach
        // black near the end. They also sink with a speed that rises 10 units/s each second, about
        // 5t² units after t seconds, or 125 units by the end.
        while (_timer > 0.0f)
        {
            m_sprite[0].color = Color.Lerp(m_sprite[0].color, new Color(0.0f, 0.0f, 0.0f, 1.0f), 1.0f - _timer / 5.0f);
            _body.m_sprite[0].color = m_sprite[0].color;
            _rightArm.m_sprite[0].color = m_sprite[0].color;
            _right.m_sprite[0].color = m_sprite[0].color;
            _leftArm.m_sprite[0].color = m_sprite[0].color;
            _left.m_sprite[0].color = m_sprite[0].color;
            _neck.m_sprite[0].color = m_sprite[0].color;
            _head.m_sprite[0].color = m_sprite[0].color;
            transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            _right.transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            _left.transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            _body.transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            _leftArm.transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            _rightArm.transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            _neck.transform.position += Vector3.down * _dieDownSpeed * Time.deltaTime;
            // The head keeps following the body so it sinks with it.
            _head.transform.position = transform.position + new Vector3(0.0f, 0.0f, -2.0f);
            _dieDownSpeed += Time.deltaTime * 10.0f;
            _timer -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        // All eight objects are hidden before ItemDrop(true) and EnemyManager.I.CheckDestroy are
        // called.
        transform.gameObject.SetActive(false);
        _right.gameObject.SetActive(false);
        _left.gameObject.SetActive(false);
        _body.gameObject.SetActive(false);
        _rightArm.gameObject.SetActive(false);
        _leftArm.gameObject.SetActive(false);
        _neck.gameObject.SetActive(false);
        _head.gameObject.SetActive(false);
        ItemDrop(true);
        EnemyManager.I.CheckDestroy();
    }

    /// <summary>
    /// Coroutine of the Boss2Left part. It hovers around a slot 100 units to the right of the
    /// Boss2Body part. When passNum becomes 0 it rises, slams onto GroundBlock ground and rains a
    /// row of seven fire bullets, then rests and frees passNum.
    /// </summary>
    private IEnumerator Boss2Left()
    {
        // _actionState: -1 idle hover, 1 raised and waiting, 2 falling, 3 resting after impact.
        int _actionState = -1;
        rigbody2D.velocity = Vector2.zero;
        // Takes the first Boss2Body in EnemyManager.I.enemyObj as its parent; all later positions
        // are relative to it.
        for(int i = 0; i < EnemyManager.I.enemyObj.Length; ++i)
        {
            if(EnemyManager.I.enemyObj[i].status.type == EnemyStatus.TypeEnum.Boss2Body)
            {
                parentTransform = EnemyManager.I.enemyObj[i].transform;
                break;
            }
        }
        // The Boss2 enemy's Animator is played alongside this arm's own in each attack phase.
        Animator _headAnimator = null;
        for (int i = 0; i < EnemyManager.I.enemyObj.Length; ++i)
        {
            if (EnemyManager.I.enemyObj[i].status.type == EnemyStatus.TypeEnum.Boss2)
            {
                _headAnimator = EnemyManager.I.enemyObj[i].GetComponent<Animator>();
                break;
            }
        }
        // The home slot is 100 units to the right of the body and 20 units toward -z.
        m_parentOffsetPos = new Vector3(100.0f, 0.0f, -20.0f);
        transform.position = parentTransform.position + m_parentOffsetPos;
        float _curveSpeed = Random.Range(5.0f, 10.0f);
        // The first approach uses 50–200 units/s; later targets use 20–50.
        float _speed = Random.Range(50.0f, 200.0f);
        Vector2 _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos;
        Vector2 _dir = _target - (Vector2)transform.position;
        Vector2 _velocity = Vector2.zero;
        float _attackTimer = 0.0f;
        // -1 marks the arm as free so Boss2 can trigger it.
        passNum = -1;
        while (state != StateEnum.TrueDie)
        {
            // Boss2 sets passNum to 0. The arm changes it to 1 at once so Boss2 sees the arm as
            // busy, and raises its target by 80 units.
            if(passNum == 0)
            {
                _actionState = passNum;
                m_animator.Play("attackStart", 0, 0.0f);
                _headAnimator.Play("attackStart", 0, 0.0f);
                _actionState = 1;
                passNum = 1;
                _target += Vector2.up * 80.0f;
            }
            switch(_actionState)
            {
                case -1:
                    _dir = _target - (Vector2)transform.position;
                    // The speed multiplier is 1 + |x distance from the home slot| / 30. With the
                    // body at x=0 the slot is at x=100, so an arm at 70 moves at 2x and an arm at
                    // 40 at 3x.
                    _velocity = Vector2.Lerp(_velocity.normalized, _dir.normalized, _curveSpeed * Time.deltaTime) * _speed * ((Mathf.Abs(parentTransform.position.x - transform.position.x + m_parentOffsetPos.x) / 30.0f) + 1.0f);
                    // Retargets when close, by the 1-in-300 chance, or when more than 20 units
                    // from the body in x. The new target is within ±20 of the home slot, and the
                    // attack timer is zeroed.
                    if (_dir.magnitude < 5.0f || Random.Range(0.0f, 300.0f) < 60.0f * Time.deltaTime || Mathf.Abs(parentTransform.position.x - transform.position.x) > 20.0f)
                    {
                        _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos;
                        _curveSpeed = Random.Range(5.0f, 10.0f);
                        _speed = Random.Range(20.0f, 50.0f);
                        _attackTimer = 0.0f;
                    }
                    break;
                // Hovers 80 units above the slot; after 3 seconds it stops and enters the falling
                // state.
                case 1:
                    _dir = _target - (Vector2)transform.position;
                    _velocity = Vector2.Lerp(_velocity.normalized, _dir.normalized, _curveSpeed * Time.deltaTime) * _speed * ((Mathf.Abs(parentTransform.position.x - transform.position.x + m_parentOffsetPos.x) / 30.0f) + 1.0f);
                    if (_dir.magnitude < 5.0f || Random.Range(0.0f, 300.0f) < 60.0f * Time.deltaTime || Mathf.Abs(parentTransform.position.x - transform.position.x) > 20.0f)
                    {
                        _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos + Vector2.up * 80.0f;
                        _curveSpeed = Random.Range(5.0f, 10.0f);
                        _speed = Random.Range(20.0f, 50.0f);
                    }
                    _attackTimer += Time.deltaTime;
                    if(_attackTimer > 3.0f)
                    {
                        _velocity = Vector2.zero;
                        _actionState = 2;
                        m_animator.Play("attack", 0 ,0.0f);
                        _attackTimer = 0.0f;
                    }
                    break;
                case 2:
                    // Downward acceleration is 1000*_attackTimer per second, and the timer grows
                    // at three times real time, so the fall speeds up faster each step.
                    _velocity += Vector2.down * 1000.0f * Time.deltaTime * _attackTimer;
                    _attackTimer += Time.deltaTime * 3.0f;
                    // Casts a 4x4 box from 10 units below the arm, 20 units downward, against only
                    // the GroundBlock layer; a hit ends the fall.
                    if(Physics2D.BoxCast((Vector2)transform.position + Vector2.down * 10.0f, Vector2.one * 4.0f, 0.0f, Vector2.down, 20.0f, 1 << (int)Maingame.LayerEnum.GroundBlock))
                    {
                        _actionState = 3;
                        rigbody2D.velocity = Vector2.zero;
                        m_animator.Play("attackEnd", 0, 0.0f);
                        _headAnimator.Play("attackEnd", 0, 0.0f);
                        _velocity = Vector2.zero;
                        _attackTimer = 0.0f;
                        CameraController.I.Shake(30.0f, 0.5f);
                        // Impact effects are placed 50 units below the arm and 10 units toward -z.
                        EffectManager.I.StartEffect(EffectManager.effectType.JumpRed, transform.position - Vector3.forward * 10 + Vector3.down * 50.0f, Vector3.one * 5, 90.0f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 50.0f, Vector3.one * 5, 90.0f, 2.0f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 50.0f, Vector3.one * 5, 90.0f, 2.0f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 50.0f, Vector3.one * 2, 90.0f, 2.0f);
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10 + Vector3.down * 50.0f, Vector3.one * 2, 90.0f, 2.0f);
                        SoundManager.I.PlaySE(SELabel.bigAttack);
                        // Seven bullets fall from 300 units above at x offsets -450 to 450 in
                        // steps of 150, 0.2 s apart, and only the center one uses full
                        // status.attack. These yields pause the whole loop, so the arm stays still
                        // through the 1.2 s of waiting.
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f + Vector3.right * -450.0f, -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                        yield return new WaitForSeconds(0.2f);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f + Vector3.right * -300.0f, -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                        yield return new WaitForSeconds(0.2f);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f + Vector3.right * -150.0f, -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                        yield return new WaitForSeconds(0.2f);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f, -90.0f, status.attack, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                        yield return new WaitForSeconds(0.2f);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f + Vector3.right * 150.0f, -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                        yield return new WaitForSeconds(0.2f);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f + Vector3.right * 300.0f, -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                        yield return new WaitForSeconds(0.2f);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position + Vector3.up * 300.0f + Vector3.right * 450.0f, -90.0f, status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 2.0f, 200.0f);
                    }
                    break;
                // Rests 2 seconds after the slam, then returns to hovering and sets passNum to -1
                // so Boss2 may trigger an arm again.
                case 3:
                    _attackTimer += Time.deltaTime;
                    if (_attackTimer > 2.0f)
                    {
                        _actionState = -1;
                        _headAnimator.Play("wait", 0, 0.0f);
                        m_animator.Play("wait", 0, 0.0f);
                        passNum = -1;
                    }
                    break;
            }
            // The chosen velocity is applied to the transform once per physics step in every
            // state.
            transform.position += (Vector3)_velocity * Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Coroutine of the Boss2Right part. It hovers around a slot 100 units to the left of the
    /// Boss2Body part. When passNum becomes 0 it draws up and left for two seconds, sweeps right at
    /// high speed spraying fire bullets until it is past the body, then returns and frees passNum.
    /// </summary>
    private IEnumerator Boss2Right()
    {
        int _actionState = -1;
        rigbody2D.velocity = Vector2.zero;
        passNum = -1;
        for (int i = 0; i < EnemyManager.I.enemyObj.Length; ++i)
        {
            if (EnemyManager.I.enemyObj[i].status.type == EnemyStatus.TypeEnum.Boss2Body)
            {
                parentTransform = EnemyManager.I.enemyObj[i].transform;
                break;
            }
        }
        Animator _headAnimator = null;
        for (int i = 0; i < EnemyManager.I.enemyObj.Length; ++i)
        {
            if (EnemyManager.I.enemyObj[i].status.type == EnemyStatus.TypeEnum.Boss2)
            {
                _headAnimator = EnemyManager.I.enemyObj[i].GetComponent<Animator>();
                break;
            }
        }
        // The home slot mirrors the left arm: 100 units to the left of the body and 20 units
        // toward -z.
        m_parentOffsetPos = new Vector3(-100.0f, 0.0f, -20.0f);
        transform.position = parentTransform.position + m_parentOffsetPos;
        float _curveSpeed = Random.Range(5.0f, 10.0f);
        float _speed = Random.Range(50.0f, 200.0f);
        Vector2 _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos;
        Vector2 _dir = _target - (Vector2)transform.position;
        Vector2 _velocity = Vector2.zero;
        float _attackTimer = 0.0f;
        while (state != StateEnum.TrueDie)
        {
            // Raises the target 80 units, moves it 200 units further left and zeroes the timer, so
            // the windup lasts a full two seconds.
            if (passNum == 0)
            {
                _actionState = passNum;
                m_animator.Play("attackStart", 0, 0.0f);
                _headAnimator.Play("attackStart", 0, 0.0f);
                _actionState = 1;
                passNum = 1;
                _target += Vector2.up * 80.0f;
                _attackTimer = 0.0f;
                _target += Vector2.left * 200.0f;
            }
            switch (_actionState)
            {
                case -1:
                    _dir = _target - (Vector2)transform.position;
                    // Uses the same catch-up multiplier as the left arm; with the slot offset of
                    // -100, an arm in its slot moves at 1x.
                    _velocity = Vector2.Lerp(_velocity.normalized, _dir.normalized, _curveSpeed * Time.deltaTime) * _speed * ((Mathf.Abs(parentTransform.position.x - transform.position.x + m_parentOffsetPos.x) / 30.0f) + 1.0f);
                    if (_dir.magnitude < 5.0f || Random.Range(0.0f, 300.0f) < 60.0f * Time.deltaTime || Mathf.Abs(parentTransform.position.x - transform.position.x) > 20.0f)
                    {
                        _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos;
                        _curveSpeed = Random.Range(5.0f, 10.0f);
                        _speed = Random.Range(20.0f, 50.0f);
                    }
                    break;
                case 1:
                    _dir = _target - (Vector2)transform.position;
                    _velocity = Vector2.Lerp(_velocity.normalized, _dir.normalized, _curveSpeed * Time.deltaTime) * _speed * ((Mathf.Abs(parentTransform.position.x - transform.position.x + m_parentOffsetPos.x) / 30.0f) + 1.0f);
                    if (_dir.magnitude < 5.0f || Random.Range(0.0f, 300.0f) < 60.0f * Time.deltaTime || Mathf.Abs(parentTransform.position.x - transform.position.x) > 20.0f)
                    {
                        // Later retargets during the windup keep the 200-unit shift to the left
                        // but drop the 80-unit lift.
                        _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos + Vector2.left * 200.0f;
                        _curveSpeed = Random.Range(5.0f, 10.0f);
                        _speed = Random.Range(20.0f, 50.0f);
                    }
                    _attackTimer += Time.deltaTime;
                    if (_attackTimer > 2.0f)
                    {
                        _velocity = Vector2.zero;
                        _actionState = 2;
                        m_animator.Play("attack", 0, 0.0f);
                        // The head's "attackEnd" starts as the sweep begins.
                        _headAnimator.Play("attackEnd", 0, 0.0f);
                        _attackTimer = 0.0f;
                        _velocity = Vector2.zero;
                        _attackTimer = 0.0f;
                    }
                    break;
                case 2:
                    // Velocity is fixed at 1000 units/s to the right for the whole sweep.
                    _velocity = Vector2.right * 1000.0f;
                    _attackTimer += Time.deltaTime;
                    // A bullet leaves the arm each time more than 0.05 s has built up, at a random
                    // whole angle from 0 to 179.
                    if (_attackTimer > 0.05f)
                    {
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyFire, transform.position, Random.Range(0, 180), status.attack / 2.0f, Bullet.MotionEnum.Straight, 0.0f, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1.0f), status.abnormalCondition, status.abnormalConditionTime, 1.0f, 200.0f);
                        _attackTimer = 0.0f;
                    }
                    // The sweep ends 150 units to the right of the body. Starting near 300 units
                    // to its left, that is about 450 units, or roughly 0.45 s at 1000 units/s.
                    if(transform.position.x > parentTransform.position.x + 150.0f)
                    {
                        _actionState = 3;
                        m_animator.Play("attackEnd", 0, 0.0f);
                        // A fresh home target, turn rate and speed are rolled for the return.
                        _target = new Vector2(Random.Range(-20.0f, 20.0f), Random.Range(-20.0f, 20.0f)) + (Vector2)parentTransform.position + (Vector2)m_parentOffsetPos;
                        _curveSpeed = Random.Range(5.0f, 10.0f);
                        _speed = Random.Range(20.0f, 50.0f);
                        _velocity = Vector2.zero;
                        _attackTimer = 0.0f;
                    }
                    break;
                case 3:
                    // Steers back toward the slot for one second, then hovers again, plays "wait"
                    // and sets passNum to -1.
                    _dir = _target - (Vector2)transform.position;
                    _velocity = Vector2.Lerp(_velocity.normalized, _dir.normalized, _curveSpeed * Time.deltaTime) * _speed * ((Mathf.Abs(parentTransform.position.x - transform.position.x + m_parentOffsetPos.x) / 30.0f) + 1.0f);
                    _attackTimer += Time.deltaTime;
                    if (_attackTimer > 1.0f)
                    {
                        _actionState = -1;
                        _headAnimator.Play("wait", 0, 0.0f);
                        m_animator.Play("wait", 0, 0.0f);
                        passNum = -1;
                    }
                    break;
            }
            transform.position += (Vector3)_velocity * Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
