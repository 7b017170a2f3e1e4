/*
 * Builds a vertical shaft of 100 rows, climbing when the floor type is Up and descending
 * otherwise, then watches the player, camera and goal while it is played. Init starts a coroutine
 * that sets wind and fog, resets the grid and calls SetWall until the shaft is complete, yielding
 * a frame whenever about 0.1 s of real time has passed. It then places the chase points, player,
 * camera and far objects, and finally sets Maingame.I.m_isEndChangeFloor, which the fall and clear
 * checks in Update wait for. SetWall keeps a three-row sliding window of the grid, moves the
 * passage walls by a random walk and places walls, islands, traps, items and enemies along each
 * new row. Update applies a fall penalty that runs Restart, starts ClearWait once the player
 * passes the goal row, and ramps the camera scroll speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class RiseRoom : MonoBehaviour
{
    /// <summary>
    /// Rows generated so far. SetWall increments it first, so in each call the newest row sits at
    /// height m_height + 1 and the row being finished at m_height; generation stops when it equals
    /// m_targetYpos.
    /// </summary>
    int m_height;
    /// <summary>
    /// Column of the right passage wall; only cells strictly between the two wall columns are open.
    /// </summary>
    int m_rightWallPos;
    int m_leftWallPos;

    /// <summary>
    /// Three rows of 100 columns indexed [row][column]: row 0 is the previous row, row 1 the row
    /// being finished and row 2 the newest. A cell of 1 is open and 0 is solid.
    /// </summary>
    int[][] m_mapData;
    int[][] m_checkData;

    /// <summary>
    /// Column of the island block in the last row, or -1 if it had none. While it is set the walls
    /// stop moving and the next island reuses the column, so islands stack into a vertical pillar.
    /// </summary>
    int m_islandXPos;

    /// <summary>
    /// Set when the last row's air-trap check returned true; the next row then skips the check and
    /// clears the flag, so a success is always followed by a row without a check.
    /// </summary>
    bool m_ischeckTrap;

    /// <summary>
    /// Rows up to this height, and from m_targetYpos - 20 on, get no wall movement, islands, air
    /// traps, drops, flying enemies or wall traps, so the start and goal stretches stay plain.
    /// </summary>
    int m_startHurdleYpos;

    /// <summary>
    /// Total rows to build. The goal marker goes at height m_targetYpos - 18, and Update's clear
    /// checks use the offsets 18 and 19 times the 60-unit cell size.
    /// </summary>
    public int m_targetYpos;

    /// <summary>
    /// Makes sure ClearWait is started only once per Init.
    /// </summary>
    bool m_isClear;

#pragma warning disable 0649
    [SerializeField] GameObject m_targetPoint;
    /// <summary>
    /// Driven by Update: zero while the game is stopped, then ramping up to
    /// Maingame.I.CameraScrolllSpeed() over 5 seconds.
    /// </summary>
    public float m_cameraScrollSpeed;
    float m_scrollStartTimer;

    [SerializeField] ChasePoint m_chasePointOriginal;
    /// <summary>
    /// Created once and then reused by later Init calls.
    /// </summary>
    ChasePoint m_chasePoint;
    ChasePoint m_chasePointSymmetry;

    /// <summary>
    /// +1 when rising and -1 when descending. It multiplies every y coordinate and picks which grid
    /// row counts as the neighbour above in world space.
    /// </summary>
    public int wallDirection;

    // プレイヤーの開始位置
    Vector2 m_playerStartOffset;

    /// <summary>
    /// ステージの高さを求めて生成したり、移動位置を算出したりする
    /// </summary>
    public void Init()
    {
        // Returns at once; generation runs over several frames, and m_isEndChangeFloor is set only
        // at the end.
        StartCoroutine(InitIEnumerator());
    }

    /// <summary>
    /// 初期化
    /// </summary>
    IEnumerator InitIEnumerator()
    {
        System.GC.Collect();
        // Baseline for the 0.1 s time slicing in the generation loop below.
        float _timeOld = Time.realtimeSinceStartup;

        m_startHurdleYpos = 3;
        m_cameraScrollSpeed = 0;

        m_isClear = false;

        Wall.TypeEnum type = GameManager.I.StageNumToWallType(Maingame.I.stageNum);

        if (type == Wall.TypeEnum.Wind)
        {
            // x is drawn from -100..99 and y from 0..19, so the wind never points downward. If
            // both draws are 0, normalizing yields the zero vector and there is no wind.
            Vector2 direction = new Vector2(Random.Range(-100, 100), Random.Range(0, 20)).normalized;
            Maingame.I.wind = direction * Maingame.WINDPOWER;
            GameManager.I.ChangeParticleFogSetting(direction * 500f, 50, 100);
        }
        else
        {
            Maingame.I.wind = Vector2.zero;
            GameManager.I.ChangeParticleFogSetting(null, 10, 10);
        }

        // Lets a frame pass after the wind and fog setup before the grid is built.
        yield return null;

        m_mapData = new int[3][];
        m_checkData = new int[3][];

        for(int _i=0; _i<m_mapData.Length; _i++)
        {
            m_mapData[_i] = new int[100];
        }
        for (int _i = 0; _i < m_checkData.Length; _i++)
        {
            m_checkData[_i] = new int[3];
        }

        for (int _y = 0; _y < 100; _y++)
        {
            for (int _x = 0; _x < 3; _x++)
            {
                m_mapData[_x][_y] = 0;
            }
        }

        m_height = 0;

        // A starting gap of 4 leaves columns 49 to 51 open around the player's column 50.
        m_rightWallPos = 52;
        m_leftWallPos  = 48;

        m_targetYpos = 100;

        if (Maingame.I.floorType == Maingame.FloorType.Up)
        {
            wallDirection = 1;
        }
        else
        {
            wallDirection = -1;
        }

        // Grid cell (50, 2) in the travel direction; multiplied by 60 later, the player starts at
        // (3000, 120) when rising and (3000, -120) when descending.
        m_playerStartOffset = new Vector2(50f, 2 * wallDirection);

        // Each SetWall call adds 1 to m_height, so this runs exactly m_targetYpos times.
        while (m_height < m_targetYpos)
        {
            float _timeNow = Time.realtimeSinceStartup;
            // Time slicing keeps a frame from stalling while up to 100 rows are instantiated.
            if (_timeNow - _timeOld > 0.1f)
            {
                _timeOld = _timeNow;
                yield return null;
            }

            SetWall();
        }

        int _yMax = 1;

        // Adds 22 wide slab pairs at x 3000, 60 units apart, from 20 rows behind the start to 1
        // row ahead of it.
        for (int _yOffset = -20; _yOffset <= _yMax; _yOffset++)
        {
            GameObject _wall = Instantiate(Maingame.I.wallBase);
            _wall.transform.parent = gameObject.transform;
            _wall.transform.position = new Vector3(3000, _yOffset * 60 * wallDirection, -100);
            _wall.transform.localScale = new Vector3(30, 1, 1);

            GameObject _wall2 = Instantiate(Maingame.I.wallBaseBlack);
            _wall2.transform.parent = gameObject.transform;
            _wall2.transform.position = new Vector3(3000, _yOffset * 60 * wallDirection, -100);
            _wall2.transform.localScale = new Vector3(30, 1, 1);
        }

        // Unity's == treats destroyed objects as null, so a chase point removed by EraceAllObj is
        // created again here.
        if(m_chasePoint == null)
        {
            m_chasePoint = Instantiate(m_chasePointOriginal);
            m_chasePoint.transform.parent = gameObject.transform;
        }
        // Five rows (300 units) behind the camera, opposite the travel direction.
        m_chasePoint.transform.position = new Vector3(0, -5 * 60 * wallDirection, -200) + CameraController.I.transform.position;
        m_chasePoint.Init(Vector2.up * wallDirection);

        // 下降する場合は、反対位置にも敵を設置する
        if (wallDirection < 0)
        {
            if (m_chasePointSymmetry == null)
            {
                m_chasePointSymmetry = Instantiate(m_chasePointOriginal);
                m_chasePointSymmetry.transform.parent = gameObject.transform;
            }
            // Mirrors the main chase point at 300 units on the travel side of the camera, and
            // passes true as the extra Init argument.
            m_chasePointSymmetry.transform.position = new Vector3(0, 5 * 60 * wallDirection, -200) + CameraController.I.transform.position;
            m_chasePointSymmetry.Init(Vector2.up * wallDirection, true);
        }

        Player.I.transform.position = m_playerStartOffset * 60;
        CameraController.I.Move(Player.I.transform.position);
        // Camera and player are placed before the far objects are initialised around the start
        // position.
        Maingame.I.cameraOldPos = CameraController.I.transform.position;

        float _playerStartXPos = Player.I.transform.position.x;
        // Waits for the far-object coroutine, with its origin 50 units below the player.
        yield return StartCoroutine(FarObjManager.I.Init(new Vector2(_playerStartXPos, Player.I.transform.position.y - 50), -50, 50f, Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum)));

        yield return null;
        // From here on Update's fall, clear and target checks are active.
        Maingame.I.m_isEndChangeFloor = true;
    }

    /// <summary>
    /// 通路部分を生成して、トラップや敵を配置する
    /// </summary>
    void SetWall()
    {
        // Incremented first, so the new row 2 sits at height m_height + 1.
        m_height++;

        // Slides the window one row: the old row 0 is dropped and row 2 is rebuilt below.
        for (int _x = 0; _x < 100; _x++)
        {
            m_mapData[0][_x] = m_mapData[1][_x];
            m_mapData[1][_x] = m_mapData[2][_x];
        }

        if (m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
        {
            int _xR = m_rightWallPos;
            int _xL = m_leftWallPos;
            // Each attempt starts from the saved positions, moves each wall by -1, 0 or +1 with a
            // 1 in 2 chance, and repeats until the gap is 3 to 5 and both walls lie in 10..90.
            // Example: left 48 and right 52; moving right to 53 gives a gap of 5 and is accepted,
            // while 54 gives 6 and is retried.
            do
            {
                m_rightWallPos = _xR;
                m_leftWallPos = _xL;

                if (Random.Range(0, 2) == 0)
                {
                    m_rightWallPos += Random.Range(-1, 2);
                }
                if (Random.Range(0, 2) == 0)
                {
                    m_leftWallPos += Random.Range(-1, 2);
                }

                // While an island pillar continues, the walls keep their previous columns so the
                // pillar stays inside the passage.
                if (m_islandXPos!=-1)
                {
                    m_rightWallPos = _xR;
                    m_leftWallPos = _xL;
                    break;
                }
            }
            while (m_rightWallPos - m_leftWallPos >= 6 || m_rightWallPos - m_leftWallPos <= 2 || m_rightWallPos < 10 || m_rightWallPos > 90 || m_leftWallPos < 10 || m_leftWallPos > 90);
        }

        for (int _x = 0; _x < 100; _x++)
        {
            if (_x > m_leftWallPos && _x < m_rightWallPos)
            {
                m_mapData[2][_x] = 1;
            }
            else
            {
                m_mapData[2][_x] = 0;
            }
        }

        // Solid slabs outside the left wall: wallBase centred 7 columns out and wallBaseBlack 8
        // columns out, both scaled 15 wide.
        GameObject _wall = Instantiate(Maingame.I.wallBase);
        GameObject _wall2 = Instantiate(Maingame.I.wallBaseBlack);
        _wall.transform.parent = gameObject.transform;
        _wall2.transform.parent = gameObject.transform;

        // 1 in 40 chance of a special wall on the left. The prefab must report IsSpecial, and the
        // cell below must be solid; because a special wall marks its own cell open, two never
        // stack in one column.
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_leftWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())
        {
            Wall _wallNow = Instantiate(Maingame.I.WallOriginal);
            _wallNow.transform.parent = gameObject.transform;
            _wallNow.transform.position = new Vector3(m_leftWallPos * 60, (m_height + 1) * 60 * wallDirection, -100.5f);
            _wallNow.InitSpecial();

            // With a special wall in the wall column, both slabs move one column further out.
            _wall.transform.position = new Vector3((m_leftWallPos - 8) * 60, (m_height + 1) * 60 * wallDirection, -100);
            _wall2.transform.position = new Vector3((m_leftWallPos - 9) * 60, (m_height + 1) * 60 * wallDirection, -100);

            // Marking the cell open makes the neighbour pass treat the special wall's cell as
            // passage.
            m_mapData[2][m_leftWallPos] = 1;
        }
        else
        {
            _wall.transform.position = new Vector3((m_leftWallPos - 7) * 60, (m_height + 1) * 60 * wallDirection, -100);
            _wall2.transform.position = new Vector3((m_leftWallPos - 8) * 60, (m_height + 1) * 60 * wallDirection, -100);
        }

        _wall.transform.localScale = new Vector3(15, 1, 1);
        _wall2.transform.localScale = new Vector3(15, 1, 1);

        _wall = Instantiate(Maingame.I.wallBase);
        _wall2 = Instantiate(Maingame.I.wallBaseBlack);
        _wall.transform.parent = gameObject.transform;
        _wall2.transform.parent = gameObject.transform;

        // Same rule as on the left, mirrored to the right wall.
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_rightWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())
        {
            Wall _wallNow = Instantiate(Maingame.I.WallOriginal);
            _wallNow.transform.parent = gameObject.transform;

            _wallNow.transform.position = new Vector3(m_rightWallPos * 60, (m_height + 1) * 60 * wallDirection, -100.5f);
            _wallNow.InitSpecial();

            _wall.transform.position = new Vector3((m_rightWallPos + 8) * 60, (m_height + 1) * 60 * wallDirection, -100);
            _wall2.transform.position = new Vector3((m_rightWallPos + 9) * 60, (m_height + 1) * 60 * wallDirection, -100);

            m_mapData[2][m_rightWallPos] = 1;
        }
        else
        {
            _wall.transform.position = new Vector3((m_rightWallPos + 7) * 60, (m_height + 1) * 60 * wallDirection, -100);
            _wall2.transform.position = new Vector3((m_rightWallPos + 8) * 60, (m_height + 1) * 60 * wallDirection, -100);
        }
        _wall.transform.localScale = new Vector3(15, 1, 1);
        _wall2.transform.localScale = new Vector3(15, 1, 1);

        // Islands need a gap of at least 4 and appear with a 1 in 3 chance inside the hurdle
        // range.
        if (m_rightWallPos - m_leftWallPos >= 4 && Random.Range(0,3)==0 && m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
        {
            // The upper bound is exclusive, so x lies in left+2..right-2. Example: left 48 and
            // right 52 allow only column 50.
            int _x = Random.Range(m_leftWallPos + 2, m_rightWallPos - 1);
            if (m_islandXPos != -1)
            {
                _x = m_islandXPos;
            }

            m_mapData[2][_x] = 0;

            _wall = Instantiate(Maingame.I.wallBase);
            _wall.transform.parent = gameObject.transform;
            _wall.transform.position = new Vector3(_x * 60, (m_height + 1) * 60 * wallDirection, -100);
            _wall.transform.localScale = new Vector3(1, 1, 1);

            m_islandXPos = _x;
        }
        else
        {
            m_islandXPos = -1;
        }

        // 下降するとき
        if(wallDirection<0 && (m_height + 1) * wallDirection == m_playerStartOffset.y - 1)
        {
            // With a start offset y of -2, this holds at m_height 2, placing one block at column
            // 50, y -180, one row below the player's start at y -120.
            m_mapData[2][(int)m_playerStartOffset.x] = 0;

            _wall = Instantiate(Maingame.I.wallBase);
            _wall.transform.parent = gameObject.transform;
            _wall.transform.position = new Vector3((int)m_playerStartOffset.x * 60, (m_height + 1) * 60 * wallDirection, -100);
            _wall.transform.localScale = new Vector3(1, 1, 1);
        }

        if (m_height > m_startHurdleYpos && m_height < m_targetYpos - 20 && !m_ischeckTrap)
        {
            int _x = Random.Range(m_leftWallPos + 2, m_rightWallPos - 1);
            // The trap row coordinate is m_height * wallDirection, which is negative when
            // descending.
            m_ischeckTrap = TrapManager.I.CheckAirTrapRise(_x, 1, m_mapData, m_height * wallDirection, true);
        }
        else
        {
            m_ischeckTrap = false;
        }

        // Water uses y = (m_height + 1) * 60 * wallDirection, like the other placements.
        if(GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water)
        {
            // On water stages each open column of the new row gets a Water2 trap.
            for (int _x = m_leftWallPos + 1; _x < m_rightWallPos; _x++)
            {
                Vector2 _pos = new Vector2(_x*60, (m_height + 1) * 60 * wallDirection);

                TrapManager.I.SetTrap(TrapManager.Type.Water2, _pos, 1, 0, false);
            }
        }
        

        // ドロップを置くのは、地面が置かれていないところにする。
        int _drop = 5;

        // 1 in 5 chance; the drop is placed only if the chosen column is open.
        if (Random.Range(0,_drop)==0 && m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
        {
            int _x = Random.Range(m_leftWallPos + 1, m_rightWallPos);
            if (m_mapData[2][_x] != 0)
            {
                Vector2Int _pos = new Vector2Int(_x * 60, (m_height + 1) * 60 * wallDirection);

                ItemStatus _item = Inventory.I.DropItem(Inventory.DropItemType.Stage);

                ItemManager.I.SetItem(_item, _pos);
            }
        }

        // Flying-enemy chance per row: 1 in 10, rising to 1 in 9 from floor 2 and 1 in 8 from
        // floor 4.
        bool _canFly = Random.Range(0, 10) == 0;
        if(Maingame.I.floorNum >= 4)
        {
            _canFly = Random.Range(0, 8) == 0;
        }
        else if(Maingame.I.floorNum >= 2)
        {
            _canFly = Random.Range(0, 9) == 0;
        }
        else
        {
            _canFly = Random.Range(0, 10) == 0;
        }
        if (_canFly && m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
        {
            int _x = Random.Range(m_leftWallPos + 1, m_rightWallPos);
            if (m_mapData[2][_x] != 0)
            {
                Vector2Int _pos = new Vector2Int(_x * 60, (m_height + 1) * 60 * wallDirection);

                EnemyManager.I.CheckAirEnemy(_pos);
            }
        }

        // Runs from 1 to 98 so that x - 1 and x + 1 stay in range. Only solid cells of row 1 are
        // visited.
        for (int _x = 1; _x < 99; _x++)
        {
            if (m_mapData[1][_x] == 0)
            {
                for(int _i=0; _i<3; _i++)
                {
                    for (int _j = 0; _j < 3; _j++)
                    {
                        m_checkData[_j][_i] = m_mapData[1 + _i - 1][_x + _j - 1];
                    }
                }

                // 4-bit mask of open neighbours in world space: 1 above, 2 right, 4 below, 8 left.
                // Example: open cells above and to the right give 3.
                int _n = 0;
                if (m_mapData[1 + wallDirection][_x] != 0)
                {
                    _n += 1;
                    // A neighbour of value 3 still counts in the mask but triggers no trap or
                    // enemy checks. The side index passed (0 to 3) follows the same order as the
                    // bits.
                    if(m_mapData[1 + wallDirection][_x] != 3)
                    {
                        if (m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
                        {
                            TrapManager.I.CheckWallTrap(0, _x, -m_height * wallDirection, Vector2.one * 1000f, Vector2.one * 2000f, m_mapData, true, 3);
                            EnemyManager.I.CheckWallEnemy(0, _x, -m_height * wallDirection);
                        }

                        // Floor traps are checked at every height, unlike wall traps, which are
                        // limited to the hurdle range.
                        TrapManager.I.CheckFloorTrap(0, _x,  -m_height * wallDirection);
                    }
                }
                if (m_mapData[1][_x + 1] != 0)
                {
                    _n += 2;
                    if (m_mapData[1][_x + 1] != 3)
                    {
                        if (m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
                        {
                            TrapManager.I.CheckWallTrap(1, _x, -m_height * wallDirection, Vector2.one * 1000f, Vector2.one * 2000f, m_mapData, true, 3);
                            EnemyManager.I.CheckWallEnemy(1, _x, -m_height * wallDirection);
                        }

                        TrapManager.I.CheckFloorTrap(1, _x, -m_height * wallDirection);
                    }
                }
                if (m_mapData[1 - wallDirection][_x] != 0)
                {
                    _n += 4;
                    if (m_mapData[1 - wallDirection][_x] != 3)
                    {
                        if (m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
                        {
                            TrapManager.I.CheckWallTrap(2, _x, -m_height * wallDirection, Vector2.one * 1000f, Vector2.one * 2000f, m_mapData, true, 3);
                            EnemyManager.I.CheckWallEnemy(2, _x, -m_height * wallDirection);
                        }

                        TrapManager.I.CheckFloorTrap(2, _x, -m_height * wallDirection);
                    }
                }
                if (m_mapData[1][_x - 1] != 0)
                {
                    _n += 8;
                    if (m_mapData[1][_x - 1] != 3)
                    {
                        if (m_height > m_startHurdleYpos && m_height < m_targetYpos - 20)
                        {
                            TrapManager.I.CheckWallTrap(3, _x, -m_height * wallDirection, Vector2.one * 1000f, Vector2.one * 2000f, m_mapData, true, 3);
                            EnemyManager.I.CheckWallEnemy(3, _x, -m_height * wallDirection);
                        }

                        TrapManager.I.CheckFloorTrap(3, _x, -m_height * wallDirection);
                    }
                }

                // Diagonal mask: 1 upper-left, 2 upper-right, 4 lower-right, 8 lower-left.
                int _n2 = 0;
                if (m_mapData[1 + wallDirection][_x - 1] != 0)
                {
                    _n2 += 1;
                }
                if (m_mapData[1 + wallDirection][_x + 1] != 0)
                {
                    _n2 += 2;
                }
                if (m_mapData[1 - wallDirection][_x + 1] != 0)
                {
                    _n2 += 4;
                }
                if (m_mapData[1 - wallDirection][_x - 1] != 0)
                {
                    _n2 += 8;
                }

                // Only solid cells touching an open side get a Wall; enclosed solid cells get
                // none.
                if (_n != 0)
                {
                    Wall _wallNow = Instantiate(Maingame.I.WallOriginal);
                    _wallNow.transform.parent = gameObject.transform;
                    _wallNow.transform.position = new Vector3(_x * 60, m_height * 60 * wallDirection, -101);
                    _wallNow.Init(_n, GameManager.I.StageNumToWallType(Maingame.I.stageNum), _n2, 4);
                }
            }
        }

        // The goal marker goes at height 82, centred in the passage; the rotation is 0 when rising
        // and -180 when descending.
        if(m_height == m_targetYpos - 18)
        {
            _wall = Instantiate(m_targetPoint);
            _wall.transform.parent = gameObject.transform;
            _wall.transform.position = new Vector3((m_rightWallPos+m_leftWallPos)/2f * 60, m_height * 60 * wallDirection, -200);
            _wall.transform.rotation = Quaternion.Euler(0f, 0f, (wallDirection-1)*90);
        }
    }

    void Update()
    {
        // 上昇の場合
        if (wallDirection > 0)
        {
            // プレイヤーが落下
            if (Player.I.transform.position.y < Camera.main.transform.position.y - 200 && Maingame.I.m_isEndChangeFloor && Player.I.gameObject.activeSelf)
            {
                // A fall costs a fifth of HPMax. Restart runs only if HP remains; otherwise
                // nothing more happens here.
                Player.I.UpdateHp(-Player.I.status.HPMax / 5, false, false);
                if (Player.I.status.HP > 0)
                {
                    Player.I.gameObject.SetActive(false);
                    SoulManager.I.gameObject.SetActive(false);

                    StartCoroutine(Restart());
                }
            }
        
            // With a target of 100, the player clears above y 4920.
            if(Player.I.transform.position.y > (m_targetYpos - 18) * 60 && Maingame.I.m_isEndChangeFloor && !m_isClear)
            {
                m_isClear = true;

                StartCoroutine(ClearWait());
            }

            // The camera threshold (4860) is one row lower than the player's, so the target can
            // count as reached before the player arrives. This is set again every frame once
            // passed.
            if(Camera.main.transform.position.y > (m_targetYpos - 19) * 60 && Maingame.I.m_isEndChangeFloor)
            {
                Maingame.I.isTargetClear = true;

                m_chasePoint.isTargetClear = true;
            }
            

            // ターゲット達成後にゲームオーバーになっていない場合は達成を表示
            if (Maingame.I.isTargetClear)
            {
                Maingame.I.m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), "０");
            }
            else
            {
                Maingame.I.UpdateTargetText();
            }
        }
        // 下降の場合
        else
        {
            // プレイヤーがカメラから離れる
            if (Mathf.Abs(Player.I.transform.position.y - Camera.main.transform.position.y) > 160 && Maingame.I.m_isEndChangeFloor && Player.I.gameObject.activeSelf)
            {
                Player.I.UpdateHp(-Player.I.status.HPMax / 5, false, false);
                if (Player.I.status.HP > 0)
                {
                    Player.I.gameObject.SetActive(false);
                    SoulManager.I.gameObject.SetActive(false);

                    StartCoroutine(Restart());
                }
            }

            // Multiplying by wallDirection flips the sign, so the same positive thresholds apply:
            // the player clears below y -4920.
            if (Player.I.transform.position.y * wallDirection > (m_targetYpos - 18) * 60 && Maingame.I.m_isEndChangeFloor && !m_isClear)
            {
                m_isClear = true;

                StartCoroutine(ClearWait());
            }
            // カメラが目標地点にいたらターゲット達成
            if (Camera.main.transform.position.y * wallDirection > (m_targetYpos - 19) * 60 && Maingame.I.m_isEndChangeFloor)
            {
                Maingame.I.isTargetClear = true;

                m_chasePoint.isTargetClear = true;

                if (m_chasePointSymmetry != null)
                {
                    m_chasePointSymmetry.isTargetClear = true;
                }

            }


            // ターゲット達成後にゲームオーバーになっていない場合は達成を表示
            if (Maingame.I.isTargetClear)
            {
                Maingame.I.m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), "０");
            }
            else
            {
                Maingame.I.UpdateTargetText();
            }
        }

        // カメラのスピード
        if (Player.I.state == Player.StateEnum.Die || Maingame.I.state == Maingame.StateEnum.Event || Maingame.I.state == Maingame.StateEnum.Loading || Maingame.I.state== Maingame.StateEnum.ConfirmNextFloor)
        {
            // Resetting the timer makes scrolling ramp up from zero again once play resumes.
            m_cameraScrollSpeed = 0;
            m_scrollStartTimer = 0;

        }
        else
        {
            if (m_scrollStartTimer < 5)
            {
                m_scrollStartTimer += Time.deltaTime;
                // Linear ramp: at 2.5 s the speed is half of CameraScrolllSpeed(). The timer stops
                // growing at 5 s.
                m_cameraScrollSpeed = m_scrollStartTimer * Maingame.I.CameraScrolllSpeed() / 5;
            }
            else
            {
                m_cameraScrollSpeed = Maingame.I.CameraScrolllSpeed();
            }
        }
    }

    IEnumerator Restart()
    {
        Maingame.I.m_NextFloorButton[0].SetActive(false);
        Maingame.I.m_NextFloorButton[1].SetActive(false);

        // The Loading state also holds the camera scroll at zero in Update.
        Maingame.I.ChangeState(Maingame.StateEnum.Loading);

        // UIなど
        Maingame.I.m_floorNumTextScreenEffect.text = "";
        Maingame.I.m_floorNumAnimator.Play("nowLoadingStart", 0, 0);
        // Realtime waits, so the sequence runs the same whatever Time.timeScale is.
        yield return new WaitForSecondsRealtime(0.2f);

        BulletManager.I.EraceAllBullet();

        Maingame.I.m_floorNumAnimator.Play("nowLoadingEnd", 0, 0);

        // 位置を戻して、停止中の処理再開
        Player.I.transform.position = new Vector3(m_playerStartOffset.x * 60, m_playerStartOffset.y * 60, 0);

        // Clearing the flag means the camera threshold must be passed again before the target
        // counts as reached.
        Maingame.I.isTargetClear = false;

        CameraController.I.Move(Player.I.transform.position);
        Maingame.I.cameraOldPos = CameraController.I.transform.position;
        // Puts the main chase point back 300 units behind the re-centred camera.
        m_chasePoint.transform.position = new Vector3(0, -5 * 60 * wallDirection, -200) + CameraController.I.transform.position;

        yield return new WaitForSecondsRealtime(0.1f);

        EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position, Vector3.one);

        yield return new WaitForSecondsRealtime(0.2f);

        EffectManager.I.StartEffect(EffectManager.effectType.Smoke, Player.I.transform.position, Vector3.one);

        SoundManager.I.PlaySE(SELabel.smoke);
        SoundManager.I.PlaySE(SELabel.jump);

        yield return new WaitForSecondsRealtime(0.2f);

        Player.I.gameObject.SetActive(true);
        Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Normal);
        SoulManager.I.gameObject.SetActive(true);
        Player.I.StartPlayer();
        Maingame.I.ChangeState(Maingame.StateEnum.Game);

        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseRestart"), true);

        m_cameraScrollSpeed = 0;
        // Restarts the 5-second scroll ramp from zero.
        m_scrollStartTimer = 0;
    }

    IEnumerator ClearWait()
    {
        // Sets the state field directly; the Loading state stops camera scrolling in Update.
        Maingame.I.state = Maingame.StateEnum.Loading;
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseEnd"), false);

        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);

        // A scaled-time wait, unlike Restart's realtime waits, so Time.timeScale affects its
        // length.
        yield return new WaitForSeconds(2f);
        Maingame.I.StageClear();
    }

    /// <summary>
    /// ロード中に、ステージのオブジェクトを全消ししてリロードするとき用
    /// </summary>
    public void EraceAllObj()
    {
        // Destroy is deferred to the end of the frame, so the child enumeration is not disturbed.
        // Everything parented here goes, including the chase points and the goal marker.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
