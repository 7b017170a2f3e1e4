/*
 * Coroutines drive two multi-part bosses. Boss2Body finds the Boss2 object, starts below it and
 * wanders toward random points around it, while Boss2Parts keeps a segment at the midpoint between
 * that body and a chosen target. BossBat runs a wander, warning and charge cycle and then a death
 * sequence. BossBatHead claims a BossBat, follows it with an offset keyed to the bat's animation,
 * and runs its own attack cycle. The bat and head coordinate only through their public passNum
 * values: each reads the other's to decide when to attack, and the head's last loop waits for the
 * bat to finish dying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Enemy : MonoBehaviour
{
    #region Boss2_Boss2

    //移動
    private IEnumerator Boss2Body()
    {
        //移動不可にする
        rigbody2D.velocity = Vector2.zero;
        //親を探す
        for (int _i = 0; _i < EnemyManager.I.enemyObj.Length; _i++)
        {
            if (EnemyManager.I.enemyObj[_i].status.type == EnemyStatus.TypeEnum.Boss2)
            {
                parentTransform = EnemyManager.I.enemyObj[_i].transform;
                break;
            }
        }
        // The body starts 50 units below the Boss2 object and 10 further along z; only the y of
        // this start point is kept, as the base height for every later target.
        m_parentOffsetPos = new Vector3(0, -50, 10);
        this.transform.position = parentTransform.position + m_parentOffsetPos;
        float _initYpos = this.transform.position.y;

        float _curveSpeed = 5;
        float _speed = Random.Range(20f, 40f);
        // Targets are random points within ±5 on each axis around the parent's current x and the
        // fixed start height, so the body follows the parent sideways but stays near its original
        // y.
        Vector2 _target = new Vector2(Random.Range(-5f, 5f), Random.Range(-5f, 5f)) +
            new Vector2(parentTransform.position.x, _initYpos);
        Vector2 _targetRelative = _target - (Vector2)this.transform.position;
        Vector2 _velocity = Vector2.zero;

        float _moveCountX = this.transform.position.x;

        // Only TrueDie ends this loop; the Die state alone does not stop the body moving.
        while (state != StateEnum.TrueDie)
        {
            _targetRelative = _target - (Vector2)this.transform.position;
            // The heading blends from the current direction toward the target at a rate of 5 per
            // second, then scales by the random speed and by horizontal distance from the parent:
            // 30 units off gives twice the base speed, 60 units three times.
            _velocity = Vector2.Lerp(_velocity.normalized, _targetRelative.normalized, _curveSpeed * Time.deltaTime) * _speed *
                (Mathf.Abs(parentTransform.position.x - this.transform.position.x + m_parentOffsetPos.x) / 30 + 1);
            // Retarget on arrival within 5 units, by chance (dt/5 per step, about once every five
            // seconds), or when more than 20 units from the parent's x.
            if (_targetRelative.magnitude < 5 ||
                Random.Range(0f, 300f) < 60 * Time.deltaTime ||
                Mathf.Abs(parentTransform.position.x - this.transform.position.x) > 20)
            {
                _target = new Vector2(Random.Range(-5f, 5f), Random.Range(-5f, 5f)) +
                new Vector2(parentTransform.position.x, _initYpos);
                _speed = Random.Range(20f, 40f);
            }
            // _moveCountX is the x at the last shake; each 30 units of horizontal travel shakes
            // the camera, plays a footstep and resets the mark.
            if (Mathf.Abs(_moveCountX - this.transform.position.x) > 30)
            {
                _moveCountX = this.transform.position.x;
                CameraController.I.Shake(20, 0.2f);
                SoundManager.I.PlaySE(SELabel.bigFootStep);
            }
            // Position is moved directly, not through the rigidbody, whose velocity was zeroed at
            // the start.
            this.transform.position += (Vector3)_velocity * Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Segment index picks the target: 0 uses Boss2, 1 uses Boss2Right with the body point shifted
    /// 50 left, 2 uses Boss2Left with it shifted 50 right. Both transforms stay this object when
    /// nothing matches or the index is any other value.
    /// </summary>
    private IEnumerator Boss2Parts(int _partsNum)
    {
        Transform _body = this.transform;
        Transform _target = this.transform;
        //体を探す
        for (int _i = 0; _i < EnemyManager.I.enemyObj.Length; _i++)
        {
            if (EnemyManager.I.enemyObj[_i].status.type == EnemyStatus.TypeEnum.Boss2Body)
            {
                _body = EnemyManager.I.enemyObj[_i].transform;
                break;
            }
        }
        Vector2 _offsetPos = Vector2.zero;
        switch (_partsNum)
        {
            case 0:
                //ターゲットを決める
                for (int _i = 0; _i < EnemyManager.I.enemyObj.Length; _i++)
                {
                    if (EnemyManager.I.enemyObj[_i].status.type == EnemyStatus.TypeEnum.Boss2)
                    {
                        _target = EnemyManager.I.enemyObj[_i].transform;
                        break;
                    }
                }
                break;
            case 1:
                for (int _i = 0; _i < EnemyManager.I.enemyObj.Length; _i++)
                {
                    if (EnemyManager.I.enemyObj[_i].status.type == EnemyStatus.TypeEnum.Boss2Right)
                    {
                        _target = EnemyManager.I.enemyObj[_i].transform;
                        break;
                    }
                }
                _offsetPos = Vector2.left * 50;
                break;
            case 2:
                for (int _i = 0; _i < EnemyManager.I.enemyObj.Length; _i++)
                {
                    if (EnemyManager.I.enemyObj[_i].status.type == EnemyStatus.TypeEnum.Boss2Left)
                    {
                        _target = EnemyManager.I.enemyObj[_i].transform;
                        break;
                    }
                }
                _offsetPos = Vector2.right * 50;
                break;
        }
        while (state != StateEnum.TrueDie)
        {
            // The goal is halfway between the offset body point and the target; body (0,0), offset
            // (-50,0) and target (100,20) give (25,10).
            Vector3 _targetPos = Vector3.Lerp(_body.position + (Vector3)_offsetPos, _target.position, 0.5f);
            // Each step covers a fraction dt*10 of the remaining distance, so the segment trails
            // its goal; with a 0.02 s step that is 20 percent per step.
            Vector3 _nextPos = Vector3.Lerp(this.transform.position, _targetPos, Time.deltaTime * 10);
            // z is forced 5 below the body's z whatever the lerp gives, tying the segment's depth
            // to the body.
            this.transform.position = new Vector3(_nextPos.x, _nextPos.y, _body.transform.position.z - 5);
            yield return new WaitForFixedUpdate();
        }
    }

    #endregion

    #region BossBat_BossBat

    /// <summary>
    /// _state picks the behaviour and _stateOld detects a change, so each state's setup runs once
    /// on entry and also resets _timer.
    /// </summary>
    private IEnumerator BossBat()
    {
        float _timer = 0;
        int _state = 0;
        int _stateOld = -1;

        int _movedir = 1;

        Vector2 _direction = Quaternion.Euler(0, 0, Random.Range(0, 360)) * Vector3.up;
        float _rotate = Random.Range(-2f, 2f);
        // Adding the sign pushes the turn factor away from zero: -0.5 becomes -1.5 and 0.7 becomes
        // 1.7, so magnitudes fall between 1 and 3 and the bat always curves.
        _rotate = Mathf.Sign(_rotate) + _rotate;
        float _randomSpeed = Random.Range(0.5f, 1f);

        // -1 marks this bat unclaimed; BossBatHead only attaches to a BossBat holding exactly this
        // value and then sets it to 0.
        passNum = -1;
        // _head is kept so its passNum can gate this bat's warning and its state can be set to Die
        // when the bat stops.
        Enemy _head = EnemyManager.I.SetEnemy(new Vector2Int((int)this.transform.position.x, (int)this.transform.position.y), EnemyDataBase.data[40]);
        yield return null;

        // No behaviour runs until the floor change has finished.
        while (!Maingame.I.m_isEndChangeFloor)
        {
            yield return null;
        }

        // Leaving this loop, including by the Loading or Inventory break below, runs the death
        // sequence that follows.
        while (state != StateEnum.Die && state != StateEnum.TrueDie)
        {
            if (Maingame.I.state == Maingame.StateEnum.Loading || Maingame.I.state == Maingame.StateEnum.Inventory)
            {
                break;
            }
            //初期化
            if (_state != _stateOld)
            {
                _stateOld = _state;
                _timer = 0;
                m_attackSign.SetActive(false);
                switch (_state)
                {
                    case 0:
                        //待機
                        m_animator.Play("wait", 0, 0);
                        // BossBatHead reads these passNum values: 0 while wandering, 98 during the
                        // warning, 99 during the charge.
                        passNum = 0;
                        _rotate = Random.Range(-2f, 2f);
                        _rotate = Mathf.Sign(_rotate) + _rotate;
                        _randomSpeed = Random.Range(0.5f, 1f);
                        rigbody2D.velocity = _direction.normalized * status.speed * _randomSpeed * m_speedScale;
                        break;
                    case 1:
                        //攻撃予告
                        m_attackSign.SetActive(true);
                        passNum = 98;
                        break;
                    case 2:
                        //強襲
                        m_animator.Play("move", 0, 0);
                        passNum = 99;
                        // Integer Random.Range(0, 2) returns 0 or 1, giving -1 or 1; the sprite is
                        // flipped to face that way and the bat crosses at 200 units per second.
                        _movedir = Random.Range(0, 2) * 2 - 1;
                        this.transform.localScale = new Vector3(-_movedir, 1, 1);
                        rigbody2D.velocity = Vector2.right * 200 * _movedir;
                        break;
                }
            }
            //状態遷移
            switch (_state)
            {
                case 0:
                case 1:
                    // The warning lasts until _timer passes 1, with _timer growing by dt times
                    // m_speedScale each step.
                    if (_state == 1 && _timer > 1)
                    {
                        _state = 2;
                    }
                    // A warning starts with chance 60*dt*m_speedScale/300 per step (about once
                    // every five seconds at scale 1), but not while _head.passNum is 1, which
                    // BossBatHead sets during its attack wind-up.
                    if (_state == 0 && _head.passNum != 1 && Random.Range(0f, 300f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        _state = 1;
                    }
                    // The heading turns by status.speed*dt*2*_rotate degrees per step; speed 30,
                    // _rotate 1.5 and dt 0.02 turn it 1.8 degrees.
                    _direction = (Vector2)(Quaternion.Euler(0, 0, status.speed * Time.deltaTime * 2 * _rotate) * _direction);
                    rigbody2D.velocity = _direction.normalized * status.speed * _randomSpeed * m_speedScale;
                    // Turn rate and speed are rerolled now and then: at dt 0.02 and scale 1 the
                    // test passes on a roll under 50, a 5 percent chance per step.
                    if (Random.Range(0f, 1000f) * Time.deltaTime < 1 * m_speedScale)
                    {
                        _rotate = Random.Range(-2f, 2f);
                        _rotate = Mathf.Sign(_rotate) + _rotate;
                        _randomSpeed = Random.Range(0.5f, 1f);
                    }
                    break;
                case 2:
                    // While charging, an accelerating bullet is fired at the player when the roll
                    // is under 60*dt*m_speedScale; at dt 0.02 and scale 1 that is under 1.2 of 10,
                    // a 12 percent chance per step.
                    if (Random.Range(0f, 10f) < 60 * Time.deltaTime * m_speedScale)
                    {
                        Vector2 _customerPos = Player.I.transform.position;
                        Vector2 _bulletDir = (_customerPos - (Vector2)transform.position).normalized;
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyBat, this.transform.position,
                            Mathf.Atan2(_bulletDir.y, _bulletDir.x) * Mathf.Rad2Deg, this.status.attack, Bullet.MotionEnum.Acceleration, 0, AttackStatus.OwnerEnum.EnemyBullet,
                            default, default, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1, 0);
                        SoundManager.I.PlaySE(SELabel.enemyAttack);
                    }
                    // After one scaled second the charge ends, and state 0's setup gives a fresh
                    // wander velocity.
                    if (_timer > 1)
                    {
                        _state = 0;
                    }
                    break;
            }
            _timer += Time.deltaTime * m_speedScale;
            yield return new WaitForFixedUpdate();
        }
        m_attackSign.SetActive(false);
        _timer = 0;
        m_animator.Play("wait", 0, 0);
        // passNum 0 keeps BossBatHead in its final trailing loop until this coroutine sets 1 just
        // before deactivating.
        passNum = 0;
        if (m_damageRedIEnumerator != null)
        {
            StopCoroutine(m_damageRedIEnumerator);
        }
        // Setting the head to Die ends BossBatHead's main loop.
        _head.state = StateEnum.Die;
        _randomSpeed = 2;
        _direction = (Vector2)(Quaternion.Euler(0, 0, Random.Range(0, 360)) * _direction);
        //死んだとき
        while (_timer < 3)
        {
            // Speed grows with the square of _timer: at 1.5 s it is 2.25 times
            // status.speed*2*m_speedScale, at 3 s nine times.
            rigbody2D.velocity = _direction.normalized * status.speed * _randomSpeed * m_speedScale * _timer * _timer;
            // Direction rerolls get likelier as _timer grows, since it scales the right side; at
            // _timer 0 the test cannot pass.
            if (Random.Range(0f, 40f) * Time.deltaTime < 1 * m_speedScale * _timer)
            {
                _direction = (Vector2)(Quaternion.Euler(0, 0, Random.Range(0, 360)) * _direction);
            }
            // This timer adds plain Time.deltaTime without m_speedScale, unlike the main loop.
            _timer += Time.deltaTime;
            // The tint fades from mid-grey to black over the three seconds.
            m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            yield return null;
        }
        for (int _i = 0; _i < 10; _i++)
        {
            // Ten explosions are scattered within about 50 units of the bat, pushed 300 toward
            // negative z.
            EffectManager.I.StartEffect(EffectManager.effectType.Explosion, this.transform.position + new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), -300), Vector3.one * Random.Range(1f, 0.5f));
        }
        rigbody2D.velocity = Vector2.zero;
        CameraController.I.Shake(20, 0.2f);
        SoundManager.I.PlaySE(SELabel.bigFootStep);
        ItemDrop(true);
        // One more frame passes before passNum becomes 1, which ends BossBatHead's wait loop; then
        // the bat deactivates and the manager runs its CheckDestroy.
        yield return null;
        passNum = 1;
        this.gameObject.SetActive(false);
        EnemyManager.I.CheckDestroy();
    }

    /// <summary>
    /// The head tracks its bat through parentTransform and reads _parent.passNum to time its
    /// attacks.
    /// </summary>
    private IEnumerator BossBatHead()
    {
        float _timer = 0;
        int _state = 0;
        int _stateOld = -1;
        Enemy _parent = null;
        Animator _parentAnimator = null;
        //親をとってくる
        for (int _i = 0; _i < EnemyManager.I.enemyObj.Length; _i++)
        {
            // Testing for passNum -1 and then setting it to 0 lets each bat be claimed by one head
            // only, taking the first match in enemyObj order.
            if (EnemyManager.I.enemyObj[_i].status.type == EnemyStatus.TypeEnum.BossBat && EnemyManager.I.enemyObj[_i].passNum == -1)
            {
                parentTransform = EnemyManager.I.enemyObj[_i].transform;
                _parent = EnemyManager.I.enemyObj[_i];
                _parentAnimator = EnemyManager.I.enemyObj[_i].GetComponent<Animator>();
                _parent.passNum = 0;
                break;
            }
        }
        passNum = 0;
        m_parentOffsetPos = new Vector3(0, 50, -10);
        this.transform.position = parentTransform.position + m_parentOffsetPos;
        // Until the floor change ends, only position tracking runs.
        while (!Maingame.I.m_isEndChangeFloor)
        {
            //位置調整
            m_animator.Update(0);
            // The parent's animation loop maps to nine slices: normalizedTime modulo 1, times 9,
            // floored. For example 2.3 gives 0.3*9 = 2.7, slice 2, offset y 16.
            int _animeNum = Mathf.FloorToInt(_parentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * 36 / 4);
            // The y offsets climb from 2 to 27 and fall back to -5 across the slices, so the head
            // rises and sinks with the bat's animation.
            switch (_animeNum)
            {
                case 0:
                    m_parentOffsetPos = new Vector3(0, 2, -10);
                    break;
                case 1:
                    m_parentOffsetPos = new Vector3(0, 5, -10);
                    break;
                case 2:
                    m_parentOffsetPos = new Vector3(0, 16, -10);
                    break;
                case 3:
                    m_parentOffsetPos = new Vector3(0, 25, -10);
                    break;
                case 4:
                    m_parentOffsetPos = new Vector3(0, 27, -10);
                    break;
                case 5:
                    m_parentOffsetPos = new Vector3(0, 27, -10);
                    break;
                case 6:
                    m_parentOffsetPos = new Vector3(0, 20, -10);
                    break;
                case 7:
                    m_parentOffsetPos = new Vector3(0, 4, -10);
                    break;
                case 8:
                    m_parentOffsetPos = new Vector3(0, -5, -10);
                    break;
            }
            this.transform.position = parentTransform.position + m_parentOffsetPos;
            yield return null;
        }
        while (state != StateEnum.Die && state != StateEnum.TrueDie)
        {
            if (Maingame.I.state == Maingame.StateEnum.Loading || Maingame.I.state == Maingame.StateEnum.Inventory)
            {
                break;
            }
            //初期化
            if (_state != _stateOld)
            {
                _stateOld = _state;
                _timer = 0;
                m_attackSign.SetActive(false);
                switch (_state)
                {
                    case 0:
                        // passNum is 1 only during the wind-up in state 2; BossBat reads it to
                        // hold off its warning.
                        m_animator.Play("normal", 0, 0);
                        passNum = 0;
                        break;
                    case 1:
                        m_animator.Play("move", 0, 0);
                        passNum = 0;
                        break;
                    case 2:
                        m_attackSign.SetActive(true);
                        m_animator.Play("attack", 0, 0);
                        passNum = 1;
                        break;
                    case 3:
                        // State 3 fires its volley once, on entry: three straight bullets aimed at
                        // the player and at ±30 degrees from that line.
                        Vector2 _customerPos = Player.I.transform.position;
                        Vector2 _bulletDir = (_customerPos - (Vector2)transform.position).normalized;
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySound, this.transform.position,
                            Mathf.Atan2(_bulletDir.y, _bulletDir.x) * Mathf.Rad2Deg, this.status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet,
                            default, default, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1, 0);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySound, this.transform.position,
                            Mathf.Atan2(_bulletDir.y, _bulletDir.x) * Mathf.Rad2Deg + 30, this.status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet,
                            default, default, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1, 0);
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySound, this.transform.position,
                            Mathf.Atan2(_bulletDir.y, _bulletDir.x) * Mathf.Rad2Deg - 30, this.status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet,
                            default, default, new Color(0.5f, 0.5f, 0.5f, 1), status.abnormalCondition, status.abnormalConditionTime, 1, 0);
                        SoundManager.I.PlaySE(SELabel.enemyAttackLow);
                        break;
                }
            }
            //状態遷移
            switch (_state)
            {
                case 0:
                    // A wind-up starts with chance 60*dt*m_speedScale/100 per step, unless the bat
                    // is in its warning (passNum 98).
                    if (Random.Range(0f, 100f) < 60 * Time.deltaTime * m_speedScale &&
                        _parent.passNum != 98)
                    {
                        _state = 2;
                    }
                    // A bat charge (passNum 99) overrides that choice, since this test runs after
                    // it.
                    if (_parent.passNum == 99)
                    {
                        _state = 1;
                    }
                    break;
                case 1:
                    // The move pose holds until the bat leaves its charge.
                    if (_parent.passNum != 99)
                    {
                        _state = 0;
                    }
                    break;
                case 2:
                    // The wind-up lasts one second and the volley state 0.4 s; these timers add
                    // Time.deltaTime without m_speedScale, unlike the bat's.
                    if (_timer >= 1)
                    {
                        _state = 3;
                    }
                    _timer += Time.deltaTime;
                    break;
                case 3:
                    if (_timer >= 0.4f)
                    {
                        _state = 0;
                    }
                    _timer += Time.deltaTime;
                    break;
            }
            //位置調整
            m_animator.Update(0);
            int _animeNum = Mathf.FloorToInt(_parentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * 36 / 4);
            switch (_animeNum)
            {
                case 0:
                    m_parentOffsetPos = new Vector3(0, 2, -10);
                    break;
                case 1:
                    m_parentOffsetPos = new Vector3(0, 5, -10);
                    break;
                case 2:
                    m_parentOffsetPos = new Vector3(0, 16, -10);
                    break;
                case 3:
                    m_parentOffsetPos = new Vector3(0, 25, -10);
                    break;
                case 4:
                    m_parentOffsetPos = new Vector3(0, 27, -10);
                    break;
                case 5:
                    m_parentOffsetPos = new Vector3(0, 27, -10);
                    break;
                case 6:
                    m_parentOffsetPos = new Vector3(0, 20, -10);
                    break;
                case 7:
                    m_parentOffsetPos = new Vector3(0, 4, -10);
                    break;
                case 8:
                    m_parentOffsetPos = new Vector3(0, -5, -10);
                    break;
            }
            // The position is reapplied every step in all three loops so the head stays on the
            // bat.
            this.transform.position = parentTransform.position + m_parentOffsetPos;
            yield return new WaitForFixedUpdate();
        }
        m_attackSign.SetActive(false);
        _timer = 0;
        m_animator.Play("normal", 0, 0);
        // This loop runs while the bat shows passNum 0, as it does through its death sequence,
        // fading the head to black over three seconds alongside the bat.
        while (_parent.passNum == 0)
        {
            //位置調整
            m_animator.Update(0);
            int _animeNum = Mathf.FloorToInt(_parentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * 36 / 4);
            switch (_animeNum)
            {
                case 0:
                    m_parentOffsetPos = new Vector3(0, 2, -10);
                    break;
                case 1:
                    m_parentOffsetPos = new Vector3(0, 5, -10);
                    break;
                case 2:
                    m_parentOffsetPos = new Vector3(0, 16, -10);
                    break;
                case 3:
                    m_parentOffsetPos = new Vector3(0, 25, -10);
                    break;
                case 4:
                    m_parentOffsetPos = new Vector3(0, 27, -10);
                    break;
                case 5:
                    m_parentOffsetPos = new Vector3(0, 27, -10);
                    break;
                case 6:
                    m_parentOffsetPos = new Vector3(0, 20, -10);
                    break;
                case 7:
                    m_parentOffsetPos = new Vector3(0, 4, -10);
                    break;
                case 8:
                    m_parentOffsetPos = new Vector3(0, -5, -10);
                    break;
            }
            _timer += Time.deltaTime;
            m_sprite[0].color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0, 0, 0, 1), _timer / 3);
            this.transform.position = parentTransform.position + m_parentOffsetPos;
            yield return null;
        }
        // The head deactivates as soon as the bat's passNum is anything other than 0.
        this.gameObject.SetActive(false);
    }

    #endregion
}
