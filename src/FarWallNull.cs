/*
 * Builds a parallax background from randomly placed far-wall sprites. Init draws 10–14 variants
 * for the Well wall type and clones each one into all nine parent objects, laid out as a 3×3 grid
 * of 400-unit tiles, so every tile holds the same pattern. Update moves the grid with the camera,
 * offset by m_moveScale of the camera's motion and wrapped by the tile size so the pattern repeats
 * seamlessly. EraceAllObj destroys the clones.
 */
using UnityEngine;

public class FarWallNull : MonoBehaviour
{
    //場面の更新速度
    public float m_moveScale;
    //FarWall本体
    [SerializeField]
    private SimpleAnimation m_farWallObjOriginal;

    //FarWall親オブジェクト
    public GameObject[] objNull;

    //FarWallの種類
    public enum TypeEnum
    {
        WellBlock0, WellBlock1,

        //nullは最後に置く
        Null
    }
    public TypeEnum type;
    /// <summary>
    /// Wall type passed to Init; it selects both the object count and the probability table.
    /// </summary>
    Wall.TypeEnum m_wallType;

    //パターンサイズ
    int m_patternSize = 400;

    //本体のアニメーション
    SimpleAnimation[][] m_farWallObj = new SimpleAnimation[9][];

    //初期化
    public void Init(Wall.TypeEnum _wallType)
    {
        int objNum = 0;

        m_wallType = _wallType;

        switch (m_wallType)
        {
            case Wall.TypeEnum.Well:
                // Only Well creates objects. Any other wall type leaves objNum at 0 and produces
                // an empty pattern.
                objNum = Random.Range(10, 15);
                break;
        }

        //配列の初期化
        for (int i = 0; i < m_farWallObj.Length; i++)
        {
            // Each row has objNum*9 slots, but only the first objNum are filled.
            m_farWallObj[i] = new SimpleAnimation[objNum * 9];
        }

        //親オブジェクトのセット
        for (int k = 0; k < m_farWallObj.Length; k++)
        {
            // Parent k goes to column k%3 and row k/3, so k=5 sits at (800, 400). objNull needs at
            // least 9 entries.
            objNull[k].transform.localPosition = new Vector3((k % 3) * 400, (Mathf.FloorToInt(k / 3f)) * 400, 0);
        }

        for (int i = 0; i < objNum; i++)
        {
            //出現する壁の種類を抽選
            TypeEnum _type = WallType();

            //値のセット
            //ずらす分
            Vector3 _shift = new Vector3(Random.Range(0, m_patternSize), Random.Range(0, m_patternSize), Random.Range(0.0f, 10.0f));
            // Scale, tint and flip are drawn once per object and shared by all nine copies, which
            // keeps the tiles identical.
            float _scale = Random.Range(0.7f, 1f);
            Color _color = new Color(Random.Range(0.3f, 0.55f), Random.Range(0.3f, 0.55f), Random.Range(0.3f, 0.55f), 1);
            // Either -1 or 1, used to mirror the object horizontally.
            int flipx = Random.Range(0, 2) * 2 - 1;

            //9個配置する
            for (int k = 0; k < m_farWallObj.Length; k++)
            {
                //生成
                m_farWallObj[k][i] = Instantiate(m_farWallObjOriginal);
                // Each copy is parented to its tile, so local position _shift places it at the
                // same spot within every tile.
                m_farWallObj[k][i].transform.parent = objNull[k].transform;
                m_farWallObj[k][i].transform.localPosition = _shift;
                m_farWallObj[k][i].transform.localScale = (new Vector3(flipx, 1, 1)) * _scale;

                //スプライトの色をセットする
                m_farWallObj[k][i].GetComponent<FarWallObj>().sprite.color = _color;

                //アニメーション処理
                m_farWallObj[k][i].PlayIndex((int)_type);
                m_farWallObj[k][i].GetStateIndex((int)_type).normalizedTime = 0.0f;
                m_farWallObj[k][i].GetStateIndex((int)_type).speed = 1;
            }
        }
    }

    //更新
    void Update()
    {
        //基板の移動(背景場面（手前)
        transform.position = new Vector3(-(Camera.main.transform.position.x * m_moveScale) % m_patternSize + Camera.main.transform.position.x - m_patternSize * 1.5f, -(Camera.main.transform.position.y * m_moveScale) % m_patternSize + Camera.main.transform.position.y - m_patternSize * 1.5f, transform.position.z);
    }

    //出現する壁の種類を抽選
    TypeEnum WallType()
    {
        //確率表　nullは最後の奴より1つ多く用意する
        int[] _probability = new int[50];

        switch (m_wallType)
        {
            case Wall.TypeEnum.Well:
                // Only the first two entries are non-zero, matching WellBlock0 and WellBlock1.
                _probability[0] = 5;
                _probability[1] = 5;
                break;
        }

        //初期化終了フラグ
        bool _isFinish = false;

        //１つでも壁が出る設定になっているのかを確認
        for (int i = 0; i < _probability.Length; i++)
        {
            if (_probability[i] != 0)
            {
                _isFinish = true;
                break;
            }
        }

        //初期化完了後(１つでも壁が出る設定になっている)
        if (_isFinish)
        {
            // The index chosen by GetRandomIndex from the table is cast straight to TypeEnum.
            return (TypeEnum)GameManager.I.GetRandomIndex(_probability);
        }
        //初期化に未完了
        else
        {
            // Reached only when the table has no non-zero entry, which happens for any wall type
            // other than Well.
            return TypeEnum.Null;
        }
    }

    //オブジェクトのに消去
    public void EraceAllObj()
    {
        // Returns early when the rows were never created because Init has not run.
        if (m_farWallObj[0] == null)
        {
            return;
        }

        //すべてのオブジェクトを消す
        for (int i = 0; i < 9; i++)
        {
            // Null slots in the unfilled tail of each row are skipped here.
            for (int k = 0; k < m_farWallObj[i].Length; k++)
            {
                if (m_farWallObj[i][k] != null)
                {
                    Destroy(m_farWallObj[i][k].gameObject);
                }
            }
        }
    }
}
