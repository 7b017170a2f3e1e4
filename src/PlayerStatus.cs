/*
 * Holds the player's stat data. PlayerInitStatus is one row of starting values, and PlayerStatus
 * keeps a static table of five rows plus public fields for live values. EnhanceInitStatus picks a
 * character's row by casting its enum to an index and copies that row's skills into a fresh
 * object. It then walks the character's enhance slots in CharaEnhance, reads each slot's saved
 * level through ES3, and uses the level to scale, add to or fill one field of the copy. The
 * finished copy is returned and the static table is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Serializable, so Unity can store instances and show them in the inspector.
/// </summary>
[System.Serializable]
public class PlayerInitStatus
{
    /// <summary>
    /// Fields are set in the constructor's parameter order, with two exceptions: tameTime comes
    /// from _tameJumpTime, and hungerPlusPoint has no parameter. hungerPlusPoint stays 0 unless it
    /// is set afterwards, as EnhanceInitStatus case 23 does.
    /// </summary>
    public int hp;
    public float attack;
    public float subAttack;
    public float magicAttack;
    public float deffence;
    public int jumpPower;
    public float friction;
    public float tameJumpScale;
    public float tameTime;
    public float luck;
    public float HPhealSpeed; //各キャラ固有
    public int jumpNumMax;
    public int extraLife;
    public int minimapWidth;
    public float comboTime;
    public float comboScale;
    public float lvPowerUpScale;
    public float nextExpScale;
    public int attackNumMax;
    public int inventorySize;
    public float attackRange;
    public float parryTime;
    public int hungerPlusPoint;
    /// <summary>
    /// The constructor replaces this 30-slot initializer with the caller's array itself rather than
    /// a copy, so each INITSTATUS row holds the array literal written in the table.
    /// </summary>
    public ItemData.Skill[] skillList = new ItemData.Skill[30];
    /// <summary>
    /// This is a plain positional copy of 22 numbers in a row. Two swapped arguments of the same
    /// type still compile, so each table row must be read against this exact order.
    /// </summary>
    public PlayerInitStatus(int _hp, float _attack, float _subAttack, float _magicAttack, float _deffence, int _jumpPower, float _friction, float _tameJumpScale, float _tameJumpTime, float _luck,
    float _HPhealSpeed, int _jumpNumMax, int _extraLife, int _minimapWidth, float _comboTime,
    float _comboScale, float _lvPowerUpScale, float _nextExpScale, int _attackNumMax, int _inventorySize,
    float _attackRange, float _parryTime, ItemData.Skill[] _skill)
    {
        hp = _hp;
        attack = _attack;
        subAttack = _subAttack;
        magicAttack = _magicAttack;
        deffence = _deffence;
        jumpPower = _jumpPower;
        friction = _friction;
        tameJumpScale = _tameJumpScale;
        tameTime = _tameJumpTime;
        luck = _luck;
        HPhealSpeed = _HPhealSpeed;
        jumpNumMax = _jumpNumMax;
        extraLife = _extraLife;
        minimapWidth = _minimapWidth;
        comboTime = _comboTime;
        comboScale = _comboScale;
        lvPowerUpScale = _lvPowerUpScale;
        nextExpScale = _nextExpScale;
        attackNumMax = _attackNumMax;
        inventorySize = _inventorySize;
        attackRange = _attackRange;
        parryTime = _parryTime;
        // This is a reference assignment, so later writes into skillList also land in the array
        // the caller passed in.
        skillList = _skill;
    }
}


[System.Serializable]
public class PlayerStatus
{
    /// <summary>
    /// These arrays are created at fixed lengths. An index outside 0-99 for allSkillList, outside
    /// 0-9 for SkillListInit, or outside 0-49 for the three arrays below throws.
    /// </summary>
    public ItemData.Skill[] allSkillList = new ItemData.Skill[100];
    public ItemData.Skill[] SkillListInit = new ItemData.Skill[10];
    public float[] skillTimer = new float[50];
    public int[] skillNum = new int[50];
    public float[] abnormalConditionTimer = new float[50];

    /// <summary>
    /// Starting values per character, read as INITSTATUS[(int)charaEnum], so the row order must
    /// match Player.CharaEnum's numeric values. Each row gives the 22 numbers in constructor order,
    /// then its skill array. For example, the row at index 2 starts with hp 200 and attack 10, uses
    /// HPhealSpeed 0.002 where the other rows use 0, and begins its skills with FoodPowerUp and
    /// Hunger. Unused skill slots hold ItemData.Skill.Null, which EnhanceInitStatus treats as free.
    /// </summary>
    public static List<PlayerInitStatus> INITSTATUS = new List<PlayerInitStatus>
    {
        new PlayerInitStatus
        (
            100,
            5.0f,
            5.0f,
            100.0f,
            10.0f,
            600,
            7.0f,
            1.5f,
            1.0f,
            5.0f,
            0.0f,
            1,
            0,
            1,
            5.0f,
            0.2f,
            0.2f,
            1.3f,
            1,
            20,
            8.0f,
            0.2f,
            new ItemData.Skill[]
            {
                ItemData.Skill.Parry,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
            }
        ),
        new PlayerInitStatus
        (
            80,
            0.0f,
            5.0f,
            80.0f,
            5.0f,
            500,
            6.0f,
            1.5f,
            1.5f,
            6.0f,
            0.0f,
            1,
            0,
            1,
            5.0f,
            0.1f,
            0.2f,
            1.3f,
            0,
            15,
            16.0f,
            0.0f,
            new ItemData.Skill[]
            {
                ItemData.Skill.AlwaysSubWepon,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
            }
        ),
        new PlayerInitStatus
        (
            200,
            10.0f,
            0.0f,
            0.0f,
            10.0f,
            600,
            6.0f,
            1.5f,
            1.0f,
            10.0f,
            0.002f,
            1,
            0,
            1,
            5.0f,
            0.3f,
            0.2f,
            1.3f,
            1,
            30,
            24.0f,
            0.0f,
            new ItemData.Skill[]
            {
                ItemData.Skill.FoodPowerUp,
                ItemData.Skill.Hunger,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
            }
        ),
        new PlayerInitStatus
        (
            100,
            10.0f,
            0.0f,
            100.0f,
            10.0f,
            600,
            7.0f,
            1.5f,
            1.0f,
            5.0f,
            0.0f,
            100,
            0,
            1,
            5.0f,
            0.2f,
            0.2f,
            1.3f,
            1,
            20,
            24.0f,
            0.0f,
            new ItemData.Skill[]
            {
                ItemData.Skill.ChangeOgre,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
            }
        ),
        new PlayerInitStatus
        (
            50,
            5.0f,
            5.0f,
            100.0f,
            10.0f,
            600,
            7.0f,
            1.5f,
            1.0f,
            5.0f,
            0.0f,
            1,
            0,
            1,
            5.0f,
            0.2f,
            0.2f,
            1.3f,
            1,
            20,
            8.0f,
            0.2f,
            new ItemData.Skill[]
            {
                ItemData.Skill.Parry,
                ItemData.Skill.Hang,
                ItemData.Skill.EnhanceSoul,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
                ItemData.Skill.Null,
            }
        ),
    };


    #region PlayerInitStatus
    /// <summary>
    /// Most stats come as an ...Init field paired with a working field of the same name. This class
    /// declares both halves of each pair but assigns neither.
    /// </summary>
    public float attackInit;
    public float attack;
    public float subAttackInit;
    public float subAttack;
    public float magicAttackInit;
    public float magicAttack;
    public float deffenceInit;
    public float deffence;
    public int HP;
    public int HPMaxInit;
    public int HPMax;
    public float HPhealSpeedInit;
    public float HPhealSpeed;
    public float jumpPowerInit;
    public float jumpPower;
    public float frictionInit;
    public float friction;
    public float luck;
    public float luckInit;
    public int Lv;
    public float LvPowerUpScale;
    public int nextExpInit;
    /// <summary>
    /// nextExp is a float while nextExpInit is an int, so a requirement scaled by nextExpScale can
    /// hold fractions.
    /// </summary>
    public float nextExp;
    public float nextExpScale;
    public int jumpNum;
    public int jumpNumMaxInit;
    public int jumpNumMax;    //2段ジャンプが可能なら2になる
    public float gravityScale;
    public int attackNumMax;
    public int attackNumMaxInit;
    public int InventorySize;
    public int InventorySizeInit;
    public int extraLife;
    public AttackStatus.AbnormalEnum subAbnormal;
    public float subAbnormalTime;
    public int hungetPlusPoint;
    public float hungerSpeed;
    public float hungerSpeedInit;
    public float hungerPoint;
    public int hunger;
    public int hungerOld;
    public float hpHeal;
    public float ComboTime;
    public float ComboTimeInit;
    public float ComboScale;
    public float ComboScaleInit;
    public float tameTime;
    public float tameTimeInit;
    public float tameJumpScale;
    public int minimapWidthInit;
    public int minimapWidth;
    public float attackRangeInit;
    public float attackRange;
    public int boxKeyNum;
    public int doorKeyNum;
    public float parryTime;
    public float parryTimeInit;
    public float o2;    //プレイヤーの酸素残量　0～100までの値
    public int ogreMp;
    public float healMp;
    public float fire;

    /// <summary>
    /// Builds a new PlayerInitStatus for one character from its INITSTATUS row and its saved
    /// enhance levels. Every numeric field starts at zero, and slot e of that character's
    /// enhanceStatus array fills the field handled by case e. A field whose slot index does not
    /// exist in that array stays zero, and slots past 24 are read but match no case. Save data is
    /// read through ES3 on every call and nothing is cached.
    /// </summary>
    public PlayerInitStatus EnhanceInitStatus(Player.CharaEnum _charaEnum)
    {
        // The same index selects the row in both INITSTATUS and CharaEnhance.ENHANCESTATUS. An
        // enum value past the last INITSTATUS row throws.
        int _chara = (int)_charaEnum;
        // All-zero placeholder; the trailing numbers label constructor positions, not field
        // meanings. The skill array is a fresh 30-slot one, so the writes below never reach the
        // static table.
        PlayerInitStatus newInit = new PlayerInitStatus(
            0, //0
            0.0f, //1
            0.0f, //2
            0.0f, //3
            0.0f, //4
            0, //5
            0.0f, //6
            0.0f, //7
            0.0f, //8
            0.0f, //9
            0.0f, //10
            0, //11
            0, //12
            0, //13
            0.0f, //14
            0.0f, //15
            0.0f, //16
            0.0f, //17
            0, //18
            0, //19
            0.0f,
            0.0f,
            new ItemData.Skill[30]);
        // Copies element by element instead of sharing the row's array. Cases 21 and 22 overwrite
        // Null slots, and with a shared reference those skills would be written into INITSTATUS
        // for every later call. Only the first 30 entries of the row are copied.
        for (int i = 0; i < newInit.skillList.Length; i++)
        {
            newInit.skillList[i] = INITSTATUS[_chara].skillList[i];
        }
        // Cases 21 and 22 both reuse this as the number of skills to add.
        int check;
        for (int e = 0; e < CharaEnhance.ENHANCESTATUS[_chara].enhanceStatus.Length; e++)
        {
            // The save key is built only when the slot's enhance entry is positive; for character
            // 2, slot 0 gives "chara2Enhance0". Otherwise the key "n" is read, and with nothing
            // saved under it ES3 returns the default 0, so the multiplier is 1.0 and the base
            // value passes through unchanged.
            string str = "n";
            if(CharaEnhance.ENHANCESTATUS[_chara].enhanceStatus[e] > 0)
            {
                str = "chara" + _chara + "Enhance" + e;
            }
            // The slot index selects the field. Percentage slots multiply the base by 1 + 0.1 per
            // level, and count slots add the level directly.
            switch (e)
            {
                case 0:
                    // With base hp 100 at level 3, the result is 100 * 1.3 = 130, and
                    // Mathf.RoundToInt turns the float back into the int field.
                    newInit.hp = Mathf.RoundToInt(INITSTATUS[_chara].hp * (ES3.Load<int>(str, 0) * 0.1f + 1.0f));
                    break;
                case 1:
                    newInit.attack = INITSTATUS[_chara].attack * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 2:
                    newInit.subAttack = INITSTATUS[_chara].subAttack * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 3:
                    newInit.magicAttack = INITSTATUS[_chara].magicAttack * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 4:
                    newInit.deffence = INITSTATUS[_chara].deffence * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 5:
                    // jumpPower grows 5% per level instead of 10%: base 600 at level 2 gives 600 *
                    // 1.1 = 660.
                    newInit.jumpPower = Mathf.RoundToInt(INITSTATUS[_chara].jumpPower * (ES3.Load<int>(str, 0) * 0.05f + 1.0f));
                    break;
                case 6:
                    newInit.friction = INITSTATUS[_chara].friction * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 7:
                    newInit.tameJumpScale = INITSTATUS[_chara].tameJumpScale * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 8:
                    // tameTime is divided, so higher levels shorten it: base 1.5 at level 5 gives
                    // 1.5 / 1.5 = 1.0.
                    newInit.tameTime = INITSTATUS[_chara].tameTime / (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 9:
                    newInit.luck = INITSTATUS[_chara].luck * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 10:
                    newInit.HPhealSpeed = INITSTATUS[_chara].HPhealSpeed * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 11:
                    // Counts add the raw level, so base jumpNumMax 1 at level 1 becomes 2.
                    newInit.jumpNumMax = INITSTATUS[_chara].jumpNumMax + ES3.Load<int>(str, 0);
                    break;
                case 12:
                    newInit.extraLife = INITSTATUS[_chara].extraLife + ES3.Load<int>(str, 0);
                    break;
                case 13:
                    newInit.minimapWidth = INITSTATUS[_chara].minimapWidth + ES3.Load<int>(str, 0);
                    break;
                case 14:
                    newInit.comboTime = INITSTATUS[_chara].comboTime * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 15:
                    newInit.comboScale = INITSTATUS[_chara].comboScale * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 16:
                    newInit.lvPowerUpScale = INITSTATUS[_chara].lvPowerUpScale * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 17:
                    newInit.nextExpScale = INITSTATUS[_chara].nextExpScale * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
                case 18:
                    newInit.attackNumMax = INITSTATUS[_chara].attackNumMax + ES3.Load<int>(str, 0);
                    break;
                case 19:
                    newInit.inventorySize = INITSTATUS[_chara].inventorySize + ES3.Load<int>(str, 0);
                    break;
                case 20:
                    // The value is rounded to a whole number before being stored in the float
                    // field; base 8.0 at level 1 gives 8.8, which is stored as 9.
                    newInit.attackRange = Mathf.RoundToInt(INITSTATUS[_chara].attackRange * (ES3.Load<int>(str, 0) * 0.1f + 1.0f));
                    break;
                case 21:
                    //PlayerのSkillList（ItemData.Skill）の一番最初にある空のやつを任意の値で埋める
                    check = ES3.Load<int>(str, 0);
                    // Each level runs one pass that scans from slot 0, fills the first Null slot
                    // with AlwaysSubWepon and stops. For character 0, whose row starts Parry,
                    // Null, ..., level 2 fills slots 1 and 2. A pass that finds no Null slot
                    // changes nothing.
                    for(int i = 0; i < check; i++)
                    {
                        for (int i2 = 0; i2 < newInit.skillList.Length; i2++)
                        {
                            if(newInit.skillList[i2] == ItemData.Skill.Null)
                            {
                                newInit.skillList[i2] = ItemData.Skill.AlwaysSubWepon;
                                break;
                            }
                        }
                    }
                    break;
                case 22:
                    // This uses the same first-free-slot fill as case 21, but with FoodPowerUp.
                    // Case 21 runs earlier in the loop, so its skills take the lower free slots.
                    check = ES3.Load<int>(str, 0);
                    for (int i = 0; i < check; i++)
                    {
                        for (int i2 = 0; i2 < newInit.skillList.Length; i2++)
                        {
                            if (newInit.skillList[i2] == ItemData.Skill.Null)
                            {
                                newInit.skillList[i2] = ItemData.Skill.FoodPowerUp;
                                break;
                            }
                        }
                    }
                    break;
                case 23:
                    // Unlike the other slots, this ignores the table and gives 10 points per
                    // level, so level 2 gives 20.
                    newInit.hungerPlusPoint = ES3.Load<int>(str, 0) * 10;
                    break;
                case 24:
                    // Because this is a product, a row whose base parryTime is 0 stays 0 at any
                    // level.
                    newInit.parryTime = INITSTATUS[_chara].parryTime * (ES3.Load<int>(str, 0) * 0.1f + 1.0f);
                    break;
            }
        }
        return newInit;
    }
    #endregion
}
