/*
 * Runs the player character of a 2D Unity game as a scene-wide singleton: it builds per-character
 * stats, turns an aimed input direction into jumps, detects contact on four sides with box casts
 * to pick a movement state, and applies gravity, wind and friction every physics step. Init must
 * run before StartPlayer; it fills the base *Init fields and then relies on UpdateStatus, which
 * recomputes every derived stat from those base values, the level, equipped inventory items,
 * collected skills and running condition timers. Each frame Update calls CheckGournd, runs a
 * one-time block whenever the state changes (animations, landing effects, buffered jumps) and
 * feeds the jump-arc preview. Enemy hits arrive through OnTriggerStay2D, which turns them into HP
 * changes via UpdateHp and starts SetAbnormalCondition coroutines that, in turn, call UpdateStatus
 * again. Nearly every method reads and writes the one shared PlayerStatus object, so the order of
 * these calls changes the numbers that come out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;
using TMPro;

public class Player : MonoBehaviour
{
    static Player m_I=null;

    /// <summary>
    /// The enum value is cast to int to index animatorController and the per-item isUse array, so
    /// the order of these members must match the order of those arrays.
    /// </summary>
    public enum CharaEnum
    {
        Ninja,//忍者職
        Geisya,//敏腕芸者
        Musya,//武者
        Magician,
        Master
    }
    /// <summary>
    /// Null is never chosen by the physics code; Jump writes it into stateOld so that the next
    /// Update sees a state change and treats the jump as freshly started rather than as walking off
    /// a ledge.
    /// </summary>
    public enum StateEnum
    {
        Null,
        Ground,
        Jump,
        Cliff,
        Hang,
        Attack,
        Damage,
        Die
    }
    /// <summary>
    /// Uses Unity's overloaded bool test, so a destroyed instance also counts as missing and
    /// triggers a fresh GameObject.Find("Player") lookup.
    /// </summary>
    public static Player I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("Player").GetComponent<Player>();
            }
            return m_I;
        }
    }
    [HideInInspector]
    public Rigidbody2D rigbody;//プレイヤーのリジッドボディ
    public SpriteRenderer[] spriteRenderer;//プレイヤーのスプライトレンダラーのアドレス
    /// <summary>
    /// Indexes follow CheckGournd: 0 up, 1 down, 2 left, 3 right; m_isGroundOld keeps the previous
    /// call's values so the wall-jump correction can tell that contact was just lost.
    /// </summary>
    public bool[] m_isGround = new bool[4];
    public bool[] m_isGroundOld = new bool[4];
    [SerializeField]
    GameObject m_cliffFume;
    [SerializeField]
    GameObject m_groundFume;
    public GameObject m_null;
    /// <summary>
    /// Per-direction impact sizes recorded while airborne, because at the moment of landing the
    /// body's speed has already dropped to zero; the state-change block in Update uses them to
    /// scale landing dust and then resets all four to 0.
    /// </summary>
    public float[] m_groundSpeed=new float[4];
    public Animator animator;
    public RuntimeAnimatorController[] animatorController;
    public PlayerStatus status;
    /// <summary>
    /// Seconds of invulnerability left, counted down by InvinceEffect; OnTriggerStay2D ignores hits
    /// while it is positive unless the attack has isBreakInvincible set.
    /// </summary>
    public float m_invinceTime;
    public CharaEnum chara;
    public StateEnum state;
    public StateEnum stateOld;

    public Attack attack;
    [SerializeField]
    CircleCollider2D attackCollider;

    public StatusUI statusUI;

    int[] m_checkAttackID= new int[50];
    [SerializeField]
    GameObject m_hungerNull;
    [SerializeField]
    GameObject m_mpNull;
    [SerializeField]
    GameObject m_fireNull;
    [SerializeField]
    GameObject m_o2Null;
    [SerializeField]
    GameObject m_laserPointer;
    public JumpTrack m_jumpTrack;
    /// <summary>
    /// When true the trajectory preview in Update shows the jump arc; when false it shows the arc
    /// of the equipped sub-weapon's throw.
    /// </summary>
    public bool isLastSelectJump;
    public bool isTame;
    public float m_tameTimer;
    /// <summary>
    /// Reset to 0 by Jump and by the state-change block, and advanced by CheckGournd only while
    /// airborne.
    /// </summary>
    float m_jumpTimer;
    /// <summary>
    /// Coyote window: the state-change block sets it to 0 when the player leaves a surface without
    /// jumping, CheckGournd advances it in the air, and Jump grants one extra jump while it is
    /// under 0.1, then sets it to 10 so the grant cannot repeat.
    /// </summary>
    float m_CoyoteTimer;
    Vector2 oldMovePos;
    bool m_isMaingame;
    /// <summary>
    /// Time since a jump was pressed with no jumps left; 10 means nothing is buffered. Update adds
    /// deltaTime each frame, and a landing within 0.1 s replays m_jumpBufferingVector through Jump.
    /// </summary>
    public float m_jumpBufferingTime;
    Vector2 m_jumpBufferingVector;
    public Parry m_parry;
    public Vector2 cameraMoveVector;
    /// <summary>
    /// Last attack animation index, kept so the next Attack state never repeats the same one.
    /// </summary>
    int m_lastAttackNum;
    /// <summary>
    /// Counter that alternates the two ground sub-weapon animations in UseItemAnimation.
    /// </summary>
    int m_lastSubAttackNum;
    public GameObject minimapIcon;
    public bool isCar;
    public BoxCollider2D boxCollider;
    private void Awake()
    {
        // Registering the instance here, before any Start or Init call, lets other components use
        // Player.I without the name lookup.
        m_I = this;
        rigbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }
    /// <summary>
    /// プレイヤー初期化
    /// </summary>
    /// <param name="_charaType">キャラのタイプ</param>
    public void Init(CharaEnum _charaType,bool _isLoad=false)
    {
        //変数初期化
        chara = _charaType;
        // Both arrays are reallocated and filled with Null because AddSkill writes into the first
        // Null slot; allSkillList is the 100-slot working list, SkillListInit the 30-slot list of
        // innate skills.
        status.allSkillList = new ItemData.Skill[100];
        status.SkillListInit = new ItemData.Skill[30];
        for (int i = 0; i < status.allSkillList.Length; i++)
        {
            status.allSkillList[i] = ItemData.Skill.Null;
        }
        for (int i = 0; i < status.SkillListInit.Length; i++)
        {
            status.SkillListInit[i] = ItemData.Skill.Null;
        }
        // 10 is far above the 0.1 s landing window, so no buffered jump is pending at start.
        m_jumpBufferingTime = 10;
        animator = GetComponent<Animator>();
        // Each character has its own animator controller, selected by casting chara to an index
        // into animatorController.
        animator.runtimeAnimatorController = animatorController[(int)chara];

        //プレイヤーのstatus初期化
        PlayerInitStatus _status = status.EnhanceInitStatus(chara);
        // Copies the per-character base table from EnhanceInitStatus into the *Init fields;
        // UpdateStatus later scales these by level, equipment and skills, so nothing here is a
        // final value yet.
        status.HPMaxInit = _status.hp;
        status.attackInit = _status.attack;
        status.subAttackInit = _status.subAttack;
        status.magicAttackInit = _status.magicAttack;
        status.deffenceInit = _status.deffence;
        status.jumpPowerInit = _status.jumpPower;
        status.frictionInit = _status.friction;
        status.tameJumpScale = _status.tameJumpScale;
        status.tameTimeInit = _status.tameTime;
        status.luckInit = _status.luck;
        status.HPhealSpeedInit = _status.HPhealSpeed;
        status.jumpNumMaxInit = _status.jumpNumMax;
        status.extraLife = _status.extraLife;
        status.minimapWidthInit = _status.minimapWidth;
        status.ComboTimeInit = _status.comboTime;
        status.ComboScaleInit = _status.comboScale;
        status.LvPowerUpScale = _status.lvPowerUpScale;
        status.nextExpScale = _status.nextExpScale;
        status.attackNumMaxInit = _status.attackNumMax;
        status.InventorySizeInit = _status.inventorySize;
        status.attackRangeInit = _status.attackRange;
        // Replaces the 30-slot array allocated above with the character's own innate skill array,
        // so its length now comes from that table.
        status.SkillListInit = _status.skillList;
        status.hungetPlusPoint = _status.hungerPlusPoint;
        status.parryTimeInit = _status.parryTime;
        // These values do not come from the per-character table and are the same for every
        // character.
        status.nextExpInit = 100;
        status.hungerSpeedInit = 1;
        status.ogreMp = 10;
        status.healMp = 1;
        status.doorKeyNum = 0;
        status.boxKeyNum = 0;
        // Level only comes from GameManager.I.lvDebug inside the main game; debug mode also widens
        // the inventory to 99 slots, the same cap InventorySizeUp uses.
        if (GameManager.I.CheckMainGame())
        {
            if (Maingame.I.isDebug) { status.InventorySizeInit = 99; }
            status.Lv = 0;
            status.Lv = GameManager.I.lvDebug;
        }
        // nextExp counts down toward the next level; GetExp levels up when it drops below 0.
        status.nextExp = status.nextExpInit;

        //HPを1にすることで初期化
        status.HP = 1;
        //地面判定一旦全部ﾌｧﾙｽ
        for (int i = 0; i < m_isGround.Length; i++)
        {
            // Contact flags are cleared so stale values from a previous stage cannot set a state
            // before CheckGournd runs again.
            m_isGround[i] = false;
        }

        //statusを反映
        UpdateStatus();

        //HPを最大値に
        status.HP = status.HPMax;
        // Hunger starts at 100 plus the character's bonus, e.g. a bonus of 20 gives 120; hungerOld
        // mirrors it so the UI sees no change at start.
        status.hpHeal = 0;
        status.hunger = 100 + status.hungetPlusPoint;
        status.hungerPoint = 0;
        status.hungerOld = status.hunger;
        // Holds the saved inventory size; it is only read when loading.
        int _inventorySize = 0;

        //ロードしていた時は様々なステータスを再現
        if (_isLoad)
        {
            // Reads the JSON string stored under the key "gamePlayerStatus" through ES3 and
            // deserializes it with JsonUtility; the copy loops below index the saved arrays with
            // the current lengths, so the saved arrays must be at least that long.
            PlayerStatus _load = JsonUtility.FromJson<PlayerStatus>(ES3.Load<string>("gamePlayerStatus"));
            status.attackInit = _load.attackInit;
            status.subAttackInit = _load.subAttackInit;
            status.magicAttackInit = _load.magicAttackInit;
            status.deffenceInit = _load.deffenceInit;
            status.HPMaxInit = _load.HPMaxInit;
            status.HPhealSpeedInit = _load.HPhealSpeedInit;
            status.jumpPowerInit = _load.jumpPowerInit;
            status.frictionInit = _load.frictionInit;
            status.luckInit = _load.luckInit;
            status.jumpNumMaxInit = _load.jumpNumMaxInit;
            status.LvPowerUpScale = _load.LvPowerUpScale;
            status.attackNumMaxInit = _load.attackNumMaxInit;
            status.InventorySizeInit = _load.InventorySizeInit;
            status.attackRangeInit = _load.attackRangeInit;
            status.nextExpInit = _load.nextExpInit;
            status.nextExpScale = _load.nextExpScale;
            status.hungetPlusPoint = _load.hungetPlusPoint;
            status.hungerSpeedInit = _load.hungerSpeedInit;
            status.ComboTimeInit = _load.ComboTimeInit;
            status.ComboScaleInit = _load.ComboScaleInit;
            status.tameTimeInit = _load.tameTimeInit;
            status.minimapWidthInit = _load.minimapWidthInit;
            status.extraLife = _load.extraLife;
            status.boxKeyNum = _load.boxKeyNum;
            status.doorKeyNum = _load.doorKeyNum;
            status.parryTimeInit = _load.parryTimeInit;
            for (int i = 0; i < status.allSkillList.Length; i++)
            {
                status.allSkillList[i] = _load.allSkillList[i];
            }
            for (int i = 0; i < status.SkillListInit.Length; i++)
            {
                status.SkillListInit[i] = _load.SkillListInit[i];
            }
            // Current values (level, HP, hunger, timers) are restored after the base values so
            // that the following UpdateStatus derives stats from the loaded level.
            status.Lv = _load.Lv;
            status.nextExp = _load.nextExp;
            status.HP = _load.HP;
            status.HPMax = _load.HPMax;
            status.hunger = _load.hunger;
            status.hungerPoint = _load.hungerPoint;
            status.hungerOld = _load.hungerOld;
            status.hpHeal = _load.hpHeal;
            status.o2 = _load.o2;
            status.ogreMp = _load.ogreMp;
            for (int i = 0; i < status.abnormalConditionTimer.Length; i++)
            {
                status.abnormalConditionTimer[i] = _load.abnormalConditionTimer[i];
            }
            // Kept apart from status because the inventory below is sized from the saved slot
            // count rather than from the freshly computed InventorySize.
            _inventorySize = _load.InventorySize;
        }
        //ステータスを再度反映（必要ないかもしれない）
        UpdateStatus();
      

        //インベントリ初期化
        m_isMaingame = false;
        // The inventory is only initialised in the main game, from the saved size when loading and
        // from the computed size otherwise; UpdateStatus then reruns so the newly loaded equipment
        // counts.
        if (GameManager.I.CheckMainGame())
        {
            if (_isLoad) Inventory.I.Init(_inventorySize,_isLoad);
            else
            {
                Inventory.I.Init(status.InventorySize, _isLoad);
            }
            UpdateStatus();
            // Passing 0 experience changes nothing unless nextExp is already negative, but it
            // refreshes the experience UI with the current level's threshold.
            GetExp(0);
            SoulManager.I.UpdateSoul();
            m_isMaingame = true;
            // Key icons and the special gauges depend on the status set above, so they are
            // refreshed only after all stat passes.
            UpdateKey();
            UpdateSpecialGauge();
            // The oxygen gauge starts hidden; SetAbnormalCondition shows it when Water begins and
            // hides it when Water ends.
            m_o2Null.SetActive(false);
        }

        //セーブの際装備品をつけている状態で別のキャラに変えることがあるから一応装備にチェックを入れさせる
        for (int i = 0; i < Inventory.I.itemList.Count; i++)
        {
            // A save can hold equipment from another character, so any equipped item whose isUse
            // entry is false for this chara is unequipped, stats are recomputed, and the equipped
            // sub-weapon index is found again.
            if (Inventory.I.itemList[i].isEquip && !ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].isUse[(int)chara])
            {
                Inventory.I.itemList[i].isEquip = false;
                UpdateStatus();

                Inventory.I.FindEquipSubweponID();
            }
        }
        // The inventory is resized after every stat pass, since equipment and skills can change
        // InventorySize.
        Inventory.I.ChangeInventorySize(status.InventorySize);

        //ジャンプ回数を最大に
        status.jumpNum = status.jumpNumMax;

        // Weapon sprite and scarf are refreshed once the final equipment state is known.
        WeponSprite.I.ChangeWepon();
        ScarfController.I.ChangeScarf();

        isTame = false;
        isLastSelectJump = true;

        //ステージの最初は空中からスタート
        stateOld = StateEnum.Null;

        //ジャンプトラック初期化
        m_jumpTrack.Init(chara);
        // Update adds this local offset to the player position when projecting the preview origin
        // to screen space for mouse aiming.
        m_jumpTrack.transform.localPosition = new Vector3(0, 0, -950);


        // CheckGournd rounds this height for its box casts, so 17.8 becomes an 18-unit square.
        boxCollider.size = new Vector2(17.8f, 17.8f);

        isInvincible = false;
    }
    /// <summary>
    /// プレイヤーが開始できる体制を作る関数
    /// </summary>
    public void StartPlayer()
    {
        // Starting as Jump with stateOld Ground means the first Update treats the player as having
        // left a surface, so it plays jumpEnd or jumpFall (and non-Ogrekami characters lose one
        // jump) unless CheckGournd finds contact first and changes the state.
        state = StateEnum.Jump;
        stateOld = StateEnum.Ground;
        // Three seconds of spawn invulnerability without the red tint.
        StartInvince(3, false);
        // Conditions restored by a load resume here; passing true for _isLoad skips the resistance
        // checks and starts the loop even though the timer is already above 0.
        for (int i = 0; i < status.abnormalConditionTimer.Length; i++)
        {
            if (status.abnormalConditionTimer[i] > 0)
            {
                StartCoroutine(SetAbnormalCondition((AttackStatus.AbnormalEnum)i, status.abnormalConditionTimer[i],true));
            }
        }

        // Seeds the position used for the distance statistic in Update so the first frame does not
        // count the jump from the origin.
        oldMovePos = transform.position;
    }
    IEnumerator m_shadowIEnumerator;
    private void OnEnable()
    {
        // Only one afterimage coroutine should run, so any previous one is stopped before a new
        // one starts.
        if (m_shadowIEnumerator != null)
        {
            StopCoroutine(m_shadowIEnumerator);
        }
        m_shadowIEnumerator = shadow();
        StartCoroutine(m_shadowIEnumerator);
    }
    private void OnDisable()
    {
        // This also stops invincibility, color and condition coroutines; their timers stay in
        // status, and StartPlayer is the code that restarts saved conditions.
        StopAllCoroutines();
    }
    /// <summary>
    ///　剣戟の残映実装
    /// </summary>
    /// <returns></returns>
    IEnumerator shadow()
    {
        while (true)
        {
            // Every 0.06 seconds of scaled time an afterimage is spawned while jumping or
            // attacking, 2 units along z from the player and mirrored to match m_null.
            yield return new WaitForSeconds(0.06f);
            if (state == StateEnum.Jump || state == StateEnum.Attack)
            {
                EffectManager.I.StartEffect(EffectManager.effectType.Shadow, transform.position + Vector3.forward * 2, m_null.transform.localScale);
            }
        }
    }
    public void Jump(Vector2 _jumpVector,float _pushTime=1, bool _isTame=false, float _specialScale = 0)
    {
        // Silence blocks jumping entirely, before any buffering, so a press made while silenced is
        // not replayed later.
        if (status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.Silence] > 0)
        {
            return;
        }
        //ｺﾖｰﾃｨ細道に1度だけジャンプできる
        if (m_CoyoteTimer < 0.1&& !GameManager.ISJUMPWAIT)
        {
            m_CoyoteTimer = 10;
            status.jumpNum++;
        }

        //キーを押して入る判定。0以下の時はﾎﾞﾀﾝ入力値を保存しておく
        if (status.jumpNum <= 0 && !GameManager.ISJUMPWAIT) { 
            // With no jumps left the press is buffered instead of ignored: the timer restarts at 0
            // and the direction is stored for the landing code in Update.
            m_jumpBufferingTime = 0;
            m_jumpBufferingVector = _jumpVector;
            return;
        }
        // Any jump that gets this far cancels a pending buffered jump.
        m_jumpBufferingTime = 10;

        //メイン以外で操作受け付けない処理
        if (GameManager.I.CheckMainGame())
        {
            // This guard comes after the buffering step, so a press made outside the Game state
            // with no jumps left is still buffered.
            if (Maingame.I.state != Maingame.StateEnum.Game||state==StateEnum.Die) { return; }
        }


        // Controls the jump dust and effect below; only a downward jump from the ground switches
        // it off.
        bool _isRandEffct=true;

        //走りﾊﾞﾈ処理。ここで移動可能かどうかを判断する。
        switch (state)
        {
            case StateEnum.Ground:
                if (_jumpVector.y < 0) { _isRandEffct = false; }
                break;
            // On a wall the jump must point away from it; m_null's x scale is positive when the
            // wall is on the left, e.g. scale 1 with a jump x of -0.3 returns without jumping.
            case StateEnum.Cliff:
                if (m_null.transform.localScale.x > 0 && _jumpVector.x <= 0) { return; }
                if (m_null.transform.localScale.x < 0 && _jumpVector.x >= 0) { return; }
                break;
        }


        //鬼神モードで自由にジャンプできる処理
        if (status.skillNum[(int)ItemData.Skill.Ogrekami] > 0 && !isCar)
        {
            // Jump cost in the Ogrekami mode is taken from the hunger value: free for a downward
            // jump from the ground, otherwise ogreMp. With ogreMp 10 and hunger 7 a paid jump is
            // refused.
            int _haveMp = 0;
            if (state != StateEnum.Ground || _jumpVector.y >= 0)
            {
                _haveMp = -I.status.ogreMp;
            }
            if (GameManager.I.CheckMainGame())
            {
                if (I.status.hunger < I.status.ogreMp&& _haveMp<0) { return; }//hungerが足りなければ
                statusUI.UpdateMP(_haveMp);
            }

            // Adds one to offset the decrement at the end, so jumps in this mode never use up
            // jumpNum.
            status.jumpNum++;
            // CheckGournd is called here for its result but also rewrites the contact flags and
            // state; the grey flash only plays for a paid jump made from contact or from a fall.
            if (CheckGournd()||isFall)
            {
                if (_haveMp < 0)
                {
                    if (m_changeColorIEnumerator != null)
                    {
                        StopCoroutine(m_changeColorIEnumerator);
                    }
                    m_changeColorIEnumerator = ChangeColor(new Color(0.8f, 0.8f, 0.8f, 1), new Color(0.5f, 0.5f, 0.5f, 1), 0.2f);
                    StartCoroutine(m_changeColorIEnumerator);
                }
            }
            // A new jump ends the free-fall flag that lets this mode treat falling like standing.
            isFall = false;
        }

        //攻撃判定を生成する
        attack.transform.localPosition = Vector3.zero;
        // The player's own hitbox is switched on at its center for the whole jump.
        attack.gameObject.SetActive(true);

        // stateOld Null makes Update's state-change block choose the jumpV or jump animation
        // instead of a ledge-leaving one.
        state = StateEnum.Jump;
        stateOld = StateEnum.Null;
        attack.status.isTame = _isTame;
        // Contact flags are cleared so that this frame's physics code does not treat the surface
        // being left as still touched; CheckGournd recomputes them on its next call.
        for (int i = 0; i < m_isGround.Length; i++)
        {
            m_isGround[i] = false;
        }
        // A charged jump multiplies power by tameJumpScale and plays a different sound.
        float _jumpScale = 1;
        if (_isTame)
        {
            _jumpScale = status.tameJumpScale;
            SoundManager.I.PlaySE(SELabel.tameJump);
        }
        else
        {
            SoundManager.I.PlaySE(SELabel.jump);
        }


        //ｼﾞｬﾝﾌﾟ力を入力された方向に加える
        if (isCar)
        {
            // The car keeps its horizontal velocity and only gets vertical jumpPower, ignoring the
            // aimed direction.
            rigbody.velocity= new Vector2(rigbody.velocity.x,status.jumpPower);
        }
        else
        {
            if (_specialScale == 0)
            {
                // Velocity is the unit direction times jumpPower, charge scale and the
                // aim-distance scale; e.g. power 600, charge 1.5 and aim scale 0.5 give a speed of
                // 450.
                rigbody.velocity = _jumpVector.normalized * status.jumpPower * _jumpScale * SmallJumpScale();
            }
            else
            {
                // A nonzero _specialScale replaces the whole power formula with a fixed speed.
                rigbody.velocity = _jumpVector.normalized * _specialScale;
            }
            //localScaleを速度方向に
            if (rigbody.velocity.x > 0) { m_null.transform.localScale = Vector3.one; }
            else { m_null.transform.localScale = new Vector3(-1, 1, 1); }
        }

        // The resulting velocity's angle orients the dust particle, while the jump effect uses the
        // input direction's angle.
        var _playerVec = I.rigbody.velocity;
        if (_isRandEffct)
        {
            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10, Vector3.one * _jumpScale
                , Mathf.Atan2(_playerVec.y, _playerVec.x) * Mathf.Rad2Deg);
            // The jump effect is placed 10 units behind the player along the jump direction and 10
            // units forward on z.
            EffectManager.I.StartEffect(EffectManager.effectType.Jump, transform.position + Vector3.forward * 10 - (Vector3)_jumpVector.normalized * 10, Vector3.one * 1.5f * _jumpScale, Mathf.Atan2(_jumpVector.y, _jumpVector.x) * Mathf.Rad2Deg);
        }
        if (GameManager.I.CheckMainGame())
        {
            // Jump count for the battle log, kept only in the main game.
            Maingame.I.battleLog.jumpNum++;
        }
        
        // Restarts the airborne timer so facing updates in CheckGournd measure time since this
        // jump.
        m_jumpTimer = 0;


        // The decrement comes last so the coyote and Ogrekami increments above cancel it.
        status.jumpNum--;
    }
    private float SmallJumpScale()
    {
        // Scales jump power by how far the aim point is from the player. With a mouse, the
        // player's screen point is rescaled from a 480×270 reference to the real screen size, and
        // the distance is measured back in 480-wide units.
        if (GameManager.ISMOUSEINPUT)
        {
            Vector2 _mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 _playerScreenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
            _playerScreenPos = new Vector2(_playerScreenPos.x / 480 * Screen.width, _playerScreenPos.y / 270 * Screen.height);
            float _length = Vector2.Distance(_mousePos, _playerScreenPos) * 480 / Screen.width;
            // 50 reference units or more gives full power; closer aims scale linearly, e.g. 25
            // units gives 0.5.
            if (_length > 50) { return 1; }
            return _length / 50;
        }
        else
        {
            // A stick tilted past 0.8 gives full power, 0.2 to 0.8 maps linearly to 0 to 1 (e.g.
            // 0.5 gives 0.5), and anything below that gives 0.
            if (JoyStickInput.I.joyStickVector.magnitude > 0.8f) { return 1; }
            else if (JoyStickInput.I.joyStickVector.magnitude > 0.2f) { return (JoyStickInput.I.joyStickVector.magnitude-0.2f)/0.6f; }
            else { return 0; }
        }
    }
    /// <summary>
    /// 反射のときに各レイヤーの着地判定を取って入る状態
    /// </summary>
    /// <returns></returns>
    public bool CheckGournd()
    {
      
        // A dead player never reports contact, so no state change away from Die can start here.
        if (state == StateEnum.Die)
        {
            return false;
        }

        //4方向判定を取ってm_isgrondに入力
        m_isGround[0] = Physics2D.BoxCast(transform.position, Vector2.one*Mathf.RoundToInt(boxCollider.size.y), 0, transform.up, 10, 1024);//上にﾚｲを飛ばした時
        m_isGround[1] = Physics2D.BoxCast(transform.position, Vector2.one * Mathf.RoundToInt(boxCollider.size.y), 0, -transform.up, 2, 33792);//下にﾚｲを飛ばした時
        m_isGround[2] = Physics2D.BoxCast(transform.position, Vector2.one * Mathf.RoundToInt(boxCollider.size.y), 0, -transform.right, 2, 1024);//左にﾚｲを飛ばした時
        m_isGround[3] = Physics2D.BoxCast(transform.position, Vector2.one * Mathf.RoundToInt(boxCollider.size.y), 0, transform.right, 2, 1024);//右にﾚｲを飛ばした時


        //壁に上下左右が引っかかった時に地面判定を尤もらしくするために速度を強引に入れる
        if (rigbody.velocity.y < 0)
        {
            // While falling in Jump or Attack, a ceiling hit is ignored and the landing impact is
            // recorded as sqrt(|vy|)/25, keeping the largest value seen; e.g. vy -625 gives 25/25
            // = 1.
            if (state == StateEnum.Jump || state == StateEnum.Attack)
            {
                m_isGround[0] = false;
                m_groundSpeed[0] = 0;
                if (m_groundSpeed[1] < Mathf.Sqrt(Mathf.Abs(rigbody.velocity.y)) / 25f)//地面に着いた瞬間は速度が0になるためm_groundspeedを使用する
                {
                    m_groundSpeed[1] = Mathf.Sqrt(Mathf.Abs(rigbody.velocity.y)) / 25f;
                }
            }
        }
        else if (rigbody.velocity.y > 0)
        {
            // The rising case mirrors the falling one: floor contact is ignored and the ceiling
            // impact is recorded in slot 0.
            if (state == StateEnum.Jump || state == StateEnum.Attack)
            {
                m_isGround[1] = false;
                m_groundSpeed[1] = 0;
                if (m_groundSpeed[0] < Mathf.Sqrt(Mathf.Abs(rigbody.velocity.y)) / 25f)//地面に着いた瞬間は速度が0になるためm_groundspeedを使用する
                {
                    m_groundSpeed[0] = Mathf.Sqrt(Mathf.Abs(rigbody.velocity.y)) / 25f;
                }
            }
        }
        // Moving right clears left contact and records the right-side impact in slot 3; moving
        // left does the opposite below.
        if (rigbody.velocity.x > 0)
        {
            if (state == StateEnum.Jump || state == StateEnum.Attack)
            {
                m_isGround[2] = false;
                m_groundSpeed[2] = 0;
                if (m_groundSpeed[3] < Mathf.Sqrt(Mathf.Abs(rigbody.velocity.x)) / 25f)//地面に着いた瞬間は速度が0になるためm_groundspeedを使用する
                {
                    m_groundSpeed[3] = Mathf.Sqrt(Mathf.Abs(rigbody.velocity.x)) / 25f;
                }
            }
        }
        else if (rigbody.velocity.x < 0)
        {
            if (state == StateEnum.Jump || state == StateEnum.Attack)
            {
                m_isGround[3] = false;
                m_groundSpeed[3] = 0;
                if (m_groundSpeed[2] < Mathf.Sqrt(Mathf.Abs(rigbody.velocity.x)) / 25f)//地面に着いた瞬間は速度が0になるためm_groundspeedを使用する
                {
                    m_groundSpeed[2] = Mathf.Sqrt(Mathf.Abs(rigbody.velocity.x)) / 25f;
                }
            }
        }
        //壁蹴り時にﾌﾟﾚｲﾔｰの方向を変える処理
        if (m_isGround[2])
        {
            // A wall on the left turns the player to face right (scale x 1), whatever the airborne
            // timer says.
            if (m_jumpTimer > 0.05f)
            {
                m_null.transform.localScale = Vector3.one;
            }
            else
            {
                m_null.transform.localScale = Vector3.one;
            }
        }
        if (m_isGround[3])
        {
            if (m_jumpTimer > 0.05f)
            {
                // Vector3.one minus 2 on x is (-1, 1, 1), so a wall on the right turns the player
                // to face left.
                m_null.transform.localScale = Vector3.one - Vector3.right * 2;
            }
            else
            {
                m_null.transform.localScale = Vector3.one- Vector3.right * 2;
            }
        }

        //地面判定のTrue FalseでPlayerのステートを変える
        bool _isGround = false;
        // The first four characters count floor or either wall as contact; a wall without floor
        // becomes Cliff, and the vertical speed is handed to the animator for the wall-slide
        // animation.
        switch (chara)
        {
            case CharaEnum.Ninja:
            case CharaEnum.Geisya:
            case CharaEnum.Musya:
            case CharaEnum.Magician:
                if (m_isGround[1] || m_isGround[2] || m_isGround[3])//地上か壁際なら
                {
                    state = StateEnum.Ground;
                    if (m_isGround[2] || m_isGround[3])
                    {
                        if (!m_isGround[1])
                        {
                            state = StateEnum.Cliff;
                            animator.SetFloat("speedY", rigbody.velocity.y);
                        }
                    }
                    isFall = false;
                    _isGround = true;
                }
                break;
            // Master also counts the ceiling: ceiling without floor becomes Hang, overriding Cliff
            // when a wall is touched at the same time.
            case CharaEnum.Master:
                if (m_isGround[0] || m_isGround[1] || m_isGround[2] || m_isGround[3])//地上か壁際たら
                {
                    state = StateEnum.Ground;
                    if (m_isGround[2] || m_isGround[3])
                    {
                        if (!m_isGround[1])
                        {
                            state = StateEnum.Cliff;
                            animator.SetFloat("speedY", rigbody.velocity.y);
                        }
                    }
                    if (m_isGround[0] && !m_isGround[1])
                    {
                        state = StateEnum.Hang;
                    }
                    _isGround = true;
                }
                break;
        }
        // In the car only the floor counts, overriding the character result; a car against a wall
        // is airborne.
        if (isCar)
        {
            if (m_isGround[1])
            {
                state = StateEnum.Ground;
                isFall = false;
            }
            _isGround = m_isGround[1];
        }
        // In the air an Attack state is kept and everything else becomes Jump; the jump and coyote
        // timers only advance here.
        if (!_isGround)//空中なら
        {
            if (state != StateEnum.Attack)
            {
                state = StateEnum.Jump;
            }
            m_jumpTimer += Time.deltaTime;
            //Coyoteタイム用のタイマーを進める
            m_CoyoteTimer += Time.deltaTime;
        }



        //2度目の壁ジャンプがブロックの手前で飛んだ時に左右に微妙にずれる。このずれた分を補正
        if (m_isGroundOld[2] && !_isGround && rigbody.velocity.y > 0)
        {
            // Right after losing wall contact while airborne, 10 units/s of velocity are added
            // toward the side of the wall just left, on both the rising and the falling path; a
            // vertical speed of exactly 0 gets no nudge.
            rigbody.velocity += -Vector2.right * 10;
        }
        if (m_isGroundOld[3] && !_isGround && rigbody.velocity.y > 0)
        {
            rigbody.velocity += Vector2.right * 10;
        }
        if (m_isGroundOld[2] && !_isGround && rigbody.velocity.y < 0)
        {
            rigbody.velocity += -Vector2.right * 10;
        }
        if (m_isGroundOld[3] && !_isGround && rigbody.velocity.y < 0)
        {
            rigbody.velocity += Vector2.right * 10;
        }
        //地上判定を保存しておく
        for (int i = 0; i < m_isGroundOld.Length; i++)
        {
            // Saved after the nudge so the next call compares against this frame's contacts.
            m_isGroundOld[i] = m_isGround[i];
        }
        return _isGround;
    }
    /// <summary>
    /// 敵の攻撃とのヒット判定
    /// </summary>
    /// <param name="_col">衝突したコライダー</param>
    private void OnTriggerStay2D(Collider2D _col)
    {


        //メインゲーム以外・チュートリアル中はヒットしない
        if (!GameManager.I.CheckMainGame() || Tutorial.I.isTutorial) { return; }
        //フロア遷移中ならﾘﾀｰﾝ
        if (!Maingame.I.m_isEndChangeFloor) { return; }
        // Only colliders on the enemy-bullet layer can hurt the player; the earlier returns also
        // stop hits outside the main game, during the tutorial and during floor changes.
        if (_col.gameObject.layer != (int)Maingame.LayerEnum.EnemyBullet) { return; }//敵の攻撃以外は無視
        if (state == StateEnum.Die) { return; }
        // OnTriggerStay2D runs every physics step while overlapping, so the invincibility started
        // after a hit is what keeps one bullet from hitting again each step.
        Attack _attack = _col.GetComponent<Attack>();
        if (m_invinceTime > 0&&!_attack.status.isBreakInvincible) { return; }


        //反射できる処理
        if (status.skillNum[(int)ItemData.Skill.Ogrekami] > 0 &&!isFall&&!CheckGournd()&&!isCar)
        {
            // In the Ogrekami mode, airborne and not falling or driving, an enemy bullet is erased
            // instead of dealing damage; the Bullet component sits on the collider's parent, and
            // bullets of other owners return here without damage or condition. The CheckGournd
            // call above also updates state as a side effect.
            Bullet _bullet = _col.transform.parent.GetComponent<Bullet>();
            if (_bullet==null) { return; }
            if (_bullet.m_attack.status.owner != AttackStatus.OwnerEnum.EnemyBullet)
            {
                return;
            }
            _bullet.EraceBullet(true);
            return;
        }

        // Damage is attack × 100/(defence + 100) × a random 0.8 to 1.2, rounded; e.g. attack 50
        // against defence 100 gives 25, anywhere from 20 to 30.
        int _getDamageValue = Mathf.RoundToInt(_attack.status.attack * (100 / (status.deffence + 100f))*Random.Range(0.8f,1.2f));


        //パリィ
        switch (_attack.status.owner)
        {
            case AttackStatus.OwnerEnum.EnemyBullet:

                // An active parry with time left cancels an enemy bullet completely: no damage, no
                // condition, and the bullet stays active.
                if (m_parry.parryTime > 0 && m_parry.gameObject.activeSelf)
                {
                    return;
                }
                break;
            case AttackStatus.OwnerEnum.Trap:
                // Trap damage is divided by 1 plus the MagicMaster count, e.g. 30 with two copies
                // becomes 10.
                _getDamageValue = Mathf.RoundToInt((float)_getDamageValue / (1 + status.skillNum[(int)ItemData.Skill.MagicMaster]));
                break;
        }
        // DefenceUp halves the damage; DeffecneDown multiplies it by 1.5 only when DefenceUp is
        // not also running.
        if (status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.DefenceUp] > 0)
        {
            _getDamageValue = Mathf.RoundToInt(_getDamageValue * 0.5f);
        }
        else if (status.abnormalConditionTimer[(int)AttackStatus.AbnormalEnum.DeffecneDown] > 0)
        {
            _getDamageValue = Mathf.RoundToInt(_getDamageValue * 1.5f);
        }


        // The value is added to HP as is, so a damaging attack carries a negative attack value, as
        // with the player's own Attack built from -status.attack in UpdateStatus. Zero damage
        // skips all hit feedback but still applies the condition below.
        if (_getDamageValue != 0)
        {
            CameraController.I.Shake(20, 0.1f);

            bool _isDie = UpdateHp(_getDamageValue,true,true);
            Combo.I.Damage();

            SoundManager.I.PlaySE(SELabel.damage);

            // Only a surviving hit gets the flash, hit stop and one second of red invincibility.
            if (!_isDie)
            {
                ScreenFlash.I.StartFlash(new Color(0.4f, 0, 0, 0.5f), 2, 0, -200);
                Maingame.I.HitStop(0.2f);
                StartInvince(1, true);
            }
            // Subtracting the negative change adds the damage amount to the battle log.
            Maingame.I.battleLog.getDamage -= _getDamageValue;

            statusUI.ChangeFace(StatusUI.FaceEnum.Damage);
            EffectManager.I.StartEffect(EffectManager.effectType.PlayerDamage, transform.position - Vector3.forward * 300, Vector3.one, Random.Range(0, 180), true, Player.I.transform);
        }


        //condition:継続ダメージ/stan/攻撃力up,down/e防御力up.Down/重力up,down/能力使用不可
        if (_attack.status.isBreak==0)
        {
            // Attacks with isBreak 0 are switched off after hitting; the condition below still
            // uses their status.
            _attack.gameObject.SetActive(false);
        }
        if (_attack.status.abnormalCondition != AttackStatus.AbnormalEnum.Null)
        {
            bool _isChange = false;
            // A condition time under 0.1 s is run in one-frame mode, where SetAbnormalCondition
            // uses a fixed 5-unit timer that drains by frames instead of seconds.
            if (_attack.status.abnormalConditionTime < 0.1f)
            {
                _isChange = true;
            }
            StartCoroutine(SetAbnormalCondition(_attack.status.abnormalCondition, _attack.status.abnormalConditionTime,false, _isChange));
        }
    }
    IEnumerator m_invinceEffectIEnumerator;
    /// <summary>
    /// 全体攻撃用の無敵開始関数
    /// </summary>
    /// <param name="_invinceTime">無敵時間</param>
    /// <param name="_isRed">赤く裏側が点灯する関数</param>
    public void StartInvince(float _invinceTime, bool _isRed = false)
    {
        // Only one invincibility coroutine runs at a time; a new call replaces the old one, and
        // InvinceEffect keeps whichever remaining time is longer.
        if (m_invinceEffectIEnumerator != null)
        {
            StopCoroutine(m_invinceEffectIEnumerator);
        }
        m_invinceEffectIEnumerator = InvinceEffect(_invinceTime, _isRed);
        StartCoroutine(m_invinceEffectIEnumerator);
    }
    IEnumerator InvinceEffect(float _invinceTime, bool _isRed = false)
    {
        // The longer time wins, e.g. 2 s left followed by a 1-second request keeps 2 s.
        if (m_invinceTime < _invinceTime)
        {
            m_invinceTime = _invinceTime;
        }

        if (_isRed)
        {
            // The red tint shares the color handle with the Ogrekami jump flash, so whichever
            // starts last cancels the other.
            if (m_changeColorIEnumerator != null)
            {
                StopCoroutine(m_changeColorIEnumerator);
            }
            m_changeColorIEnumerator = ChangeColor(new Color(1.0f, 0.2f, 0.2f, 1), new Color(0.7f, 0.5f, 0.5f, 1), _invinceTime);
            StartCoroutine(m_changeColorIEnumerator);
        }

        // Blinking only happens in the last 3 seconds; the interval is the remaining time / 20 in
        // unscaled time, so it speeds up near the end, e.g. 2 s left waits 0.1 s before the next
        // toggle.
        float _blinkTimer = 0;
        while (m_invinceTime > 0)
        {
            m_invinceTime -= Time.deltaTime;
            _blinkTimer -= Time.unscaledDeltaTime;
            if (m_invinceTime < 3)
            {
                if (_blinkTimer < 0)
                {
                    spriteRenderer[0].enabled = !spriteRenderer[0].enabled;
                    _blinkTimer = (m_invinceTime / 20);
                }
            }
            //ポーズ中は表示したままにする
            if (Time.timeScale == 0)
            {
                // While paused the sprite is forced visible so a blink cannot leave it hidden on
                // the pause screen.
                spriteRenderer[0].enabled = true;
            }
            // Death ends invulnerability at once so the sprite is restored below.
            if (state == StateEnum.Die) { m_invinceTime = -1; }
            yield return null;
        }
        // Leaves the sprite visible even if the last blink hid it.
        spriteRenderer[0].enabled = true;

        m_invinceEffectIEnumerator = null;
    }
    IEnumerator m_changeColorIEnumerator;
    IEnumerator ChangeColor(Color _startColor, Color _endColor, float _time)
    {
        // Fades linearly from start to end over _time seconds; the first frame shows the start
        // color exactly, and when done the color is set to a fixed grey rather than to _endColor.
        spriteRenderer[0].color = _startColor;
        float _initTime = _time;
        while (_time > 0)
        {
            spriteRenderer[0].color = Color.Lerp(_startColor, _endColor, 1 - _time / _initTime);
            yield return null;
            _time -= Time.deltaTime;
        }
        m_changeColorIEnumerator = null;
        spriteRenderer[0].color = new Color(0.5f, 0.5f, 0.5f, 1);
    }
    /// <summary>
    /// Flipped by ChangeInvincible and reset to false in Init.
    /// </summary>
    public bool isInvincible;
    /// <summary>
    /// アイテムを使った時の操作について
    /// </summary>
    /// <param name="_direction">左方向か右方向を判断するための変数</param>
    /// <param name="_type">アイテムの種類</param>
    public void UseItemAnimation(Vector2 _direction, ItemData.TypeEnum _type)
    {
        // The car has no item animations, so its facing is not changed either.
        if (isCar) { return; }
        // Facing follows the use direction; x exactly 0 counts as left.
        if (_direction.x > 0) { m_null.transform.localScale = Vector3.one; }
        else { m_null.transform.localScale = new Vector3(-1, 1, 1); }

        switch (_type)
        {
            case ItemData.TypeEnum.subWepon:
                switch (state)
                {
                    case StateEnum.Ground:
                        // Alternates the two ground animations: odd counts play groundSubWepon1,
                        // even counts play groundSubWepon and reset the counter, so the sequence
                        // is 1, 0, 1, 0.
                        m_lastSubAttackNum++;
                        if (m_lastSubAttackNum % 2 == 0)
                        {
                            I.animator.Play("groundSubWepon", 0, 0);
                            m_lastSubAttackNum = 0;
                        }
                        else
                        {
                            I.animator.Play("groundSubWepon1", 0, 0);
                        }
                        break;
                    case StateEnum.Jump:
                    case StateEnum.Attack:
                        I.animator.Play("jumpSubWepon", 0, 0);
                        break;
                    case StateEnum.Cliff:
                        I.animator.Play("cliffSubWepon", 0, 0);
                        break;
                    case StateEnum.Hang:
                        I.animator.Play("hangSubWepon", 0, 0);
                        break;
                }
                break;
            // Scrolls, herbs and food only animate on the ground or hanging; other states play
            // nothing.
            case ItemData.TypeEnum.scroll:
                switch (state)
                {
                    case StateEnum.Ground:
                        I.animator.Play("magic", 0, 0);
                        break;
                    case StateEnum.Hang:
                        I.animator.Play("hangMagic", 0, 0);
                        break;
                }
                break;
            case ItemData.TypeEnum.herb:
            case ItemData.TypeEnum.food:
                switch (state)
                {
                    case StateEnum.Ground:
                        I.animator.Play("eat", 0, 0);
                        break;
                    case StateEnum.Hang:
                        I.animator.Play("hangEat", 0, 0);
                        break;
                }
                break;
        }
        //即時反映させるためにUpdateする
        I.animator.Update(0f);
    }
    [SerializeField]
    GameObject m_doorKeyObj;
    [SerializeField]
    GameObject m_boxKeyObj;
    [SerializeField]
    TextMeshProUGUI m_boxKeyNum;
    public void UpdateKey()
    {
        // Door keys only show an icon, while box keys also show a count as "x" plus the number in
        // full-width digits.
        m_doorKeyObj.SetActive(status.doorKeyNum != 0);
        m_boxKeyObj.SetActive(status.boxKeyNum != 0);
        m_boxKeyNum.text = "x" + StringWidthConverter.ConvertToFullWidth(status.boxKeyNum.ToString());
    }
    [SerializeField]
    TrailRenderer m_eyeTrail;

    public void ResetEyeTrail()
    {
        StartCoroutine(ResetEyeTrailIEnumerator());
    }
    private IEnumerator ResetEyeTrailIEnumerator()
    {
        // Setting trail time to 0 drops the current trail; it is restored to 0.2 after 0.2
        // seconds.
        m_eyeTrail.time = 0;
        yield return new WaitForSeconds(0.2f);
        m_eyeTrail.time = 0.2f;
    }
    public void UpdateSpecialGauge()
    {
        // Each gauge is hidden first and shown again only if its condition holds, so losing a
        // skill or leaving the car hides it; in the car only the fire gauge can show.
        m_hungerNull.SetActive(false);
        if (status.skillNum[(int)ItemData.Skill.SuperFamine] > 0&&!isCar)
        {
            m_hungerNull.SetActive(true);
            statusUI.UpdateHunger(0);
        }
        m_mpNull.SetActive(false);
        if (status.skillNum[(int)ItemData.Skill.Ogrekami] > 0 && !isCar)
        {
            m_mpNull.SetActive(true);
            statusUI.UpdateMP(0);
        }
        m_fireNull.SetActive(false);
        if (isCar)
        {
            m_fireNull.SetActive(true);
            statusUI.UpdateFire(0);
        }
    }
    public void ChangeInvincible()
    {
        // Toggles the flag and shows a localized on or off message.
        isInvincible = !isInvincible;
        if (isInvincible)
        {
            Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("DebugInvincibleOn"),false,true,false);
        }
        else
        {
            Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("DebugInvincibleOff"), false, true, false);
        }
    }
    /// <summary>
    /// Hpを更新する関数
    /// </summary>
    /// <param name="_changeHp">変化量</param>
    /// <param name="_isNumber">変化量をプレイヤーの上に出力するか</param>
    public bool UpdateHp(int _changeHp, bool _isNumber = false, bool _isRedGauge = false)
    {
        // A dead player reports death again without changing HP, so callers never start a second
        // game-over.
        if (state == StateEnum.Die)
        {
            return true;
        }
        float _oldHp = status.HP;
        // Clamps the change to ±99,999,999 before adding it.
        if (_changeHp > 99999999)
        {
            _changeHp = 99999999;
        }
        if (_changeHp < -99999999)
        {
            _changeHp = -99999999;
        }
        bool _isDie = false;
        status.HP += _changeHp;
        if (status.HP > status.HPMax)
        {
            status.HP = status.HPMax;
        }
        if (status.HP <= 0)
        {
            status.HP = 0;
            // At 0 HP an extra life is used: the recursive call heals by HPMax, which refills HP
            // from 0, and the message and effects play; only without extra lives does the player
            // die and the game-over coroutine start.
            if (status.extraLife > 0)
            {
                status.extraLife--;
                UpdateHp(status.HPMax);
                Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("TranfromationMagic"));
                EffectManager.I.StartEffect(EffectManager.effectType.Ring, I.transform.position);
                EffectManager.I.StartEffect(EffectManager.effectType.Smoke, I.transform.position);
                SoundManager.I.PlaySE(SELabel.smoke);
                SoundManager.I.PlaySE(SELabel.jump);
            }
            else
            {
                state = StateEnum.Die;
                SoulManager.I.UpdateSoul();
                StartCoroutine(Maingame.I.GameOver());
                _isDie = true;
            }
        }
        // Numbers above the player are dark red for zero or negative changes and dark green for
        // gains.
        if (_isNumber)
        {
            if (_changeHp <= 0)
            {
                DamageNumberManager.I.SetDamage(Mathf.Abs(_changeHp), transform.position, 0, new Color(0.55f, 0, 0, 1));
            }
            else
            {
                DamageNumberManager.I.SetDamage(Mathf.Abs(_changeHp), transform.position, 0, new Color(0, 0.55f, 0, 1));
            }
        }
        // The UI receives the HP from before the change so it can animate the difference.
        statusUI.UpdateHpUI(_oldHp,_isRedGauge);
        return _isDie;
    }
    /// <summary>
    /// 経験値を取得したときにレベルアップまでの値を下げる処理
    /// </summary>
    /// <param name="_exp">増加する経験値</param>
    public void GetExp(float _exp)
    {
        // Gained experience is multiplied by 1 + 0.3 per MagicPowerCharge skill, e.g. 100 with two
        // copies gives 160.
        status.nextExp -= _exp*(status.skillNum[(int)ItemData.Skill.MagicPowerCharge]*0.3f+1);

        // The threshold for the current level is nextExpInit × nextExpScale^Lv. The loop allows
        // several level-ups from one gain: at Lv 0 with init 100, scale 1.2 and 30 left, gaining
        // 80 gives -50, then Lv 1 adds 120 for 70 left.
        float _levelUpExp  = status.nextExpInit * Mathf.Pow(status.nextExpScale, status.Lv);
        while (status.nextExp < 0)
        {
            SoundManager.I.PlaySE(SELabel.levelup);
            status.Lv++;
            _levelUpExp = status.nextExpInit * Mathf.Pow(status.nextExpScale, status.Lv);
            status.nextExp += _levelUpExp;
            EffectManager.I.StartEffect(EffectManager.effectType.LevelUp0, transform.position - Vector3.forward * 200, Vector3.one, 0, false, transform);
            EffectManager.I.StartEffect(EffectManager.effectType.ShadowZoom, transform.position + Vector3.forward * 200, transform.localScale, 0, false, transform);
            EffectManager.I.StartEffect(EffectManager.effectType.LevelUp1, transform.position - Vector3.forward * 200, Vector3.one, 0, false, transform);
            // The message shows Lv + 1, so internal level 0 is displayed as 1.
            string _lvString = "<color=yellow>" + StringWidthConverter.ConvertToFullWidth((status.Lv + 1).ToString()) + "</color>";
            Message.I.StartMessage(string.Format(LocalizationManager.I.GetLocalizedString("LevelUp"), _lvString));
            //HPが増える分回復
            status.HPMax = Mathf.RoundToInt(status.HPMaxInit * (1f + status.Lv * status.LvPowerUpScale));
            // Heals exactly the base HP one level adds, e.g. HPMaxInit 100 and scale 0.1 heal 10;
            // the heal is clamped against the unmultiplied HPMax set just above, before
            // UpdateStatus applies skill multipliers.
            int _healHpValue = Mathf.RoundToInt(status.HPMaxInit * status.LvPowerUpScale);
            UpdateHp(_healHpValue);
            UpdateStatus();
        }
        // The UI gets the threshold of the level finally reached, since the loop overwrites it on
        // each level-up.
        statusUI.UpdateExpUI(_levelUpExp);
    }
    /// <summary>
    /// ステータスを初期から変化させる
    /// </summary>
    /// <param name="_ifEquipListNum">この数値が入っていると何も装備をつけていない前提で作成されていた時にその装備が付いた想定のステータスを表示する</param>
    public void UpdateStatus(int _ifEquipListNum = -1)
    {
        // Level scaling is init × (1 + Lv × LvPowerUpScale), e.g. 10 at Lv 5 with 0.1 gives 15.
        // For attack and subAttack this is only a factor that is multiplied by the equipment value
        // further down.
        status.attack = status.attackInit * (1 + status.Lv * status.LvPowerUpScale);
        status.subAttack = status.subAttackInit * (1 + status.Lv * status.LvPowerUpScale);
        status.magicAttack = status.magicAttackInit * (1 + status.Lv * status.LvPowerUpScale);
        status.deffence = status.deffenceInit * (1 + status.Lv * status.LvPowerUpScale);
        status.HPMax = Mathf.RoundToInt(status.HPMaxInit * (1f + status.Lv * status.LvPowerUpScale));
        status.HPhealSpeed = status.HPhealSpeedInit;
        // These stats are reset to their base values without level scaling; equipment, skills and
        // conditions are added on top below.
        status.jumpPower = status.jumpPowerInit;
        status.friction = status.frictionInit;
        status.luck = status.luckInit;
        status.jumpNumMax = status.jumpNumMaxInit;
        if (isCar)
        {
            // The car overwrites the base jump count too, so it stays 1 after the car until the
            // base value is set again.
            status.jumpNumMaxInit = 1;
            status.jumpNumMax = 1;
        }
        if (status.attackNumMaxInit != 0)
        {
            // Adds one attack per three levels, rounded, e.g. base 3 at Lv 7 gives 3 + round(2.33)
            // = 5; a base of 0 leaves attackNumMax as it was.
            status.attackNumMax = Mathf.RoundToInt(status.attackNumMaxInit + Mathf.RoundToInt(status.Lv / 3f));
        }
        status.InventorySize = status.InventorySizeInit;
        status.attackRange = status.attackRangeInit;
        status.gravityScale = 1;
        status.hungerSpeed = status.hungerSpeedInit;
        status.ComboScale = status.ComboScaleInit;
        status.ComboTime = status.ComboTimeInit;
        status.minimapWidth = status.minimapWidthInit;
        status.tameTime = status.tameTimeInit;
        status.parryTime = status.parryTimeInit;

        //スキル一覧を初期スキルで作り直す
        for (int i = 0; i < status.allSkillList.Length; i++)
        {
            // The skill list is rebuilt from scratch on every call so skills from unequipped items
            // disappear; this must happen before the equipment loop because AddSkill only fills
            // empty slots.
            status.allSkillList[i] = ItemData.Skill.Null;
        }
        for (int i = 0; i < status.SkillListInit.Length; i++)
        {
            if (status.SkillListInit[i] != ItemData.Skill.Null)
            {
                AddSkill(status.SkillListInit[i]);
            }
        }

        //装備をつけているか
        ItemData.TypeEnum _type = ItemData.TypeEnum.Money;
        //_ifEquipListNumが何も入力がない時はｲﾝﾍﾞﾝﾄﾘcontrollerｽｸﾘﾌﾟトでﾌﾟﾚｲﾔｰに文字が渡される
        if (_ifEquipListNum >= 0)
        {
            // For a preview, items equipped in the same type as the previewed item are left out
            // and the previewed item is counted instead; with the default -1 the type stays Money,
            // so every equipped item counts unless its type is Money.
            _type = ItemDataBase.data[Inventory.I.itemList[_ifEquipListNum].itemDataBaseID].type;
        }

        //武器/サブウエポンの付与ステータスを初期化
        bool _weponAttackUp = false;
        bool _subweponAttackUp = false;
        float _attackValue = 0;
        float _subAttackValue = 0;
        //状態異常/ｻﾌﾞｳｴﾎﾟﾝの付与状態異常を初期化
        AttackStatus.AbnormalEnum _weponAbnormal = AttackStatus.AbnormalEnum.Null;
        float _weponAbnormalTime = 0;
        AttackStatus.AbnormalEnum _weponSubAbnormal = AttackStatus.AbnormalEnum.Null;
        float _weponSubAbnormalTime = 0;
        for (int i = 0; i < Inventory.I.itemList.Count; i++)//ｲﾝﾍﾞﾝﾄﾘに入っている装備品を適応する
        {
            if (Inventory.I.itemList[i].isEquip && ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type != _type || i == _ifEquipListNum)
            {
                // When several items match, the last one in inventory order sets the condition and
                // its time.
                if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon && !Inventory.I.itemList[i].isEquipSubwepon)//武器に状態異常が付与されているならその場を更新
                {
                    _weponAbnormal = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].Abnormal;
                    _weponAbnormalTime = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].AbnormalTime;
                    _weponAttackUp = true;
                }
                if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.subWepon)//ｻﾌﾞｳｴﾎﾟﾝに状態異常が付与されているならその場を更新
                {

                    _weponSubAbnormal = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].Abnormal;
                    _weponSubAbnormalTime = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].AbnormalTime;
                    _subweponAttackUp = true;
                }
                int _weponID = Inventory.I.itemList[i].itemDataBaseID;
                //ｻﾌﾞｳｴﾎﾟﾝなら
                if (Inventory.I.itemList[i].isEquipSubwepon)
                {
                    // An item held as the sub-weapon counts only toward sub attack: weapons add
                    // (attack + subAttack) × 3, armor defense × 3, accessories price × 3, anything
                    // else its subAttack plus magic. The continue skips the skill and soul steps,
                    // so skills on a held sub-weapon do not apply.
                    switch (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type)
                    {
                        case ItemData.TypeEnum.wepon:
                            _subAttackValue += (ItemDataBase.data[_weponID].attack + ItemDataBase.data[_weponID].subAttack) * 3;
                            continue;
                        case ItemData.TypeEnum.armor:
                            _subAttackValue += ItemDataBase.data[_weponID].defense * 3;
                            continue;
                        case ItemData.TypeEnum.accessorie:
                            _subAttackValue += ItemDataBase.data[_weponID].price * 3;
                            continue;
                        default:
                            _subAttackValue += ItemDataBase.data[_weponID].subAttack;
                            status.magicAttack += ItemDataBase.data[_weponID].magic;
                            continue;
                    }
                }
                else//そうじゃないなら
                {
                    //武器の攻撃力は100%とレベルの10% = 100*0.1* レベル  なのでそれを加算し降りしておく
                    _attackValue += ItemDataBase.data[_weponID].attack * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    // Each item level adds 10% to every stat it gives, e.g. level 3 multiplies by
                    // 1.3.
                    _subAttackValue += ItemDataBase.data[_weponID].subAttack * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    status.magicAttack += ItemDataBase.data[_weponID].magic * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    status.deffence += ItemDataBase.data[_weponID].defense * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    status.jumpPower += ItemDataBase.data[_weponID].jumpPower * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    status.friction += ItemDataBase.data[_weponID].friction * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    status.luck += ItemDataBase.data[_weponID].luck * (1 + Inventory.I.itemList[i].lv * 0.1f);
                    // Characters whose base attack count is 0 never gain attack count from
                    // equipment.
                    if (status.attackNumMaxInit != 0)
                    {
                        status.attackNumMax += ItemDataBase.data[_weponID].attackNumMax;
                    }
                    status.jumpNumMax += ItemDataBase.data[_weponID].jumpNumMax;
                    status.attackRange += ItemDataBase.data[_weponID].attackRange;

                }

                //全てのアイテム共通の加算
                for (int j = 0; j < ItemDataBase.data[_weponID].SkillList.Length; j++)
                {
                    // Database skills are added before the skills rolled onto this item instance;
                    // past 100 total, AddSkill drops the rest.
                    if (ItemDataBase.data[_weponID].SkillList[j] != ItemData.Skill.Null)
                    {
                        AddSkill(ItemDataBase.data[_weponID].SkillList[j]);
                    }
                }
                for (int j = 0; j < Inventory.I.itemList[i].skill.Length; j++)
                {
                    if (Inventory.I.itemList[i].skill[j] != ItemData.Skill.Null)
                    {
                        AddSkill(Inventory.I.itemList[i].skill[j]);
                    }
                }
                if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon)
                {
                    // Only the Magician's weapon changes MP cost and MP regen, through otherNum0
                    // and otherNum1; the switch reads GameManager.I.useChara rather than this
                    // object's chara field.
                    switch (GameManager.I.useChara)
                    {
                        case CharaEnum.Ninja:
                            break;
                        case CharaEnum.Geisya:
                            break;
                        case CharaEnum.Musya:
                            break;
                        case CharaEnum.Magician:
                            status.ogreMp = 10 + (int)ItemDataBase.data[_weponID].otherNum0;
                            status.healMp = 1 + ItemDataBase.data[_weponID].otherNum1;
                            break;
                    }
                }
                //魂の高みの処理
                //装飾品
                if (ItemDataBase.data[_weponID].type == ItemData.TypeEnum.accessorie)
                {
                    // Each SoulEnhance copy adds an accessory's stats and skills once more;
                    // skillNum here still holds the counts from the previous call, since it is
                    // only rebuilt after this loop.
                    for (int j = 0; j < status.skillNum[(int)ItemData.Skill.SoulEnhance]; j++)
                    {
                        Debug.Log("soulEnhance");
                        _attackValue += ItemDataBase.data[_weponID].attack * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        _subAttackValue += ItemDataBase.data[_weponID].subAttack * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        status.magicAttack += ItemDataBase.data[_weponID].magic * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        status.deffence += ItemDataBase.data[_weponID].defense * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        status.jumpPower += ItemDataBase.data[_weponID].jumpPower * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        status.friction += ItemDataBase.data[_weponID].friction * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        status.luck += ItemDataBase.data[_weponID].luck * (1 + Inventory.I.itemList[i].lv * 0.1f);
                        if (status.attackNumMaxInit != 0)
                        {
                            status.attackNumMax += ItemDataBase.data[_weponID].attackNumMax;
                        }
                        status.jumpNumMax += ItemDataBase.data[_weponID].jumpNumMax;
                        status.attackRange += ItemDataBase.data[_weponID].attackRange;
                        for (int jj = 0; jj < ItemDataBase.data[_weponID].SkillList.Length; jj++)
                        {
                            if (ItemDataBase.data[_weponID].SkillList[jj] != ItemData.Skill.Null)
                            {
                                AddSkill(ItemDataBase.data[_weponID].SkillList[jj]);
                            }
                        }
                        for (int jj = 0; jj < Inventory.I.itemList[i].skill.Length; jj++)
                        {
                            if (Inventory.I.itemList[i].skill[jj] != ItemData.Skill.Null)
                            {
                                AddSkill(Inventory.I.itemList[i].skill[jj]);
                            }
                        }
                        if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon)
                        {
                            switch (GameManager.I.useChara)
                            {
                                case CharaEnum.Ninja:
                                    break;
                                case CharaEnum.Geisya:
                                    break;
                                case CharaEnum.Musya:
                                    break;
                                case CharaEnum.Magician:
                                    status.ogreMp = 10 + (int)ItemDataBase.data[_weponID].otherNum0;
                                    status.healMp = 1 + ItemDataBase.data[_weponID].otherNum1;
                                    break;
                            }
                        }
                    }
                }




            }
        }
        //初期化
        for (int i = 0; i < status.skillNum.Length; i++)
        {
            // Counts are rebuilt from the finished slot list; empty slots are counted too, under
            // Null's index.
            status.skillNum[i] = 0;
        }
        //確定した処理を加算
        for (int i = 0; i < status.allSkillList.Length; i++)
        {
            status.skillNum[(int)status.allSkillList[i]]++;
        }

        if (!_weponAttackUp)//魔術の書の基礎攻撃力は武具などで変化しないちなみにｔ苦無が付与されないようにしている
        {
            // Without a weapon the base weapon value is 5 × (1 + 2 per HandyMagic), e.g. one copy
            // gives 15.
            _attackValue += 5 * (1 + status.skillNum[(int)ItemData.Skill.HandyMagic] * 2);
        }
        // Final attack is the level factor times the summed weapon value, e.g. 1.5 × 20 = 30.
        status.attack = status.attack * _attackValue;
        if (!_subweponAttackUp)//子ウエポンに関しても苦無が強すぎるので修正
        {
            // Without a sub-weapon, AlwaysSubWepon adds 10 sub attack once, however many copies
            // are held.
            for (int i = 0; i < status.allSkillList.Length; i++)
            {
                if (status.allSkillList[i] == ItemData.Skill.AlwaysSubWepon)
                {
                    _subAttackValue += 10;
                    break;
                }
            }
        }
        status.subAttack = status.subAttack * _subAttackValue;

        //その他ちょっとデメリットがあるやつ
        float _attackUpScale = 1;
        // Most skill multipliers add up from 1 (two PowerUp and one PowerDown give 1.2), while the
        // hunger, combo and charge ones compound by multiplying or dividing per copy.
        float _subAttackUpScale = 1;
        float _magicAttackUpScale = 1;
        float _HPMaxUpScale = 1;
        float _frictionScale = 1;
        float _deffenceUpScale = 1;
        float _HPHealUp = 1;
        float _hungerSpeedUp = 1;
        float _jumpPowerUp = 1;
        float _ComboTimeUp = 1;
        float _ComboScaleUp = 1;
        float _tameTimeUp = 1;
        for (int i = 0; i < status.allSkillList.Length; i++)
        {
            switch (status.allSkillList[i])
            {
                case ItemData.Skill.PowerUp:
                    _attackUpScale += 0.2f;
                    break;
                case ItemData.Skill.PowerDown:
                    _attackUpScale -= 0.2f;
                    break;
                case ItemData.Skill.MagicUp:
                    _magicAttackUpScale += 0.3f;
                    break;
                case ItemData.Skill.ThrowUp:
                    _subAttackUpScale += 0.2f;
                    break;
                case ItemData.Skill.HPUp:
                    _HPMaxUpScale += 0.3f;
                    break;
                case ItemData.Skill.FrictionUp:
                    _frictionScale += 0.3f;
                    break;
                case ItemData.Skill.GravityDown:
                    // Gravity multipliers compound, e.g. two GravityDown copies give 1/2.25.
                    status.gravityScale = status.gravityScale /1.5f;
                    break;
                case ItemData.Skill.AttackNumUp:
                    // continue here moves on to the next skill slot, so characters with no attack
                    // count are not given one.
                    if (status.attackNumMaxInit == 0) { continue; }
                    // e.g. 5 becomes round(6) + 1 = 7; each copy applies again to the grown value.
                    status.attackNumMax = Mathf.RoundToInt(status.attackNumMax*1.2f) + 1;
                    break;
                case ItemData.Skill.InventorySizeUp:
                    // Each copy adds 3 slots up to 99, and the inventory is resized on every copy.
                    status.InventorySize += 3;
                    if (status.InventorySize > 99)
                    {
                        status.InventorySize = 99;
                    }
                    Inventory.I.ChangeInventorySize(status.InventorySize);
                    break;
                case ItemData.Skill.HPHealUp:
                    _HPHealUp += 0.3f;
                    break;
                case ItemData.Skill.HungerSpeedDown:
                    _hungerSpeedUp /= 1.5f;
                    break;
                case ItemData.Skill.HungerSpeedUp:
                    _hungerSpeedUp *= 1.5f;
                    break;
                case ItemData.Skill.ComboTimeDown:
                    _ComboTimeUp /= 1.3f;
                    break;
                case ItemData.Skill.ComboTimeUp:
                    _ComboTimeUp *= 1.3f;
                    break;
                case ItemData.Skill.ComboScaleUp:
                    _ComboScaleUp *= 1.3f;
                    break;
                case ItemData.Skill.ComboScaleDown:
                    _ComboScaleUp /= 1.3f;
                    break;
                case ItemData.Skill.TameSpeedUp:
                    _tameTimeUp /= 1.3f;
                    break;
                case ItemData.Skill.minimapWidthUp:
                    status.minimapWidth += 1;
                    break;
            }
        }
        for (int i = 0; i < status.abnormalConditionTimer.Length; i++)
        {
            // Running conditions are read from their timers, which is why SetAbnormalCondition
            // calls UpdateStatus when a condition starts and ends.
            if (status.abnormalConditionTimer[i] > 0)
            {
                switch ((AttackStatus.AbnormalEnum)i)
                {
                    case AttackStatus.AbnormalEnum.Water:
                        break;
                    case AttackStatus.AbnormalEnum.AttackUp:
                        _attackUpScale += 1f;
                        _subAttackUpScale += 1f;
                        break;
                    case AttackStatus.AbnormalEnum.AttackDown:
                        // AttackDown subtracts a whole 1, so with no other bonus the multiplier
                        // reaches 0; PowerUp plus AttackDown leaves 0.2.
                        _attackUpScale -= 1;
                        _subAttackUpScale -= 1;
                        break;
                    case AttackStatus.AbnormalEnum.GravityUp:
                        status.gravityScale = status.gravityScale *1.5f;
                        break;
                    case AttackStatus.AbnormalEnum.GravityDown:
                        status.gravityScale = status.gravityScale/1.5f;
                        break;
                    case AttackStatus.AbnormalEnum.SpeedUp:
                        _jumpPowerUp += 0.5f;
                        break;
                    case AttackStatus.AbnormalEnum.SpeedDown:
                        _jumpPowerUp -= 0.5f;
                        break;
                    case AttackStatus.AbnormalEnum.HPHealUp:
                        _HPHealUp += 2;
                        break;
                    case AttackStatus.AbnormalEnum.MiniMapWidthUp:
                        status.minimapWidth += 2;
                        break;
                    case AttackStatus.AbnormalEnum.FrictionUp:
                        _frictionScale += 1;
                        break;
                    case AttackStatus.AbnormalEnum.FrictionDown:
                        // FrictionDown multiplies by 0.1 instead of subtracting, so it cuts
                        // friction to a tenth of whatever the other effects produced.
                        _frictionScale *= 0.1f;
                        break;
                }
            }
        }
        // Attack, magic, defence, sub attack, HP max and friction are rounded to whole numbers;
        // the rates below stay fractional.
        status.attack = Mathf.RoundToInt(status.attack * _attackUpScale);
        status.magicAttack = Mathf.RoundToInt(status.magicAttack * _magicAttackUpScale);
        status.deffence = Mathf.RoundToInt(status.deffence * _deffenceUpScale);
        status.subAttack = Mathf.RoundToInt(status.subAttack * _subAttackUpScale);
        status.HPMax = Mathf.RoundToInt(status.HPMax * _HPMaxUpScale);
        status.friction = Mathf.RoundToInt(status.friction * _frictionScale);
        status.HPhealSpeed = status.HPhealSpeed * _HPHealUp;
        status.hungerSpeed = status.hungerSpeed * _hungerSpeedUp;
        status.jumpPower = status.jumpPower * _jumpPowerUp;
        status.ComboTime = status.ComboTime * _ComboTimeUp;
        status.ComboScale = status.ComboScale * _ComboScaleUp;
        status.tameTime = status.tameTime * _tameTimeUp;

        //攻撃生成回数が0なら攻撃攻撃力を0に
        if (I.status.attackNumMax == 0)
        {
            // With no attacks available, attack power is forced to 0 after all multipliers.
            status.attack = 0;
        }
        // UpdateHp(0) clamps current HP to the new maximum and refreshes the HP bar; the exit
        // guide and game state are refreshed because they depend on the stats.
        if (GameManager.I.CheckMainGame())
        {
            //HPを最大値より小さくする
            UpdateHp(0);
            Maingame.I.m_exitGuide.UpdateStatus(Maingame.I.m_exitPos);
            Maingame.I.ChangeState(Maingame.I.state);
        }
        CameraController.I.ChangeViweMiniMap(status.minimapWidth);
        //攻撃生成
        attack.Init(new AttackStatus(-status.attack, 2, AttackStatus.OwnerEnum.Player, false, _weponAbnormal, _weponAbnormalTime*(1+status.skillNum[(int)ItemData.Skill.ConditionGrenade]/2f), false, false), false);
        status.subAbnormal = _weponSubAbnormal;
        // The sub-weapon condition uses the same ConditionGrenade scaling and is stored for throws
        // made elsewhere.
        status.subAbnormalTime = _weponSubAbnormalTime*(1 + status.skillNum[(int)ItemData.Skill.ConditionGrenade] / 2f);
        // The hitbox radius follows the final attack range.
        attackCollider.radius = status.attackRange;

    }
    /// <summary>
    /// キャラクターのスキルを追加する処理。空いている場所に入れるため必ずこの関数を通す
    /// </summary>
    /// <param name="_skill">追加するスキル</param>
    public void AddSkill(ItemData.Skill _skill)
    {
        //allSkillListの中にNullがある場所を探してそこにスキルを入れる
        for (int i = 0; i < status.allSkillList.Length; i++)
        {
            // The skill goes into the first empty slot; duplicates take separate slots and count
            // separately, and once all 100 slots are used the skill is silently dropped.
            if (status.allSkillList[i] == ItemData.Skill.Null)
            {
                status.allSkillList[i] = _skill;
                return;
            }
        }
    }
    /// <summary>
    /// 状態異常を付与する関数
    /// </summary>
    /// <param name="_abnormalCondition">状態異常の種類</param>
    /// <param name="_time">状態異常の付与時間</param>
    /// <param name="_isLoad">武器から付与せずにロードした時に付与するために使う変数</param>
    /// <param name="_isOneFrame">毒や炎の様に5ﾌﾚｰﾑ以上時間を遅延させたくないものがあるのでそういうときに0以下の数字を打つ</param>
    public IEnumerator SetAbnormalCondition(AttackStatus.AbnormalEnum _abnormalCondition,float _time,bool _isLoad,bool _isOneFrame = false)
    {
        //状態異常耐性を付けるスキルによって状態異常の時間が減る処理。以下の継続ダメーんじゃないので状態異常耐性が付かない
        if (!_isLoad)
        {
            // Outside a load, the listed harmful conditions are blocked entirely by
            // AbnormalResistance, ending the coroutine before any timer is touched.
            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Poison:
                case AttackStatus.AbnormalEnum.Paralysis:
                case AttackStatus.AbnormalEnum.Silence:
                case AttackStatus.AbnormalEnum.Blind:
                case AttackStatus.AbnormalEnum.Fire:
                case AttackStatus.AbnormalEnum.AttackDown:
                case AttackStatus.AbnormalEnum.GravityUp:
                case AttackStatus.AbnormalEnum.NoInventory:
                case AttackStatus.AbnormalEnum.SpeedDown:
                    if (status.skillNum[(int)ItemData.Skill.AbnormalResistance] >= 1)
                    {
                        _time = 0;
                        yield break;
                    }
                    break;
            }
            // Poison and Paralysis also have their own resistances with the same all-or-nothing
            // effect.
            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Poison:
                    if (status.skillNum[(int)ItemData.Skill.PoisonResistance] >= 1)
                    {
                        _time = 0;
                        yield break;
                    }
                    break;
                case AttackStatus.AbnormalEnum.Paralysis:
                    if (status.skillNum[(int)ItemData.Skill.ParalysisResistance] >= 1)
                    {
                        _time = 0;
                        yield break;
                    }
                    break;
                case AttackStatus.AbnormalEnum.Silence:
                    break;
                case AttackStatus.AbnormalEnum.Blind:
                    break;
                case AttackStatus.AbnormalEnum.Fire:
                    break;
                case AttackStatus.AbnormalEnum.AttackUp:
                    break;
                case AttackStatus.AbnormalEnum.AttackDown:
                    break;
                case AttackStatus.AbnormalEnum.DefenceUp:
                    break;
                case AttackStatus.AbnormalEnum.DeffecneDown:
                    break;
                case AttackStatus.AbnormalEnum.GravityUp:
                    break;
                case AttackStatus.AbnormalEnum.GravityDown:
                    break;
                case AttackStatus.AbnormalEnum.NoInventory:
                    break;
                case AttackStatus.AbnormalEnum.SpeedUp:
                    break;
                case AttackStatus.AbnormalEnum.SpeedDown:
                    break;
            }

            // ConditionAstringent shortens the harmful conditions by dividing by 1 + count/2, e.g.
            // 6 s with two copies becomes 3 s; beneficial ones are left unchanged.
            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Poison:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.Paralysis:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.Silence:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.Blind:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.Fire:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.AttackUp:
                    break;
                case AttackStatus.AbnormalEnum.AttackDown:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.DefenceUp:
                    break;
                case AttackStatus.AbnormalEnum.DeffecneDown:
                    break;
                case AttackStatus.AbnormalEnum.GravityUp:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.GravityDown:
                    break;
                case AttackStatus.AbnormalEnum.NoInventory:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
                case AttackStatus.AbnormalEnum.SpeedUp:
                    break;
                case AttackStatus.AbnormalEnum.SpeedDown:
                    _time /= 1f + status.skillNum[(int)ItemData.Skill.ConditionAstringent] / 2f;
                    break;
            }


            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Poison:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("GetPoison"));
                    break;
                case AttackStatus.AbnormalEnum.Paralysis:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("GetParalysis"));
                    break;
            }
        }
        // Only a condition that is not yet running, or a loaded one, starts a new loop; otherwise
        // the else branch just overwrites the timer, which the already-running loop keeps
        // draining.
        if (status.abnormalConditionTimer[(int)_abnormalCondition] <= 0|| _isLoad)//ﾊﾟﾗﾒｰﾀ上状態異常を獲得していない or ロードした時
        {
            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Water:
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Splash, transform.position - Vector3.forward * 10, Vector3.one, 0);
                    m_o2Null.SetActive(true);
                    statusUI.UpdateO2(1);
                    break;
                case AttackStatus.AbnormalEnum.Air:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("GetAir"));
                    break;
            }
            status.abnormalConditionTimer[(int)_abnormalCondition] = _time;
            if (_isOneFrame)
            {
                // One-frame mode replaces the time with 5 units that the loop drains by frames,
                // not seconds.
                status.abnormalConditionTimer[(int)_abnormalCondition] = 5;
            }
            float _n = 0;
            // Recomputing now makes stat conditions such as AttackUp take effect immediately,
            // since UpdateStatus reads the timers.
            UpdateStatus();

            float _effectTimer = 0;
            while (status.abnormalConditionTimer[(int)_abnormalCondition] > 0)
            {
                // Stops if the player object has been destroyed while the coroutine was waiting.
                if (this == null) { yield break; }
                _effectTimer += Time.deltaTime;
                if (_isOneFrame)
                {
                    // In one-frame mode each frame subtracts at most 1: at 60 fps that is 1 per
                    // frame, so it lasts 5 frames; at 120 fps it is 0.5, so it lasts 10.
                    status.abnormalConditionTimer[(int)_abnormalCondition] -= Mathf.Min(Time.deltaTime * 60, 1);
                }
                else
                {
                    status.abnormalConditionTimer[(int)_abnormalCondition] -= Time.deltaTime;
                }
                switch (_abnormalCondition)
                {
                    case AttackStatus.AbnormalEnum.Poison:
                        // Poison builds up 1% of HPMax per second and deals it in whole ticks of
                        // max(1% of HPMax, 1); e.g. HPMax 300 loses 3 HP about once a second.
                        _n += status.HPMax / 100f * Time.deltaTime;
                        if (_effectTimer > 0.5f)
                        {
                            _effectTimer = 0;
                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Poison, transform.position - Vector3.forward * 10, Vector3.one, 0, 2, transform);
                        }
                        while (_n > Mathf.Max(status.HPMax / 100f, 1))
                        {
                            _n -= Mathf.Max(status.HPMax / 100f, 1);
                            UpdateHp((int)-Mathf.Max(status.HPMax / 100f, 1),true);
                        }
                        break;
                    case AttackStatus.AbnormalEnum.HPHealUp:
                        // Adds to the same hpHeal pool that Update drains into HP, on top of
                        // normal regeneration.
                        status.hpHeal += status.HPMax * status.HPhealSpeed * Time.deltaTime;
                        break;
                    case AttackStatus.AbnormalEnum.Paralysis:
                        if (_effectTimer > 0.5f)
                        {
                            _effectTimer = 0;
                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Paralysis, transform.position - Vector3.forward * 10, Vector3.one, 0, 2, transform);
                        }
                        break;
                    case AttackStatus.AbnormalEnum.Water:
                        // Under water the jumps are refilled every frame, velocity is damped by 3
                        // × deltaTime, bubbles appear at random intervals of 1 to 2 seconds, and
                        // oxygen falls by 1 every 30 seconds.
                        status.jumpNum = status.jumpNumMax;
                        rigbody.velocity -= rigbody.velocity * 3 * Time.deltaTime;
                        if (_effectTimer > 2f)
                        {
                            _effectTimer = Random.Range(0, 1f);
                            ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Bubble, transform.position - Vector3.forward * 10, Vector3.one, 0, 2);
                        }
                            
                        statusUI.UpdateO2(-Time.deltaTime / 30f);
                        break;
                    case AttackStatus.AbnormalEnum.Air:
                        // Being in air refills the oxygen gauge every frame for as long as the
                        // condition lasts.
                        statusUI.UpdateO2(1);
                        break;
                }
                yield return null;
            }
            switch (_abnormalCondition)
            {
                case AttackStatus.AbnormalEnum.Poison:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("HealPoison"));
                    break;
                case AttackStatus.AbnormalEnum.Paralysis:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("HealParalysis"));
                    break;
                case AttackStatus.AbnormalEnum.AttackUp:
                case AttackStatus.AbnormalEnum.AttackDown:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("HealAttackDown"));
                    break;
                case AttackStatus.AbnormalEnum.DefenceUp:
                case AttackStatus.AbnormalEnum.DeffecneDown:
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("HealDeffenceDown"));
                    break;
                case AttackStatus.AbnormalEnum.Water:
                    // Leaving water leaves one jump fewer than the maximum, as if the exit used a
                    // jump.
                    status.jumpNum = status.jumpNumMax - 1;
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Splash, transform.position - Vector3.forward * 10, Vector3.one, 0);
                    m_o2Null.SetActive(false);
                    break;
                case AttackStatus.AbnormalEnum.Silence:
                    break;
                case AttackStatus.AbnormalEnum.Blind:
                    break;
                case AttackStatus.AbnormalEnum.Fire:
                    break;
            }
            // One-frame conditions skip the closing recompute, so a stat effect they made stays
            // until the next UpdateStatus call.
            if (!_isOneFrame)
            {
                UpdateStatus();
            }
            //終了時
        }
        else
        {
            // A repeat of a running condition only resets its time, which can also shorten it.
            status.abnormalConditionTimer[(int)_abnormalCondition] = _time;
            if (_isOneFrame)
            {
                status.abnormalConditionTimer[(int)_abnormalCondition] = 5;
            }
        }

    }
    /// <summary>
    /// Set when an Ogrekami player leaves a surface without jumping, and cleared on landing and on
    /// a new jump; while set, Jump and the MP regen in Update treat the player as standing.
    /// </summary>
    public bool isFall;
    //ｱｯﾌﾟﾃﾞｰﾄ処理
    void Update()
    {
        //攻撃ﾌﾟﾚﾌｧﾌﾞ生成
        if (rigbody.velocity.magnitude > 300|| !CheckGournd())
        {
            // The player's hitbox is active while airborne or moving faster than 300, switched off
            // on the ground at low speed, and always off once dead.
            attack.transform.localPosition = Vector3.zero;
            attack.gameObject.SetActive(true);
        }
        else
        {
            attack.gameObject.SetActive(false);
        }
        if (state == StateEnum.Die)
        {
            attack.gameObject.SetActive(false);
        }

        // Runs before the state-change block, so that block sees this frame's contact result.
        CheckGournd();

        //ステート変更で一度だけやること
        if (state != stateOld)
        {
            // Runs once per state change: both dust objects are turned off, and the case for the
            // new state turns the right one back on.
            m_cliffFume.SetActive(false);
            m_groundFume.SetActive(false);
            string _animeName = null;
            switch (state)
            {
                case StateEnum.Jump:
                    // While a death fall is in progress the die animation wins over every jump
                    // animation.
                    if (GameManager.I.isDieStart)
                    {
                        _animeName = "die";
                        
                    }
                    else if (stateOld == StateEnum.Null)
                    {
                        // A fresh jump pointing within about 25.8° of straight up (dot product
                        // above 0.9) uses the vertical jump animation.
                        if(Vector2.Dot(rigbody.velocity.normalized,Vector2.up)>0.9f)
                        _animeName = "jumpV";
                        else
                            _animeName = "jump";
                    }
                    else
                    {
                        // Leaving a surface without jumping: the Ogrekami mode marks a free fall,
                        // other characters lose one jump, and either way the coyote window opens.
                        if (status.skillNum[(int)ItemData.Skill.Ogrekami] > 0)
                        {
                            _animeName = "jumpFall";
                            isFall = true;
                        }
                        else
                        {
                            _animeName = "jumpEnd";
                            status.jumpNum--;
                        }
                        attack.status.isTame = false;
                        m_CoyoteTimer = 0;
                    }
                    m_jumpTimer = 0;
                    attack.transform.localPosition = Vector3.zero;
                    attack.gameObject.SetActive(true);
                    attack.ClearAttackID();
                    break;
                case StateEnum.Attack:
                    // Picks a random animation 0 to 2 different from the last one; because the
                    // field starts at 0, the first attack never uses index 0.
                    int _attackIndex = Random.Range(0, 3);
                    while (m_lastAttackNum== _attackIndex)
                    {
                        _attackIndex = Random.Range(0, 3);
                    }
                    m_lastAttackNum = _attackIndex;
                    _animeName = "attack"+_attackIndex;
                    attack.transform.localPosition = Vector3.zero;
                    attack.gameObject.SetActive(true);
                    break;
                case StateEnum.Ground:
                    // Landing refills jumps, scales dust by the recorded impact, clears all four
                    // impacts, and replays a jump buffered in the last 0.1 s before picking a
                    // landing animation.
                    status.jumpNum = status.jumpNumMax;
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10, Vector3.one * m_groundSpeed[1]);
                    EffectManager.I.StartEffect(EffectManager.effectType.Rand, transform.position + Vector3.forward * 10 + Vector3.down * 10, Vector3.one * m_groundSpeed[1]);
                    m_groundSpeed[0] = 0;
                    m_groundSpeed[1] = 0;
                    m_groundSpeed[2] = 0;
                    m_groundSpeed[3] = 0;
                    m_groundFume.SetActive(true);
                    if (m_jumpBufferingTime < 0.1f&&!GameManager.ISJUMPWAIT)
                    {
                        Jump(m_jumpBufferingVector);
                    }
                    else if (GameManager.I.isDieStart)//Playerが死ぬときに着地したらHitStopだけ入れる
                    {
                        // A death fall ends on its first landing with a shake, heavy footstep and
                        // the down animation.
                        CameraController.I.Shake(20,0.2f);
                        GameManager.I.isDieStart = false;
                        _animeName = "down";
                        SoundManager.I.PlaySE(SELabel.bigFootStep);
                    }
                    else if (Mathf.Abs(rigbody.velocity.x) > 300)
                    {
                        // Landing with more than 300 units/s of horizontal speed slides instead of
                        // playing the normal landing.
                        _animeName = "sliding";
                        SoundManager.I.PlaySE(SELabel.slide);
                    }
                    else
                    {
                        _animeName = "rand";
                        SoundManager.I.PlaySE(SELabel.step);
                    }
                    break;
                case StateEnum.Cliff:
                    status.jumpNum = status.jumpNumMax;
                    m_cliffFume.SetActive(true);
                    SoundManager.I.PlaySE(SELabel.step);
                    // Facing right means the wall is on the left, so the left impact (slot 2)
                    // scales the dust and the effect is rotated 270°.
                    if (m_null.transform.localScale.x > 0)
                    {
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10, Vector3.one * m_groundSpeed[2], 270);
                        EffectManager.I.StartEffect(EffectManager.effectType.Rand, transform.position + Vector3.forward * 10 - Vector3.right * 10, Vector3.one * m_groundSpeed[2], 270);
                    }
                    else
                    {
                        ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10, Vector3.one * m_groundSpeed[3], 90);
                        EffectManager.I.StartEffect(EffectManager.effectType.Rand, transform.position + Vector3.forward * 10 + Vector3.right * 10, Vector3.one * m_groundSpeed[3], 90);
                    }
                    m_groundSpeed[0] = 0;
                    m_groundSpeed[1] = 0;
                    m_groundSpeed[2] = 0;
                    m_groundSpeed[3] = 0;
                    if (m_jumpBufferingTime < 0.1f&&!GameManager.ISJUMPWAIT)
                    {
                        Jump(m_jumpBufferingVector);
                    }
                    else
                    {
                        _animeName = "cliffStart";
                    }
                    break;
                //てっぺん
                case StateEnum.Hang:
                    // Hanging is entered from the ceiling, so the upward impact (slot 0) scales
                    // the effect, rotated 180°.
                    status.jumpNum = status.jumpNumMax;
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.JumpFume, transform.position - Vector3.forward * 10, Vector3.one * m_groundSpeed[0], 180);
                    EffectManager.I.StartEffect(EffectManager.effectType.Rand, transform.position + Vector3.forward * 10 + Vector3.up * 10, Vector3.one * m_groundSpeed[0], 180);
                    m_groundSpeed[0] = 0;
                    m_groundSpeed[1] = 0;
                    m_groundSpeed[2] = 0;
                    m_groundSpeed[3] = 0;
                    if (m_jumpBufferingTime < 0.1f&&!GameManager.ISJUMPWAIT)
                    {
                        Jump(m_jumpBufferingVector);
                    }
                    else
                    {
                        _animeName = "hangRand";
                    }
                    break;
                case StateEnum.Die:
                    _animeName = "die";
                    // A player more than 120 units sideways from the camera turns to face away
                    // from it; the death bounce then goes up 500 plus half the vertical gap to the
                    // camera and 200 toward the facing's opposite side, e.g. 150 to the right of
                    // the camera flies back left.
                    if (Mathf.Abs(I.transform.position.x - CameraController.I.transform.position.x) > 120)
                    {
                        m_null.transform.localScale = new Vector3(1 * Mathf.Sign(I.transform.position.x - CameraController.I.transform.position.x), 1, 1);
                    }
                    rigbody.velocity = Vector2.up * (500+(Camera.main.transform.position.y-I.transform.position.y)/2) + Vector2.right * Mathf.Sign(m_null.transform.localScale.x) * -200;
                    break;
            }
            // Updated before the animation is chosen, so a Jump started by a buffered landing
            // above is not treated as a change next frame.
            stateOld = state;
            // In the car, jump animations go to the car's animator, otherwise it runs when the
            // camera scrolls and waits when not, and the player's own animator is set to its empty
            // state.
            if(isCar && state != StateEnum.Die)
            {
                if(_animeName=="jump" || _animeName == "jumpEnd" || _animeName == "jumpV" || _animeName == "jumpFall")
                {
                    Maingame.I.bossShooter.m_carAnimator.Play("jump");
                }
                else if (Maingame.I.bossShooter.m_cameraScrollSpeed > 0)
                {
                    Maingame.I.bossShooter.m_carAnimator.Play("run");
                }
                else
                {
                    Maingame.I.bossShooter.runTime = 0;
                    Maingame.I.bossShooter.m_carAnimator.Play("wait");
                }
                animator.Play("null");
            }
            else if (_animeName != null)
            {
                animator.Play(_animeName, 0, 0);
            }
        }
        //メイン処理

        //入力方向を取る
        Vector2 _inputVector = Vector2.zero;
        // The preview uses the charged jump scale while a charge is held, matching the power Jump
        // will use.
        float _jumpScale = 1;
        if (isTame)
        {
            _jumpScale = status.tameJumpScale;
        }
        // With the mouse, the aim vector runs from the preview origin's screen point, rescaled
        // from the 480×270 reference, to the cursor; the preview is always visible.
        if (GameManager.ISMOUSEINPUT)
        {
            Vector3 _mouse = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            Vector3 _player = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position + m_jumpTrack.transform.localPosition);
            _player = new Vector2(_player.x / 480 * Screen.width, _player.y / 270 * Screen.height);
            _inputVector = _mouse - _player;
            m_jumpTrack.gameObject.SetActive(true);
        }
        else
        {
            // Stick input below 0.2 is a dead zone that hides the preview and leaves the aim at
            // zero.
            if (JoyStickInput.I.joyStickVector.magnitude > 0.2f)
            {
                m_jumpTrack.gameObject.SetActive(true);
                _inputVector = JoyStickInput.I.joyStickVector;
            }
            else
            {
                m_jumpTrack.gameObject.SetActive(false);
            }
        }

        // A dead player never shows the preview, whatever the input.
        if (state == StateEnum.Die)
        {
            m_jumpTrack.gameObject.SetActive(false);
        }
        if(isLastSelectJump)
        {
            // The jump preview uses the same power formula as Jump, including the aim-distance
            // scale.
            m_jumpTrack.UpdateTrack(status.jumpPower * _jumpScale * SmallJumpScale(), _inputVector.normalized, status.gravityScale*Maingame.gravity);
        }
        else
        {
            // Without a valid sub-weapon index the preview falls back to the jump arc at full
            // power; 9999 and 10000 are accepted as special IDs that need no inventory item.
            if ((Inventory.I.itemList.Count < Inventory.I.equipSubweponID + 1 || Inventory.I.equipSubweponID < 0)
                && Inventory.I.equipSubweponID != 9999 && Inventory.I.equipSubweponID != 10000)
            {
                m_jumpTrack.UpdateTrack(status.jumpPower * _jumpScale, _inputVector.normalized, status.gravityScale * Maingame.gravity);
            }
            else
            {
                Bullet.TypeEnum _type= Bullet.TypeEnum.Null;
                if (Inventory.I.equipSubweponID == 10000) { _type = Bullet.TypeEnum.FireCar; }
                else if (Inventory.I.equipSubweponID == 9999) { _type = Bullet.TypeEnum.SoundWave; }
                else
                {
                    // Specific item keys map to their own bullet types; the type switch that
                    // follows then overrides this for weapons, armor and accessories thrown as
                    // sub-weapons.
                    switch (ItemDataBase.data[Inventory.I.itemList[Inventory.I.equipSubweponID].itemDataBaseID].itemKey)
                    {
                        case "苦無":
                            _type = Bullet.TypeEnum.Knife0;
                            break;
                        case "長苦無":
                            _type = Bullet.TypeEnum.Knife1;
                            break;
                        case "手裏剣":
                            _type = Bullet.TypeEnum.Syuriken0;
                            break;
                        case "巨大手裏剣":
                            _type = Bullet.TypeEnum.Syuriken1;
                            break;
                    }
                    switch (ItemDataBase.data[Inventory.I.itemList[Inventory.I.equipSubweponID].itemDataBaseID].type)
                    {
                        case ItemData.TypeEnum.wepon:
                            _type = Bullet.TypeEnum.Sword;
                            break;
                        case ItemData.TypeEnum.armor:
                            _type = Bullet.TypeEnum.Armor;
                            break;
                        case ItemData.TypeEnum.accessorie:
                            _type = Bullet.TypeEnum.Accessorie;
                            break;
                    }
                }
                if (_type == Bullet.TypeEnum.Null)
                {
                    m_jumpTrack.UpdateTrack(status.jumpPower * _jumpScale, _inputVector.normalized, status.gravityScale * Maingame.gravity);
                }
                else
                {
                    // Bullet speed and gravity come from BulletManager; types that map to no
                    // bullet show the jump arc instead.
                    m_jumpTrack.UpdateTrack(BulletManager.BulletSpeedGravity(_type).x, _inputVector.normalized,BulletManager.BulletSpeedGravity(_type).y,1);
                }
            }
        }

        //長押しで一定方向にｶﾒﾗ移動させる処理
        if (m_tameTimer > 0.2)
        {
            // After 0.2 seconds of charging the camera shifts 180 units along the aim direction.
            cameraMoveVector = _inputVector.normalized * 180;
        }
        else
        {
            cameraMoveVector = Vector2.zero;
        }

        //ｼﾞｬﾝﾌﾟ情報ﾊﾞｯﾌｧﾘﾝｸﾞ時間のｶｳﾝﾄ
        m_jumpBufferingTime += Time.deltaTime;

        // Everything below only runs in the main game while playing or in the inventory screen.
        if (!m_isMaingame) { return; }
        if (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory) { return; }

        //常に一定ダメージを減らし続けるスキル
        if (status.skillNum[(int)ItemData.Skill.Loperious] > 0)
        {
            // Each Loperious copy fills the timer by 1 per second; passing 1 costs 1 HP and resets
            // the timer to 0, so two copies cost about 1 HP every half second.
            status.skillTimer[(int)ItemData.Skill.Loperious] += status.skillNum[(int)ItemData.Skill.Loperious] * Time.deltaTime;
            if (status.skillTimer[(int)ItemData.Skill.Loperious] > 1)
            {
                status.skillTimer[(int)ItemData.Skill.Loperious] = 0;
                UpdateHp(-1);
            }
        }
        //HP回復/hungry回復
        status.hpHeal += status.HPMax * status.HPhealSpeed * Time.deltaTime;
        // Regeneration is HPMax × HPhealSpeed per second, paid out in whole points; the pool is
        // discarded at full HP or zero hunger, e.g. HPMax 200 at 0.01 regains 2 HP per second.
        if (status.HP == status.HPMax || status.hunger == 0) { status.hpHeal = 0; }
        while (status.hpHeal >= 1)
        {
            UpdateHp(1);
            status.hpHeal--;
        }

        if (status.skillNum[(int)ItemData.Skill.SuperFamine] > 0&&!isCar)
        {
            // Hunger drains at hungerSpeed per second, twice as fast once hunger has reached 0,
            // one point at a time through the UI.
            status.hungerPoint += status.hungerSpeed * Time.deltaTime;
            if (status.hunger <= 0)
            {
                status.hungerPoint += status.hungerSpeed * Time.deltaTime * 1f;
            }
            while (status.hungerPoint >= 1)
            {
                statusUI.UpdateHunger(-1);
                status.hungerPoint--;
            }
        }
        if (status.skillNum[(int)ItemData.Skill.Ogrekami] > 0)
        {
            // The Ogrekami MP refills by 10 × healMp per second while in contact or falling,
            // doubled at zero hunger, e.g. healMp 1 gives 10 per second; it shares the hungerPoint
            // accumulator with the famine drain above.
            if (CheckGournd()||isFall)
            {
                status.hungerPoint += status.healMp * Time.deltaTime * 10f;
                if (status.hunger <= 0)
                {
                    status.hungerPoint += status.healMp * Time.deltaTime * 10f;
                }
                while (status.hungerPoint >= 1)
                {
                    statusUI.UpdateMP(1);
                    status.hungerPoint--;
                }
            }
        }

        // Distance for the battle log is recorded in thousands of world units.
        Maingame.I.battleLog.moveDistance += Vector2.Distance(transform.position, oldMovePos) / 1000f;

        oldMovePos = transform.position;
    }
    private void LateUpdate()
    {
        // After animation has set the main sprite, the second renderer copies its sprite and
        // visibility so that blinking and animation apply to both.
        spriteRenderer[1].sprite = spriteRenderer[0].sprite;
        spriteRenderer[1].enabled = spriteRenderer[0].enabled;
    }
    /// <summary>
    /// Position from the last step that was not stuck, used by the stuck check at the end of
    /// FixedUpdate.
    /// </summary>
    Vector2 OldPos;
    int posCount;
    /// <summary>
    /// 物理演算関連の処理
    /// </summary>
    private void FixedUpdate()
    {
        //下方向に重力をかける
        if (Input.GetMouseButton(0)&& state != StateEnum.Hang)
        {
              // Holding the mouse button lowers gravity to 80%, hanging reverses it to press the
              // player into the ceiling, and all cases scale by GameManager's timeScale and the
              // status gravityScale.
              rigbody.velocity += Vector2.down * (Maingame.gravity) * Time.deltaTime * GameManager.I.timeScale * status.gravityScale *0.8f;
        }
        else if (state == StateEnum.Hang)
        {
            rigbody.velocity += Vector2.down * (Maingame.gravity) * Time.deltaTime * GameManager.I.timeScale * -status.gravityScale;
        }
        else
        {
            rigbody.velocity += Vector2.down * (Maingame.gravity) * Time.deltaTime * GameManager.I.timeScale * status.gravityScale;
        }
        // The car skips wind, friction and the stuck check.
        if (isCar) { return; }
        if (GameManager.I.CheckMainGame())
        {
            if (Maingame.I.m_isEndChangeFloor)
            {
                if (Maingame.I.state == Maingame.StateEnum.Game || Maingame.I.state == Maingame.StateEnum.Inventory)
                {
                    //横・縦に風による力をかける
                    if (!m_isGround[2] && !m_isGround[3])
                    {
                        // Horizontal wind only pushes when no wall is touched, vertical wind only
                        // when neither floor nor ceiling is touched.
                        rigbody.velocity += Maingame.I.wind.x * Vector2.right * Time.deltaTime * GameManager.I.timeScale;
                    }
                    if (!m_isGround[0] && !m_isGround[1])
                    {
                        rigbody.velocity += Maingame.I.wind.y * Vector2.up * Time.deltaTime * GameManager.I.timeScale;
                    }
                }
            }

        }
        switch (state)
        {
            // On the ground a friction × dt share of velocity is removed each step, e.g. friction
            // 5 at a 0.02 s step removes 10%.
            case StateEnum.Ground:
                //移動地面とかで動く時に停止を緩やかにさせる
                rigbody.velocity -= rigbody.velocity * status.friction * Time.deltaTime;

                break;
            // On a wall, friction is halved while sliding down and quartered while moving up.
            case StateEnum.Cliff:
                //壁うち
                if (rigbody.velocity.y < 0)
                {
                    rigbody.velocity -= rigbody.velocity * status.friction * Time.deltaTime / 2;
                }
                else
                {
                    rigbody.velocity -= rigbody.velocity * status.friction * Time.deltaTime / 4;
                }
                break;
            case StateEnum.Hang:
                // Hanging stops horizontal motion completely.
                rigbody.velocity = new Vector2(0, rigbody.velocity.y);
                break;
        }
        //値のたすき
        if (Mathf.Abs(rigbody.velocity.x) < 1)
        {
			// Components below 1 unit/s snap to 0 so the body does not creep.
			rigbody.velocity = new Vector2(0, rigbody.velocity.y);
        }
        if (Mathf.Abs(rigbody.velocity.y) < 1)
        {
			rigbody.velocity = new Vector2(rigbody.velocity.x, 0);
        }
        //n10で移動量を0にするのを左右してる
        rigbody.velocity = Vector2.Lerp(rigbody.velocity, Vector2.zero, Time.deltaTime / 10);

        //1つ前のﾌﾚｰﾑとの移動量が0に近い場合状態で移動量が0に近い場合乱数で左右どちらかに動かす
        if (Vector2.Distance(OldPos, transform.position) < 1)
        {
            // If the player moved under 1 unit since the last step, moves slower than 1 and is not
            // on the ground for three steps in a row, a random ±10 sideways push is added; the
            // return skips the reset below, so the push repeats every step until it moves.
            if (rigbody.velocity.magnitude < 1&&state!=StateEnum.Ground)
            {
                posCount++;
                if (posCount >=3)
                {
					rigbody.velocity += Vector2.right * (Random.Range(0, 2) * 2 - 1) * 10;
					Debug.Log("kakari");
                    return;
                }
            }
        }
        // Any step that is not stuck resets the count and saves the position for the next
        // comparison.
        posCount = 0;
        OldPos = transform.position;

    }
}
