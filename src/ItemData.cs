using UnityEngine;

/// <summary>
/// One entry of the item table in ItemDataBase: the fixed values of an item kind. What a single
/// picked-up item carries (level, curse, skills, uses) lives in ItemStatus instead.
/// </summary>
[System.Serializable]
public class ItemData
{
    /// <summary>
    /// Kinds of item. The value is used as an index: Maingame.isJudge and Maingame.isCurse hold
    /// 15 entries, so every kind that has entries in the table must stay below 15, and the drop
    /// weights in Inventory.DropItem are read by this order (wepon 10, armor 10, subWepon 50,
    /// food 100, herb 0, stick 0, accessorie 30, scroll 100). The first eight kinds are the ones
    /// that can be unidentified or cursed. Null, herb_lv3 and herb_lv5 have no table entries.
    /// </summary>
    public enum TypeEnum
    {
        wepon,
        armor,
        subWepon,
        food,
        herb,
        stick,
        accessorie,
        scroll,
        Key,
        BoxKey,
        Exit,
        Light,
        Money,
        Village,
        herb_lv3,
        herb_lv5,
        Null,
    }

    /// <summary>
    /// Skills that items and characters give. Null must stay first (value 0): an empty skill slot
    /// is Null, and random skills are drawn from 1 upwards. PlayerStatus.skillNum has 50 slots, so
    /// there must be fewer than 50 values. The localized name and description are read with the
    /// keys "SkillName" + name and "SkillEx" + name.
    /// </summary>
    public enum Skill
    {
        Null,
        PowerUp,
        PowerDown,
        MagicUp,
        ThrowUp,
        HPUp,
        HpDecrease,
        FrictionUp,
        GravityDown,
        AttackNumUp,
        InventorySizeUp,
        HPHealUp,
        HungerSpeedDown,
        HungerSpeedUp,
        ComboTimeUp,
        ComboTimeDown,
        ComboScaleUp,
        ComboScaleDown,
        TameSpeedUp,
        minimapWidthUp,
        ExpUp,
        ItemEffectUp,
        AbnormalResistance,
        PoisonResistance,
        ParalysisResistance,
        ConditionAstringent,
        ConditionGrenade,
        SoulEnhance,
        //ここから下はキャラクター固有のスキルなので装備品には付かない
        Parry,
        Hang,
        EnhanceSoul,
        AlwaysSubWepon,
        FoodPowerUp,
        Hunger,
        SuperFamine,
        ChangeOgre,
        Ogrekami,
        MagicMaster,
        MagicPowerCharge,
        HandyMagic,
        SoundWaveCross,
        Loperious,
    }

    //スキルが出現するステージ（0～10）
    static readonly bool[] SKILL_ALL = { true, true, true, true, true, true, true, true, true, true, true };
    static readonly bool[] SKILL_LATE = { false, false, false, true, true, true, true, true, true, true, true };
    static readonly bool[] SKILL_NONE = { false, false, false, false, false, false, false, false, false, false, false };

    /// <summary>
    /// Whether a skill may be drawn for a dropped weapon or armour, read as
    /// AppearanceSkill[(int)skill][stageNum]. One row per Skill value, in enum order; each row has
    /// a column for stages 0 to 10 (DropItem reads stages above 10 from column 9).
    /// </summary>
    public static bool[][] AppearanceSkill = new bool[][]
    {
        SKILL_NONE, //Null
        SKILL_ALL,  //PowerUp
        SKILL_ALL,  //PowerDown
        SKILL_ALL,  //MagicUp
        SKILL_ALL,  //ThrowUp
        SKILL_ALL,  //HPUp
        SKILL_ALL,  //HpDecrease
        SKILL_ALL,  //FrictionUp
        SKILL_ALL,  //GravityDown
        SKILL_LATE, //AttackNumUp
        SKILL_LATE, //InventorySizeUp
        SKILL_ALL,  //HPHealUp
        SKILL_ALL,  //HungerSpeedDown
        SKILL_ALL,  //HungerSpeedUp
        SKILL_ALL,  //ComboTimeUp
        SKILL_ALL,  //ComboTimeDown
        SKILL_ALL,  //ComboScaleUp
        SKILL_ALL,  //ComboScaleDown
        SKILL_ALL,  //TameSpeedUp
        SKILL_ALL,  //minimapWidthUp
        SKILL_ALL,  //ExpUp
        SKILL_LATE, //ItemEffectUp
        SKILL_ALL,  //AbnormalResistance
        SKILL_ALL,  //PoisonResistance
        SKILL_ALL,  //ParalysisResistance
        SKILL_ALL,  //ConditionAstringent
        SKILL_LATE, //ConditionGrenade
        SKILL_LATE, //SoulEnhance
        SKILL_NONE, //Parry
        SKILL_NONE, //Hang
        SKILL_NONE, //EnhanceSoul
        SKILL_NONE, //AlwaysSubWepon
        SKILL_NONE, //FoodPowerUp
        SKILL_NONE, //Hunger
        SKILL_NONE, //SuperFamine
        SKILL_NONE, //ChangeOgre
        SKILL_NONE, //Ogrekami
        SKILL_NONE, //MagicMaster
        SKILL_NONE, //MagicPowerCharge
        SKILL_NONE, //HandyMagic
        SKILL_NONE, //SoundWaveCross
        SKILL_NONE, //Loperious
    };

