using UnityEngine;
using TMPro;

/// <summary>
/// One row of the inventory list. Inventory makes the rows, numbers them with id (the index in
/// Inventory.itemList that the row shows) and refills them with Init.
/// </summary>
public class InventoryListText : MonoBehaviour
{
    public int id;

    [SerializeField] private TextMeshProUGUI m_nameText;
    //装備中の印
    [SerializeField] private GameObject m_equipMark;

    public void Init(ItemStatus _itemStatus)
    {
        m_nameText.text = Inventory.I.CheckItemName(id, true, _itemStatus);
        m_equipMark.SetActive(_itemStatus.isEquip);
    }

    /// <summary>
    /// Selects this row: the detail window shows its item. The row's button calls this, and the
    /// controller calls it with true when the cursor moves onto the row, which plays the cursor
    /// sound.
    /// </summary>
    public void SelectItem(bool _isSE)
    {
        if (_isSE)
        {
            SoundManager.I.PlaySE(SELabel.moveJoystick, 1.0f);
        }
        Inventory.I.UpdateDetailWindow(id);
    }
}
