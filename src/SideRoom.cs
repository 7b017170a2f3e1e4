/*
 * Builds and runs a side-scrolling corridor stage. Init fills object pools, then generates the map
 * one 60-unit column at a time through SetWall. SetWall keeps a three-column sliding window of
 * cells, random-walks the corridor's upper and lower bounds, and spawns wall tiles, islands,
 * traps, items and enemies. wallDirection (1 or -1) multiplies every world x, so the same code
 * builds a corridor running right or left. Update keeps generating columns ahead of the player,
 * tracks score and the clear line, and ramps the camera scroll speed. It also damages a player who
 * falls behind the camera and runs Restart; Maingame.I.m_isEndChangeFloor holds all of this back
 * until Init has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using rnd = UnityEngine.Random;

public class SideRoom : MonoBehaviour
{
    private static SideRoom m_I;

    /// <summary>
    /// Returns the cached instance; if Awake has not filled the cache yet, it finds the scene
    /// object named SideRoom and takes its SideRoom component.
    /// </summary>
    public static SideRoom I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("SideRoom").GetComponent<SideRoom>();
            }
            return m_I;
        }
    }

    /// <summary>
    /// Only the first instance to wake fills the cache, so a later duplicate never replaces an
    /// instance already set through I.
    /// </summary>
    private void Awake()
    {
        if (!m_I)
        {
            m_I = this;
        }
    }

    /// <summary>
    /// Index of the column in the middle slot of the window. That column's world x is m_sideOffset
    /// * 60 * wallDirection, and each SetWall call advances it by one.
    /// </summary>
    int m_sideOffset;

    /// <summary>
    /// Cell rows that bound the corridor; the rows strictly between them are open. Generation keeps
    /// them 3 to 5 apart and within 10..90.
    /// </summary>
    int m_upWallPos, m_downWallPos;
    /// <summary>
    /// Three columns of 100 rows each: [0] the previous column, [1] the column whose tiles are
    /// drawn, [2] the newly generated column. Here 1 means open corridor, 0 solid, and 3 a special
    /// wall cell.
    /// </summary>
    int[][] m_mapData;
    int[][] m_checkData;/*bit flag 0壁はない、1もともと壁がある、2壁があった場所を壊している、3真っ暗、4特殊壁*/
    /// <summary>
    /// Row of the island placed in the last column, or -1 if there was none. A non-negative value
    /// freezes the corridor bounds and repeats the island on the same row.
    /// </summary>
    int m_islandYPos;
    /// <summary>
    /// True right after a column placed an air trap, which makes the next column skip the check, so
    /// two such traps never sit in adjacent columns.
    /// </summary>
    bool m_ischeckTrap;
    /// <summary>
    /// Columns up to this index keep the start bounds and get no islands, traps, items or enemies.
    /// </summary>
    int m_startHurdleXpos;

    /// <summary>
    /// Goal column. The clear line and the target marker sit 18 columns before it, and hazards stop
    /// past that line unless the stage is endless.
    /// </summary>
    public int m_targetXpos;
    bool m_isClear;

    GameObject[] m_wallBase=new GameObject[1000];
    GameObject[] m_wallBaseBlack = new GameObject[1000];
    Wall[] m_wall = new Wall[2000];
    /// <summary>
    /// Player's starting progress along the scroll direction, subtracted so score starts at zero.
    /// </summary>
    float playerXOffset;
    public float score;
    [SerializeField] GameObject m_targetPoint;
    bool m_isInfinity;

    /// <summary>
    /// Speed read by other code each frame; Update ramps it from zero over five seconds.
    /// </summary>
    public float m_cameraScrollSpeed;
    float m_scrollStartTimer;

    [SerializeField] ChasePoint m_chasePointOriginal;
    ChasePoint m_chasePoint;

    /// <summary>
    /// 1 when the floor runs right, -1 when it runs left; it mirrors every world x and picks which
    /// window column is the world-right neighbour.
    /// </summary>
    public int wallDirection;
    public bool isDead;

    /// <summary>
    /// Setup runs as a coroutine across several frames, and Maingame.I.m_isEndChangeFloor only
    /// becomes true at its end.
    /// </summary>
    public void Init()
    {
        StartCoroutine(InitIEnumerator());
    }

    IEnumerator InitIEnumerator()
    {

        System.GC.Collect();

        float _time = Time.realtimeSinceStartup;
        float _timeOld = _time;

        m_startHurdleXpos = 3;

        m_isClear = false;
        Wall.TypeEnum _stageType = GameManager.I.StageNumToWallType(Maingame.I.stageNum);

        if (_stageType == Wall.TypeEnum.Wind)
        {
            // x is drawn from -100..99 and y from 0..19, so the wind always has a non-negative
            // vertical part. If both draws are zero, normalized gives the zero vector.
            Vector2 _windVector = new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(0, 20)).normalized;
            Maingame.I.wind = _windVector * Maingame.WINDPOWER;
            GameManager.I.ChangeParticleFogSetting(_windVector * 500, 50, 100);
        }
        else
        {
            Maingame.I.wind = Vector2.zero;
            GameManager.I.ChangeParticleFogSetting(null, 10, 10);
        }

        m_cameraScrollSpeed = 0;
        m_scrollStartTimer = 0;

        isDead = false;

        // Stage numbers above 99990 select endless mode, which skips the target marker, the clear
        // check and the hazard cut-off near the goal.
        if (Maingame.I.stageNum > 99990)
        {
            m_isInfinity = true;
        }
        else
        {
            m_isInfinity = false;
        }

        score = 0;

        ////////////////////////////オブジェクト生成＆初期化///////////////////////////

        yield return null;

        // Only three columns of map are kept in memory; SetWall shifts them each call, so older
        // columns exist only as spawned objects.
        m_mapData = new int[3][];
        m_checkData = new int[3][];

        for (int j = 0; j < m_mapData.Length; j++)
        {
            m_mapData[j] = new int[100];
        }

        for (int j = 0; j < m_checkData.Length; j++)
        {
            m_checkData[j] = new int[3];
        }
        for (int i = 0; i < 100; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                m_mapData[j][i] = 0;
            }
        }

        // With the goal at 100 columns, the pools hold 400 bases, 400 black bases and 500 wall
        // tiles.
        m_targetXpos = 100;

        m_wallBase = new GameObject[m_targetXpos * 3 + 100];
        m_wallBaseBlack = new GameObject[m_targetXpos * 3 + 100];
        m_wall = new Wall[m_targetXpos * 4 + 100];

        for (int i = 0; i < m_wallBase.Length; i++)
        {
            m_wallBase[i] = Instantiate(Maingame.I.wallBase);
            m_wallBase[i].transform.parent = this.transform;
            m_wallBase[i].SetActive(false);

            m_wallBaseBlack[i] = Instantiate(Maingame.I.wallBaseBlack);
            m_wallBaseBlack[i].transform.parent = this.transform;
            m_wallBaseBlack[i].SetActive(false);
        }
        for (int i = 0; i < m_wall.Length; i++)
        {
            m_wall[i] = Instantiate(Maingame.I.WallOriginal);
            m_wall[i].transform.parent = this.transform;
            m_wall[i].gameObject.SetActive(false);
        }

        //ボス

        if (m_chasePoint == null)
        {
            // Created only once; Unity treats a destroyed object as null, so after EraceAllObj
            // destroys it, the next Init makes a new one.
            m_chasePoint = Instantiate(m_chasePointOriginal);
            m_chasePoint.transform.parent = this.gameObject.transform;
        }

        //壁描画
        if (Maingame.I.floorType == Maingame.FloorType.Right)
        {
            wallDirection = 1;
        }
        else
        {
            wallDirection = -1;
        }

        // Places the chasing point 600 units behind the camera, opposite to the scroll direction,
        // and sets it moving along the scroll direction.
        m_chasePoint.transform.position = new Vector3(-600 * wallDirection, 0, -200) + CameraController.I.transform.position;
        m_chasePoint.Init(Vector2.right * wallDirection, false);

        // The first SetWall call advances to column -6. Bounds of 22 and 18 give three open rows
        // (19, 20, 21) for the flat start.
        m_sideOffset = -7;
        m_upWallPos = 22;
        m_downWallPos = 18;

        // Generates columns -6 through 110, which is 117 SetWall calls. It yields a frame whenever
        // more than 0.1 s of real time has passed since the last yield, so loading does not freeze
        // the game.
        while (m_sideOffset < m_targetXpos + 10)
        {
            _time = Time.realtimeSinceStartup;
            if (_time - _timeOld > 0.1f)
            {
                _timeOld = _time;
                yield return null;
            }
            SetWall();
        }

        //プレイヤー初期化
        Player.I.transform.position = new Vector3(120 * wallDirection, 1200, 0);
        // The x scale flips the player's sprite to face the scroll direction.
        Player.I.m_null.transform.localScale = new Vector3(wallDirection, 1, 1);
        CameraController.I.Move(Player.I.transform.position, 0);

        float _playerXPos = Player.I.transform.position.x;

        // Background objects cover from 10 columns behind the start to 5 columns past the goal,
        // mirrored by wallDirection. Setup waits until they are ready.
        yield return StartCoroutine(FarObjManager.I.Init(new Vector2(_playerXPos, Player.I.transform.position.y - 600), -10 * wallDirection, (m_targetXpos + 5) * wallDirection, Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum)));


        yield return new WaitForSeconds(0.1f);

        Maingame.I.m_isEndChangeFloor = true;

        // With the player at x = 120 * wallDirection, this is always 120, so score counts progress
        // from the spawn point.
        playerXOffset = Player.I.transform.position.x * wallDirection;

    }

    /// <summary>
    /// Adds one column: shifts the window, generates the new column [2] and its boundary bases and
    /// spawns, then draws wall tiles for column [1], now that both of its side neighbours are
    /// known.
    /// </summary>
    void SetWall()
    {
        m_sideOffset += 1;

        //列マップ数値ずらし
        for (int j = 0; j < 100; j++)
        {
            // Drops column [0] and moves [1] and [2] down; column [2] is rewritten below.
            m_mapData[0][j] = m_mapData[1][j];
            m_mapData[1][j] = m_mapData[2][j];
        }
        int _oldUpWallPos;
        int _oldDownWallPos;
        //壁生成
        if (m_sideOffset > m_startHurdleXpos)
        {
            _oldUpWallPos = m_upWallPos;
            _oldDownWallPos = m_downWallPos;

            // Each bound has a one-in-two chance to move by -1, 0 or +1; Range with int arguments
            // excludes the upper value.
            if (rnd.Range(0, 2) == 0)
            {
                m_upWallPos += rnd.Range(-1, 2);
            }
            if (rnd.Range(0, 2) == 0)
            {
                m_downWallPos += rnd.Range(-1, 2);
            }
            // After an island column the bounds stay as they were, so the island row still lies
            // inside the corridor.
            if (m_islandYPos != -1)
            {
                m_upWallPos = _oldUpWallPos;
                m_downWallPos = _oldDownWallPos;
            }

            // Re-rolls from the old bounds until the corridor is 3 to 5 rows apart and both bounds
            // are in 10..90. This always ends, because the old bounds were already valid and "no
            // change" is a possible roll.
            while (m_upWallPos - m_downWallPos >= 6 || m_upWallPos - m_downWallPos <= 2 || m_upWallPos > 90 || m_upWallPos < 10 || m_downWallPos > 90 || m_downWallPos < 10)
            {
                m_upWallPos = _oldUpWallPos;
                m_downWallPos = _oldDownWallPos;
                if (rnd.Range(0, 2) == 0)
                {
                    m_upWallPos += rnd.Range(-1, 2);
                }
                if (rnd.Range(0, 2) == 0)
                {
                    m_downWallPos += rnd.Range(-1, 2);
                }
            }
        }



        // Example: down 18 and up 22 make rows 19..21 open (1) and every other row solid (0).
        for (int j = 0; j < 100; j++)
        {
            if (j > m_downWallPos && j < m_upWallPos)
            {
                m_mapData[2][j] = 1;
            }
            else
            {
                m_mapData[2][j] = 0;
            }
        }

        int _num = 0;

        //壁生成(下)
        for (int j = 0; j < m_wallBase.Length; j++)
        {
            if (!m_wallBase[j].activeSelf)
            {
                _num = j;
                break;
            }
        }
        // Takes the first inactive base slot. The black base uses the same index, so the two pools
        // stay in step.
        m_wallBase[_num].SetActive(true);
        m_wallBaseBlack[_num].SetActive(true);
        GameObject _wallBaseObj = m_wallBase[_num];
        GameObject _wallBaseBlackObj = m_wallBaseBlack[_num];
        _wallBaseObj.transform.parent = gameObject.transform;
        _wallBaseBlackObj.transform.parent = gameObject.transform;

        // One-in-forty chance, if the same row in the previous column is plain solid and the
        // stage's wall supports it: a special wall takes the boundary cell, and both bases move
        // one row further out to leave room for it.
        if (rnd.Range(0, 40) == 0 && m_mapData[1][m_downWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())
        {
            for (int j = 0; j < m_wall.Length; j++)
            {
                if (!m_wall[j].gameObject.activeSelf)
                {
                    _num = j;
                    break;
                }
            }
            m_wall[_num].gameObject.SetActive(true);
            Wall _wall = m_wall[_num];
            _wall.transform.parent = gameObject.transform;
            _wall.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, m_downWallPos * 60, -100.5f);
            _wall.InitSpecial();

            //仕掛け
            _wallBaseObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 8) * 60, -100);
            _wallBaseBlackObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 9) * 60, -100);
            // Marks the special cell as 3, so the tile pass below neither draws a normal tile
            // there nor treats it as open for trap and enemy checks.
            m_mapData[2][m_downWallPos] = 3;
        }
        else
        {
            // Each base is scaled 15 rows tall and centred 7 rows below the lower bound. The black
            // base sits one row further down.
            _wallBaseObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 7) * 60, -100);
            _wallBaseBlackObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 8) * 60, -100);
        }
        _wallBaseObj.transform.localScale = new Vector3(1, 15, 1);
        _wallBaseBlackObj.transform.localScale = new Vector3(1, 15, 1);

        //壁生成(上)
        for (int j = 0; j < m_wallBase.Length; j++)
        {
            if (!m_wallBase[j].activeSelf)
            {
                _num = j;
                break;
            }
        }
        m_wallBase[_num].SetActive(true);
        m_wallBaseBlack[_num].SetActive(true);
        _wallBaseObj = m_wallBase[_num];
        _wallBaseBlackObj = m_wallBaseBlack[_num];
        _wallBaseObj.transform.parent = gameObject.transform;
        _wallBaseBlackObj.transform.parent = gameObject.transform;

        // Same as the lower bound, mirrored: the bases are centred above the upper bound.
        if (rnd.Range(0, 40) == 0 && m_mapData[1][m_upWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())
        {
            for (int j = 0; j < m_wall.Length; j++)
            {
                if (!m_wall[j].gameObject.activeSelf)
                {
                    _num = j;
                    break;
                }
            }
            m_wall[_num].gameObject.SetActive(true);
            Wall _wall = m_wall[_num];
            _wall.transform.parent = gameObject.transform;
            _wall.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, m_upWallPos * 60, -100.5f);
            _wall.InitSpecial();

            //仕掛け
            _wallBaseObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 8) * 60, -100);
            _wallBaseBlackObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 9) * 60, -100);
            m_mapData[2][m_upWallPos] = 3;
        }
        else
        {
            _wallBaseObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 7) * 60, -100);
            _wallBaseBlackObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 8) * 60, -100);
        }
        _wallBaseObj.transform.localScale = new Vector3(1, 15, 1);
        _wallBaseBlackObj.transform.localScale = new Vector3(1, 15, 1);

        //ターゲット
        if (m_sideOffset == m_targetXpos - 18 && !m_isInfinity)
        {
            // Instantiated outside the pool, at the corridor's centre in the clear-line column,
            // and turned to face the scroll direction.
            _wallBaseObj = Instantiate(m_targetPoint);
            _wallBaseObj.transform.parent = gameObject.transform;
            _wallBaseObj.transform.position = new Vector3(m_sideOffset * 60 * wallDirection, (m_upWallPos + m_downWallPos) / 2f * 60, -200);
            if (Maingame.I.floorType == Maingame.FloorType.Right)
            {
                _wallBaseObj.transform.rotation = Quaternion.Euler(0,0, -90);
            }
            else
            {
                _wallBaseObj.transform.rotation = Quaternion.Euler(0, 0, 90);
            }
        }

        //足場生成
        bool _flag = true;
        // Past the clear line (column 82) hazards stop, unless the stage is endless.
        if (m_sideOffset > m_targetXpos - 18 && !m_isInfinity)
        {
            _flag = false;
        }
        // Islands need at least four rows between the bounds, and they appear with a one-in-three
        // chance.
        if (m_upWallPos - m_downWallPos >= 4 && rnd.Range(0, 3) == 0 && m_sideOffset > m_startHurdleXpos && _flag)
        {
            // Keeps one open row on each side; e.g. bounds 18 and 23 give a row from 20..21.
            int _pos = rnd.Range(m_downWallPos + 2, m_upWallPos - 1);
            if (m_islandYPos != -1)
            {
                _pos = m_islandYPos;
            }

            // The island cell becomes solid, so the tile pass draws its edges and items or enemies
            // never spawn on it.
            m_mapData[2][_pos] = 0;

            for (int j = 0; j < m_wallBase.Length; j++)
            {
                if (!m_wallBase[j].activeSelf)
                {
                    _num = j;
                    break;
                }
            }
            m_wallBase[_num].SetActive(true);
            _wallBaseObj = m_wallBase[_num];
            _wallBaseObj.transform.parent = gameObject.transform;
            _wallBaseObj.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, _pos * 60, -100);
            _wallBaseObj.transform.localScale = new Vector3(1, 1, 1);

            m_islandYPos = _pos;

        }
        else
        {
            // Also reached for the start columns, which resets the island state for the first
            // hurdle column.
            m_islandYPos = -1;
        }

        //---------------
        //整地判定&トラップ垂直
        if (m_sideOffset > m_startHurdleXpos && !m_ischeckTrap && _flag)
        {
            // Row drawn from the same range as islands. The manager gets the current column's
            // mirrored index and the whole window, and its result decides whether the next column
            // skips this check.
            int _pos = rnd.Range(m_downWallPos + 2, m_upWallPos - 1);
            m_ischeckTrap = TrapManager.I.CheckAirTrapRise(1, _pos, m_mapData, m_sideOffset * wallDirection, false);
            Debug.Log(_pos + ":" + m_sideOffset);
        }
        else
        {
            m_ischeckTrap = false;
        }

        //壁ごと溶岩吹き出し
        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water)
        {
            Vector2 _pos;
            // On Water stages every open row of the new column gets a Water2 trap.
            for (int i = m_downWallPos + 1; i < m_upWallPos; i++)
            {
                _pos = new Vector2((m_sideOffset + 1) * 60 * wallDirection, i * 60);
                TrapManager.I.SetTrap(TrapManager.Type.Water2, _pos, 1f, 0, false);
            }
        }
        //--------------

        //アイテム生成
        int _count = 5;
        // One-in-five chance per column to drop an item on a random open row. It is skipped if
        // that row holds an island.
        if (rnd.Range(0, _count) == 0 && m_sideOffset > m_startHurdleXpos && _flag)
        {
            int _add = rnd.Range(m_downWallPos + 1, m_upWallPos);

            if (m_mapData[2][_add] != 0)
            {


                ItemManager.I.SetItem(Inventory.I.DropItem(Inventory.DropItemType.Stage, EnemyStatus.TypeEnum.Fly0), new Vector2Int((m_sideOffset + 1) * 60 * wallDirection, _add * 60), false, false);
            }
        }
        //--------------

        //敵生成
        bool _flag2 = rnd.Range(0, 10) == 0;
        // Enemy chance rises with the floor number: one in ten, one in nine from floor 2, one in
        // eight from floor 4.
        if (Maingame.I.floorNum >= 4)
        {
            _flag2 = rnd.Range(0, 8) == 0;
        }
        else if (Maingame.I.floorNum >= 2)
        {
            _flag2 = rnd.Range(0, 9) == 0;
        }
        else
        {
            _flag2 = rnd.Range(0, 10) == 0;
        }

        if (_flag2 && m_sideOffset > m_startHurdleXpos && _flag)
        {

            int _add = rnd.Range(m_downWallPos + 1, m_upWallPos);
            if (m_mapData[2][_add] != 0)
            {
                EnemyManager.I.CheckAirEnemy(new Vector2Int((m_sideOffset + 1) * 60 * wallDirection, _add * 60));
            }
        }

        // Rows 0 and 99 are skipped so j - 1 and j + 1 stay in range; only solid cells (0) of
        // column [1] can become tiles.
        for (int j = 1; j < 99; j++)
        {
            if (m_mapData[1][j] == 0)
            {
                int _num2 = 0;
                // Copies the 3x3 neighbourhood of cell j into m_checkData, with the row offset as
                // the first index and the column as the second.
                for (int i2 = 0; i2 < 3; i2++)
                {
                    for (int j2 = 0; j2 < 3; j2++)
                    {
                        m_checkData[j2][i2] = m_mapData[1 + i2 - 1][j + j2 - 1];
                    }
                }

                //壁地面
                if (m_mapData[1][j + 1] != 0)
                {
                    // Bit 1 is set when the cell above is not solid. Bits 2, 4 and 8 are right,
                    // below and left in world space, because column 1 + wallDirection always has
                    // the larger x.
                    _num2 += 1;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1][j + 1] == 1  && _flag)
                    {
                        // Wall traps and enemies are only considered next to plain open cells (1),
                        // never next to special cells (3). The first argument 0..3 follows the
                        // same up, right, down, left order as the bits.
                        TrapManager.I.CheckWallTrap(0, m_sideOffset * wallDirection, -j, Vector2.one * 1000, Vector2.one * 2000,m_mapData,true);
                        EnemyManager.I.CheckWallEnemy(0, m_sideOffset * wallDirection, -j, Vector2.zero, Vector2.zero);
                    }
                    // Floor traps are checked for every non-solid side, including start columns
                    // and columns past the clear line.
                    TrapManager.I.CheckFloorTrap(0, m_sideOffset * wallDirection, -j);
                }

                if (m_mapData[1 + wallDirection][j] != 0)
                {
                    _num2 += 2;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1 + wallDirection][j] == 1  && _flag)
                    {
                        TrapManager.I.CheckWallTrap(1, m_sideOffset * wallDirection, -j, Vector2.one * 1000, Vector2.one * 2000, m_mapData, true);
                        EnemyManager.I.CheckWallEnemy(1, m_sideOffset * wallDirection, -j, Vector2.zero, Vector2.zero);
                    }
                    TrapManager.I.CheckFloorTrap(1, m_sideOffset * wallDirection, -j);
                }

                //壁天井
                if (m_mapData[1][j - 1] != 0)
                {
                    _num2 += 4;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1][j - 1] == 1  && _flag)
                    {
                        TrapManager.I.CheckWallTrap(2, m_sideOffset * wallDirection, -j, Vector2.one * 1000, Vector2.one * 2000, m_mapData, true);
                        EnemyManager.I.CheckWallEnemy(2, m_sideOffset * wallDirection, -j, Vector2.zero, Vector2.zero);
                    }
                    TrapManager.I.CheckFloorTrap(2, m_sideOffset * wallDirection, -j);
                }

                if (m_mapData[1 - wallDirection][j] != 0)
                {
                    _num2 += 8;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1 - wallDirection][j] == 1  && _flag)
                    {
                        TrapManager.I.CheckWallTrap(3, m_sideOffset * wallDirection, -j, Vector2.one * 1000, Vector2.one * 2000, m_mapData, true);
                        EnemyManager.I.CheckWallEnemy(3, m_sideOffset * wallDirection, -j, Vector2.zero, Vector2.zero);
                    }
                    TrapManager.I.CheckFloorTrap(3, m_sideOffset * wallDirection, -j);
                }

                // Diagonal neighbours use their own mask: 1 upper-left, 2 upper-right, 4
                // lower-right, 8 lower-left, all in world space.
                int _num3 = 0;
                if (m_mapData[1 - wallDirection][j + 1] != 0)
                {
                    _num3 += 1;
                }
                if (m_mapData[1 + wallDirection][j + 1] != 0)
                {
                    _num3 += 2;
                }
                if (m_mapData[1 + wallDirection][j - 1] != 0)
                {
                    _num3 += 4;
                }
                if (m_mapData[1 - wallDirection][j - 1] != 0)
                {
                    _num3 += 8;
                }

                // A tile is spawned only for solid cells that touch a non-solid side. E.g. open
                // above and to the right gives 1 + 2 = 3, and the diagonal mask goes to Init as
                // well.
                if (_num2 != 0)
                {
                    for (int i = 0; i < m_wall.Length; i++)
                    {
                        if (!m_wall[i].gameObject.activeSelf)
                        {
                            _num = i;
                            break;
                        }
                    }
                    m_wall[_num].gameObject.SetActive(true);
                    Wall _wall = m_wall[_num];
                    _wall.transform.parent = gameObject.transform;
                    // Tiles use the middle column's x, one column behind the bases and spawns
                    // placed for column [2].
                    _wall.transform.position = new Vector3(m_sideOffset * 60 * wallDirection, j * 60, -101);
                    _wall.Init(_num2, GameManager.I.StageNumToWallType(Maingame.I.stageNum), _num3);
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame. All map and penalty logic waits until m_isEndChangeFloor is set.
    /// </summary>
    void Update()
    {
        // Triggers once the player is more than 250 units behind the camera centre along the
        // scroll direction.
        if (Player.I.transform.position.x * wallDirection < Camera.main.transform.position.x * wallDirection - 250 && Maingame.I.m_isEndChangeFloor)
        {
            if (Player.I.gameObject.activeSelf)
            {
                // When isDead is set, the fall is fatal: extra lives are cleared and HP is driven
                // far below zero.
                if (isDead)
                {
                    Player.I.status.extraLife = 0;
                    Player.I.UpdateHp(-99999);
                }
                else
                {
                    // Otherwise the fall costs a fifth of HPMax. A player who survives is hidden
                    // and respawned at the start through Restart; if HP reaches zero, Restart is
                    // not started.
                    Player.I.UpdateHp(-Player.I.status.HPMax / 5);

                    if (Player.I.status.HP > 0)
                    {
                        Player.I.gameObject.SetActive(false);
                        SoulManager.I.gameObject.SetActive(false);
                        StartCoroutine(Restart());
                    }
                }
            }
        }
        // Clear line is (100 - 18) * 60 = 4920 units along the scroll direction. m_isClear makes
        // this fire only once per Init.
        if (Player.I.transform.position.x * wallDirection > (m_targetXpos - 18) * 60 && Maingame.I.m_isEndChangeFloor && !m_isClear && !m_isInfinity)
        {
            m_isClear = true;
            Maingame.I.isTargetClear = true;
            m_chasePoint.isTargetClear = true;
            StartCoroutine(ClearWait());
        }
        if (Maingame.I.isTargetClear)
        {
            Maingame.I.m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), "０");
        }
        else
        {
            Maingame.I.UpdateTargetText();
        }

        // Keeps generated columns at least 1000 units ahead of the player, adding at most one
        // column per frame.
        if (60 * m_sideOffset < Player.I.transform.position.x * wallDirection + 1000 && Maingame.I.m_isEndChangeFloor)
        {
            SetWall();
        }
        // Score only grows: it holds the furthest progress beyond the spawn point.
        if (score + playerXOffset < Player.I.transform.position.x * wallDirection && Maingame.I.m_isEndChangeFloor)
        {
            score = Player.I.transform.position.x * wallDirection - playerXOffset;
        }

        // The scroll and its ramp stop while the player is dying or the game is in an event,
        // loading or confirming the next floor.
        if (Player.I.state == Player.StateEnum.Die || Maingame.I.state == Maingame.StateEnum.Event || Maingame.I.state == Maingame.StateEnum.Loading || Maingame.I.state == Maingame.StateEnum.ConfirmNextFloor)
        {
            m_cameraScrollSpeed = 0;
            m_scrollStartTimer = 0;
        }
        else
        {
            // Linear ramp over five seconds; e.g. after 2.5 s the speed is half of
            // Maingame.I.CameraScrolllSpeed().
            if (m_scrollStartTimer < 5)
            {
                m_scrollStartTimer += Time.deltaTime;
                m_cameraScrollSpeed = m_scrollStartTimer * Maingame.I.CameraScrolllSpeed() / 5f;
            }
            else
            {
                m_cameraScrollSpeed = Maingame.I.CameraScrolllSpeed();
            }
        }
    }

    /// <summary>
    /// Respawns the player at the start column after a survivable fall. It does not rebuild the
    /// map, and it uses real-time waits, so time scale does not stretch it.
    /// </summary>
    IEnumerator Restart()
    {
        Maingame.I.m_NextFloorButton[0].SetActive(false);
        Maingame.I.m_NextFloorButton[1].SetActive(false);
        // Loading state also keeps Update's scroll speed at zero during the respawn.
        Maingame.I.ChangeState(Maingame.StateEnum.Loading);
        Maingame.I.m_floorNumTextScreenEffect.text = " ";
        Maingame.I.m_floorNumAnimator.Play("nowLoadingStart", 0, 0);
        GameManager.I.isDieStart = false;
        yield return new WaitForSecondsRealtime(0.2f);
        BulletManager.I.EraceAllBullet();
        Maingame.I.m_floorNumAnimator.Play("nowLoadingEnd", 0, 0);

        // Same spawn point as Init; the camera jumps there with no transition, and its position is
        // stored in cameraOldPos.
        Player.I.transform.position = new Vector3(120 * wallDirection, 1200, 0);
        Maingame.I.isTargetClear = false;
        CameraController.I.Move(Player.I.transform.position, 0);
        Maingame.I.cameraOldPos = CameraController.I.transform.position;

        // Puts the chasing point back 600 units behind the camera, as in Init.
        m_chasePoint.transform.position = new Vector3(-600 * wallDirection, 0, -200) + CameraController.I.transform.position;

        yield return new WaitForSecondsRealtime(0.1f);
        EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position, Vector3.one, 0, false);
        yield return new WaitForSecondsRealtime(0.2f);
        EffectManager.I.StartEffect(EffectManager.effectType.Smoke, Player.I.transform.position, Vector3.one, 0, false);
        SoundManager.I.PlaySE(SELabel.smoke);
        SoundManager.I.PlaySE(SELabel.jump);
        yield return new WaitForSecondsRealtime(0.2f);
        Player.I.gameObject.SetActive(true);
        Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Normal);
        SoulManager.I.gameObject.SetActive(true);
        Player.I.StartPlayer();
        Maingame.I.ChangeState(Maingame.StateEnum.Game);
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseRestart"), true, false);

        // Restarts the five-second scroll ramp from zero.
        m_cameraScrollSpeed = 0;
        m_scrollStartTimer = 0;
    }

    /// <summary>
    /// Hides the player, shows the end message and calls StageClear after two seconds of scaled
    /// time.
    /// </summary>
    IEnumerator ClearWait()
    {
        // Assigns the state directly instead of calling ChangeState.
        Maingame.I.state = Maingame.StateEnum.Loading;
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseEnd"), false, false);
        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);
        yield return new WaitForSeconds(2);

        Maingame.I.StageClear();
    }

    /// <summary>
    /// Endless-mode cleanup. Each frame it checks one slot of each pool (bases, tiles, items,
    /// enemies, traps), and each slot's cursor wraps on its own. Any object more than 1000 units
    /// left of the player is deactivated, which returns it to its pool.
    /// </summary>
    IEnumerator CheckInfinityDestroy()
    {
        int _num = 0;
        int _num2 = 0;
        int _itemNum = 0;
        int _enemyNum = 0;
        int _trapNum = 0;
        while (true)
        {
            yield return null;

            if (m_wallBase[_num].activeSelf)
            {
                if (m_wallBase[_num].transform.position.x + 1000 < Player.I.transform.position.x)
                {
                    m_wallBase[_num].SetActive(false);
                    m_wallBaseBlack[_num].SetActive(false);
                }
            }
            _num++;
            if (_num >= m_wallBase.Length)
            {
                _num = 0;
            }
            if (m_wall[_num2].gameObject.activeSelf)
            {
                if (m_wall[_num2].transform.position.x + 1000 < Player.I.transform.position.x)
                {
                    // Wall tiles get Erace before they are deactivated; the other pools are only
                    // deactivated.
                    m_wall[_num2].Erace();

                    m_wall[_num2].gameObject.SetActive(false);
                }
            }
            _num2++;
            if (_num2 >= m_wall.Length)
            {
                _num2 = 0;
            }

            if (ItemManager.I.itemObj[_itemNum].gameObject.activeSelf)
            {
                if (ItemManager.I.itemObj[_itemNum].transform.position.x + 1000 < Player.I.transform.position.x)
                {
                    ItemManager.I.itemObj[_itemNum].gameObject.SetActive(false);
                }
            }
            _itemNum++;
            if (_itemNum >= ItemManager.I.itemObj.Length)
            {
                _itemNum = 0;
            }

            if (EnemyManager.I.enemyObj[_enemyNum].gameObject.activeSelf)
            {
                if (EnemyManager.I.enemyObj[_enemyNum].transform.position.x + 1000 < Player.I.transform.position.x)
                {
                    EnemyManager.I.enemyObj[_enemyNum].gameObject.SetActive(false);
                }
            }
            _enemyNum++;
            if (_enemyNum >= EnemyManager.I.enemyObj.Length)
            {
                _enemyNum = 0;
            }

            if (TrapManager.I.m_trap[_trapNum].gameObject.activeSelf)
            {
                if (TrapManager.I.m_trap[_trapNum].transform.position.x + 1000 < Player.I.transform.position.x)
                {
                    TrapManager.I.m_trap[_trapNum].gameObject.SetActive(false);
                }
            }
            _trapNum++;
            if (_trapNum >= TrapManager.I.m_trap.Length)
            {
                _trapNum = 0;
            }
        }
    }

    /// <summary>
    /// Destroys every child of this object: the pooled bases and tiles, the chase point and any
    /// target marker, so Init must run again before SetWall or Update can use the pools.
    /// </summary>
    public void EraceAllObj()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