    public int id;
    /// <summary>
    /// Name key: looked up by ItemDataBase.ItemKeyToID, compared by the item effects, and used as
    /// the localization key of the name (and itemKey + "ex" of the description).
    /// </summary>
    public string itemKey;
    public TypeEnum type;
    /// <summary>
    /// One flag per Player.CharaEnum value: whether that character can equip or use the item.
    /// </summary>
    public bool[] isUse;
    /// <summary>
    /// One flag per stage number: whether the item can be drawn on that stage. Stages past the end
    /// of the array draw by type only.
    /// </summary>
    public bool[] arrivalStage;
    /// <summary>
    /// Shop price (per use for sub-weapons); for money, the amount it is worth.
    /// </summary>
    public int price;
    public int iconNum;
    public int subWeponIconNum;

    public float attack;
    public float subAttack;
    public float magic;
    public float defense;
    public float luck;
    public float jumpPower;
    public float friction;
    public int jumpNumMax;
    public int attackNumMax;
    public float attackRange;
    /// <summary>
    /// Fixed skills of the item kind, added on top of the skills the single item carries.
    /// </summary>
    public Skill[] SkillList;
    public AttackStatus.AbnormalEnum Abnormal;
    public float AbnormalTime;

    //武器の見た目
    public Color effectColor;
    public int weponSpriteNum;
    public int effectSpriteNum;
    /// <summary>
    /// Extra numbers of a weapon. For the Magician: otherNum0 adds to ogreMp, otherNum1 to healMp,
    /// otherNum2 picks the animator controller.
    /// </summary>
    public float otherNum0;
    public float otherNum1;
    public float otherNum2;

    public ItemData(int _id, string _itemKey, TypeEnum _type, bool[] _isUse, bool[] _arrivalStage, int _price, int _iconNum, int _subWeponIconNum,
        float _attack = 0, float _subAttack = 0, float _magic = 0, float _defense = 0,
        float _luck = 0, float _jumpPower = 0, float _friction = 0,
        int _jumpNumMax = 0, int _attackNumMax = 0, float _attackRange = 0,
        Skill[] _skillList = null,
        AttackStatus.AbnormalEnum _abnormal = AttackStatus.AbnormalEnum.Null, float _abnormalTime = 0,
        Color? _effectColor = null, int _weponSpriteNum = 0, int _effectSpriteNum = 0,
        float _otherNum0 = 0, float _otherNum1 = 0, float _otherNum2 = 0)
    {
        id = _id;
        itemKey = _itemKey;
        type = _type;
        isUse = _isUse;
        arrivalStage = _arrivalStage;
        price = _price;
        iconNum = _iconNum;
        subWeponIconNum = _subWeponIconNum;
        attack = _attack;
        subAttack = _subAttack;
        magic = _magic;
        defense = _defense;
        luck = _luck;
        jumpPower = _jumpPower;
        friction = _friction;
        jumpNumMax = _jumpNumMax;
        attackNumMax = _attackNumMax;
        attackRange = _attackRange;
        //スキル無しは空の配列
        SkillList = _skillList ?? new Skill[0];
        Abnormal = _abnormal;
        AbnormalTime = _abnormalTime;
        effectColor = _effectColor ?? Color.white;
        weponSpriteNum = _weponSpriteNum;
        effectSpriteNum = _effectSpriteNum;
        otherNum0 = _otherNum0;
        otherNum1 = _otherNum1;
        otherNum2 = _otherNum2;
    }
}
