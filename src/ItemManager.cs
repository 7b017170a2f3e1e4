/*
 * Keeps a fixed pool of 200 item objects, cloned from one template in Awake, and hands them out by
 * reactivating inactive ones instead of creating new objects. SetItem searches round-robin from
 * just after the last slot it filled. It places and initializes the item, then scales its two
 * minimap icons to the current minimap size. ChangeItem reinitializes a given slot in place. The
 * singleton reference is set in Awake, or found later through the object named "ItemManager".
 * ItemStatus carries the per-item data that Init receives.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    static ItemManager m_I = null;
    static public ItemManager I
    {
        get
        {
            if (m_I == null)
            {
                m_I = GameObject.Find("ItemManager").GetComponent<ItemManager>();
            }
            return m_I;
        }
    }

    [SerializeField] Item m_itemOriginal;
    [HideInInspector]
    public Item[] itemObj;

    /// <summary>
    /// Slot index where the next SetItem search begins, one past the slot it last filled.
    /// </summary>
    int m_setItemCount;

    void Awake()
    {
        m_I = this;

        // Every slot is created up front, and each status id equals its array index, so an id
        // leads straight back to its slot.
        itemObj = new Item[200];
        for (int i = 0; i < itemObj.Length; i++)
        {
            itemObj[i] = Instantiate(m_itemOriginal);
            itemObj[i].transform.parent = transform;
            itemObj[i].status.id = i;
            itemObj[i].gameObject.SetActive(false);
        }

        m_setItemCount = 0;
    }

    public int SetItem(ItemStatus _itemStatus, Vector2 _position, bool _isGravity = false, bool _isEnd = false, int _villageItemId = -1)
    {
        // The scan wraps so each slot is checked once: with m_setItemCount at 198, i runs 198 to
        // 397 and y takes 198, 199, 0, 1 … 197. If every slot is active, the loop ends and the
        // method returns -1.
        for (int i = m_setItemCount; i < itemObj.Length + m_setItemCount; i++)
        {
            int y = i;
            if (i >= itemObj.Length)
            {
                y -= itemObj.Length;
            }
            if (itemObj[y].gameObject.activeSelf == false)
            {
                itemObj[y].gameObject.SetActive(true);
                itemObj[y].transform.position = new Vector3(_position.x, _position.y, Maingame.ITEMZPOS);
                itemObj[y].Init(_itemStatus, _isGravity, _isEnd, _villageItemId);
                m_setItemCount = y + 1;
                // Icon scale is 6 divided by one plus half the minimap size; for a size of 2 that
                // is 6 / 2 = 3. ChangeMinimapSize applies the same formula to items already
                // active.
                itemObj[y].minimapIcon[0].transform.localScale = Vector3.one * 6 / (1 + GameManager.I.minimapSize / 2);
                itemObj[y].minimapIcon[1].transform.localScale = Vector3.one * 6 / (1 + GameManager.I.minimapSize / 2);
                return y;
            }
        }
        return -1;
    }
    public void ChangeItem(int _num, ItemStatus _itemStatus, Vector2 _position, bool _isGravity, bool _isEnd, int _villageItemId = -1)
    {
        itemObj[_num].gameObject.SetActive(true);
        // Keeps the slot's current z instead of resetting it to Maingame.ITEMZPOS as SetItem does.
        itemObj[_num].transform.position = new Vector3(_position.x, _position.y, itemObj[_num].transform.position.z);
        itemObj[_num].Init(_itemStatus, _isGravity, _isEnd, _villageItemId);
    }
    public void EraceAllItem()
    {
        for (int i = 0; i < itemObj.Length; i++)
        {
            itemObj[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reinitializes the first active item whose database type is Exit, using the entry looked up
    /// by key, and plays the door sound. It returns true at that first match, so any later exits
    /// are left unchanged, and returns false if none is found.
    /// </summary>
    public bool OpenExit()
    {
        for (int i = 0; i < itemObj.Length; i++)
        {
            if (ItemDataBase.data[itemObj[i].status.itemDataBaseID].type == ItemData.TypeEnum.Exit && itemObj[i].gameObject.activeSelf == true)
            {
                ChangeItem(i,
        new ItemStatus(ItemDataBase.I.ItemKeyToID("出口"), false, 0, false, false, 0
                ), itemObj[i].transform.position, false, false);
                SoundManager.I.PlaySE(SELabel.openDoor);
                return true;
            }
        }
        return false;
    }
    public void ChangeMinimapSize()
    {
        if (itemObj.Length == 0)
        {
            return;
        }
        for (int i = 0; i < itemObj.Length; i++)
        {
            if (itemObj[i].gameObject.activeSelf == true)
            {
                itemObj[i].minimapIcon[0].transform.localScale = Vector3.one * 6 / (1 + GameManager.I.minimapSize / 2);
                itemObj[i].minimapIcon[1].transform.localScale = Vector3.one * 6 / (1 + GameManager.I.minimapSize / 2);
            }
        }

    }
}

[System.Serializable]
public class ItemStatus
{
    public int id;
    public int itemDataBaseID;
    public bool isEquip;
    public bool isEquipSubwepon;
    public int lv;
    public bool isCurse;
    public bool isJudgement;
    public bool isEasyJudgement;
    public int useNum;
    public bool isLimited;
    public bool isSelected;
    public int itemNumber;
    /// <summary>
    /// Five skill slots, each filled from the constructor and Null by default.
    /// </summary>
    public ItemData.Skill[] skill = new ItemData.Skill[5];
    public ItemStatus(int _itemDataBaseID, bool _isEquip, int _lv, bool _isCurse, bool _judgement = false, int _useNum = 0,
        ItemData.Skill _skill0 = ItemData.Skill.Null,
        ItemData.Skill _skill1 = ItemData.Skill.Null,
        ItemData.Skill _skill2 = ItemData.Skill.Null,
        ItemData.Skill _skill3 = ItemData.Skill.Null,
        ItemData.Skill _skill4 = ItemData.Skill.Null,
        bool _isLimided = false,
        int _villageItemId = -1
        )
    {
        itemDataBaseID = _itemDataBaseID;
        isEquip = _isEquip;
        lv = _lv;
        isCurse = _isCurse;
        isJudgement = _judgement;
        // Easy judgement starts equal to judgement, but is always true for equipped items.
        isEasyJudgement = isJudgement;
        // itemNumber holds the village item id, which is -1 unless one is given.
        itemNumber = _villageItemId;
        if (isEquip)
        {
            isEasyJudgement = true;
        }
        useNum = _useNum;
        skill[0] = _skill0;
        skill[1] = _skill1;
        skill[2] = _skill2;
        skill[3] = _skill3;
        skill[4] = _skill4;

        isLimited = _isLimided;
    }


}
