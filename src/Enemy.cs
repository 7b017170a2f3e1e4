/*
 * Runs one enemy from spawn to removal. Init copies the database status into this instance, scales
 * HP and experience by level, sets up the animator and hitbox, and starts one behaviour coroutine
 * chosen by type. Hits arrive through OnTriggerEnter2D: player attacks either open boxes or start
 * PlayerAttack, and other attacks go through a damage formula into UpdateHP. After Init, UpdateHP
 * is where HP changes; it logs damage, shows numbers, refreshes the boss or local HP bar, and then
 * either flashes red or starts Die. Die changes state so later hits are ignored, drops items,
 * grants experience and deactivates non-boss objects.
 */
using UnityEngine;
using System.Collections;

public partial class Enemy : MonoBehaviour
{
    /// <summary>
    /// Filled by Init field by field rather than by storing _enemyStatus, so later changes here
    /// (HP, Lv, attack) stay on this instance.
    /// </summary>
    public EnemyStatus status;

    /// <summary>
    /// Reset to 1 in Init and passed to UpdateStatus together with m_speedScale.
    /// </summary>
    private float m_attackScale;

    private float m_speedScale;

    /// <summary>
    /// エネミーの状態（全パート共通）
    /// </summary>
    public enum StateEnum
    {
        Wait,       //待機（Init前）
        Active,     //生き・通常時
        Die,        //敵消滅判定
        TrueDie     //敵真の消滅判定（死亡アニメーションを終えて非アクティブ化するまでのフラグ）
    }

    /// <summary>
    /// UpdateHP returns at once in Die or TrueDie, and OnTriggerEnter2D handles hits only while
    /// this is Active.
    /// </summary>
    public StateEnum state;
    [SerializeField]
    private GameObject m_hpObj;
    [SerializeField]
    private GameObject m_hpBar;
    [SerializeField]
    private GameObject m_hpRedBar;
    /// <summary>
    /// Needs at least two entries. Index 0 carries the grey base tint and the red damage flash;
    /// Init enables both and Die hides both for non-bosses.
    /// </summary>
    public SpriteRenderer[] m_sprite;
    [SerializeField]
    private Attack attack;

    /// <summary>
    /// Indexed by the integer value of status.type, so it needs an entry for every type value that
    /// Init can receive.
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController[] enemyAnimation;


    private Animator m_animator;

    [SerializeField]
    private TMPro.TextMeshProUGUI nameText;


    Rigidbody2D rigbody2D;

    public bool isPowerUp = false;

    /// <summary>
    /// Added to the positions of damage numbers, hit and death effects, and dropped items. Hung
    /// types set it to (0,-60); every other type keeps the zero set in Init.
    /// </summary>
    private Vector2 m_effectOffsetPos = Vector2.zero;

    public Transform parentTransform;

    public Vector3 m_parentOffsetPos;

    public int passNum;

    public SpriteRenderer minimapIcon;

    public GameObject m_attackSign;

