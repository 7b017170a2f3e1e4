/*
 * A pooled projectile: Init resets one shot's state (animation, trails, hit radius, lifetime,
 * velocity and an Attack status built from the given strength and owner). Update then steers it by
 * its motion kind, adds gravity, turns it to face its velocity and erases it once m_time passes
 * m_lifetime. OnTriggerStay2D handles walls on layer 10: EnemySound bounces, EnemyFireWorks
 * bursts, and any other type starts WallTouchWait to stop, play its vanish effect and erase. Every
 * erase path here ends in EraceBullet, which zeroes velocity, stops coroutines and deactivates the
 * object. Init returns at once on an inactive object, so the caller must activate the bullet
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Child attack component. Init rebuilds its status on every shot, and Update pins it to this
    /// bullet's local origin.
    /// </summary>
    public Attack m_attack;

    //攻撃のコライダー
    [SerializeField]
    CircleCollider2D m_attackCollider;
    /// <summary>
    /// Init sets isCheck true for player-owned shots other than SoundWave, and false for SoundWave
    /// and for enemy shots.
    /// </summary>
    [SerializeField]
    PlayerAttack m_playerAttack;

    public Rigidbody2D m_rigidbody;

    //動きの種類
    public enum MotionEnum
    {
        /// <summary>
        /// Picks the steering branch in Update. Straight has no branch there, so such a bullet
        /// keeps its velocity apart from gravity.
        /// </summary>
        Straight, Curve, Homing, Acceleration, Rotate
    }

    //攻撃の種類
    //※BulletManager.csで必要
    public enum TypeEnum
    {
        /// <summary>
        /// Each value is cast to int and used as the SimpleAnimation state index in Init and
        /// WallTouchWait, so this order must match the animation states.
        /// </summary>
        Knife0, EnemyKnife0, Syuriken0, EnemySyuriken0, Fire, EnemyFire,
        Knife1, EnemyKnife1, Syuriken1, EnemySyuriken1, EnemyShot0, EnemyArrow0,
        Sword, Armor, Accessorie, SoundWave, EnemySow0, EnemySnowBall, EnemyBat, EnemySound, EnemyFireWorks,EnemyRock,EnemyBubble,EnemyBubbleBig,
        Shikihuda0,FireCar,EnemySmoke,
        //nullは最後に置く
        Null
    }
    public TypeEnum type;

    //自身の弾種類
    MotionEnum m_motion;
    //弾速
    float m_speed;
    //曲がる速度
    float m_curveSpeed;

    //通常アニメーション
    [SerializeField]
    SimpleAnimation m_simpleAnimation;

    //スプライトレンダー
    [SerializeField]
    SpriteRenderer m_sprite;
    //弾の軌跡
    [SerializeField]
    GameObject[] m_trail;

    /// <summary>
    /// Init shows it only when Maingame.I.CheckDark() is true.
    /// </summary>
    [SerializeField]
    GameObject m_lightMask;

    //壁のコライダー
    [SerializeField]
    CircleCollider2D m_wallCollider;

    //生存時間計測用
    float m_time;
    //破壊指標
    public int isBreak;
    //自然落下
    float m_gravity;
    //消去するかどうか
    bool m_isErace;
    //ホーミング弾のターゲット
    Transform m_homingTarget;

    /// <summary>
    /// Seconds until Update erases the bullet. The owner sets a default (8 for player, 4 for enemy)
    /// and the type switch in Init may override it. The scale, damage and slowdown coroutines also
    /// divide by it.
    /// </summary>
    float m_lifeTime;

    //初期ダメージ
    float m_initStrength;

    //初期の大きさ
    float m_initScale;

    //消去時にエフェクトを出すかどうか
    bool m_isEraceLifeTimeEffect;

    //跳ね返り(タイマー)
    Vector2 isRefrectionTimer;

    //進行方向
    Vector2 m_initVector;
    /// <summary>
    /// Accumulated degrees for the Rotate motion. It grows by 21600 per second.
    /// </summary>
    float m_rotetion;

    /// <summary>
    /// Handle to the pending DelayTrail, so EraceBullet can stop it. DelayTrail clears it when it
    /// finishes.
    /// </summary>
    IEnumerator m_delayTrailIEnumerator;

    /// <summary>
    /// Index where the next homing scan starts, so successive frames walk on through the enemy
    /// array instead of always starting at 0.
    /// </summary>
    int m_enemyFindNum;

    /// <summary>
    /// 弾を初期化する
    /// </summary>
    /// <param name="_isParry">パリィ状態かどうか</param>
    /// <param name="_abnormal">付与する状態異常</param>
    /// <param name="_abnormalTime">付与する状態異常時間</param>
    public void Init(Bullet.TypeEnum _type, float _strength, float _speed, Bullet.MotionEnum _motion, float _curveSpeed, AttackStatus.OwnerEnum _owner, int _isBreak, bool _isItemGet, Color _color, AttackStatus.AbnormalEnum _abnormal = AttackStatus.AbnormalEnum.Null, float _abnormalTime = 0, bool _isParry = false)
    {
        // An inactive bullet is ignored, so the pool must call SetActive(true) before Init.
        if (!gameObject.activeSelf)
        {
            return;
        }

        //自分の弾の種類をセットする
        type = _type;

        //消去しない
        m_isErace = false;

        //弾を表示する
        m_sprite.enabled = true;

        //動かす
        m_simpleAnimation.PlayIndex((int)type);
        // A random start phase and a playback speed between 0.5 and 1 keep bullets fired together
        // from animating in step.
        m_simpleAnimation.GetStateIndex((int)type).normalizedTime = Random.Range(0.0f, 1.0f);
        m_simpleAnimation.GetStateIndex((int)type).speed = Random.Range(0.5f, 1f);

        //軌道とコライダーの大きさをセット
        m_trail[0].SetActive(false);
        // All three trails start hidden. The DelayTrail started below shows exactly one of them
        // after 1/30 s.
        m_trail[1].SetActive(false);
        m_trail[2].SetActive(false);

        // Re-enabled because WallTouchWait turns this collider off during an earlier use of the
        // pooled object.
        m_attackCollider.enabled = true;

        //設定した弾の種類のステータスを代入する
        m_gravity = BulletManager.BulletSpeedGravity(type).y;

        //おまけ
        switch (_owner)
        {
            // Player shots get a 20-unit hit radius and an 8 s lifetime. SoundWave uses trail 2
            // with isCheck off; any other type uses trail 0 with isCheck on.
            case AttackStatus.OwnerEnum.PlayerBullet:
            case AttackStatus.OwnerEnum.Player:

                switch (type)
                {
                    case Bullet.TypeEnum.SoundWave:
                        m_delayTrailIEnumerator = DelayTrail(2);
                        m_playerAttack.isCheck = false;
                        break;
                    default:
                        m_delayTrailIEnumerator = DelayTrail(0);
                        m_playerAttack.isCheck = true;
                        break;
                }

                StartCoroutine(m_delayTrailIEnumerator);

                //ナイフの判定を20にする
                m_attackCollider.radius = 20;

                m_lifeTime = 8;
                break;
            // Enemy shots get trail 1, a 5-unit radius, isCheck off and a 4 s lifetime. The type
            // switch below may widen the radius or change the lifetime.
            case AttackStatus.OwnerEnum.EnemyBullet:

                m_delayTrailIEnumerator = DelayTrail(1);
                StartCoroutine(m_delayTrailIEnumerator);

                //弾の判定を5
                m_attackCollider.radius = 5;

                m_playerAttack.isCheck = false;

                m_lifeTime = 4;
                break;
        }

        //弾速を仮セット
        m_speed = _speed;

        //移動を行う
        if (_motion == Bullet.MotionEnum.Acceleration)
        {
            // Acceleration starts at unit speed along the facing direction; Update then grows it
            // toward m_speed. Every other motion starts at full m_speed.
            m_rigidbody.velocity = transform.right;
        }
        else
        {
            m_rigidbody.velocity = m_speed * transform.right;
        }

        //基準の方向
        m_initVector = m_rigidbody.velocity;

        //方向の固定値を代入
        m_motion = _motion;

        //曲がる速度を代入
        m_curveSpeed = _curveSpeed;

        //破壊指標を代入
        isBreak = _isBreak;

        //タイマーをゼロにする
        m_time = 0;

        // With no target, the next homing scan can only lock onto an enemy within 300 units.
        m_homingTarget = null;

        // Strength is kept negated, the same sign given to AttackStatus. The fireworks spawns
        // negate status.attack back to a positive strength.
        m_initStrength = -_strength;
        // Scale is read from the x axis only. GraduallySmaller shrinks from this value and sets
        // damage from m_initStrength.
        m_initScale = transform.localScale.x;

        m_isEraceLifeTimeEffect = true;

        bool isFire = false;

        switch (type)
        {
            // SoundWave lifetime grows with its starting scale: scale 1 gives 0.7*1 + 0.2 = 0.9 s.
            // It shrinks to nothing over that time and is erased without the coin effect.
            case Bullet.TypeEnum.SoundWave:

                // 300/400  /  350/400
                m_lifeTime = 0.7f * m_initScale + 0.2f;

                StartCoroutine(GraduallySmaller());

                m_isEraceLifeTimeEffect = false;
                break;
            case Bullet.TypeEnum.EnemyFire:
                m_attackCollider.radius = 15;
                m_lifeTime = 8;
                break;
            case Bullet.TypeEnum.EnemySyuriken1:

                m_attackCollider.radius = 20;
                m_lifeTime = 8;
                break;
            // These two types only widen the radius and keep the owner's default lifetime.
            case Bullet.TypeEnum.EnemyShot0:
            case Bullet.TypeEnum.EnemySnowBall:
                m_attackCollider.radius = 20;
                break;
            case Bullet.TypeEnum.EnemySow0:
                m_attackCollider.radius = 15;
                m_lifeTime = 20;
                break;
            case Bullet.TypeEnum.EnemySound:
                m_attackCollider.radius = 15;
                m_lifeTime = 5;
                break;
            // Fireworks keep the owner's lifetime. The coroutine bursts them after a 1.5–2.5 s
            // fuse.
            case Bullet.TypeEnum.EnemyFireWorks:
                m_attackCollider.radius = 20f;
                StartCoroutine(EnemyFireWorks());
                break;
            case Bullet.TypeEnum.EnemyRock:
                m_attackCollider.radius = 20;
                m_lifeTime = 20;
                break;
            // Bubbles grow from scale 0 to 1 over their first second.
            case Bullet.TypeEnum.EnemyBubble:
                m_attackCollider.radius = 20;
                m_lifeTime = 8;
                StartCoroutine(GraduallyBigger());
                break;
            case Bullet.TypeEnum.EnemyBubbleBig:
                m_attackCollider.radius = 40;
                m_lifeTime = 8;
                StartCoroutine(GraduallyBigger());
                break;
            // Smoke slows to a stop over the first half of its 10 s lifetime.
            case Bullet.TypeEnum.EnemySmoke:
                m_attackCollider.radius = 40;
                m_lifeTime = 10;
                StartCoroutine(GraduallySlower());
                break;
            // These types mark the AttackStatus as fire. In WallTouchWait, Fire and FireCar burn
            // out instead of fading.
            case Bullet.TypeEnum.Fire:
            case Bullet.TypeEnum.Shikihuda0:
            case Bullet.TypeEnum.FireCar:
                isFire = true;
                break;
        }

        // The wall trigger follows the final hit radius, so wall contact and hits use the same
        // size.
        m_wallCollider.radius = m_attackCollider.radius;

        //攻撃階層コンポーネントを初期化する
        m_attack.Init(new AttackStatus(-_strength, _isBreak, _owner, _isItemGet, _abnormal, _abnormalTime, false, isFire), true);

        //攻撃値フラグを初期化
        for (int i = 0; i < m_attack.status.m_checkAttackID.Length; i++)
        {
            // Zeroes every m_checkAttackID entry of the new status before the shot flies.
            m_attack.status.m_checkAttackID[i] = 0;
        }

        // Drops any old handle so that OnTriggerStay2D can start a fresh WallTouchWait for this
        // shot.
        m_wallTouchWait = null;

        //パリィ時
        if (_isParry)
        {
            // Parried bullets fly with no gravity.
            m_gravity = 0;
        }

        m_sprite.color = _color;

        m_lightMask.SetActive(Maingame.I.CheckDark());

        // Resets the per-axis bounce timestamps that EnemySound uses.
        isRefrectionTimer = Vector2.zero;
    }

    /// <summary>
    /// Waits 1/30 s, shows the chosen trail, then clears its own handle so EraceBullet has nothing
    /// left to stop.
    /// </summary>
    IEnumerator DelayTrail(int _trailNum)
    {
        yield return new WaitForSeconds(0.033333334f * 1);

        m_trail[_trailNum].SetActive(true);

        m_delayTrailIEnumerator = null;
    }

    void Update()
    {
        //切っ先さを測り徐々に消去する
        m_time += Time.deltaTime;

        //削除中なら飛行処理をしない
        if (m_isErace)
        {
            // While erasing (for example inside WallTouchWait), steering, gravity, facing and the
            // lifetime check are all skipped, but m_time still advances.
            return;
        }

        //弾の動きを変更する
        switch (m_motion)
        {
            //曲線
            case Bullet.MotionEnum.Curve:

                // Sprite and velocity turn by the same angle, m_curveSpeed degrees per second. For
                // example, 90 at 60 fps turns 1.5° per frame.
                transform.Rotate(new Vector3(0, 0, m_curveSpeed * Time.deltaTime));
                m_rigidbody.velocity = Quaternion.Euler(0, 0, m_curveSpeed * Time.deltaTime) * m_rigidbody.velocity;

                break;
            case Bullet.MotionEnum.Homing:

                switch (m_attack.status.owner)
                {
                    case AttackStatus.OwnerEnum.PlayerBullet:
                    case AttackStatus.OwnerEnum.Player:

                        // Player homing scans active enemies round-robin from m_enemyFindNum. It
                        // takes the first one within 300 units, then switches to any enemy closer
                        // than the current target.
                        int _enemyFindCount = 0;

                        int _objNum = 0;

                        //すべての敵の座標を見て最も近い敵を代入する
                        for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++)
                        {
                            _objNum = (i + m_enemyFindNum) % EnemyManager.I.enemyObj.Length;

                            //対象の敵が生きていないかったら何もしない
                            if (!EnemyManager.I.enemyObj[_objNum].gameObject.activeSelf)
                            {
                                continue;
                            }
                            //対象の敵の座標を取得する
                            Vector2 _checkEnemyVector = EnemyManager.I.enemyObj[_objNum].transform.position - transform.position;

                            if (m_homingTarget != null)
                            {
                                //今のターゲットの距離を取得
                                Vector2 _homingRange = m_homingTarget.position - transform.position;

                                //発射位置から敵の距離が近いものを探す
                                if (_homingRange.magnitude > _checkEnemyVector.magnitude)
                                {
                                    m_homingTarget = EnemyManager.I.enemyObj[_objNum].transform;
                                }

                            }
                            //距離が300以内だったら登録する
                            else if (_checkEnemyVector.magnitude < 300)
                            {
                                m_homingTarget = EnemyManager.I.enemyObj[_objNum].transform;
                            }

                            // When the 32nd active enemy has been checked, the index is pushed
                            // past the end to stop the scan. Inactive enemies skip this count.
                            if (_enemyFindCount > 30)
                            {
                                i = 10000;
                            }
                            _enemyFindCount++;
                        }

                        // The next frame resumes after the last index checked. If enemyObj is
                        // empty, the loop never runs and this becomes 1.
                        m_enemyFindNum = _objNum + 1;


                        //ターゲットが存在していたら
                        if (m_homingTarget != null)
                        {
                            //目的地の方向を取得
                            Vector2 _homingRange = m_homingTarget.position - transform.position;

                            //徐々にマトに向かう
                            m_rigidbody.velocity = Vector2.Lerp(m_rigidbody.velocity.normalized, _homingRange.normalized, m_curveSpeed * Time.deltaTime) * m_speed;

                            //ホーミングが生きていなかったら
                            if (m_homingTarget.gameObject.activeSelf == false)
                            {
                                // A target that has gone inactive is released after this frame's
                                // steer, so the next scan can pick another.
                                m_homingTarget = null;
                            }
                        }
                        break;
                    // Enemy homing always steers at the player. Both branches lerp between unit
                    // directions by m_curveSpeed*deltaTime and then scale by m_speed, so the
                    // result is shorter than m_speed while the two directions differ.
                    case AttackStatus.OwnerEnum.EnemyBullet:
                        //目的地の方向を取得
                        Vector2 _playerVector = (Vector2)(Player.I.transform.position - transform.position);

                        //徐々にマトに向かう
                        m_rigidbody.velocity = Vector2.Lerp(m_rigidbody.velocity.normalized, _playerVector.normalized, m_curveSpeed * Time.deltaTime) * m_speed;

                        break;
                }

                break;
            //加速
            case Bullet.MotionEnum.Acceleration:

                // Speed is multiplied by 1 + 10*deltaTime each frame and capped at m_speed. From 1
                // at 60 fps it goes 1 → 1.167 → 1.361 and so on.
                float _speedNow = Mathf.Min(m_rigidbody.velocity.magnitude * ((Time.deltaTime * 2 * 5) + 1), m_speed);

                m_rigidbody.velocity = m_rigidbody.velocity.normalized * _speedNow;

                break;
            case Bullet.MotionEnum.Rotate:

                //半径70で5回転
                m_rotetion += Time.deltaTime * 60 * 360;

                // Velocity is the base vector plus a copy rotated by m_rotetion, so its length
                // swings between 0 and twice the base while the bullet loops around its base path.
                m_rigidbody.velocity = m_initVector + (Vector2)(Quaternion.Euler(0, 0, m_rotetion) * m_initVector);
                break;
        }

        //重力に合わせて加速
        m_rigidbody.velocity += Vector2.down * m_gravity * Time.deltaTime;

        // Bat, bubble and smoke stay upright; every other type faces its velocity.
        switch (type)
        {
            case Bullet.TypeEnum.EnemyBat:
            case Bullet.TypeEnum.EnemyBubble:
            case Bullet.TypeEnum.EnemyBubbleBig:
            case Bullet.TypeEnum.EnemySmoke:
                transform.rotation = Quaternion.Euler(0, 0, 0);
                break;
            default:
                //角度をタイプ別に補正を行う
                transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(m_rigidbody.velocity.y, m_rigidbody.velocity.x) * Mathf.Rad2Deg);
                break;
        }

    
        //生存時間より大きくなったら切っ先ら消去する
        if (m_time > m_lifeTime)
        {
            // SoundWave passes false here, so it vanishes without the coin effect; other types
            // pass true.
            EraceBullet(m_isEraceLifeTimeEffect);
        }

        // Re-centres the attack child on the bullet on each frame that reaches this point.
        m_attack.transform.localPosition=Vector3.zero;
    }

    ///<summary>
    /// 弾を消滅させる 
    ///</summary>
    ///<param name="_isEffect">エフェクトを出すかどうか</param>
    public void EraceBullet(bool _isEffect = false)
    {
        // Set first so that Update stops steering and OnTriggerStay2D's callers see the bullet as
        // erased.
        m_isErace = true;

        if (_isEffect)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.CoinGet, transform.position, Vector2.one * 0.7f, Random.Range(0, 360), false);
        }

        if (m_wallTouchWait != null)
        {
            StopCoroutine(m_wallTouchWait);
        }

        if (m_delayTrailIEnumerator != null)
        {
            StopCoroutine(m_delayTrailIEnumerator);
        }

        m_rigidbody.velocity = Vector2.zero;

        //コルーチンを止め、弾を消滅させる
        StopAllCoroutines();
        // Hides the sprite and deactivates the object, returning it to the inactive state that the
        // pool must undo before the next Init.
        m_sprite.enabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Handle to the running WallTouchWait. While it is non-null, a second one is never started;
    /// Init clears it.
    /// </summary>
    IEnumerator m_wallTouchWait;

    //当たっている時
    void OnTriggerStay2D(Collider2D _col)
    {
        //触れている最中に発動
        if (_col.gameObject.layer == 10 )
        {
            // A bullet whose status isBreak is 2 or more ignores walls entirely.
            if(m_attack.status.isBreak >= 2)
            {
                return;
            }

            //非表示または発射直後なら何もしない
            if (!gameObject.activeSelf || m_time < 0.06)
            {
                // The 0.06 s grace period lets a bullet that spawns touching a wall get clear
                // before contact counts.
                return;
            }

            // Contact only counts if a 20-unit ray along the velocity hits layer 10, so a bullet
            // moving away from a wall it touches is left alone.
            RaycastHit2D _hit=Physics2D.Raycast(transform.position, m_rigidbody.velocity,20f, 1 << 10);

            //壁に当たっていなければ何もしない
            if(!_hit)
            {
                return;
            }

            //特殊処理
            switch (type)
            {
                // EnemySound bounces per axis. A horizontal ray whose hit normal is mostly along x
                // flips vx, and a vertical ray flips vy. Each axis flips at most once per 0.2 s of
                // real time, stamped in isRefrectionTimer.x and .y. The bullet is never erased
                // here.
                case Bullet.TypeEnum.EnemySound:

                    //壁だったら跳ね返す
                    if (_hit)
                    {
                        _hit = Physics2D.Raycast(transform.position, Vector2.right * m_rigidbody.velocity.x, 20f, 1 << 10);
                        if (Time.realtimeSinceStartup - isRefrectionTimer.x > 0.2f && Mathf.Abs(_hit.normal.x) > 0.5f)
                        {
                            m_rigidbody.velocity = new Vector2(-m_rigidbody.velocity.x, m_rigidbody.velocity.y);

                            Vector2 _vVec = m_rigidbody.velocity;

                            // The puff points opposite the new velocity, with z offset by -10.
                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.BulletFume, transform.position - (Vector3.forward) * 10, Vector3.one, Mathf.Atan2(-_vVec.y, -_vVec.x) * Mathf.Rad2Deg, 2, null);

                            isRefrectionTimer = new Vector2(Time.realtimeSinceStartup, isRefrectionTimer.y);
                        }

                        _hit = Physics2D.Raycast(transform.position, Vector2.up * m_rigidbody.velocity.y, 20f, 1 << 10);
                        if (Time.realtimeSinceStartup - isRefrectionTimer.y > 0.2f && Mathf.Abs(_hit.normal.y) > 0.5f)
                        {
                            m_rigidbody.velocity = new Vector2(m_rigidbody.velocity.x, -m_rigidbody.velocity.y);

                            Vector2 _vVec = m_rigidbody.velocity;

                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.BulletFume, transform.position - (Vector3.forward) * 10, Vector3.one, Mathf.Atan2(-_vVec.y, -_vVec.x) * Mathf.Rad2Deg, 2, null);

                            isRefrectionTimer = new Vector2(isRefrectionTimer.x, Time.realtimeSinceStartup);
                        }
                    }

                    return;
                // On a wall, fireworks burst early into 8 EnemyKnife0 at 45° steps, carrying the
                // same strength and status effect, then erase with no coin effect.
                case Bullet.TypeEnum.EnemyFireWorks:

                    for (int i = 0; i < 8; i++)
                    {
                        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0, transform.position, i * 45, -m_attack.status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1), m_attack.status.abnormalCondition, m_attack.status.abnormalConditionTime);
                    }
                    EraceBullet(false);

                    return;
            }

            //コルーチンが起動していなかったら起動する
            if (m_wallTouchWait == null)
            {
                // Any other type starts the wall-stop routine once. Later stay callbacks see the
                // handle and do nothing.
                m_wallTouchWait = WallTouchWait();
                StartCoroutine(m_wallTouchWait);
            }
        }
    }

    /// <summary>
    /// Freezes the bullet on a wall. After one frame it disables the hit collider, sets z to 0 and
    /// plays a puff for blade-like types and some enemy types. Blades then fade for 0.5 s and blink
    /// for about 1 s, Fire and FireCar burn out, and every other type erases at once with the coin
    /// effect.
    /// </summary>
    IEnumerator WallTouchWait()
    {
        //この弾を削除する
        m_isErace = true;

        // Velocity is saved before stopping, so the puff can point back along the incoming path.
        Vector2 _v = m_rigidbody.velocity;

        //停止する
        m_rigidbody.velocity = Vector2.zero;

        m_gravity = 0;

        // Freezes the current animation frame.
        m_simpleAnimation.GetStateIndex((int)type).speed = 0;

        yield return null;

        // Disabled only after one frame has passed.
        m_attackCollider.enabled = false;

        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        switch (type)
        {
            case Bullet.TypeEnum.Knife0:
            case Bullet.TypeEnum.EnemyKnife0:
            case Bullet.TypeEnum.Syuriken0:
            case Bullet.TypeEnum.EnemySyuriken0:
            case Bullet.TypeEnum.Knife1:
            case Bullet.TypeEnum.EnemyKnife1:
            case Bullet.TypeEnum.Syuriken1:
            case Bullet.TypeEnum.EnemySyuriken1:
            case Bullet.TypeEnum.Sword:
            case Bullet.TypeEnum.Armor:
            case Bullet.TypeEnum.Accessorie:
            case Bullet.TypeEnum.EnemyBat:
            case Bullet.TypeEnum.EnemyBubble:
            case Bullet.TypeEnum.EnemyBubbleBig:




                ParticleManager.I.StartEffect(ParticleManager.TypeEnum.BulletFume, transform.position - (Vector3.forward) * 10, Vector3.one, Mathf.Atan2(-_v.y, -_v.x) * Mathf.Rad2Deg, 2, null);

                break;
        }

        //消え演出
        switch (type)
        {
            case Bullet.TypeEnum.Knife0:
            case Bullet.TypeEnum.EnemyKnife0:
            case Bullet.TypeEnum.Syuriken0:
            case Bullet.TypeEnum.EnemySyuriken0:
            case Bullet.TypeEnum.Knife1:
            case Bullet.TypeEnum.EnemyKnife1:
            case Bullet.TypeEnum.Syuriken1:
            case Bullet.TypeEnum.EnemySyuriken1:
            case Bullet.TypeEnum.Sword:
            case Bullet.TypeEnum.Armor:

                transform.position = new Vector3(transform.position.x, transform.position.y, 0);

                //経過時間
                float _oneSec = 0;

                //半透明になる
                while (_oneSec < 0.5f)
                {
                    _oneSec += Time.deltaTime;
                    // The factor _oneSec*2 reaches 1 at 0.5 s, so alpha eases toward 0.5 and is
                    // then set to exactly 0.5 after the loop.
                    m_sprite.color = Color.Lerp(m_sprite.color, new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 0.5f), _oneSec * 2);
                    yield return null;
                }

                m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 0.5f);

                _oneSec = 0;

                //1秒以内に点滅する
                while (_oneSec < 1)
                {
                    // Toggles visibility every frame for about 1 s. EraceBullet then hides the
                    // sprite whichever way the toggle ended.
                    m_sprite.enabled = !m_sprite.enabled;

                    _oneSec += Time.deltaTime;
                    yield return null;
                }

                EraceBullet(false);
                break;
            case Bullet.TypeEnum.Fire:
            case Bullet.TypeEnum.FireCar:

                //火傷エフェクトを生成
                ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Fire, transform.position - Vector3.forward * 110, Vector3.one * 0.2f, 0, 2f, null);

                SoundManager.I.PlaySE(SELabel.burnWall);

                EraceBullet(false);
                break;
            default:
                EraceBullet(true);
                break;
        }

        m_wallTouchWait = null;
    }

    /// <summary>
    /// Size and damage both follow 1 - m_time/m_lifeTime. Halfway through a 0.9 s SoundWave, the
    /// bullet is half its starting size and deals half its starting damage. The loop ends once that
    /// factor reaches 0 or below.
    /// </summary>
    IEnumerator GraduallySmaller()
    {
        float _size;

        while (transform.localScale.x > 0)
        {
            _size = 1 - (m_time / m_lifeTime);

            transform.localScale = Vector3.one * m_initScale * _size;

            m_attack.status.attack = m_initStrength * _size;

            yield return null;
        }

        transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Scale follows m_time: 0 at launch, 1 after one second. It overrides the scale the bullet had
    /// before.
    /// </summary>
    IEnumerator GraduallyBigger()
    {
        while (transform.localScale.x < 1f)
        {
            transform.localScale = Vector3.one * Mathf.Min(m_time, 1f);
            yield return null;
        }

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// After a random 1.5–2.5 s fuse, spawns 12 EnemyKnife0 in a ring at 30° steps with the
    /// bullet's own strength and status effect. The spawns alternate trailing arguments (1, 100)
    /// and (1, 150), then the bullet erases.
    /// </summary>
    IEnumerator EnemyFireWorks()
    {
        float _timer = Random.Range(1.5f, 2.5f);

        while (_timer > 0)
        {
            _timer -= Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < 6; i++)
        {
            BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0, transform.position, i * 60, -m_attack.status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1f), m_attack.status.abnormalCondition, m_attack.status.abnormalConditionTime, 1, 100);
            BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0, transform.position, i * 60 + 30, -m_attack.status.attack, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1f), m_attack.status.abnormalCondition, m_attack.status.abnormalConditionTime, 1, 150);
        }

        EraceBullet(false);
    }

    /// <summary>
    /// Lerps velocity from its launch value to zero with factor (m_time/m_lifeTime)*2, which hits 1
    /// at mid-life. Smoke with a 10 s lifetime is at half speed at 2.5 s and stopped at 5 s.
    /// </summary>
    IEnumerator GraduallySlower()
    {
        Vector2 _initSpeed = m_rigidbody.velocity;

        while ((m_lifeTime - m_time) > m_lifeTime / 2)
        {
            m_rigidbody.velocity = Vector2.Lerp(_initSpeed, Vector2.zero, (m_time / m_lifeTime) * 2f);
            yield return null;
        }

        m_rigidbody.velocity = Vector2.zero;
    }
}
