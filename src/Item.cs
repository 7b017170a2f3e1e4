using UnityEngine;

/// <summary>
/// One item lying on the floor. ItemManager keeps a pool of these and places them with Init.
/// When the player touches it, money is added at once, an exit asks whether to go on to the
/// next floor, and everything else is passed to Inventory.GetItem.
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// The item this slot holds. It exists before the first Init because ItemManager writes the
    /// slot number into status.id as soon as the pool is made, and OpenExit reads the database
    /// id of inactive slots.
    /// </summary>
    public ItemStatus status = new ItemStatus(0, false, 0, false, false, 0);

    /// <summary>
    /// Minimap marks: [0] for an item, [1] for an exit.
    /// </summary>
    public GameObject[] minimapIcon;

    [SerializeField] private SpriteRenderer m_spriteRenderer;
    //_isEndで置かれたアイテムが消えるまでの秒数
    [SerializeField] private float m_endTime = 10.0f;

    private bool m_isGravity;
    private bool m_isEnd;
    private float m_endTimer;
    private float m_fallSpeed;

    /// <summary>
    /// Places the item. _isGravity makes it fall until it lands, _isEnd makes it vanish after
    /// m_endTime seconds. _villageItemId is the village number of a villager, or for an exit the
    /// floor it leads to (-1 is the next floor).
    /// </summary>
    public void Init(ItemStatus _itemStatus, bool _isGravity, bool _isEnd, int _villageItemId = -1)
    {
        //スロット番号はスロットに残す
        int _id = status.id;
        status = _itemStatus;
        status.id = _id;
        status.itemNumber = _villageItemId;

        m_isGravity = _isGravity;
        m_isEnd = _isEnd;
        m_endTimer = 0;
        m_fallSpeed = 0;

        ItemData _data = ItemDataBase.data[status.itemDataBaseID];

        //見た目は取得メッセージと同じアイコン（未鑑定の消耗品は種類ごとのアイコン）
        int _spriteNum = _data.subWeponIconNum;
        if (Inventory.I.m_unknownItemName[status.itemDataBaseID] != null)
        {
            switch (_data.type)
            {
                case ItemData.TypeEnum.scroll: _spriteNum = 0; break;
                case ItemData.TypeEnum.herb: _spriteNum = 1; break;
                case ItemData.TypeEnum.food: _spriteNum = 2; break;
            }
        }
        m_spriteRenderer.sprite = Inventory.I.m_subWeponIconSprite[_spriteNum];

        minimapIcon[0].SetActive(_data.type != ItemData.TypeEnum.Exit);
        minimapIcon[1].SetActive(_data.type == ItemData.TypeEnum.Exit);
    }

    void Update()
    {
        if (m_isGravity)
        {
            Fall();
        }

        if (m_isEnd)
        {
            m_endTimer += Time.deltaTime;
            if (m_endTimer > m_endTime)
            {
                gameObject.SetActive(false);
            }
        }
    }

    //地面（プレイヤーの足元判定と同じレイヤー）に着くまで落ちる
    private void Fall()
    {
        m_fallSpeed += Maingame.gravity * Time.deltaTime;
        float _distance = m_fallSpeed * Time.deltaTime;
        if (Physics2D.BoxCast(transform.position, Vector2.one * 20, 0, Vector2.down, _distance, 33792))
        {
            m_fallSpeed = 0;
            return;
        }
        transform.position += Vector3.down * _distance;
    }

    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (_col.gameObject != Player.I.gameObject || Player.I.state == Player.StateEnum.Die)
        {
            return;
        }

        ItemData _data = ItemDataBase.data[status.itemDataBaseID];
        switch (_data.type)
        {
            //お金はその場で所持金に
            case ItemData.TypeEnum.Money:
                Inventory.I.UpdateMoney(_data.price);
                Maingame.I.battleLog.getMoney += _data.price;
                SoundManager.I.PlaySE(_data.price > 1 ? SELabel.coinBig : SELabel.coin, 1.0f);
                gameObject.SetActive(false);
                break;

            //出口
            case ItemData.TypeEnum.Exit:
                //鍵付きの出口は鍵で出るステージでのみ扉の鍵で開く
                if (_data.itemKey == "出口鍵")
                {
                    if (Maingame.I.clearType != Maingame.ClearTypeEnum.KeyExit || Player.I.status.doorKeyNum <= 0)
                    {
                        return;
                    }
                    Player.I.status.doorKeyNum--;
                    Player.I.UpdateKey();
                    Init(new ItemStatus(ItemDataBase.I.ItemKeyToID("出口"), false, 0, false, false, 0), false, false, status.itemNumber);
                    SoundManager.I.PlaySE(SELabel.openDoor, 1.0f);
                }
                Maingame.I.changeFloorNum = status.itemNumber;
                Maingame.I.ConfirmNextFloor();
                break;

            //その他は持ち物へ（鍵・松明・村人はGetItemの中で使われる）
            default:
                if (Inventory.I.GetItem(status, true))
                {
                    gameObject.SetActive(false);
                }
                break;
        }
    }
}