    /// <summary>
    /// Order matters: position and Active state are set before the behaviour coroutine starts, and
    /// UpdateStatus runs before attack.Init, which reads status.attack. Every visual field is reset
    /// here so an object reused after Die starts clean.
    /// </summary>
    public void Init(Vector2Int _pos, EnemyStatus _enemyStatus, int _lv)
    {

        rigbody2D = GetComponent<Rigidbody2D>();
        // ステータス設定
        status.enemyDataBaseID = _enemyStatus.enemyDataBaseID;
        status.enemyName = _enemyStatus.enemyName;
        status.type = _enemyStatus.type;
        status.attackInit = _enemyStatus.attackInit;
        status.HPMaxInit = _enemyStatus.HPMaxInit;
        status.LvPowerUpScalse = _enemyStatus.LvPowerUpScalse;
        status.speedInit = _enemyStatus.speedInit;
        status.gravityScale = _enemyStatus.gravityScale;
        status.itemDrop = _enemyStatus.itemDrop;
        status.hpBarPos = _enemyStatus.hpBarPos;
        status.abnormalCondition = _enemyStatus.abnormalCondition;
        status.abnormalConditionTime = _enemyStatus.abnormalConditionTime;
        // Experience grows by 10% per level counted from Lv+1. Lv 0 gives exp×1.1, and Lv 4 gives
        // exp×1.1^5 ≈ exp×1.61.
        status.exp = _enemyStatus.exp * Mathf.Pow(1.1f, _lv + 1);
        status.isBoss = _enemyStatus.isBoss;
        status.isEnemy = _enemyStatus.isEnemy;
        status.fixedDropItemName = _enemyStatus.fixedDropItemName;
        status.fixedDropItemType = _enemyStatus.fixedDropItemType;
        status.Lv = _lv;

        // アニメーター設定
        m_animator = GetComponent<Animator>();
        // The controller is picked by the enum's integer value, matching the enemyAnimation order.
        m_animator.runtimeAnimatorController = enemyAnimation[(int)status.type];
        m_animator.speed = 1;
        // A zero-time update applies the new controller right away instead of on the next frame.
        m_animator.Update(0);

        // Set before StartCoroutine, because a coroutine runs its first step synchronously and the
        // behaviour code should already see Active.
        state = StateEnum.Active;

        m_effectOffsetPos = Vector2.zero;

        transform.position = new Vector3(_pos.x, _pos.y, Maingame.ENEMYZPOS);
       
        
        // Default minimap tint; the Box types replace it with yellow in the switch below.
        minimapIcon.color = new Color(0.2f, 0.4f, 0.5f);
        m_attackSign.SetActive(false);
        m_attackSign.transform.localScale = Vector3.one;
        m_attackSign.transform.localPosition = Vector3.zero;
        // Reset before the switch so only BossMoss ends up on layer 17; without the reset, that
        // layer would stay on a reused object.
        gameObject.layer = 9;
        // Each type starts its own behaviour coroutine. Types not listed start none.
        switch (status.type)
        {
            // 飛ぶ敵
            case EnemyStatus.TypeEnum.Fly0:
                StartCoroutine(EnemyFly(0));
                break;
            // 飛ぶ敵
            case EnemyStatus.TypeEnum.Fly1:
                StartCoroutine(EnemyFly(1));
                break;
            // 飛ぶ敵
            case EnemyStatus.TypeEnum.Fly2:
                StartCoroutine(EnemyFly(2));
                break;
            // 吊るされた敵
            case EnemyStatus.TypeEnum.Hung0:
                StartCoroutine(EnemyHung(0));
                m_effectOffsetPos = new Vector2(0,-60);
                break;
            case EnemyStatus.TypeEnum.Hung1:
                StartCoroutine(EnemyHung(1));
                m_effectOffsetPos = new Vector2(0, -60);
                break;
            case EnemyStatus.TypeEnum.Hung2:
                StartCoroutine(EnemyHung(2));
                m_effectOffsetPos = new Vector2(0, -60);
                break;
            // 凧を持って浮いている敵
            case EnemyStatus.TypeEnum.Kite:
                StartCoroutine(EnemyKite(true));
                break;
            case EnemyStatus.TypeEnum.KiteChild:
                StartCoroutine(EnemyKite(false));
                break;
            // 断崖に背を向けて立っている敵
            case EnemyStatus.TypeEnum.Cliff0:
                StartCoroutine(EnemyCliff(0));
                break;
            case EnemyStatus.TypeEnum.Cliff1:
                StartCoroutine(EnemyCliff(1));
                break;
            case EnemyStatus.TypeEnum.Cliff2:
                StartCoroutine(EnemyCliff(2));
                break;
            // パラシュートで降りてくるやつ
            case EnemyStatus.TypeEnum.Parachute0:
                StartCoroutine(EnemyParachute(0));
                break;
            case EnemyStatus.TypeEnum.Parachute1:
                StartCoroutine(EnemyParachute(1));
                break;
            case EnemyStatus.TypeEnum.Parachute2:
                StartCoroutine(EnemyParachute(2));
                break;
            // 火噴く壁
            case EnemyStatus.TypeEnum.Fire0:
                StartCoroutine(EnemyFire(0));
                break;
            case EnemyStatus.TypeEnum.Fire1:
                StartCoroutine(EnemyFire(1));
                break;
            case EnemyStatus.TypeEnum.Fire2:
                StartCoroutine(EnemyFire(2));
                break;
            // 個室
            case EnemyStatus.TypeEnum.Box0:
            // All three box types share one coroutine. They differ only in OnTriggerEnter2D, where
            // Box0 opens freely and Box1/Box2 use up a key.
            case EnemyStatus.TypeEnum.Box1:
            case EnemyStatus.TypeEnum.Box2:
                StartCoroutine(EnemyBox());
                minimapIcon.color = new Color(1, 1, 0);
                break;
            // 横から撃ってくる
            case EnemyStatus.TypeEnum.Shot0:
                StartCoroutine(EnemyShot(0));
                break;
            case EnemyStatus.TypeEnum.Shot1:
                StartCoroutine(EnemyShot(1));
                break;
            case EnemyStatus.TypeEnum.Shot2:
                StartCoroutine(EnemyShot(2));
                break;
            case EnemyStatus.TypeEnum.Chop0:
                StartCoroutine(EnemyChop(0));
                break;
            case EnemyStatus.TypeEnum.Chop1:
                StartCoroutine(EnemyChop(1));
                break;
            case EnemyStatus.TypeEnum.Chop2:
                StartCoroutine(EnemyChop(2));
                break;
            // 上から振ってくる
            case EnemyStatus.TypeEnum.Arrow0:
                StartCoroutine(EnemyArrow(0));
                break;
            case EnemyStatus.TypeEnum.Arrow1:
                StartCoroutine(EnemyArrow(1));
                break;
            case EnemyStatus.TypeEnum.Arrow2:
                StartCoroutine(EnemyArrow(2));
                break;
            // 一階のボス
            case EnemyStatus.TypeEnum.Boss1:
                StartCoroutine(Boss1(0));
                break;
            // 二階のボス
            case EnemyStatus.TypeEnum.Boss2:
                StartCoroutine(Boss2());
                break;
            case EnemyStatus.TypeEnum.Boss2Right:
                StartCoroutine(Boss2Right());
                break;
            case EnemyStatus.TypeEnum.Boss2Left:
                StartCoroutine(Boss2Left());
                break;
            case EnemyStatus.TypeEnum.Boss2Body:
                StartCoroutine(Boss2Body());
                break;
            case EnemyStatus.TypeEnum.Boss2Neck:
                StartCoroutine(Boss2Parts(0));
                break;
            case EnemyStatus.TypeEnum.Boss2RightArm:
                StartCoroutine(Boss2Parts(1));
                break;
            case EnemyStatus.TypeEnum.Boss2LeftArm:
                StartCoroutine(Boss2Parts(2));
                break;
            // 三階のボス
            case EnemyStatus.TypeEnum.BossSnow:
                StartCoroutine(BossSnow());
                break;
            // 四階のボス
            case EnemyStatus.TypeEnum.BossBat:
                StartCoroutine(BossBat());
                break;
            case EnemyStatus.TypeEnum.BossBatHead:
                StartCoroutine(BossBatHead());
                break;
            // 五階のボス
            case EnemyStatus.TypeEnum.BossFestival:
                StartCoroutine(BossFestival());
                break;
            case EnemyStatus.TypeEnum.BossFestivalCar:
                StartCoroutine(BossFestivalCar());
                break;
            // 六階のボス
            case EnemyStatus.TypeEnum.BossCrabBody:
                StartCoroutine(BossCrabBody());
                break;
            // 七階のボス
            case EnemyStatus.TypeEnum.BossMoss:
                gameObject.layer = 17;
                StartCoroutine(BossMoss());
                break;
        }

        // The bar is placed from the per-type hpBarPos and kept hidden until the first damage
        // shows it.
        m_hpObj.transform.localPosition = new Vector3Int(status.hpBarPos.x, status.hpBarPos.y, -501);
        m_hpObj.SetActive(false);
        // Copying the parent's x scale cancels a mirror flip: with the enemy at x scale -1, the
        // bar also gets -1, so the net scale is +1 and the bar reads left to right.
        m_hpObj.transform.localScale = new Vector3(transform.localScale.x, 1, 1);

        m_attackScale = 1f;
        m_speedScale = 1f;
        // Must run before attack.Init below, which builds the hitbox from status.attack.
        UpdateStatus(m_attackScale, m_speedScale);

        // Max HP grows linearly with level. HPMaxInit 100, Lv 2 and LvPowerUpScalse 0.1 give
        // round(100×1.2) = 120.
        status.HPMax = Mathf.RoundToInt(status.HPMaxInit * (1 + status.Lv * status.LvPowerUpScalse));

        status.HP = status.HPMax;

        m_sprite[0].enabled = true;
        m_sprite[1].enabled = true;

        // Grey base tint, the same colour DamageRed fades back to.
        m_sprite[0].color = new Color(0.5f, 0.5f, 0.5f, 1);
        // Re-enabled here because Die turns the hitbox collider off.
        attack.GetComponent<BoxCollider2D>().enabled = true;

        // The contact hitbox is armed with the negated attack value and the enemy's abnormal
        // condition, owned by Enemy.
        attack.Init(new AttackStatus(-status.attack, 2, AttackStatus.OwnerEnum.Enemy, false, status.abnormalCondition, status.abnormalConditionTime, false, false), true);

        // The level is shown one higher than Lv, so Lv 0 reads as 1, converted to full-width
        // digits between the localized "Lv" label and the localized name.
        nameText.text = (LocalizationManager.I.GetLocalizedString("Lv") + StringWidthConverter.ConvertToFullWidth((status.Lv + 1).ToString()) + " " + LocalizationManager.I.GetLocalizedString((_enemyStatus.enemyName)));
        // The icon shrinks as the minimap grows: minimapSize 0 gives scale 6, and minimapSize 2
        // gives 6/2 = 3.
        minimapIcon.transform.localScale = Vector3.one * 6f/ (1f + GameManager.I.minimapSize/2f);

        isPowerUp = false;

        m_animator.speed = 1;
    }

