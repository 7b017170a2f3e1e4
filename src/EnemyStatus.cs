/// <summary>
/// Holds one enemy definition together with its runtime combat values, and is serializable so Unity
/// can store and show it. The constructor fills only the base figures: attack, max HP and speed go
/// into their Init fields. Attack, HPMax, HP, speed, Lv and id keep their default of zero until
/// other code sets them. Unless a caller passes others, the optional parameters give no abnormal
/// condition, a five second condition time, isEnemy true and a Null fixed drop type.
/// </summary>
[System.Serializable]
public class EnemyStatus
{
    public int enemyDataBaseID;
    public int id;
    public float attackInit;
    public float attack;
    public string enemyName;
    public bool isList;
    public bool isBoss;
    public TypeEnum type;
    public int HP;
    public int HPMaxInit;
    public int HPMax;
    public int Lv;
    public float LvPowerUpScalse;
    public float speed;
    public float speedInit;
    public float gravityScale;
    public float exp;
    public float itemDrop;
    public UnityEngine.Vector2Int hpBarPos;

    public AttackStatus.AbnormalEnum abnormalCondition;
    public float abnormalConditionTime;
    /// <summary>
    /// Fifty timer slots are allocated for every instance, whatever the enum holds, so an index
    /// above 49 throws.
    /// </summary>
    public float[] abnormalConditionTimer = new float[50];
    public bool isEnemy;
    public string fixedDropItemName;
    public ItemData.TypeEnum fixedDropItemType;

    public EnemyStatus(int _id, string _enemyName, bool _isList, TypeEnum _type, bool _isBoss, float _attack, int _HPMax, float _lvPowerUpScalse, float _speed, float _gravityScale, int _exp, float _itemDrop, UnityEngine.Vector2Int _hpBarPos, AttackStatus.AbnormalEnum _abnormalCondition = AttackStatus.AbnormalEnum.Null, float _abnormalConditionTime = 5, bool _isEnemy = true, string _fixedDropItemName = "", ItemData.TypeEnum _fixedDropItemType = ItemData.TypeEnum.Null)
    {
        // The id argument goes to enemyDataBaseID, and the id field itself is left at zero here.
        enemyDataBaseID = _id;
        enemyName = _enemyName;
        isList = _isList;
        type = _type;
        isBoss = _isBoss;
        attackInit = _attack;
        HPMaxInit = _HPMax;
        LvPowerUpScalse = _lvPowerUpScalse;
        speedInit = _speed;
        gravityScale = _gravityScale;
        // The int exp argument is widened to float on assignment.
        exp = _exp;
        itemDrop = _itemDrop;
        hpBarPos = _hpBarPos;
        abnormalCondition = _abnormalCondition;
        abnormalConditionTime = _abnormalConditionTime;
        isEnemy = _isEnemy;
        fixedDropItemName = _fixedDropItemName;
        fixedDropItemType = _fixedDropItemType;
    }

    public enum TypeEnum
    {
        Fly0,
        Fly1,
        Fly2,
        Hung0,
        Hung1,
        Hung2,
        Kite,
        KiteChild,
        Cliff0,
        Cliff1,
        Cliff2,
        Parachute0,
        Parachute1,
        Parachute2,
        Fire0,
        Fire1,
        Fire2,
        Box0,
        Box1,
        Box2,
        Shot0,
        Shot1,
        Shot2,
        Chop0,
        Chop1,
        Chop2,
        Arrow0,
        Arrow1,
        Arrow2,
        Boss1,
        Boss2,
        Boss2Right,
        Boss2Left,
        Boss2Body,
        Boss2Neck,
        Boss2RightArm,
        Boss2LeftArm,
        Boss2Head,
        BossSnow,
        BossBat,
        BossBatHead,
        BossFestival,
        BossFestivalCar,
        BossCrabBody,
        BossCrabHead,
        BossCrabLeg,
        BossCrabHand,
        BossMoss,
        BossMossHandS,
        BossMossHandL,
    }
}
