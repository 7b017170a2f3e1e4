/*
 * Shows item-pickup popups in up to two animated slots at once and queues the rest. Get starts a
 * StartAnimation coroutine in the first slot whose m_isEnd flag is true, or else stores the item
 * in the first empty entry of a 20-entry wait list. Each coroutine shows its item for one
 * real-time second, frees the slot, and then either takes the front waiting item into the same
 * slot or hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class GetItemMessage : MonoBehaviour
{
    /// <summary>
    /// Wait list; m_isGet runs parallel to it, and a null entry marks a free place.
    /// </summary>
    ItemStatus[] m_itemStatus = new ItemStatus[20];
    bool[] m_isGet = new bool[20];
    /// <summary>
    /// true means the slot is free.
    /// </summary>
    private bool[] m_isEnd = new bool[2];//最大同時アニメーション数

    private static GetItemMessage m_I;
    public static GetItemMessage I
    {
        get
        {
            if (!m_I)
            {
                // Found on the "Inventory" object when no instance is cached.
                m_I = GameObject.Find("Inventory").GetComponent<GetItemMessage>();
            }
            return m_I;
        }
    }

    [SerializeField]
    TextMeshProUGUI[] m_itemNameText;

    [SerializeField]
    Image[] m_itemImage;

    [SerializeField]
    GameObject[] m_nomoreText;

    [SerializeField]
    Animator[] m_animator;


    void Awake()
    {
        if (!m_I)
        {
            m_I = this;
        }

        for (int i = 0; i < m_isEnd.Length; i++)
        {
            m_isEnd[i] = true;
        }

        // Every popup starts hidden until Get uses its slot.
        for (int i = 0; i < m_animator.Length; i++)
        {
            m_animator[i].gameObject.SetActive(false);
        }
    }

    public void Get(ItemStatus _item, bool _isGet = true)
    {
        //メッセージ開始できるNoを検索
        int messageNum = -1;

        for (int i = 0; i < m_isEnd.Length; i++)
        {
            if (m_isEnd[i])
            {
                messageNum = i;
                break;
            }
        }

        if (messageNum >= 0)//メッセージ表示可能なら開始
        {
            StartCoroutine(StartAnimation(messageNum, _item, _isGet));
            // Marked busy right after the coroutine starts, which first runs up to its one-second
            // wait.
            m_isEnd[messageNum] = false;
        }
        else//メッセージ表示中なら待機配列へ移動
        {
            // When all 20 wait entries are full, the loop ends without storing, so that item gets
            // no popup.
            for (int i = 0; i < m_itemStatus.Length; i++)
            {
                if (m_itemStatus[i] == null)
                {
                    m_itemStatus[i] = _item;
                    m_isGet[i] = _isGet;
                    return;
                }
            }
        }
    }

    private IEnumerator StartAnimation(int _num, ItemStatus _item, bool _isGet)
    {
        m_animator[_num].gameObject.SetActive(true);
        m_animator[_num].Play("getItem", 0, 0);
        m_itemNameText[_num].text = Inventory.I.CheckItemName(0, true,_item);
        // The extra text shows only when the item was not obtained.
        m_nomoreText[_num].SetActive(!_isGet);

        int spriteNum = ItemDataBase.data[_item.itemDataBaseID].subWeponIconNum;

        bool condition = false;//個別の画像を表示するか

        // Sub-weapons, and scrolls, herbs and food that have no unknown name, use their own icon.
        // Unidentified ones get a shared icon.
        switch (ItemDataBase.data[_item.itemDataBaseID].type)//定形でない拾得物の画像は個別定義
        {
            case ItemData.TypeEnum.subWepon:
                condition = true;
                break;
            case ItemData.TypeEnum.scroll:
            case ItemData.TypeEnum.herb:
            case ItemData.TypeEnum.food:
                if (Inventory.I.m_unknownItemName[_item.itemDataBaseID] == null)
                {
                    condition = true;
                }
                break;
        }

        if (condition)//英字マークのサブウェポンは個別定義/拾得も同様
        {
            spriteNum = ItemDataBase.data[_item.itemDataBaseID].subWeponIconNum;
        }
        else
        {
            // Unidentified scrolls, herbs and food use shared icons 0, 1 and 2.
            switch (ItemDataBase.data[_item.itemDataBaseID].type)
            {
                case ItemData.TypeEnum.scroll: spriteNum = 0; break;
                case ItemData.TypeEnum.herb: spriteNum = 1; break;
                case ItemData.TypeEnum.food: spriteNum = 2; break;
            }
        }

        m_itemImage[_num].sprite = Inventory.I.m_subWeponIconSprite[spriteNum];

        // Real time, so popups still clear while the game is paused.
        yield return new WaitForSecondsRealtime(1f);

        m_isEnd[_num] = true;

        //待機項目がある場合は、実行
        bool isWaitExist = false;

        for (int i = 0; i < m_itemStatus.Length; i++)
        {
            if (m_itemStatus[i] != null)
            {
                isWaitExist = true;
                break;
            }
        }

        if (isWaitExist)//待機項目がある場合は、実行
        {
            // Shifts the list left until the front entry holds an item; the check above guarantees
            // one exists.
            while (m_itemStatus[0] == null)
            {
                for (int i = 0; i < m_itemStatus.Length - 1; i++)
                {
                    m_itemStatus[i] = m_itemStatus[i + 1];
                    m_isGet[i] = m_isGet[i + 1];
                }
            }

            // The waiting item reuses this slot, and its front entry is emptied for the next
            // arrival.
            StartCoroutine(StartAnimation(_num, m_itemStatus[0], m_isGet[0]));
            m_isEnd[_num] = false;
            m_itemStatus[0] = null;
        }
        else
        {
            m_animator[_num].gameObject.SetActive(false);
        }
    }
}