    /// <summary>
    /// HP before the most recent change, clamped to 0 or more. Both HP bar animations start from
    /// this value.
    /// </summary>
    int m_dispHP;

    //-----------------------------------------
    // ダメージ
    //-----------------------------------------
    public void UpdateHP(int _changeHp, Vector2 _v, bool _isNumber = false, int _isCritical = 0, bool _isFire = false)
    {
        if (state == StateEnum.Die || state == StateEnum.TrueDie)
        {
            return;
        }

        // Captured before HP changes so DisplayHpBar can animate from the old value to the new
        // one.
        m_dispHP = status.HP;

        if(m_dispHP < 0)
        {
            m_dispHP = 0;
        }

        status.HP += _changeHp;

        // Only damage counts in the battle log. A -35 hit adds 35 to couseDamage and raises
        // maxDamage if 35 is higher.
        if (_changeHp < 0)
        {
            Maingame.I.battleLog.couseDamage -= _changeHp;
            if (-_changeHp > Maingame.I.battleLog.maxDamage)
            {
                Maingame.I.battleLog.maxDamage = -_changeHp;
            }
        }

        if (_isNumber == true)
        {
            // Damage numbers are grey and heals are purple; both show the absolute amount.
            if(_changeHp <= 0)
            {
                DamageNumberManager.I.SetDamage(Mathf.Abs(_changeHp), (Vector2)transform.position + m_effectOffsetPos, _isCritical, new Color(0.5f, 0.5f, 0.5f));
            }
            else
            {
                DamageNumberManager.I.SetDamage(Mathf.Abs(_changeHp), (Vector2)transform.position + m_effectOffsetPos, _isCritical, new Color(0.55f, 0f, 0.55f));
            }

        }

        // 表示更新
        if (status.isBoss)
        {
            Maingame.I.UpdateBossHP(_changeHp);
        }
        else
        {
            DisplayHpBar(_changeHp);
        }

        // 死ぬかどうか
        if (status.HP <= 0)
        {
            // Clamped so displays never read negative HP.
            status.HP = 0;

            // The flash is stopped so it cannot overwrite the colour Die sets.
            if (m_damageRedIEnumerator != null)
            {
                StopCoroutine(m_damageRedIEnumerator);
            }

            if (_isFire == true)
            {
                SoundManager.I.PlaySE(SELabel.burnWall, 1.0f, 0);
                ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Fire, transform.position - Vector3.forward * 110 + (Vector3)m_effectOffsetPos, Vector3.one, 0, 2);
            }

            // Die sets state to Die in its first synchronous step, so any further UpdateHP call in
            // the same frame returns early.
            StartCoroutine(Die(_v));
            return;
        }
        else
        {
            if (_changeHp < 0)
            {
                if (_isFire == true)
                {
                    SoundManager.I.PlaySE(SELabel.burn, 1.0f, 0);
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Fire, transform.position - Vector3.forward * 110 + (Vector3)m_effectOffsetPos, Vector3.one * 0.5f, 0, 2);
                }
            }

