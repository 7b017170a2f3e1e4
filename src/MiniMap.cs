/*
 * Sizes and places the minimap from the size setting kept on GameManager. ChangeSize cycles that
 * setting through 0, 1 and 2 and then calls InitMap, which also runs once in Start. InitMap scales
 * the icon layer, moves this panel, swaps the frame sprite, and has the item, enemy and player
 * icons resize.
 */
using UnityEngine;
using UnityEngine.UI;

//ミニマップクラス

public class MiniMap : MonoBehaviour
{
    private static MiniMap m_I = null;		//唯一のインスタンスを保持

    [SerializeField] private Sprite[] m_frameSprite = null;   //フレーム画像
    [SerializeField] private Image m_frame = null;            //フレームのImage
    [SerializeField] private GameObject m_minimap = null;     //MapIcons表示用のnull

    private void Start()
    {
        //ミニマップのサイズを初期化
        InitMap();
    }

    //MiniMap.Iの省略

    public static MiniMap I
    {
        get
        {
            // Falls back to finding the scene object named MinimapObj when Awake has not yet
            // stored the instance.
            if (!m_I) { m_I = GameObject.Find("MinimapObj").GetComponent<MiniMap>(); }
            return m_I;
        }
    }

    //サイズを変更したいとき
    public void ChangeSize()
    {
        // Cycles the shared size setting 0, 1, 2, 0 and so on.
        GameManager.I.minimapSize++;
        if (GameManager.I.minimapSize >= 3)
        {
            GameManager.I.minimapSize = 0;
        }
        InitMap();
    }


    private void Awake()
    {
        //シングルトンになる
        m_I = this;
    }

    //サイズを変更
    private void InitMap()
    {
        // Scale is size+1, giving 1x, 2x or 3x, and each scale has its own fixed local position.
        m_minimap.transform.localScale = Vector3.one * (GameManager.I.minimapSize + 1);
        switch (GameManager.I.minimapSize + 1)
        {
            case 1:
                transform.localPosition = new Vector3(204, 64, 0);
                break;
            case 2:
                transform.localPosition = new Vector3(176, 32, 0);
                break;
            case 3:
                transform.localPosition = new Vector3(145, 0, 0);
                break;
        }

        // m_frameSprite needs one sprite for each size, at indices 0 to 2.
        m_frame.sprite = m_frameSprite[GameManager.I.minimapSize];
        m_frame.SetNativeSize();

        //MapIconのサイズを変更
        ItemManager.I.ChangeMinimapSize();
        EnemyManager.I.ChangeMinimapSize();
        // The player icon scale is 6/(1+size/2): 6 at size 0, 4 at size 1 and 3 at size 2.
        Player.I.minimapIcon.transform.localScale = Vector3.one * 6 / (1 + GameManager.I.minimapSize / 2f);
    }
}
