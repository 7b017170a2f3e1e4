using System;

/// <summary>
/// Serializable so Unity can show and save it as a field on components.
/// </summary>
[Serializable]
public class AttackStatus
{
    public enum OwnerEnum
    {
        Player,
        PlayerBullet,
        Enemy,
        EnemyBullet,
        Trap
    }

    public enum AbnormalEnum
    {
        /// <summary>
        /// The first member is 0, so an unset abnormalCondition field defaults to Null.
        /// </summary>
        Null,
        Poison,         //毒                    プレイヤー
        Paralysis,      //麻痺                  プレイヤー
        Silence,        //沈黙(アビリティ封印)   プレイヤー
        Blind,          //視界制限

        Fire,           //炎上

        AttackUp,       //ATK↑                 プレイヤー敵
        AttackDown,     //ATK↓                 プレイヤー敵

        DefenceUp,      //DEF↑                 プレイヤー
        DeffecneDown,   //DEF↓                 プレイヤー敵

        GravityUp,      //重力↑                プレイヤー敵
        GravityDown,    //重力↓                プレイヤー敵

        NoInventory,    //アイテム欄減少          プレイヤーダーリン

        SpeedUp,        //速さ↑                プレイヤー敵
        SpeedDown,      //速さ↓                プレイヤー敵

        HPHealUp,       //HP回復力↑             プレイヤー

        MiniMapWidthUp, //ミニマップ拡張          プレイヤー

        FrictionDown,   //摩擦低下              プレイヤー
        FrictionUp,     //摩擦上昇              プレイヤー

        Water,          //水面
        Air,            //空中

        Die             //死亡（敵には状態異常として付与しない）
    }

    public float attack;
    public int isBreak;
    public bool isDestroyTrap;
    public OwnerEnum owner;
    public bool isItemGet = false;              //アイテムをゲットしたかのフラグ
    public AbnormalEnum abnormalCondition;      //状態異常
    public float abnormalConditionTime;
    /// <summary>
    /// Fixed at 50 slots, with zero meaning an empty slot. ClearAttackID relies on this, so an ID
    /// of zero cannot be recorded.
    /// </summary>
    public int[] m_checkAttackID = new int[50];
    public bool isTame;
    public bool isBreakInvincible;

    /// <summary>
    /// isTame is not set here and stays false. m_checkAttackID comes from its field initializer as
    /// a fresh all-zero array per instance.
    /// </summary>
    public AttackStatus(float _attack, int _isBreak, OwnerEnum _type, bool _isItemGet, AbnormalEnum _AbnormalCondition, float _abnormalConditionTime, bool _isBreakInvincible, bool _isDestroyTrap)
    {
        attack = _attack;
        isBreak = _isBreak;
        owner = _type;
        isItemGet = _isItemGet;
        abnormalCondition = _AbnormalCondition;
        abnormalConditionTime = _abnormalConditionTime;
        isBreakInvincible = _isBreakInvincible;
        isDestroyTrap = _isDestroyTrap;
    }
}
