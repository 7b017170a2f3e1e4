/*
 * Singleton on the player object that shows the scarf object matching the equipped armor.
 * ChangeScarf hides every scarf object, takes the first equipped inventory item whose database
 * type is armor, and turns on one object chosen by that item's itemKey. With no armor equipped, or
 * an itemKey other than the two listed, every scarf object stays hidden.
 */
using UnityEngine;

public class ScarfController : MonoBehaviour
{
    public static ScarfController I
    {
        get
        {
            // m_I == false uses Unity's object-to-bool conversion, so a destroyed instance also
            // triggers the lookup through the object named Player.
            if (m_I == false)
            {
                m_I = GameObject.Find("Player").GetComponent<ScarfController>();
            }
            return m_I;
        }
    }

    private static ScarfController m_I;

    void Awake()
    {
        if(m_I == false)
        {
            m_I = this;
        }
    }

    [SerializeField]
    private GameObject[] m_scarfObj;

    public void ChangeScarf()
    {
        for(int i = 0; i < m_scarfObj.Length; i++)
        {
            m_scarfObj[i].SetActive(false);
        }
        ItemStatus _armorStatus = null;
        for (int i = 0; i < Inventory.I.itemList.Count; i++)
        {
            if (Inventory.I.itemList[i].isEquip)
            {
                if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.armor)
                {
                    _armorStatus = Inventory.I.itemList[i];
                    break;
                }
            }
        }
        if(_armorStatus == null)
        {
            return;
        }
        switch (ItemDataBase.data[_armorStatus.itemDataBaseID].itemKey)
        {
            case "赤い襟巻":
                m_scarfObj[0].SetActive(true);
                break;
            case "青い襟巻":
                m_scarfObj[1].SetActive(true);
                break;
        }
    }
}
