/*
 * Keeps a pool of five soul copies parented to itself and follows the player. Awake builds the
 * pool with every soul hidden. UpdateSoul shows one soul per counted accessory, and Update eases
 * the manager toward a point 20 units above the player until the player dies.
 */
using UnityEngine;

public class SoulManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_soulOriginal;

    private GameObject[] m_soul;

    private static SoulManager m_I;
    public static SoulManager I
    {
        get
        {
            if (m_I == false)
            {
                m_I = GameObject.Find("SoulManager").GetComponent<SoulManager>();
            }
            return m_I;
        }
    }

    void Awake()
    {
        m_I = this;
        m_soul = new GameObject[5];
        for(int i = 0; i < m_soul.Length; i++)
        {
            m_soul[i] = Instantiate(m_soulOriginal);
            m_soul[i].transform.parent = transform;
            m_soul[i].SetActive(false);
        }
    }

    void OnEnable()
    {
        transform.position = Player.I.transform.position + Vector3.up * 20.0f;
    }

    public void UpdateSoul()
    {
        int _cnt = 0;
        for(int i = 0; i < Inventory.I.itemList.Count; i++)
        {
            // While the player is in the Die state, every accessory in the inventory counts,
            // whether or not it is equipped.
            if(Inventory.I.itemList[i].isEquip || Player.I.state == Player.StateEnum.Die)
            {
                if(ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.accessorie)
                {
                    _cnt++;
                }
            }
        }
        // The cap matches the pool length, so 7 accessories still show 5 souls.
        if(_cnt >= 5)
        {
            _cnt = 5;
        }
        for(int i = 0; i < m_soul.Length; i++)
        {
            m_soul[i].SetActive(i < _cnt);
        }
    }

    void Update()
    {
        if (Player.I.state != Player.StateEnum.Die)
        {
            transform.position = Vector3.Lerp(transform.position, Player.I.transform.position + Vector3.up * 20.0f, Time.deltaTime * 6.0f);
        }
    }
}