            // Heals are capped at max HP.
            if (status.HP >= status.HPMax)
            {
                status.HP = status.HPMax;
            }

            // 色更新
            if (m_damageRedIEnumerator != null)
            {
                StopCoroutine(m_damageRedIEnumerator);
            }

            if (status.HP > 0)
            {
                m_damageRedIEnumerator = DamageRed();
                StartCoroutine(m_damageRedIEnumerator);
            }
        }
    }

    IEnumerator m_hpBarIEnumerator;

    //-------------------------------------------
    // hp表示
    //-------------------------------------------
    void DisplayHpBar(int _damage)
    {

        m_hpObj.SetActive(true);
        m_hpObj.transform.localScale = new Vector3(transform.localScale.x, 1, 1);


        // 吸収分(白)
        m_hpBar.transform.localScale = new Vector3(3.4f * m_dispHP / status.HPMax , 1, 1);


        // Stopping the running animation also restarts the 2-second hide timer, so the bar stays
        // visible through repeated hits.
        if (m_hpBarIEnumerator != null)
        {
            StopCoroutine(m_hpBarIEnumerator);
        }

        m_hpRedBar.transform.localScale = new Vector3(3.4f * m_dispHP / status.HPMax, 1, 1);

        m_hpBarIEnumerator = HPBarIEnumerator(_damage);
        StartCoroutine(m_hpBarIEnumerator);

    }
     
    /// <summary>
    /// Two phases. First a 0.2-second shrink in unscaled time, so it finishes even when
    /// Time.timeScale is reduced. Then 2 seconds visible in scaled time, after which the bar hides.
    /// The bar is repositioned every frame to follow the enemy.
    /// </summary>
    IEnumerator HPBarIEnumerator(int _damage)
    {

        float _time = 0;
        float _endTime = 0.2f;

        while (_time < _endTime)
        {
            float _redbarscale = Mathf.Lerp(3.4f * m_dispHP / status.HPMax, 3.4f * (status.HP) / status.HPMax, _time / _endTime);
            m_hpBar.transform.localScale = new Vector3(_redbarscale, 1, 1);

            m_hpObj.transform.localPosition = new Vector3(status.hpBarPos.x, status.hpBarPos.y, 0);
            // World x and y are snapped to whole units. Depth is offset by id so overlapping bars
            // sort apart: id 4 gives z -503.
            m_hpObj.transform.position = new Vector3(Mathf.RoundToInt(m_hpObj.transform.position.x), Mathf.RoundToInt(m_hpObj.transform.position.y), -501 - status.id * 0.5f);
            m_hpObj.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
            _time += Time.unscaledDeltaTime;

            yield return null;

        }

        m_hpBar.transform.localScale = new Vector3(3.4f * (status.HP) / status.HPMax, 1, 1);

        _time = 0;
        _endTime = 2f;

        while (_time < _endTime)
        {

            m_hpObj.transform.localPosition = new Vector3(status.hpBarPos.x, status.hpBarPos.y, 0);
            m_hpObj.transform.position = new Vector3(Mathf.RoundToInt(m_hpObj.transform.position.x), Mathf.RoundToInt(m_hpObj.transform.position.y), -501 - status.id * 0.5f);
            m_hpObj.transform.localScale = new Vector3(this.transform.localScale.x, 1, 1);
            _time += Time.deltaTime;

            yield return null;

        }

        m_hpObj.SetActive(false);

        // Cleared so a later DisplayHpBar has nothing stale to stop.
        m_hpBarIEnumerator = null;
    }


    // ダメージを受けたときの点滅
    IEnumerator m_damageRedIEnumerator;

    /// <summary>
    /// Fades sprite 0 from dark red to the grey base over 0.5 unscaled seconds. It clears its own
    /// handle when done, so UpdateHP can tell whether a flash is running.
    /// </summary>
    IEnumerator DamageRed()
    {

        m_sprite[0].color = new Color(0.7f, 0.0f, 0.0f);

        float _time = 0;
        float _endTime = 0.5f;

        while (_time < _endTime)
        {
            m_sprite[0].color = Color.Lerp(new Color(0.7f, 0.0f, 0.0f, 1), new Color(0.5f, 0.5f, 0.5f, 1), _time/_endTime);
            _time += Time.unscaledDeltaTime;
            yield return null;
        }

        m_sprite[0].color = new Color(0.5f, 0.5f, 0.5f, 1);

        m_damageRedIEnumerator = null;

    }



    /// <summary>
    /// The death sequence. Bosses keep their tint and sprites and stay active, while regular
    /// enemies turn white, drop items, vanish and are deactivated. The direction sets the effect
    /// angle: (1,0) gives 0° and (0,1) gives 90°.
    /// </summary>
    IEnumerator Die(Vector2 _v)
    {
        _v = _v.normalized;

        if (status.isBoss == false)
        {
            m_sprite[0].color = new Color(1, 1, 1, 1);
        }

        // Set before the first yield so UpdateHP and OnTriggerEnter2D ignore this enemy from now
        // on.
        state = StateEnum.Die;

        // A boss plays its die animation only when EnemyManager.I.CheckAllBossDestroy() returns
        // false.
        if (status.isBoss == true && EnemyManager.I.CheckAllBossDestroy() == false)
        {
            m_animator.Play("die", 0, 0f);
        }
        

        // A dying enemy stops dealing contact damage.
        attack.GetComponent<BoxCollider2D>().enabled = false;

        EffectManager.I.StartEffect(EffectManager.effectType.EnemyKill, transform.position - Vector3.forward * 300 + (Vector3)m_effectOffsetPos, Vector3.one, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg);

        yield return new WaitForSeconds(0.1f);

        if(status.isBoss == false)
        {

            // Called without _isBoss, so this uses the regular coin count.
            ItemDrop();
        }

        if (status.isBoss == false)
        {
            m_sprite[0].enabled = false;
            m_sprite[1].enabled = false;
        }

        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.EnemyKill, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector3.one, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg, 2);
        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.EnemyKill2, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector3.one, 0, 2);

        Player.I.GetExp(status.exp);

        yield return new WaitForSeconds(0.2f);

        EnemyManager.I.enemyAppearDestoroyNum++;

        if (!status.isBoss)
        {
            // Deactivating stops this object's coroutines. The rest of this step still runs
            // because no yield follows, so the counters below are updated.
            gameObject.SetActive(false);
            // Called after deactivation, so this enemy no longer counts as active.
            EnemyManager.I.CheckDestroy();
        }

        if (GameManager.I.screenState == GameManager.ScreenEnum.EnemyInfinity)
        {
            EnemyInfinity.I.score += 1;
            EnemyInfinity.I.enemyNum--;
        }
        
        Maingame.I.battleLog.allDestroyNum++;
        // Kill counts are kept per type, indexed by the enum's integer value.
        Maingame.I.battleLog.destoroyNum[(int)status.type]++;


    }

    /// <summary>
    /// Only sets the TrueDie state; UpdateHP then keeps ignoring changes.
    /// </summary>
    public void PlayTrueDie()
    {
        state = StateEnum.TrueDie;
    }

    /// <summary>
    /// Coins: round(Random(0, sqrt(luck)) × Random(1, 4)). With luck 16 that is at most round(4×4)
    /// = 16. The count is kept only when the 0–99 roll is 30 or less, which is 31 rolls in 100.
    /// </summary>
    void ItemDrop(bool _isBoss = false)
    {
        int _itemCoinNum = Mathf.RoundToInt(Random.Range(0, Mathf.Sqrt(Player.I.status.luck)) * Random.Range(1f, 4f));


        if (Random.Range(0, 100) > 30)
        {
            _itemCoinNum = 0;
        }

        if (_isBoss == true)
        {
            // The boss count replaces the roll above: round(sqrt(luck)×Random(0,2)) plus 5–9,
            // because the integer Range excludes its maximum.
            _itemCoinNum = Mathf.RoundToInt(Mathf.Sqrt(Player.I.status.luck) * Random.Range(0f, 2f)) + Random.Range(5, 10);
        }

        for (int i = 0; i < _itemCoinNum; i++)
        {
            ItemStatus _itemStatus = new ItemStatus(0, false, 0, false);
            // For each coin, a 0–99 roll at or below luck picks the "小判" item. Otherwise a second
            // roll of 0 or 1 (2 in 100) picks "箱の鍵", and anything else picks "1文".
            if (Random.Range(0, 100) <= Player.I.status.luck)
            {
                _itemStatus = new ItemStatus(ItemDataBase.I.ItemKeyToID("小判"), false, 0, false);
            }
            else if (Random.Range(0, 100) <= 1)
            {
                _itemStatus = new ItemStatus(ItemDataBase.I.ItemKeyToID("箱の鍵"), false, 0, false);
            }
            else
            {
                _itemStatus = new ItemStatus(ItemDataBase.I.ItemKeyToID("1文"), false, 0, false);

            }
            ItemManager.I.SetItem(_itemStatus, (Vector2)transform.position + m_effectOffsetPos, true, true);
        }

        // itemDrop works as a percentage: 25 means rolls 0–24 out of 0–99, so 25% for one
        // inventory drop chosen for this type.
        if (Random.Range(0, 100) < status.itemDrop)
        {
            ItemStatus _itemStatus = Inventory.I.DropItem(Inventory.DropItemType.Enemy, status.type);
            ItemManager.I.SetItem(_itemStatus, (Vector2)transform.position + m_effectOffsetPos, true, true);
        }

    }
    private void OnTriggerEnter2D(Collider2D _col)
    {
        
        // Hits are ignored until m_isEndChangeFloor is set and while Maingame is in its Event
        // state.
        if (!Maingame.I.m_isEndChangeFloor || Maingame.I.state == Maingame.StateEnum.Event)
        {
            return;
        }

        // Only colliders on layer 11 are handled, and only while this enemy is Active.
        if (_col.gameObject.layer == 11 && state == StateEnum.Active)
        {
            Attack _attack = _col.GetComponent<Attack>();
            // m_checkAttackID lists the instance IDs this attack has already hit, with 0 marking a
            // free slot. A repeat hit returns; a first hit is stored in the first free slot. If no
            // slot is free, the hit is still processed but not recorded.
            for (int i = 0; i < _attack.status.m_checkAttackID.Length; i++)
            {
                if (_attack.status.m_checkAttackID[i] == GetInstanceID())
                {
                    return;
                }

                if (_attack.status.m_checkAttackID[i] == 0)
                {
                    _attack.status.m_checkAttackID[i] = GetInstanceID();
                    break;
                }
            }
            
            if (_attack.status.owner == AttackStatus.OwnerEnum.Player)
            {

                if (Player.I.state == Player.StateEnum.Die)
                {
                    return;
                }

                // Boxes never take damage: Box0 opens on any hit, and Box1/Box2 use up one key or
                // show a message. Every box path returns before the damage code and the attack
                // cleanup below.
                if (status.type == EnemyStatus.TypeEnum.Box0)
                {
                    StartCoroutine(OpenBox());
                    return;
                }
                else if (status.type == EnemyStatus.TypeEnum.Box1 || status.type == EnemyStatus.TypeEnum.Box2)
                {
                    if(Player.I.status.boxKeyNum > 0)
                    {
                        Player.I.status.boxKeyNum -= 1;
                        Player.I.UpdateKey();
                        StartCoroutine(OpenBox());
                    }
                    else
                    {
                        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("NoBoxKey"), true, false);
                    }
                    return;
                }

                
                

                // No player melee hit while attackNumMax is 0 or the player is in the car.
                if (Player.I.status.attackNumMax == 0 || Player.I.isCar == true)
                {
                    return;
                }

                // While skillNum[37] is above 0, player hits count only when the player is neither
                // grounded nor falling.
                if (Player.I.status.skillNum[37] > 0)
                {
                    if (Player.I.CheckGournd() == true || Player.I.isFall)
                    {
                        return;
                    }
                }


                StartCoroutine(PlayerAttack(_attack));

                Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Attack);
            }

            else
            {
                // Only enemies flagged isEnemy take damage from other attacks.
                if (!status.isEnemy)
                {
                    return;
                }

                // The critical chance equals luck as a percentage; luck 10 gives a 10% chance.
                int _isCritical = 0;
                if (Random.Range(0f, 100f) < Player.I.status.luck)
                {
                    _isCritical = 1;
                }

                int _comboNum = Combo.I.StartCombo(Player.I.status.ComboTime);

                // The combo multiplies damage by 1+(combo-1)×ComboScale. Combo 3 with scale 0.1
                // gives ×1.2.
                int _damage = Mathf.RoundToInt(PlayerAttackDamage(_attack, _isCritical) * (1 + (_comboNum - 1) * Player.I.status.ComboScale));
                Bullet _bullet = _col.transform.parent.GetComponent<Bullet>();

                if (_isCritical == 1)
                {
                    // A critical ignores PlayerAttackDamage and doubles the raw attack value. An
                    // attack of 10 at combo 3 and scale 0.1 gives round(10×2×1.2) = 24; the sign
                    // follows the attack value, and UpdateHP treats negative values as damage.
                    _damage = Mathf.RoundToInt(_attack.status.attack * 2 * (1 + (_comboNum - 1) * Player.I.status.ComboScale));
                }

                // The bullet's velocity direction sets the angle of the hit effects.
                Vector2 _v = _bullet.m_rigidbody.velocity;

                if (_isCritical == 1)
                {
                    CameraController.I.Shake(20, 0.2f);
                    EffectManager.I.StartEffect(EffectManager.effectType.Ring, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector3.one, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg, true);
                    EffectManager.I.StartEffect(EffectManager.effectType.Critical1, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector3.one, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg + Random.Range(-60, 60), true);
                }
                else
                {
                    CameraController.I.Shake(15, 0.1f);
                    EffectManager.I.StartEffect(EffectManager.effectType.Ring, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector3.one, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg, true);
                    EffectManager.I.StartEffect(EffectManager.effectType.Slash1, transform.position - Vector3.forward * 10 + (Vector3)m_effectOffsetPos, Vector3.one, Mathf.Atan2(_v.y, _v.x) * Mathf.Rad2Deg + Random.Range(-60, 60), true);
                }

                bool _isFire = false;

                if(_bullet.type == Bullet.TypeEnum.Fire || _bullet.type == Bullet.TypeEnum.FireCar)
                {
                    _isFire = true;
                }

                // 弾破壊
                if (_bullet.isBreak == 0)
                {
                    _bullet.EraceBullet();
                }

                UpdateHP(_damage, _bullet.transform.right, true, _isCritical, _isFire);

                // HP at 0 or below after UpdateHP means this hit was the kill, which gets a
                // hit-stop and the destroy sound. Otherwise a non-critical hit picks one of two
                // sounds at 50% each.
                if (status.HP <= 0)
                {
                    Maingame.I.HitStop(0.2f, 1f, true, true);
                    SoundManager.I.PlaySE(SELabel.destroy, 1.0f, 0);
                }
                else if (_isCritical == 2 || _isCritical == 1)
                {
                    SoundManager.I.PlaySE(SELabel.critical, 1.0f, 0);
                }
                else if (Random.Range(0, 2) == 0)
                {
                    SoundManager.I.PlaySE(SELabel.attack0, 1.0f, 0);
                }
                else
                {
                    SoundManager.I.PlaySE(SELabel.attack1, 1.0f, 0);
                }
            }

            // 攻撃破壊
            if (_attack.status.isBreak == 0)
            {
                _attack.gameObject.SetActive(false);
            }


            AttackStatus.AbnormalEnum _abnormalEnum = _attack.status.abnormalCondition;
            float _abnormalConditionTime = _attack.status.abnormalConditionTime;

            // Any abnormal condition other than Die is applied for the attack's duration.
            if (_abnormalEnum != AttackStatus.AbnormalEnum.Die)
            {
                StartCoroutine(SetAbnormalCondition(_abnormalEnum, _abnormalConditionTime));
            }

            



        }

    }


}
