/*
 * Holds the fixed table of every item kind, as a static list built once by field initializers,
 * together with a lookup from name key to table position. Picked-up and dropped items carry only a
 * position in this list, and other code reads the kind's stats, icons, use flags and stage flags
 * back through ItemDataBase.data[position]. The character flags and stage flags are shared arrays
 * that many entries point at, so each entry's isUse and arrivalStage refer to the same array
 * object as every other entry built from the same row. The data list is static and needs no
 * instance, but ItemKeyToID is an instance method and is reached through I.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDataBase : MonoBehaviour
{
    /// <summary>
    /// Cached instance, filled by whichever comes first: Awake, or the first read of I.
    /// </summary>
    private static ItemDataBase m_I;
    /// <summary>
    /// On first access this finds the object by the exact name "ItemDataBase", as EnemyDataBase
    /// does.
    /// </summary>
    public static ItemDataBase I
    {
        get
        {
            // This uses Unity's overloaded bool test on Object, so a destroyed instance counts as
            // absent as well as a null one, and the next read searches the scene again.
            if (!m_I)
            {
                // GameObject.Find only returns active objects, so the object named ItemDataBase
                // must be active when this first runs. When nothing is found, Find gives null and
                // the GetComponent call on it throws.
                m_I = GameObject.Find("ItemDataBase").GetComponent<ItemDataBase>();
            }
            // Later reads skip the scene search and return the cached instance until it is
            // destroyed.
            return m_I;
        }
    }
    void Awake()
    {
        if (!m_I)
        {
            // Because the table is static, whichever instance is cached here makes no difference
            // to data; it only decides which object ItemKeyToID runs on.
            m_I = this;
        }
    }

    //装備・使用できるキャラクター（Player.CharaEnumの順：Ninja, Geisya, Musya, Magician, Master）
    static readonly bool[] USE_ALL = { true, true, true, true, true };
    /// <summary>
    /// Ninja and Master share the sword weapons, so both of their columns are true here. Every row
    /// must keep five entries because ItemData.isUse is indexed by the character value.
    /// </summary>
    static readonly bool[] USE_SWORD = { true, false, false, false, true };
    /// <summary>
    /// Used by Geisya's instrument weapons, so only the second column is true.
    /// </summary>
    static readonly bool[] USE_GEISYA = { false, true, false, false, false };
    /// <summary>
    /// Used by Musya's polearm and hammer weapons, so only the third column is true.
    /// </summary>
    static readonly bool[] USE_MUSYA = { false, false, true, false, false };
    /// <summary>
    /// Used by the Magician's book weapon and by the paper sub-weapon, so only the fourth column is
    /// true.
    /// </summary>
    static readonly bool[] USE_MAGICIAN = { false, false, false, true, false };

    //出現するステージ（ステージ0～7）
    static readonly bool[] STAGE_ALL = { true, true, true, true, true, true, true, true };
    /// <summary>
    /// Drawable from stage 3 onward. For example, STAGE_MID[2] is false and STAGE_MID[4] is true,
    /// so an entry built with it first appears on stage 3. Every row has eight columns, so stages 8
    /// and above fall past the end of these arrays.
    /// </summary>
    static readonly bool[] STAGE_MID = { false, false, false, true, true, true, true, true };
    /// <summary>
    /// Drawable only on stages 5 to 7. The strongest ordinary weapons and the largest sub-weapon
    /// use it.
    /// </summary>
    static readonly bool[] STAGE_LATE = { false, false, false, false, false, true, true, true };
    /// <summary>
    /// Never drawn by stage. Money, keys, exits, torches, villagers and the legendary weapons use
    /// this row, so they appear only where other code places them. Changing an element of any of
    /// these arrays at runtime would change it for every entry sharing that array.
    /// </summary>
    static readonly bool[] STAGE_NONE = { false, false, false, false, false, false, false, false };

    /// <summary>
    /// Static initializers run in textual order, so this counter is 0 when data is built. Each
    /// entry must take m_num++ exactly once and in list order, and then the counter ends equal to
    /// data.Count.
    /// </summary>
    static int m_num = 0;

    /// <summary>
    /// Each entry takes m_num++ as its id, so ids match list positions, and ItemStatus stores
    /// that position as itemDataBaseID. Inserting or removing an entry shifts every later id and
    /// breaks saved items. Arguments after the icon numbers are named; the rest stay 0.
    /// iconNum indexes Inventory's item sprites after one placeholder per TypeEnum value;
    /// subWeponIconNum indexes the small icons after the three placeholders for unidentified
    /// scroll, herb and food.
    /// </summary>
    public static List<ItemData> data = new List<ItemData>()
    {
            new ItemData(m_num++, "1文", ItemData.TypeEnum.Money, USE_ALL, STAGE_NONE, 1, 17, 3),
            new ItemData(m_num++, "小判", ItemData.TypeEnum.Money, USE_ALL, STAGE_NONE, 10, 18, 4),
            new ItemData(m_num++, "扉の鍵", ItemData.TypeEnum.Key, USE_ALL, STAGE_NONE, 0, 19, 5),
            new ItemData(m_num++, "箱の鍵", ItemData.TypeEnum.BoxKey, USE_ALL, STAGE_NONE, 0, 20, 6),
            new ItemData(m_num++, "出口", ItemData.TypeEnum.Exit, USE_ALL, STAGE_NONE, 0, 21, 7),
            new ItemData(m_num++, "出口鍵", ItemData.TypeEnum.Exit, USE_ALL, STAGE_NONE, 0, 22, 8),
            new ItemData(m_num++, "松明", ItemData.TypeEnum.Light, USE_ALL, STAGE_NONE, 0, 23, 9),
            new ItemData(m_num++, "村人", ItemData.TypeEnum.Village, USE_ALL, STAGE_NONE, 0, 24, 10),
            new ItemData(m_num++, "忍者刀", ItemData.TypeEnum.wepon, USE_SWORD, STAGE_ALL, 50, 25, 11,
                _attack: 6,
                _subAttack: 1,
                _weponSpriteNum: 0,
                _effectSpriteNum: 0),
            new ItemData(m_num++, "打刀", ItemData.TypeEnum.wepon, USE_SWORD, STAGE_ALL, 80, 26, 12,
                _attack: 8,
                _weponSpriteNum: 1,
                _effectSpriteNum: 0),
            new ItemData(m_num++, "死神の鎌", ItemData.TypeEnum.wepon, USE_SWORD, STAGE_MID, 200, 27, 13,
                _attack: 12,
                _abnormal: AttackStatus.AbnormalEnum.Paralysis,
                _abnormalTime: 2,
                _effectColor: new Color(0.6f, 0.2f, 0.8f, 1.0f),
                _weponSpriteNum: 2,
                _effectSpriteNum: 1),
            new ItemData(m_num++, "血呑", ItemData.TypeEnum.wepon, USE_SWORD, STAGE_LATE, 300, 28, 14,
                _attack: 15,
                _abnormal: AttackStatus.AbnormalEnum.Poison,
                _abnormalTime: 5,
                _effectColor: new Color(1.0f, 0.2f, 0.2f, 1.0f),
                _weponSpriteNum: 3,
                _effectSpriteNum: 1),
            new ItemData(m_num++, "伝説の剣", ItemData.TypeEnum.wepon, USE_SWORD, STAGE_NONE, 1000, 29, 15,
                _attack: 20,
                _skillList: new ItemData.Skill[] { ItemData.Skill.PowerUp },
                _effectColor: new Color(1.0f, 0.85f, 0.3f, 1.0f),
                _weponSpriteNum: 4,
                _effectSpriteNum: 2),
            new ItemData(m_num++, "三味線", ItemData.TypeEnum.wepon, USE_GEISYA, STAGE_ALL, 50, 30, 16,
                _attack: 5,
                _magic: 5,
                _weponSpriteNum: 5,
                _effectSpriteNum: 3),
            new ItemData(m_num++, "鼓", ItemData.TypeEnum.wepon, USE_GEISYA, STAGE_ALL, 80, 31, 17,
                _attack: 7,
                _magic: 5,
                _weponSpriteNum: 6,
                _effectSpriteNum: 3),
            new ItemData(m_num++, "紫檀の三味線", ItemData.TypeEnum.wepon, USE_GEISYA, STAGE_MID, 200, 32, 18,
                _attack: 10,
                _magic: 10,
                _weponSpriteNum: 7,
                _effectSpriteNum: 3),
            new ItemData(m_num++, "琵琶", ItemData.TypeEnum.wepon, USE_GEISYA, STAGE_LATE, 300, 33, 19,
                _attack: 13,
                _magic: 15,
                _weponSpriteNum: 8,
                _effectSpriteNum: 3),
            new ItemData(m_num++, "伝説の三味線", ItemData.TypeEnum.wepon, USE_GEISYA, STAGE_NONE, 1000, 34, 20,
                _attack: 18,
                _magic: 20,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ThrowUp },
                _effectColor: new Color(1.0f, 0.85f, 0.3f, 1.0f),
                _weponSpriteNum: 9,
                _effectSpriteNum: 2),
            new ItemData(m_num++, "槍", ItemData.TypeEnum.wepon, USE_MUSYA, STAGE_ALL, 60, 35, 21,
                _attack: 7,
                _attackRange: 3,
                _weponSpriteNum: 10,
                _effectSpriteNum: 4),
            new ItemData(m_num++, "大薙刀", ItemData.TypeEnum.wepon, USE_MUSYA, STAGE_MID, 150, 36, 22,
                _attack: 10,
                _attackRange: 5,
                _weponSpriteNum: 11,
                _effectSpriteNum: 4),
            new ItemData(m_num++, "大金槌", ItemData.TypeEnum.wepon, USE_MUSYA, STAGE_MID, 200, 37, 23,
                _attack: 14,
                _attackRange: 2,
                _weponSpriteNum: 12,
                _effectSpriteNum: 4),
            new ItemData(m_num++, "戦斧", ItemData.TypeEnum.wepon, USE_MUSYA, STAGE_LATE, 300, 38, 24,
                _attack: 16,
                _attackRange: 2,
                _weponSpriteNum: 13,
                _effectSpriteNum: 4),
            new ItemData(m_num++, "伝説の薙刀", ItemData.TypeEnum.wepon, USE_MUSYA, STAGE_NONE, 1000, 39, 25,
                _attack: 20,
                _attackRange: 6,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ComboScaleUp },
                _effectColor: new Color(1.0f, 0.85f, 0.3f, 1.0f),
                _weponSpriteNum: 14,
                _effectSpriteNum: 2),
            new ItemData(m_num++, "魔術の書", ItemData.TypeEnum.wepon, USE_MAGICIAN, STAGE_ALL, 80, 40, 26,
                _attack: 5,
                _magic: 20,
                _weponSpriteNum: 15,
                _effectSpriteNum: 5),
            new ItemData(m_num++, "赤い襟巻", ItemData.TypeEnum.armor, USE_ALL, STAGE_ALL, 50, 41, 27,
                _defense: 5),
            new ItemData(m_num++, "青い襟巻", ItemData.TypeEnum.armor, USE_ALL, STAGE_MID, 120, 42, 28,
                _defense: 10),
            new ItemData(m_num++, "苦無", ItemData.TypeEnum.subWepon, USE_ALL, STAGE_ALL, 5, 43, 29,
                _subAttack: 10),
            new ItemData(m_num++, "長苦無", ItemData.TypeEnum.subWepon, USE_ALL, STAGE_MID, 8, 44, 30,
                _subAttack: 15),
            new ItemData(m_num++, "手裏剣", ItemData.TypeEnum.subWepon, USE_ALL, STAGE_ALL, 6, 45, 31,
                _subAttack: 12),
            new ItemData(m_num++, "巨大手裏剣", ItemData.TypeEnum.subWepon, USE_ALL, STAGE_LATE, 10, 46, 32,
                _subAttack: 20),
            new ItemData(m_num++, "式札", ItemData.TypeEnum.subWepon, USE_MAGICIAN, STAGE_ALL, 5, 47, 33,
                _subAttack: 5,
                _magic: 10),
            new ItemData(m_num++, "兵糧丸", ItemData.TypeEnum.food, USE_ALL, STAGE_ALL, 30, 48, 34),
            new ItemData(m_num++, "握り飯", ItemData.TypeEnum.food, USE_ALL, STAGE_ALL, 50, 49, 35),
            new ItemData(m_num++, "腐った握り飯", ItemData.TypeEnum.food, USE_ALL, STAGE_ALL, 5, 50, 36),
            new ItemData(m_num++, "寿司", ItemData.TypeEnum.food, USE_ALL, STAGE_MID, 150, 51, 37),
            new ItemData(m_num++, "てんぷら", ItemData.TypeEnum.food, USE_ALL, STAGE_ALL, 80, 52, 38),
            new ItemData(m_num++, "飴", ItemData.TypeEnum.food, USE_ALL, STAGE_ALL, 40, 53, 39),
            new ItemData(m_num++, "高麗人参", ItemData.TypeEnum.food, USE_ALL, STAGE_ALL, 60, 54, 40),
            new ItemData(m_num++, "火遁の巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 100, 55, 41),
            new ItemData(m_num++, "雷遁の巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 120, 56, 42),
            new ItemData(m_num++, "変わり身の巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 200, 57, 43),
            new ItemData(m_num++, "金縛りの巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 100, 58, 44),
            new ItemData(m_num++, "自縛の巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 20, 59, 45),
            new ItemData(m_num++, "鑑定の巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 80, 60, 46),
            new ItemData(m_num++, "鷹見の巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 60, 61, 47),
            new ItemData(m_num++, "厄祓いの巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 100, 62, 48),
            new ItemData(m_num++, "導きの巻物", ItemData.TypeEnum.scroll, USE_ALL, STAGE_ALL, 80, 63, 49),
            new ItemData(m_num++, "剛力の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 64, 50,
                _skillList: new ItemData.Skill[] { ItemData.Skill.PowerUp }),
            new ItemData(m_num++, "非力の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 5, 65, 51,
                _skillList: new ItemData.Skill[] { ItemData.Skill.PowerDown }),
            new ItemData(m_num++, "弓兵の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 66, 52,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ThrowUp }),
            new ItemData(m_num++, "忍耐の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 67, 53,
                _skillList: new ItemData.Skill[] { ItemData.Skill.HPUp }),
            new ItemData(m_num++, "忍びの魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 68, 54,
                _skillList: new ItemData.Skill[] { ItemData.Skill.TameSpeedUp }),
            new ItemData(m_num++, "達人の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 50, 69, 55,
                _skillList: new ItemData.Skill[] { ItemData.Skill.AttackNumUp }),
            new ItemData(m_num++, "天女の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 70, 56,
                _skillList: new ItemData.Skill[] { ItemData.Skill.GravityDown }),
            new ItemData(m_num++, "盗賊の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 71, 57,
                _luck: 5),
            new ItemData(m_num++, "死霊の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 5, 72, 58,
                _skillList: new ItemData.Skill[] { ItemData.Skill.HpDecrease }),
            new ItemData(m_num++, "悪徳僧侶の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 73, 59,
                _skillList: new ItemData.Skill[] { ItemData.Skill.MagicUp, ItemData.Skill.HungerSpeedUp }),
            new ItemData(m_num++, "飛脚の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 74, 60,
                _friction: 1),
            new ItemData(m_num++, "剣聖の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 50, 75, 61,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ComboTimeUp }),
            new ItemData(m_num++, "商人の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 100, 76, 62,
                _skillList: new ItemData.Skill[] { ItemData.Skill.InventorySizeUp }),
            new ItemData(m_num++, "武闘家の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 77, 63,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ComboScaleUp }),
            new ItemData(m_num++, "努力家の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 78, 64,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ExpUp }),
            new ItemData(m_num++, "大丈夫の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 79, 65,
                _skillList: new ItemData.Skill[] { ItemData.Skill.AbnormalResistance }),
            new ItemData(m_num++, "薬問屋の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 80, 66,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ItemEffectUp }),
            new ItemData(m_num++, "医者の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 81, 67,
                _skillList: new ItemData.Skill[] { ItemData.Skill.HPHealUp }),
            new ItemData(m_num++, "修行僧の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 82, 68,
                _skillList: new ItemData.Skill[] { ItemData.Skill.HungerSpeedDown }),
            new ItemData(m_num++, "大食漢の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 5, 83, 69,
                _skillList: new ItemData.Skill[] { ItemData.Skill.HungerSpeedUp }),
            new ItemData(m_num++, "山伏の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 84, 70,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ParalysisResistance }),
            new ItemData(m_num++, "新米剣士の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 5, 85, 71,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ComboTimeDown }),
            new ItemData(m_num++, "剣豪の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 60, 86, 72,
                _skillList: new ItemData.Skill[] { ItemData.Skill.PowerUp, ItemData.Skill.ComboTimeUp }),
            new ItemData(m_num++, "小心者の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 5, 87, 73,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ComboScaleDown }),
            new ItemData(m_num++, "韋駄天の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 88, 74,
                _skillList: new ItemData.Skill[] { ItemData.Skill.FrictionUp }),
            new ItemData(m_num++, "強運の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 50, 89, 75,
                _luck: 10),
            new ItemData(m_num++, "罠師の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 40, 90, 76,
                _skillList: new ItemData.Skill[] { ItemData.Skill.ConditionGrenade }),
            new ItemData(m_num++, "斥候の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 30, 91, 77,
                _skillList: new ItemData.Skill[] { ItemData.Skill.minimapWidthUp }),
            new ItemData(m_num++, "天狗の魂", ItemData.TypeEnum.accessorie, USE_ALL, STAGE_ALL, 80, 92, 78,
                _jumpNumMax: 1)
    };

    /// <summary>
    /// Linear search using exact string equality. It returns the first match, or -1 when the key
    /// is absent.
    /// </summary>
    public int ItemKeyToID(string _itemKey)
    {
        // Every call scans from the start of the list and compares strings, so the cost grows with
        // the table size each time it is called.
        for (int i = 0; i < data.Count; i++)
        {
            // C# string equality is ordinal and case-sensitive. A key that differs by one
            // character, by character width or by trailing space does not match.
            if (data[i].itemKey == _itemKey)
            {
                // The position is also the entry's id, because every id came from m_num++ in list
                // order. If two entries ever shared a key, only the earlier one could be found.
                return i;
            }
        }

        // Indexing data with this value, as in data[-1], throws ArgumentOutOfRangeException. Any
        // caller that uses the result as a table position needs the key to exist in the list.
        return -1;
    }
}
