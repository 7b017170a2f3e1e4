/*
 * Singleton on the player object that restyles the weapon renderers and six effect renderers from
 * the equipped main weapon. ChangeWepon takes the first inventory item that is equipped, not
 * marked as a sub weapon, and of weapon type. Its database entry supplies weponSpriteNum, which
 * indexes the m_saya, m_katana and m_sayakatana arrays, and effectSpriteNum, which indexes the six
 * effect arrays. The effect colour and the three otherNum values are copied from the same entry,
 * and for the Magician the animator controller is swapped as well. With no such weapon, the
 * sprites are cleared and a default colour is applied.
 */
using UnityEngine;

public class WeponSprite : MonoBehaviour
{
    public static WeponSprite I
    {
        get
        {
            if (m_I == false)
            {
                m_I = GameObject.Find("Player").GetComponent<WeponSprite>();
            }
            return m_I;
        }
    }

    private static WeponSprite m_I;

    void Awake()
    {
        if (m_I == false)
        {
            m_I = this;
        }
    }

    [SerializeField]
    private SpriteRenderer m_saya;
    [SerializeField]
    private SpriteRenderer m_katana;
    [SerializeField]
    private SpriteRenderer m_sayakatana;
    [SerializeField]
    private SpriteRenderer m_effect00;
    [SerializeField]
    private SpriteRenderer m_effect01;
    [SerializeField]
    private SpriteRenderer m_effect10;
    [SerializeField]
    private SpriteRenderer m_effect11;
    [SerializeField]
    private SpriteRenderer m_effect20;
    [SerializeField]
    private SpriteRenderer m_effect21;

    [SerializeField]
    private Sprite[] m_effect00Sprite;
    [SerializeField]
    private Sprite[] m_effect01Sprite;
    [SerializeField]
    private Sprite[] m_effect10Sprite;
    [SerializeField]
    private Sprite[] m_effect11Sprite;
    [SerializeField]
    private Sprite[] m_effect20Sprite;
    [SerializeField]
    private Sprite[] m_effect21Sprite;

    [SerializeField]
    private Sprite[] m_sayaSprite;
    [SerializeField]
    private Sprite[] m_katanaSprite;
    [SerializeField]
    private Sprite[] m_sayakatanaSprite;

    /// <summary>
    /// These are copied from the equipped weapon's entry and reset to 0 when no weapon is equipped.
    /// otherNum2 also picks the Magician's animator controller.
    /// </summary>
    public float otherNum0;
    public float otherNum1;
    public float otherNum2;

    public void ChangeWepon()
    {
        bool _isArm = false;
        int _itemKey;
        int _effectKey;
        Color _color;
        for (int i = 0; i < Inventory.I.itemList.Count; i++)
        {
            if(Inventory.I.itemList[i].isEquip)
            {
                if (!Inventory.I.itemList[i].isEquipSubwepon)
                {
                    if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.wepon)
                    {
                        _isArm = true;
                        // _itemKey must be a valid index in all three weapon sprite arrays, and
                        // _effectKey in all six effect arrays; otherwise the assignments below
                        // throw.
                        _itemKey = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].weponSpriteNum;
                        _effectKey = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].effectSpriteNum;
                        _color = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].effectColor;
                        m_effect00.color = _color;
                        m_effect01.color = _color;
                        m_effect10.color = _color;
                        m_effect11.color = _color;
                        m_effect20.color = _color;
                        m_effect21.color = _color;
                        m_effect00.sprite = m_effect00Sprite[_effectKey];
                        m_effect01.sprite = m_effect01Sprite[_effectKey];
                        m_effect10.sprite = m_effect10Sprite[_effectKey];
                        m_effect11.sprite = m_effect11Sprite[_effectKey];
                        m_effect20.sprite = m_effect20Sprite[_effectKey];
                        m_effect21.sprite = m_effect21Sprite[_effectKey];
                        m_saya.sprite = m_sayaSprite[_itemKey];
                        m_katana.sprite = m_katanaSprite[_itemKey];
                        m_sayakatana.sprite = m_sayakatanaSprite[_itemKey];
                        otherNum0 = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].otherNum0;
                        otherNum1 = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].otherNum1;
                        otherNum2 = ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].otherNum2;
                        if(Player.I.chara == Player.CharaEnum.Magician)
                        {
                            // The current clip name on layer 0 is saved first because assigning a
                            // new runtimeAnimatorController resets playback. Replaying that name
                            // afterwards keeps the motion, provided the new controller has a state
                            // of the same name.
                            AnimatorClipInfo[] _clipInfos = Player.I.animator.GetCurrentAnimatorClipInfo(0);
                            string _clipName = null;
                            if (_clipInfos.Length > 0)
                            {
                                _clipName = _clipInfos[0].clip.name;
                            }
                            Debug.Log(otherNum2);
                            // The controller index is 4 plus otherNum2 truncated toward zero, so
                            // otherNum2 1.0 selects element 5. Element 3 is used when no weapon is
                            // equipped.
                            Player.I.animator.runtimeAnimatorController = Player.I.animatorController[4 + (int)otherNum2];
                            if (_clipName != null)
                            {
                                Player.I.animator.Play(_clipName);
                            }
                        }
                        // Only the first matching weapon is applied.
                        break;
                    }
                }
            }
        }
        // With no weapon, the renderers are cleared and the effects get a grey colour. The
        // Magician instead gets controller 3, effect sprite index 8 and a dark red colour.
        if (!_isArm)
        {
            m_saya.sprite = null;
            m_katana.sprite = null;
            m_sayakatana.sprite = null;
            m_effect00.sprite = null;
            m_effect01.sprite = null;
            m_effect10.sprite = null;
            m_effect11.sprite = null;
            m_effect20.sprite = null;
            m_effect21.sprite = null;
            otherNum0 = 0.0f;
            otherNum1 = 0.0f;
            otherNum2 = 0.0f;
            Color _deffaultColor = new Color(0.4f, 0.4f, 0.4f, 1.0f);
            if (Player.I.chara == Player.CharaEnum.Magician)
            {
                AnimatorClipInfo[] _clipInfos = Player.I.animator.GetCurrentAnimatorClipInfo(0);
                string _clipName = null;
                if (_clipInfos.Length > 0)
                {
                    _clipName = _clipInfos[0].clip.name;
                }
                Player.I.animator.runtimeAnimatorController = Player.I.animatorController[3];
                if (_clipName != null)
                {
                    Player.I.animator.Play(_clipName);
                }
                // Index 8 must exist in all six effect sprite arrays.
                m_effect00.sprite = m_effect00Sprite[8];
                m_effect01.sprite = m_effect01Sprite[8];
                m_effect10.sprite = m_effect10Sprite[8];
                m_effect11.sprite = m_effect11Sprite[8];
                m_effect20.sprite = m_effect20Sprite[8];
                m_effect21.sprite = m_effect21Sprite[8];
                _deffaultColor = new Color(0.6f, 0.1f, 0.1f, 1.0f);
            }
            m_effect00.color = _deffaultColor;
            m_effect01.color = _deffaultColor;
            m_effect10.color = _deffaultColor;
            m_effect11.color = _deffaultColor;
            m_effect20.color = _deffaultColor;
            m_effect21.color = _deffaultColor;
        }
    }
}
