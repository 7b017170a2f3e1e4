/*
 * Builds and runs an endless vertical shaft that grows upward or downward as the player advances.
 * Init starts a coroutine that sets the wind, fills fixed pools of wall bases and wall tiles,
 * generates the first rows through SetWall, places the player, camera and chase points, and then
 * starts CheckInfinityDestroy. SetWall keeps a rolling grid of three rows by 100 columns. Each
 * call shifts the rows back, builds a new leading row with drifting side walls, and tiles the
 * middle row while spawning islands, traps, items and enemies. Update calls SetWall as the player
 * nears the generated edge, tracks the score, kills a player who leaves the view and ramps the
 * camera scroll; CheckInfinityDestroy recycles far-behind pooled objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RiseRoomInfinity : MonoBehaviour
{
    private static RiseRoomInfinity m_I;

    public static RiseRoomInfinity I
    {
        get
        {
            if (!m_I) m_I = GameObject.Find("RiseRoomInfinity").GetComponent<RiseRoomInfinity>();
            return m_I;
        }
    }

    /// <summary>
    /// Rows generated so far; the row SetWall builds lands at world y (m_height + 1) * 60 *
    /// wallDirection, so each row is 60 units tall.
    /// </summary>
    private int m_height;

    /// <summary>
    /// Wall columns of the newest row; only the cells strictly between them are open. SetWall keeps
    /// both within 10..90 and 3 to 5 apart.
    /// </summary>
    private int m_rightWallPos;

    private int m_leftWallPos;

    /// <summary>
    /// Three rows of 100 columns: 0 is the oldest, 1 the row being tiled, 2 the newest. A 0 cell is
    /// solid, 1 is open and 3 is a special wall cell.
    /// </summary>
    private int[][] m_mapData;

    private int[][] m_checkData;

    /// <summary>
    /// Column of the island in the previous row, or -1 when there was none; while it is set, the
    /// walls stop drifting and the next island reuses the column.
    /// </summary>
    private int m_islandXPos;

    /// <summary>
    /// Set when TrapManager.CheckAirTrapRise returns true, which makes the next row skip the trap
    /// check.
    /// </summary>
    private bool m_ischeckTrap;

    /// <summary>
    /// Rows at or below this height get no wall drift, islands, traps, items or enemies.
    /// </summary>
    private int m_startHurdleYpos;

    /// <summary>
    /// The goal marker spawns when m_height equals this minus 18, so at 32 with the value Init
    /// sets.
    /// </summary>
    public int m_targetYpos;

    private bool m_isClear;

    /// <summary>
    /// Player's starting progress along wallDirection, subtracted so the score starts at 0.
    /// </summary>
    private float playerYOffset;

    /// <summary>
    /// m_wallBase and m_wallBaseBlack are paired by index. Free slots are found by checking only
    /// m_wallBase.activeSelf.
    /// </summary>
    private GameObject[] m_wallBase = new GameObject[200];

    private GameObject[] m_wallBaseBlack = new GameObject[200];

    private Wall[] m_wall = new Wall[400];

    /// <summary>
    /// Furthest distance the player has moved along wallDirection past the start; it never
    /// decreases.
    /// </summary>
    public float score;

    [SerializeField]
    private GameObject m_targetPoint;

    public float m_cameraScrollSpeed;

    /// <summary>
    /// Seconds since the scroll ramp last restarted; it stops counting at 5.
    /// </summary>
    private float m_scrollStartTimer;

    [SerializeField]
    private ChasePoint m_chasePointOriginal;

    private ChasePoint m_chasePoint;

    private ChasePoint m_chasePointSymmetry;

    /// <summary>
    /// 1 for UpInfinity, -1 otherwise; it multiplies every world y and decides which mapData row
    /// lies above in world space.
    /// </summary>
    public int wallDirection;
    /// <summary>
    /// Start cell in grid units, (50, 2) or (50, -2); times 60 it gives the player's world
    /// position.
    /// </summary>
    private Vector2 m_playerStartOffset;

    private void Awake()
    {
        if (!m_I) m_I = this;
    }

    public void Init()
    {
        // Init returns before the level exists; the kill check, row generation and scoring in
        // Update wait until the coroutine sets Maingame.I.m_isEndChangeFloor.
        StartCoroutine(InitIEnumerator());
    }

    private IEnumerator InitIEnumerator()
    {
        // _timeOld holds the time of the last yield, so the generation loop below can yield once
        // more than 0.1 s of real time has passed.
        System.GC.Collect();
        var time = Time.realtimeSinceStartup;
        var _timeOld = time;

        if (Maingame.I.floorType == Maingame.FloorType.UpInfinity) wallDirection = 1;
        else wallDirection = -1;
        m_startHurdleYpos = 3;
        m_isClear = false;

        var type = GameManager.I.StageNumToWallType(Maingame.I.stageNum);

        if (type == Wall.TypeEnum.Wind)
        {
            // x is drawn from -100..99 and y from 0..19, so the wind never points down. If both
            // rolls are 0, normalized yields a zero vector and there is no wind.
            var dir = new Vector2(Random.Range(-100, 100), Random.Range(0, 20)).normalized;
            Maingame.I.wind = dir * Maingame.WINDPOWER;
            GameManager.I.ChangeParticleFogSetting(dir * 500f, 50f, 100f);
        }
        else
        {
            Maingame.I.wind = Vector2.zero;
            GameManager.I.ChangeParticleFogSetting(null, 10f, 10f);
        }

        score = 0f;
        m_cameraScrollSpeed = 0f;

        // Lets one frame pass before the heavy pool allocation below.
        yield return null;

        m_mapData = new int[3][];
        m_checkData = new int[3][];

        for (int y = 0; y < m_mapData.Length; y++)
        {
            m_mapData[y] = new int[100];
        }

        for (int z = 0; z < m_checkData.Length; z++)
        {
            m_checkData[z] = new int[3];
        }

        for (int x = 0; x < 100; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                m_mapData[y][x] = 0;
            }
        }

        // Each pooled object starts inactive and is parented here, so EraceAllObj destroys it with
        // the rest.
        for (int i = 0; i < m_wallBase.Length; i++)
        {
            m_wallBase[i] = Instantiate(Maingame.I.wallBase);
            m_wallBase[i].transform.parent = transform;
            m_wallBase[i].SetActive(false);

            m_wallBaseBlack[i] = Instantiate(Maingame.I.wallBaseBlack);
            m_wallBaseBlack[i].transform.parent = transform;
            m_wallBaseBlack[i].SetActive(false);
        }

        for (int i = 0; i < m_wall.Length; i++)
        {
            m_wall[i] = Instantiate(Maingame.I.WallOriginal);
            m_wall[i].transform.parent = transform;
            m_wall[i].gameObject.SetActive(false);
        }

        // Going down, generation starts 8 rows earlier, so the first rows lie above the player in
        // world space.
        if (Maingame.I.floorType == Maingame.FloorType.UpInfinity) m_height = 0;
        else m_height = -8;

        // The corridor starts with columns 49 to 51 open, centred on column 50 where the player
        // starts.
        m_rightWallPos = 52;
        m_leftWallPos = 48;

        m_targetYpos = 50;

        m_playerStartOffset = new Vector2(50, 2 * wallDirection);

        // Up builds 30 rows and down 38 here; later rows come from Update as the player advances.
        while (m_height < 30)
        {
            time = Time.realtimeSinceStartup;
            if (time - _timeOld > 0.1f)
            {
                _timeOld = time;
                yield return null;
            }
            SetWall();
        }

        // 上昇の壁の下
        if (Maingame.I.floorType == Maingame.FloorType.UpInfinity)
        {
            // Going up, 22 blocks at column 50 (x 3000) and 30 wide fill from y -1200 to y 60,
            // just under the player at y 120.
            for (int i = -20; i <= 1; i++)
            {
                // If every base is active, jj stays 0 and that active base is moved.
                int jj = 0;
                for (int l = 0; l < m_wallBase.Length; l++)
                {
                    if (!m_wallBase[l].activeSelf)
                    {
                        jj = l;
                        break;
                    }
                }
                m_wallBase[jj].SetActive(true);
                m_wallBaseBlack[jj].SetActive(true);
                GameObject wallBase = m_wallBase[jj];
                GameObject wallBaseBlack = m_wallBaseBlack[jj];
                wallBase.transform.parent = this.gameObject.transform;
                wallBase.transform.position = new Vector3(3000f, i * 60 * wallDirection, -100f);
                wallBase.transform.localScale = new Vector3(30f, 1f, 1f);
                wallBaseBlack.transform.parent = this.gameObject.transform;
                wallBaseBlack.transform.position = new Vector3(3000f, i*60 * wallDirection, -100f);
                wallBaseBlack.transform.localScale = new Vector3(30f, 1f, 1f);
            }
        }

        // The player starts at (3000, 120) going up and (3000, -120) going down.
        Player.I.transform.position = m_playerStartOffset * 60f;
        CameraController.I.Move(Player.I.transform.position, 0f);
        Maingame.I.cameraOldPos = CameraController.I.transform.position;

        // A destroyed chase point compares equal to null in Unity, so this also recreates it after
        // EraceAllObj.
        if (m_chasePoint == null)
        {
            m_chasePoint = Instantiate(m_chasePointOriginal);
            m_chasePoint.transform.parent = gameObject.transform;
        }
        // Placed 300 units behind the camera along wallDirection.
        m_chasePoint.transform.position = new Vector3(0, -300 * wallDirection, -200f) + CameraController.I.transform.position;
        m_chasePoint.Init(Vector2.up * wallDirection, false);

        // Going down, a second chase point goes 300 units to the other side of the camera and is
        // initialised with true.
        if (wallDirection < 0)
        {
            if (m_chasePointSymmetry == null)
            {
                m_chasePointSymmetry = Instantiate(m_chasePointOriginal);
                m_chasePointSymmetry.transform.parent = gameObject.transform;
            }
            m_chasePointSymmetry.transform.position = new Vector3(0, 300 * wallDirection, -200f) + CameraController.I.transform.position;
            m_chasePointSymmetry.Init(Vector2.up * wallDirection, true);
        }


        var playerX = Player.I.transform.position.x;
        yield return StartCoroutine(FarObjManager.I.Init(new Vector2(playerX, Player.I.transform.position.y - 50f), -50f, 50f, Maingame.I.StageNumToFloorType(), (GameManager.I.StageNumToWallType(Maingame.I.stageNum))));

        yield return new WaitForSeconds(0.5f);
        Maingame.I.m_isEndChangeFloor = true;
        // Both directions give 120 here, so the score counts progress past the start cell.
        playerYOffset = Player.I.transform.position.y * wallDirection;

        // Started last because it reads the pools and the player every frame.
        StartCoroutine(CheckInfinityDestroy());
    }

    private void SetWall()
    {
        // After this increment, row 1 sits at height m_height and row 2 at m_height + 1.
        m_height++;

        // Rows move back one place; row 2 keeps its old values until they are overwritten below.
        for (int j = 0; j < 100; j++)
        {
            m_mapData[0][j] = m_mapData[1][j];
            m_mapData[1][j] = m_mapData[2][j];
        }
        if (m_height > m_startHurdleYpos)
        {
            // The saved positions let the retry loop and the island rule restore the previous
            // row's walls.
            int rightWallPos = m_rightWallPos;
            int leftWallPos = m_leftWallPos;

            // Each wall tries to move with chance 1/2 and then moves -1, 0 or +1, so it shifts by
            // one about a third of the time.
            if (Random.Range(0, 2) == 0)
            {
                m_rightWallPos += Random.Range(-1, 2);
            }
            if (Random.Range(0, 2) == 0)
            {
                m_leftWallPos += Random.Range(-1, 2);
            }
            // An island in the previous row freezes both walls, which keeps the island column
            // reused below inside the corridor.
            if (m_islandXPos != -1)
            {
                m_rightWallPos = rightWallPos;
                m_leftWallPos = leftWallPos;
            }
            // Retries from the saved positions until the gap is 3 to 5 and both walls lie within
            // 10..90; for example 48/52 drifting to 47/53 gives a gap of 6 and is rejected. The
            // saved positions always pass, so a roll with no movement ends the loop.
            while (m_rightWallPos - m_leftWallPos >= 6 || m_rightWallPos - m_leftWallPos <= 2 || m_rightWallPos < 10 || m_rightWallPos > 90 || m_leftWallPos < 10 || m_leftWallPos > 90)
            {
                m_rightWallPos = rightWallPos;
                m_leftWallPos = leftWallPos;
                if (Random.Range(0, 2) == 0)
                {
                    m_rightWallPos += Random.Range(-1, 2);
                }
                if (Random.Range(0, 2) == 0)
                {
                    m_leftWallPos += Random.Range(-1, 2);
                }
            }
        }

        // Cells at or outside the walls become solid and those strictly inside become open; with
        // 48 and 52, columns 49 to 51 are open.
        for (int i = 0; i < 100; i++)
        {
            if (i <= m_leftWallPos || i >= m_rightWallPos)
            {
                m_mapData[2][i] = 0;
            }
            else
            {
                m_mapData[2][i] = 1;
            }
        }

        //--------------------左の壁----------------------
        int slot = 0;
        // Takes the first inactive pair; if none is free, slot keeps its previous value and that
        // active pair is moved.
        for (int j = 0; j < m_wallBase.Length; j++)
        {
            if (!m_wallBase[j].activeSelf)
            {
                slot = j;
                break;
            }
        }
        m_wallBase[slot].SetActive(true);
        m_wallBaseBlack[slot].SetActive(true);
        var wallBase = m_wallBase[slot];
        var wallBaseBlack = m_wallBaseBlack[slot];
        wallBase.transform.parent = gameObject.transform;
        wallBaseBlack.transform.parent = gameObject.transform;
        // One chance in 40, and only when row 1 holds 0 in the same column and the prefab reports
        // IsSpecial. Because of the row 1 check, the same column never gets special walls in two
        // rows running. The special wall takes the wall column, so the bases move one column
        // further out, and the cell is marked 3 so the tiling pass does not treat it as solid.
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_leftWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())
        {
            // If no wall is free, slot keeps the base index found above.
            for (int j = 0; j < m_wall.Length; j++)
            {
                if (!m_wall[j].gameObject.activeSelf)
                {
                    slot = j;
                    break;
                }
            }
            m_wall[slot].gameObject.SetActive(true);
            var wall2 = m_wall[slot];
            wall2.transform.parent = gameObject.transform;
            wall2.transform.position = new Vector3(m_leftWallPos * 60, (m_height + 1) * 60 * wallDirection, -100.5f);
            wall2.InitSpecial();
            wallBase.transform.position = new Vector3((m_leftWallPos - 8) * 60, (m_height + 1) * 60 * wallDirection, -100f);
            wallBaseBlack.transform.position = new Vector3((m_leftWallPos - 9) * 60, (m_height + 1) * 60 * wallDirection, -100f);

            m_mapData[2][m_leftWallPos] = 3;
        }
        else
        {
            // The base is centred 7 columns outside the wall column with an x scale of 15; the
            // black base sits one column further out.
            wallBase.transform.position = new Vector3((m_leftWallPos - 7) * 60, (m_height + 1) * 60 * wallDirection, -100f);
            wallBaseBlack.transform.position = new Vector3((m_leftWallPos - 8) * 60, (m_height + 1) * 60 * wallDirection, -100f);
        }

        wallBase.transform.localScale = new Vector3(15f, 1f, 1f);
        wallBaseBlack.transform.localScale = new Vector3(15f, 1f, 1f);

        //--------------------右の壁------------------------
        for (int j = 0; j < m_wallBase.Length; j++)
        {
            if (!m_wallBase[j].activeSelf)
            {
                slot = j;
                break;
            }
        }
        m_wallBase[slot].SetActive(true);
        m_wallBaseBlack[slot].SetActive(true);
        wallBase = m_wallBase[slot];
        wallBaseBlack = m_wallBaseBlack[slot];
        wallBase.transform.parent = gameObject.transform;
        wallBaseBlack.transform.parent = gameObject.transform;
        // Same rule as the left wall, mirrored to the right.
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_rightWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())
        {
            for (int j = 0; j < m_wall.Length; j++)
            {
                if (!m_wall[j].gameObject.activeSelf)
                {
                    slot = j;
                    break;
                }
            }
            m_wall[slot].gameObject.SetActive(true);
            var wall3 = m_wall[slot];
            wall3.transform.parent = gameObject.transform;
            wall3.transform.position = new Vector3(m_rightWallPos * 60, (m_height + 1) * 60 * wallDirection, -100.5f);
            wall3.InitSpecial();
            wallBase.transform.position = new Vector3((m_rightWallPos + 8) * 60, (m_height + 1) * 60 * wallDirection, -100f);
            wallBaseBlack.transform.position = new Vector3((m_rightWallPos + 9) * 60, (m_height + 1) * 60 * wallDirection, -100f);
            m_mapData[2][m_rightWallPos] = 3;
        }
        else
        {
            wallBase.transform.position = new Vector3((m_rightWallPos + 7) * 60, (m_height + 1) * 60 * wallDirection, -100f);
            wallBaseBlack.transform.position = new Vector3((m_rightWallPos + 8) * 60, (m_height + 1) * 60 * wallDirection, -100f);
        }
        wallBase.transform.localScale = new Vector3(15f, 1f, 1f);
        wallBaseBlack.transform.localScale = new Vector3(15f, 1f, 1f);


        //-------------------------足場-------------------------
        if (m_rightWallPos - m_leftWallPos >= 4 && Random.Range(0, 3) == 0 && m_height > m_startHurdleYpos)
        {
            int islandX = Random.Range(m_leftWallPos + 2, m_rightWallPos - 1);
            // Consecutive islands stack in the same column, and the wall freeze above keeps both
            // sides of it open.
            if (m_islandXPos != -1)
            {
                islandX = m_islandXPos;
            }
            // The island cell counts as solid, so the tiling pass surrounds it with wall tiles.
            m_mapData[2][islandX] = 0;
            for (int j = 0; j < m_wallBase.Length; j++)
            {
                if (!m_wallBase[j].activeSelf)
                {
                    slot = j;
                    break;
                }
            }
            m_wallBase[slot].SetActive(true);
            wallBase = m_wallBase[slot];
            wallBase.transform.parent = gameObject.transform;
            wallBase.transform.position = new Vector3(islandX * 60, (m_height + 1) * 60 * wallDirection, -100f);
            // Only m_wallBase is activated for an island; its black partner stays inactive.
            wallBase.transform.localScale = new Vector3(1f, 1f, 1f);
            m_islandXPos = islandX;
        }
        else
        {
            m_islandXPos = -1;
        }

        // プレイヤーの生成地点の邪魔にならないように
        if (wallDirection < 0 && (m_height + 1)*wallDirection == m_playerStartOffset.y-1)
        {
            m_mapData[2][(int)m_playerStartOffset.x] = 0;

            wallBase = Instantiate(Maingame.I.wallBase);
            wallBase.transform.parent = gameObject.transform;
            wallBase.transform.position = new Vector3((int)m_playerStartOffset.x * 60, (m_height + 1)*60 * wallDirection, -100f);
            wallBase.transform.localScale = new Vector3(1f, 1f, 1f);
        }


        //----------------------細かい障害物--------------------
        if (m_height > m_startHurdleYpos && !m_ischeckTrap)
        {
            var xpos = Random.Range(m_leftWallPos + 2, m_rightWallPos - 1);
            m_ischeckTrap = TrapManager.I.CheckAirTrapRise(xpos, 1, m_mapData,m_height * wallDirection,true);
        }
        else
        {
            m_ischeckTrap = false;
        }

        // Water stages get a Water2 trap on every open column of each new row.
        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water)
        {
            for (int i = m_leftWallPos + 1; i < m_rightWallPos; i++)
            {
                Vector2 pos = new Vector2(i * 60, (m_height + 1) * 60 * wallDirection);
                TrapManager.I.SetTrap(TrapManager.Type.Water2, pos);
            }
        }


        //----------------------拾える物--------------------
        var nn = 5;


        var type = GameManager.I.StageNumToWallType(Maingame.I.stageNum);

        // One row in nn (5) past the start rows tries to drop an item on an open column; a column
        // made solid by an island gets none.
        if (Random.Range(0, nn) == 0 && m_height > m_startHurdleYpos)
        {
            var dropX = Random.Range(m_leftWallPos + 1, m_rightWallPos);
            if (m_mapData[2][dropX] != 0)
            {
                ItemManager.I.SetItem(
                    Inventory.I.DropItem(Inventory.DropItemType.Stage, EnemyStatus.TypeEnum.Fly0),
                    new Vector2Int(dropX * 60, (m_height + 1) * 60 * wallDirection),
                    false);
            }
        }

        //----------------------雑魚敵--------------------
        bool isEnemy = Random.Range(0, 10) == 0;

        // This replaces the first roll: 1 in 10 before floor 2, 1 in 9 from floor 2 and 1 in 8
        // from floor 4.
        if (Maingame.I.floorNum >= 4)
        {
            isEnemy = Random.Range(0, 8) == 0;
        }
        else if (Maingame.I.floorNum >= 2)
        {
            isEnemy = Random.Range(0, 9) == 0;
        }
        else
        {
            isEnemy = Random.Range(0, 10) == 0;
        }

        if (isEnemy && m_height > m_startHurdleYpos)
        {
            var n = Random.Range(m_leftWallPos + 1, m_rightWallPos);
            if (m_mapData[2][n] != 0)
            {
                EnemyManager.I.CheckAirEnemy(new Vector2Int(n * 60, (m_height + 1) * 60 * wallDirection));
            }
        }

        //------------------------壁--------------------------
        for (int j = 1; j < 99; j++)
        {
            if (m_mapData[1][j] != 0)
            {
                continue;
            }
            for (int k = 0; k < 3; k++)
            {
                for (int l = 0; l < 3; l++)
                {
                    m_checkData[l][k] = m_mapData[1 + k - 1][j + l - 1];
                }
            }
            // around is a mask of open orthogonal neighbours in world orientation: 1 above, 2
            // right, 4 below, 8 left. Row 1 + wallDirection is always the one above; going down it
            // is row 0, whose smaller height gives a larger y. For example, a left-wall cell whose
            // only open neighbour is on its right gets 2.
            int around = 0;
            if (m_mapData[1 + wallDirection][j] != 0)
            {
                around++;
                // Traps and enemies are offered only beside plain open cells (1) and not beside
                // special cells (3); the side index 0 to 3 matches the bit order.
                if (m_height > m_startHurdleYpos && m_mapData[1 + wallDirection][j] == 1)
                {
                    TrapManager.I.CheckWallTrapInfinity(0, new Vector2(j, m_height * wallDirection));
                    EnemyManager.I.CheckWallEnemy(0, j, -m_height * wallDirection, Vector2.zero, Vector2.zero);
                }
            }
            if (m_mapData[1][j + 1] != 0)
            {
                around += 2;
                if (m_height > m_startHurdleYpos && m_mapData[1][j + 1] == 1)
                {
                    TrapManager.I.CheckWallTrapInfinity(1, new Vector2(j, m_height * wallDirection));
                    EnemyManager.I.CheckWallEnemy(1, j, -m_height * wallDirection, Vector2.zero, Vector2.zero);
                }
            }
            if (m_mapData[1 - wallDirection][j] != 0)
            {
                around += 4;
                if (m_height > m_startHurdleYpos && m_mapData[1 - wallDirection][j] == 1)
                {
                    TrapManager.I.CheckWallTrapInfinity(2, new Vector2(j, m_height * wallDirection));
                    EnemyManager.I.CheckWallEnemy(2, j, -m_height * wallDirection, Vector2.zero, Vector2.zero);
                }
            }
            if (m_mapData[1][j - 1] != 0)
            {
                around += 8;
                if (m_height > m_startHurdleYpos && m_mapData[1][j - 1] == 1)
                {
                    TrapManager.I.CheckWallTrapInfinity(3, new Vector2(j, m_height * wallDirection));
                    EnemyManager.I.CheckWallEnemy(3, j, -m_height * wallDirection, Vector2.zero, Vector2.zero);
                }
            }
            // aroundDiagonal uses the same bit layout for the diagonal neighbours, ahead-left, ahead-right,
            // behind-right and behind-left, so the tile can pick its corner shape.
            var aroundDiagonal = 0;
            if (m_mapData[1 + wallDirection][j - 1] != 0)
            {
                aroundDiagonal = 1;
            }
            if (m_mapData[1 + wallDirection][j + 1] != 0)
            {
                aroundDiagonal += 2;
            }
            if (m_mapData[1 - wallDirection][j + 1] != 0)
            {
                aroundDiagonal += 4;
            }
            if (m_mapData[1 - wallDirection][j - 1] != 0)
            {
                aroundDiagonal += 8;
            }
            // A solid cell with no open orthogonal neighbour gets no tile, even if aroundDiagonal shows an
            // open diagonal.
            if (around == 0)
            {
                continue;
            }
            // Same pool search; if no wall is free, slot keeps its last value.
            for (int n = 0; n < m_wall.Length; n++)
            {
                if (!m_wall[n].gameObject.activeSelf)
                {
                    slot = n;
                    break;
                }
            }
            m_wall[slot].gameObject.SetActive(true);
            var wall = m_wall[slot];
            wall.transform.parent = gameObject.transform;
            // Tiles sit at row 1's height, one row behind the newest.
            wall.transform.position = new Vector3(j * 60, m_height * 60 * wallDirection, -101f);
            wall.Init(around, GameManager.I.StageNumToWallType(Maingame.I.stageNum), aroundDiagonal, 4, false);
        }

        //-------------------目標到達地点--------------------
        if (m_height == m_targetYpos - 18 && Maingame.I.clearType == Maingame.ClearTypeEnum.Vertical)
        {
            GameObject goal = Instantiate(m_targetPoint);
            goal.transform.parent = this.gameObject.transform;
            goal.transform.position = new Vector3((m_rightWallPos + m_leftWallPos) / 2f * 60f, m_height * 60 * wallDirection, -200f);
            goal.transform.rotation = Quaternion.Euler(0f, 0f, (wallDirection - 1) * 90);
        }
    }

    private void Update()
    {
        //ペナルティで画面よりしたに落ちる処理
        if (wallDirection > 0)
        {
            // Going up, the player dies (extra lives cleared, huge damage) when more than 200
            // units below the camera; going down, when more than 160 units from it in either
            // direction.
            if (Player.I.transform.position.y < Camera.main.transform.position.y - 200 && Maingame.I.m_isEndChangeFloor && Player.I.gameObject.activeSelf)
            {
                Player.I.status.extraLife = 0;
                Player.I.UpdateHp(-99999);
            }
        }
        else
        {
            if (Mathf.Abs(Player.I.transform.position.y - Camera.main.transform.position.y) > 160f && Maingame.I.m_isEndChangeFloor && Player.I.gameObject.activeSelf)
            {
                Player.I.status.extraLife = 0;
                Player.I.UpdateHp(-99999);
            }
        }
        Maingame.I.UpdateTargetText();

        //天井の更新
        if (60 * m_height < Player.I.transform.position.y * wallDirection + 1000f && Maingame.I.m_isEndChangeFloor)
        {
            SetWall();
        }

        // The score updates before the state check below, so it still runs in states that stop the
        // scroll.
        if (score + playerYOffset < Player.I.transform.position.y * wallDirection && Maingame.I.m_isEndChangeFloor)
        {
            score = Player.I.transform.position.y * wallDirection - playerYOffset;
        }

        // Any of these states stops the scroll and restarts the 5-second ramp.
        if (Player.I.state == Player.StateEnum.Die || Maingame.I.state == Maingame.StateEnum.Event || Maingame.I.state == Maingame.StateEnum.Loading || Maingame.I.state == Maingame.StateEnum.ConfirmNextFloor)
        {
            m_cameraScrollSpeed = 0f;
            m_scrollStartTimer = 0f;
            return;
        }
        // Linear ramp: after 2.5 s the speed is half of CameraScrolllSpeed.
        if (m_scrollStartTimer < 5f)
        {
            m_scrollStartTimer += Time.deltaTime;
            m_cameraScrollSpeed = m_scrollStartTimer * Maingame.I.CameraScrolllSpeed() / 5f;
        }
        else
        {
            m_cameraScrollSpeed = Maingame.I.CameraScrolllSpeed();
        }
    }

    
    /// <summary>
    /// Checks one slot of each pool per frame in turn and deactivates objects more than 1000 units
    /// behind the player along wallDirection; a full pass over the 400 walls takes 400 frames. It
    /// loops until Unity stops the coroutine with its object.
    /// </summary>
    private IEnumerator CheckInfinityDestroy()
    {
        int _num = 0;
        int _num2 = 0;
        int _itemNum = 0;
        int _enemyNum = 0;
        int _trapNum = 0;

        while (true)
        {
            yield return null;

            if (m_wallBase[_num].activeSelf && m_wallBase[_num].transform.position.y * wallDirection + 1000 < Player.I.transform.position.y * wallDirection)
            {
                m_wallBase[_num].SetActive(false);
                m_wallBaseBlack[_num].SetActive(false);
            }

            _num += 1;
            if (_num >= m_wallBase.Length) _num = 0;

            // Walls run Erace before they are deactivated; each base goes out together with its
            // black partner.
            if (m_wall[_num2].gameObject.activeSelf && m_wall[_num2].transform.position.y * wallDirection + 1000 < Player.I.transform.position.y * wallDirection)
            {
                m_wall[_num2].Erace();
                m_wall[_num2].gameObject.SetActive(false);
            }

            _num2 += 1;
            if (_num2 >= m_wall.Length) _num2 = 0;

            // Items, enemies and traps live in their managers' arrays, so those cursors wrap at
            // the managers' lengths.
            if (ItemManager.I.itemObj[_itemNum].gameObject.activeSelf && ItemManager.I.itemObj[_itemNum].transform.position.y * wallDirection + 1000 < Player.I.transform.position.y * wallDirection)
            {
                ItemManager.I.itemObj[_itemNum].gameObject.SetActive(false);
            }

            _itemNum += 1;
            if (_itemNum >= ItemManager.I.itemObj.Length) _itemNum = 0;

            if (EnemyManager.I.enemyObj[_enemyNum].gameObject.activeSelf && EnemyManager.I.enemyObj[_enemyNum].transform.position.y * wallDirection + 1000 < Player.I.transform.position.y * wallDirection)
            {
                EnemyManager.I.enemyObj[_enemyNum].gameObject.SetActive(false);
            }

            _enemyNum += 1;
            if (_enemyNum >= EnemyManager.I.enemyObj.Length) _enemyNum = 0;

            if (TrapManager.I.m_trap[_trapNum].gameObject.activeSelf && TrapManager.I.m_trap[_trapNum].transform.position.y * wallDirection + 1000 < Player.I.transform.position.y * wallDirection)
            {
                TrapManager.I.m_trap[_trapNum].gameObject.SetActive(false);
            }

            _trapNum += 1;
            if (_trapNum >= TrapManager.I.m_trap.Length) _trapNum = 0;
        }
    }

    /// <summary>
    /// Destroys every child: the pools, chase points, goal and the extra start block. Destroy takes
    /// effect at the end of the frame, so the children stay in the transform while it is iterated.
    /// </summary>
    public void EraceAllObj()
    {
        foreach (Transform objT in transform)
        {
            Destroy(objT.gameObject);
        }
    }
}
