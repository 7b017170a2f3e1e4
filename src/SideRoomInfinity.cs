/*
 * Builds and runs an endlessly generated side-scrolling corridor. Init runs as a coroutine: it
 * pools wall objects, pre-generates columns ahead of the start, and places the player, camera,
 * chase point and background. It then sets Maingame's m_isEndChangeFloor so that Update takes
 * over. Each SetWall call advances one 60-unit column, randomly walking floor and ceiling heights
 * through a three-column height grid and scattering islands, traps, water, items and flying
 * enemies into it. Update generates columns ahead of the player, tracks score as farthest
 * progress, ramps the scroll speed and kills a player who falls behind the camera, while a looping
 * coroutine recycles pooled objects left far behind. Every x position is multiplied by
 * wallDirection, so the same code scrolls right (1) or left (-1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SideRoomInfinity : MonoBehaviour
{
    static private SideRoomInfinity m_I;
    /// <summary>
    /// Returns the instance registered in Awake; if there is none yet, it looks up the scene object
    /// named SideRoomInfinity, so that object must exist and carry this component.
    /// </summary>
    public static SideRoomInfinity I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("SideRoomInfinity").GetComponent<SideRoomInfinity>();
            }
            return m_I;
        }
    }
    /// <summary>
    /// Pooled floor and ceiling columns. The entry at the same index in m_wallBaseBlack is
    /// activated, moved and recycled together with it, placed one cell further out.
    /// </summary>
    GameObject[] m_wallBase = new GameObject[200];
    GameObject[] m_wallBaseBlack = new GameObject[200];
    /// <summary>
    /// Pool of edge cubes and special small scaffolds; SetWall takes the first inactive entry and
    /// CheckInfinityDestroy deactivates ones left behind.
    /// </summary>
    Wall[] m_wall = new Wall[400];
    /// <summary>
    /// Index of the column last generated: column 1 of m_mapData sits at world x
    /// m_sideOffset*60*wallDirection and column 2 one step further along.
    /// </summary>
    int m_sideOffset;
    /// <summary>
    /// Ceiling and floor heights in 60-unit cells; only the cells strictly between them are open,
    /// so 22 and 18 give open cells 19 to 21.
    /// </summary>
    int m_upWallPos;
    int m_downWallPos;
    /// <summary>
    /// Three columns of 100 height cells, indexed [column][height]: 0 is the previous column, 1 the
    /// current one and 2 the newest. 0 marks solid, 1 open and 3 a special small scaffold.
    /// </summary>
    int[][] m_mapData;
    int[][] m_checkData;
    /// <summary>
    /// Height of the island placed in the previous column, or -1; while it is set, the next column
    /// keeps the same floor, ceiling and island height.
    /// </summary>
    int m_islandYPos;
    /// <summary>
    /// True when the air-trap check for the previous column returned true, which makes the next
    /// column skip the check.
    /// </summary>
    bool m_ischeckTrap;
    /// <summary>
    /// Columns up to this offset stay flat and free of islands, traps, items, enemies and wall
    /// traps.
    /// </summary>
    int m_startHurdleXpos;
    /// <summary>
    /// The goal cube, the clear check and the target-clear flag all work from m_targetXpos - 18
    /// rather than this value directly.
    /// </summary>
    public int m_targetXpos;
    bool m_isClear;

    /// <summary>
    /// Registers the first instance as the singleton; later instances leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (!m_I)
        {
            m_I = this;
        }
    }
    /// <summary>
    /// Generation in Update stays off until the coroutine sets m_isEndChangeFloor at its end.
    /// </summary>
    public void Init()
    {
        StartCoroutine(InitIEnumerator());
    }
    IEnumerator InitIEnumerator()
    {
        // Collects garbage before the 800 pooled objects below are instantiated.
        System.GC.Collect();
        // _timeOld marks the last yield, so the generation loop can hand back a frame once more
        // than 0.1 s of real time has passed.
        float _currentTime = Time.realtimeSinceStartup;
        float _timeOld = _currentTime;

        m_startHurdleXpos = 3;

        m_isClear = false;

        Wall.TypeEnum _wallType;

        _wallType = GameManager.I.StageNumToWallType(Maingame.I.stageNum);
        // On wind stages, x is drawn from -100 to 99 and y from 0 to 19, because integer
        // Random.Range excludes its maximum. After normalizing, the direction points sideways and
        // never downward, and the fog gets the same direction scaled to 500.
        if (_wallType == Wall.TypeEnum.Wind)
        {
            Vector2 _direction = new Vector2(Random.Range(-100, 100), Random.Range(0, 20)).normalized;
            Maingame.I.wind = _direction * Maingame.WINDPOWER;
            GameManager.I.ChangeParticleFogSetting(_direction * 500f, 50f, 100f);
        }
        else
        {
            Maingame.I.wind = Vector2.zero;
            GameManager.I.ChangeParticleFogSetting(null, 10f, 10f);
        }

        m_cameraScrollSpeed = 0f;
        // Stage numbers above 99990 run without a goal: no goal cube, no clear and no target-clear
        // flag.
        if (Maingame.I.stageNum > 99990)
        {
            m_isInfinity = true;
        }
        else
        {
            m_isInfinity = false;
        }

        score = 0f;

        // Yields one frame before the allocation and instantiation below.
        yield return null;

        //当たり判定用のmapdata生成
        m_mapData = new int[3][];
        // m_checkData is a 3x3 buffer that the edge scan in SetWall fills around each solid cell.
        m_checkData = new int[3][];
        for (int i = 0; i < m_mapData.Length; i++)
        {
            m_mapData[i] = new int[100];
        }

        for (int i = 0; i < m_checkData.Length; i++)
        {
            m_checkData[i] = new int[3];
        }

        // Starting all cells solid means the first SetWall sees a fully solid column 1 beside the
        // first open column, so it places edge cubes closing off the start.
        for (int x = 0; x < 100; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                m_mapData[y][x] = 0;
            }
        }

        // Pools are instantiated inactive and parented here; SetWall activates entries on demand,
        // and EraceAllObj destroys them with the other children.
        for (int i = 0; i < m_wallBase.Length; i++)
        {
            //外壁生成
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

        //地形生成
        m_sideOffset = -7;
        // Ceiling 22 and floor 18 stay fixed until m_sideOffset passes m_startHurdleXpos.
        m_upWallPos = 22;
        m_downWallPos = 18;

        m_targetXpos = 50;
        // wallDirection is 1 for right-scrolling floors and -1 otherwise; every x coordinate and
        // column-neighbor lookup depends on it.
        if (Maingame.I.floorType == Maingame.FloorType.RightInfinity)
        {
            wallDirection = 1;
        }
        else
        {
            wallDirection = -1;
        }

        //足場生成までループ
        while (m_sideOffset < 30)
        {
            //生成
            _currentTime = Time.realtimeSinceStartup;
            // Pre-generates columns until m_sideOffset reaches 30, which takes 37 SetWall calls
            // starting from -7. It yields a frame whenever more than 0.1 s of real time has passed
            // since the last yield.
            if (_currentTime - _timeOld > 0.1f)
            {
                _timeOld = _currentTime;
                yield return null;
            }
            SetWall();
        }


        // The chase point is created once and reused. A destroyed one compares equal to null under
        // Unity's equality, so Init recreates it after EraceAllObj. It starts 600 units behind the
        // camera and is initialized with the scroll direction.
        if (m_chasePoint==null)
        {
            m_chasePoint = Instantiate(m_chasePointOriginal);
            m_chasePoint.transform.parent = gameObject.transform;
        }
        m_chasePoint.transform.position = new Vector3(-600*wallDirection, 0,-200) + CameraController.I.transform.position;
        m_chasePoint.Init(Vector2.right*wallDirection,false);

        // Start height 1200 is cell 20, the middle of the open cells 19 to 21 between the initial
        // floor and ceiling. The scale mirrors the m_null child when scrolling left.
        Player.I.transform.position = new Vector3(120 * wallDirection, 1000 + 200, 0);
        Player.I.m_null.transform.localScale = new Vector3(wallDirection, 1, 1);
        //カメラ位置調整
        CameraController.I.Move(Player.I.transform.position, 0f);

        float _startX = Player.I.transform.position.x;
        // Waits for the background coroutine to finish before the floor is marked ready.
        yield return StartCoroutine(FarObjManager.I.Init((Vector3)new Vector2(_startX, Player.I.transform.position.y - 0), -10*wallDirection, (m_targetXpos + 5) * wallDirection, Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum)));//NormalRoomStageの背景を作成

        yield return new WaitForSeconds(0.1f);

        // From here on, Update generates walls, tracks score, checks the goal and kills a player
        // left behind.
        Maingame.I.m_isEndChangeFloor = true;

        // Stores the start position along the scroll axis, 120, so score counts only progress
        // beyond it.
        playerXOffset = Player.I.transform.position.x * wallDirection;

        // Starts the endless recycling loop; nothing in this class stops it.
        StartCoroutine(CheckInfinityDestroy());
    }
    float playerXOffset;

    public float score;
    /// <summary>
    /// Shifts the column history and draws new floor and ceiling heights into column 2. It then
    /// places that column's bases and extras, and finally scans column 1, whose neighbors on both
    /// sides are now known, to place edge cubes.
    /// </summary>
    void SetWall()
    {
        m_sideOffset++;
        int _num;
        GameObject _go, _go2;

        //地形情報の更新
        for (int i = 0; i < 100; i++)
        {
            // Shifts the columns back one step: the old column 2 becomes the current column 1, and
            // the oldest column is dropped.
            m_mapData[0][i] = m_mapData[1][i];
            m_mapData[1][i] = m_mapData[2][i];
        }

        int _oldUp, _oldDown;
        //上下の壁位置計算
        if (m_sideOffset > m_startHurdleXpos)
        {
            // Past the hurdle start, each height moves by -1, 0 or +1 with half chance, retried
            // from the old values until the gap is 3 to 5 cells and both heights lie within 10 to
            // 90. For example, from 23/18 a ceiling step to 24/18 gives a gap of 6 and is redrawn.
            _oldUp = m_upWallPos;
            _oldDown = m_downWallPos;
            do
            {
                m_upWallPos = _oldUp;
                m_downWallPos = _oldDown;
                if (Random.Range(0, 2) == 0)
                {
                    m_upWallPos += Random.Range(-1, 2);
                }
                if (Random.Range(0, 2) == 0)
                {
                    m_downWallPos += Random.Range(-1, 2);
                }
                // While an island runs, the heights are reset to the old ones, which already
                // passed the check, so the loop ends at once.
                if (m_islandYPos != -1)
                {
                    m_upWallPos = _oldUp;
                    m_downWallPos = _oldDown;
                }
            } while (m_upWallPos - m_downWallPos >= 6 || m_upWallPos - m_downWallPos <= 2|| m_upWallPos<10|| m_upWallPos>90|| m_downWallPos<10|| m_downWallPos > 90);
        }



        //mapdata作成
        for (int i = 0; i < 100; i++)
        {
            // Cells at or below the floor and at or above the ceiling are solid (0); the rest are
            // open (1).
            if (i <= m_downWallPos || i >= m_upWallPos)
            {
                m_mapData[2][i] = 0;
            }
            else
            {
                m_mapData[2][i] = 1;
            }
        }

        //足場生成
        //下の壁
        _num = 0;
        // Takes the first inactive base; its black partner at the same index is activated with it.
        for (int i = 0; i < m_wallBase.Length; i++)
        {
            if (m_wallBase[i].activeSelf == false)
            {
                _num = i;
                break;
            }
        }

        m_wallBase[_num].SetActive(true);
        m_wallBaseBlack[_num].SetActive(true);
        _go = m_wallBase[_num];
        _go2 = m_wallBaseBlack[_num];
        _go.transform.parent = gameObject.transform;
        _go2.transform.parent = gameObject.transform;
        // The special scaffold takes the floor's top cell, marked 3, and the base and its black
        // partner drop one cell so they do not overlap it.
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_downWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial()) //隙間の部分をtrueにすると隙間の可能性があるように見えてしまうため、隣の足場スペースに隙間を作る
        {
            //小さい足場
            for (int i = 0; i < m_wall.Length; i++)
            {
                if (m_wall[i].gameObject.activeSelf == false)
                {
                    _num = i;
                    break;
                }
            }
            m_wall[_num].gameObject.SetActive(true);
            Wall _wall1 = m_wall[_num];
            _wall1.transform.parent = gameObject.transform;
            _wall1.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, m_downWallPos * 60, -100.5f);
            _wall1.InitSpecial();
            _go.transform.position = new Vector3((m_sideOffset + 1) * 60* wallDirection, (m_downWallPos - 8) * 60, -100);
            _go2.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 9) * 60, - 100);
            m_mapData[2][m_downWallPos] = 3;
        }
        else
        {
            // Normal case: the base sits 7 cells below the floor height, scaled 15 on y, with the
            // black copy one cell lower.
            _go.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 7) * 60, -100);
            _go2.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 8) * 60, -100);
        }
        _go.transform.localScale = new Vector3(1, 15, 1);
        _go2.transform.localScale = new Vector3(1, 15, 1);

        //上の壁
        for (int i = 0; i < m_wallBase.Length; i++)
        {
            // The ceiling mirrors the floor with offsets +7/+8, or +8/+9 around a special
            // scaffold. The search runs again because the floor base just taken is now active.
            if (m_wallBase[i].activeSelf == false)
            {
                _num = i;
                break;
            }
        }

        m_wallBase[_num].SetActive(true);
        m_wallBaseBlack[_num].SetActive(true);
        _go = m_wallBase[_num];
        _go2 = m_wallBaseBlack[_num];
        _go.transform.parent = gameObject.transform;
        _go2.transform.parent = gameObject.transform;
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_upWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial()) //隙間の部分をtrueにすると隙間の可能性があるように見えてしまうため、隣の足場スペースに隙間を作る
        {
            //小さい足場
            for (int i = 0; i < m_wall.Length; i++)
            {
                if (m_wall[i].gameObject.activeSelf == false)
                {
                    _num = i;
                    break;
                }
            }
            m_wall[_num].gameObject.SetActive(true);
            Wall _wall1 = m_wall[_num];
            _wall1.transform.parent = gameObject.transform;
            _wall1.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, m_upWallPos * 60, - 100.5f);
            _wall1.InitSpecial();
            _go.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos+8) * 60, -100);
            _go2.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 9) * 60, - 100);
            m_mapData[2][m_upWallPos] = 3;
        }
        else
        {
            _go.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 7) * 60, - 100);
            _go2.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_upWallPos + 8) * 60, - 100);
        }
        _go.transform.localScale = new Vector3(1, 15, 1);
        _go2.transform.localScale = new Vector3(1, 15, 1);

        //無理くりな足場
        if (m_upWallPos - m_downWallPos >= 4 && Random.Range(0, 3) == 0 && m_sideOffset > m_startHurdleXpos)
        {
            // Island: when the gap is at least 4, with a 1 in 3 chance past the hurdle start, one
            // open cell from floor+2 to ceiling-2 becomes solid. With floor 18 and ceiling 22,
            // that can only be cell 20; a running island keeps its height.
            int _num3 = Random.Range(m_downWallPos + 2, m_upWallPos - 1);
            if (m_islandYPos != -1)
            {
                _num3 = m_islandYPos;
            }
            m_mapData[2][_num3] = 0;
            //足場
            for (int i = 0; i < m_wallBase.Length; i++)
            {
                if (m_wallBase[i].activeSelf == false)
                {
                    _num = i;
                    break;
                }
            }

            m_wallBase[_num].SetActive(true);
            _go = m_wallBase[_num];
            _go.transform.parent = gameObject.transform;
            _go.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, _num3 * 60, -100);
            // Scale 1 makes the island a single cell, unlike the 15-tall wall columns.
            _go.transform.localScale = new Vector3(1, 1, 1);

            m_islandYPos = _num3;
        }
        else
        {
            m_islandYPos = -1;
        }

        // Air traps are tried at a random open height, but not in the column right after one where
        // the check returned true.
        if (m_sideOffset > m_startHurdleXpos && m_ischeckTrap == false)
        {
            int _direction = Random.Range(m_downWallPos + 2, m_upWallPos - 1);
            m_ischeckTrap = TrapManager.I.CheckAirTrapRise(1, _direction, m_mapData, m_sideOffset * wallDirection, false);
        }
        else
        {
            m_ischeckTrap = false;
        }

        //ウォーターステージの水用
        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water)
        {
            // Water stages fill every open cell of the new column with a water trap, including an
            // island cell.
            for (int i = m_downWallPos + 1; i < m_upWallPos; i++)
            {
                Vector2 _pos_2 = new Vector2((m_sideOffset + 1) * 60 * wallDirection, i * 60);
                TrapManager.I.SetTrap(TrapManager.Type.Water2, _pos_2, 1f, 0, false);
            }
        }

        int _probability = 5;
        Wall.TypeEnum _wallType1 = GameManager.I.StageNumToWallType(Maingame.I.stageNum);
        // One in five columns past the hurdle start tries an item at a random open height; it is
        // skipped if that cell is an island.
        if (Random.Range(0, _probability) == 0 && m_sideOffset > m_startHurdleXpos)
        {
            int _height = Random.Range(m_downWallPos + 1, m_upWallPos);
            if (m_mapData[2][_height] != 0)
            {
                ItemManager.I.SetItem(Inventory.I.DropItem(Inventory.DropItemType.Stage), new Vector2Int((m_sideOffset + 1) * 60*wallDirection, _height * 60));
            }
        }

        bool _isFly;
        _isFly = Random.Range(0, 10) == 0;
        // Flying-enemy chance rises with floor number: 1 in 10 below floor 2, 1 in 9 on floors 2
        // and 3, and 1 in 8 from floor 4.
        if (Maingame.I.floorNum >= 4)
        {
            _isFly = Random.Range(0, 8) == 0;
        }
        else if (Maingame.I.floorNum >= 2)
        {
            _isFly = Random.Range(0,9)==0;
        }
        else
        {
            _isFly = Random.Range(0, 10) == 0;
        }
        if (_isFly && m_sideOffset > m_startHurdleXpos)
        {
            int _height = Random.Range(m_downWallPos + 1, m_upWallPos);
            if (m_mapData[2][_height] != 0)
            {
                EnemyManager.I.CheckAirEnemy(new Vector2Int((m_sideOffset + 1) * 60 * wallDirection, _height * 60));
            }
        }

        //当たり情報をtrapmanagerに流す
        for (int i = 1; i < 99; i++)
        {
            // Heights run 1 to 98 so that i-1 and i+1 stay inside the 100-cell column; only solid
            // cells of column 1 are examined.
            if (m_mapData[1][i] == 0)
            {
                for (int a = 0; a < 3; a++)
                {
                    for (int b = 0; b < 3; b++)
                    {
                        // Copies the 3x3 neighborhood into m_checkData indexed [height
                        // offset][column].
                        m_checkData[b][a] = m_mapData[1 + a - 1][i + b - 1];
                    }
                }
                int _arround, _arround2;
                // Bits of _arround: 1 means open above, 2 open on the +x side, 4 open below, 8
                // open on the -x side. 1 + wallDirection picks column 2 when scrolling right and
                // column 0 when scrolling left, so bit 2 always means world +x. For example, a
                // floor top cell open above and toward +x gives 3.
                _arround = 0;
                if (m_mapData[1][i + 1] != 0)
                {
                    _arround += 1;
                    // Traps and enemies are checked only on faces touching a plain open cell (1),
                    // not a scaffold (3), and only past the hurdle start; the face index 0 to 3
                    // follows the bit order.
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1][i + 1] == 1)
                    {
                        TrapManager.I.CheckWallTrapInfinity(0, new Vector2((m_sideOffset) * wallDirection, i));
                        EnemyManager.I.CheckWallEnemy(0, (m_sideOffset) * wallDirection, -i, Vector2.zero, Vector2.zero, -1, true);
                    }
                }
                if (m_mapData[1+wallDirection][i] != 0)
                {
                    _arround += 2;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1 + wallDirection][i] == 1)
                    {
                        TrapManager.I.CheckWallTrapInfinity(1, new Vector2((m_sideOffset) * wallDirection, i));
                        EnemyManager.I.CheckWallEnemy(1, (m_sideOffset) * wallDirection, -i, Vector2.zero, Vector2.zero, -1, true);
                    }
                }
                if (m_mapData[1][i - 1] != 0)
                {
                    _arround += 4;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1][i - 1] == 1)
                    {
                        TrapManager.I.CheckWallTrapInfinity(2, new Vector2((m_sideOffset) * wallDirection, i));
                        EnemyManager.I.CheckWallEnemy(2, (m_sideOffset) * wallDirection, -i, Vector2.zero, Vector2.zero, -1, true);
                    }
                }
                if (m_mapData[1-wallDirection][i] != 0)
                {
                    _arround += 8;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1 - wallDirection][i] == 1)
                    {
                        TrapManager.I.CheckWallTrapInfinity(3, new Vector2((m_sideOffset) * wallDirection, i));
                        EnemyManager.I.CheckWallEnemy(3, (m_sideOffset) * wallDirection, -i, Vector2.zero, Vector2.zero, -1, true);
                    }
                }

                // Diagonal mask: 1 means -x above, 2 +x above, 4 +x below, 8 -x below.
                _arround2 = 0;
                if (m_mapData[1 - wallDirection][i + 1] != 0)
                {
                    _arround2 += 1;
                }
                if (m_mapData[1 + wallDirection][i + 1] != 0)
                {
                    _arround2 += 2;
                }
                if (m_mapData[1 + wallDirection][i - 1] != 0)
                {
                    _arround2 += 4;
                }
                if (m_mapData[1 - wallDirection][i - 1] != 0)
                {
                    _arround2 += 8;
                }
                // Solid cells with no open side get no cube; the others take the first inactive
                // pooled Wall at column 1's position, given both masks and the stage's wall type.
                if (_arround != 0)
                {
                    //止める壁cube
                    for (int t = 0; t < m_wall.Length; t++)
                    {
                        if (m_wall[t].gameObject.activeSelf == false)
                        {
                            _num = t; break;
                        }
                    }
                    m_wall[_num].gameObject.SetActive(true);
                    Wall _wall1 = m_wall[_num];
                    _wall1.transform.parent = gameObject.transform;
                    _wall1.transform.position = new Vector3(m_sideOffset * 60 * wallDirection, i * 60, -101);
                    _wall1.Init(_arround, GameManager.I.StageNumToWallType(Maingame.I.stageNum), _arround2, 4, false);
                }
            }

        }
        //ターゲットcube設置
        if (m_sideOffset == m_targetXpos - 18 && m_isInfinity == false)
        {
            //ゴール
            GameObject _cube;
            // On goal stages, the goal cube is instantiated rather than pooled when m_sideOffset
            // reaches m_targetXpos - 18, which is 32. It sits halfway between floor and ceiling.
            _cube = Instantiate(m_targetPoint);
            _cube.transform.parent = gameObject.transform;
            _cube.transform.position = new Vector3(m_sideOffset * 60 * wallDirection, (m_upWallPos + m_downWallPos) / 2.0f * 60, -200);
        }
    }
    /// <summary>
    /// Written each frame by Update; this class never reads it.
    /// </summary>
    public float m_cameraScrollSpeed;
    /// <summary>
    /// Seconds since scrolling last resumed, used only during the 5-second ramp.
    /// </summary>
    float m_scrollStartTimer;
    bool m_isInfinity;
    void Update()
    {
        // Once the floor is ready, a player more than 250 units behind the camera along the scroll
        // direction loses extra lives and takes lethal damage.
        if (Player.I.transform.position.x*wallDirection < Camera.main.transform.position.x*wallDirection - 250f && Maingame.I.m_isEndChangeFloor == true && Player.I.gameObject.activeSelf)
        {
            Player.I.status.extraLife = 0;
            Player.I.UpdateHp(-99999,false,false);
        }

        // Passing x = (m_targetXpos - 18) * 60 = 1920 along the scroll direction clears the stage;
        // m_isClear blocks a second ClearWait.
        if (Player.I.transform.position.x*wallDirection > (m_targetXpos - 18) * 60 && Maingame.I.m_isEndChangeFloor == true && m_isClear==false && m_isInfinity == false)//ゴール
        {
            m_isClear = true;
            StartCoroutine((ClearWait()));
        }

        //ターゲットクリア処理
        if (Camera.main.transform.position.x*wallDirection > (m_targetXpos - 19) * 60 && Maingame.I.m_isEndChangeFloor == true && m_isInfinity == false)
        {
            // Trips when the camera passes one column before the goal, at 1860, slightly before
            // the player reaches the goal.
            Maingame.I.isTargetClear = true;
            m_chasePoint.isTargetClear = true;
        }
        if (Maingame.I.isTargetClear == true)
        {
            Maingame.I.m_targetText.text = "目標まで ０";
        }
        else
        {
            Maingame.I.UpdateTargetText(false);
        }

        //壁生成
        if (m_sideOffset * 60  < Player.I.transform.position.x * wallDirection + 1000 && Maingame.I.m_isEndChangeFloor == true)
        {
            // At most one column is generated per frame, while the newest column is less than 1000
            // units ahead of the player.
            SetWall();
        }
        if (score + playerXOffset < Player.I.transform.position.x * wallDirection && Maingame.I.m_isEndChangeFloor == true)
        {
            // Score only grows: it follows the farthest position reached, minus the start offset.
            score = Player.I.transform.position.x * wallDirection-playerXOffset;
        }

        //スピード上昇(死亡中以外)
        if(Player.I.state==Player.StateEnum.Die||Maingame.I.state==Maingame.StateEnum.Event||Maingame.I.state==Maingame.StateEnum.Loading|| Maingame.I.state == Maingame.StateEnum.ConfirmNextFloor)
        {
            // Scrolling stops and the ramp restarts while the player is dying or the game is in
            // Event, Loading or ConfirmNextFloor state.
            m_cameraScrollSpeed = 0;
            m_scrollStartTimer = 0f;
        }
        else
        {
            if (m_scrollStartTimer < 5f)
            {
                m_scrollStartTimer += Time.deltaTime;
                // For the first 5 seconds speed rises linearly from 0 to 20, so 2.5 s gives 10;
                // after that it is 20 plus score/100, so 3000 units of progress give 50.
                m_cameraScrollSpeed = m_scrollStartTimer / 5f * 20;
            }
            else
            {
                m_cameraScrollSpeed = (score / 100f )+ 20;
            }
        }

    }
    /// <summary>
    /// Respawns the player on this floor: enters Loading, clears bullets, moves player and camera
    /// to x 3000 along the scroll direction at height 120, and plays ring and smoke effects. It
    /// then reactivates the player and returns to Game. The waits use real time, so they proceed
    /// even when the time scale is zero.
    /// </summary>
    IEnumerator Restart()
    {
        Maingame.I.m_NextFloorButton[0].SetActive(false);
        Maingame.I.m_NextFloorButton[1].SetActive(false);
        Maingame.I.ChangeState(Maingame.StateEnum.Loading);
        Maingame.I.m_floorNumTextScreenEffect.text = "";
        Maingame.I.m_floorNumAnimator.Play("nowLoadingStart", 0, 0);
        yield return new WaitForSecondsRealtime(0.2f);
        BulletManager.I.EraceAllBullet();
        Maingame.I.m_floorNumAnimator.Play("nowLoadingEnd", 0, 0);
        Player.I.transform.position = new Vector3(3000 * wallDirection, 60 * 2, 0);
        Maingame.I.isTargetClear = false;
        //カメラ
        CameraController.I.Move(Player.I.transform.position, 0);
        yield return new WaitForSecondsRealtime(0.1f);
        //リング
        EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position, Vector3.one, 0, false);
        yield return new WaitForSecondsRealtime(0.2f);
        //出現演出
        EffectManager.I.StartEffect(EffectManager.effectType.Smoke, Player.I.transform.position, Vector2.one, 0, false);
        SoundManager.I.PlaySE(SELabel.smoke, 1.0f, 0);
        SoundManager.I.PlaySE(SELabel.jump, 1.0f, 0);
        yield return new WaitForSecondsRealtime(0.2f);

        Player.I.gameObject.SetActive(true);
        SoulManager.I.gameObject.SetActive(true);
        Player.I.StartPlayer();

        Maingame.I.ChangeState(Maingame.StateEnum.Game);
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseRestart"), true, false, false);
    }
    /// <summary>
    /// Sets the state to Loading directly rather than through ChangeState, shows the end message
    /// and hides player and soul, then calls StageClear after 2 scaled seconds.
    /// </summary>
    IEnumerator ClearWait()
    {
        Maingame.I.state = Maingame.StateEnum.Loading;
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseEnd"), false, false, false);
        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        Maingame.I.StageClear();
    }
    /// <summary>
    /// Each frame it checks one slot in each of five pools (bases, walls, items, enemies, traps) in
    /// round-robin order. A slot is deactivated if it is more than 1000 units behind the player
    /// along the scroll direction, so a full pass over the 400 walls takes 400 frames. The
    /// deactivated entries are what SetWall reuses.
    /// </summary>
    IEnumerator CheckInfinityDestroy()
    {
        int _num = 0 ;
        int _num2 = 0 ;
        int _itemNum = 0;
        int _enemyNum = 0;
        int _trapNum = 0;

        while (true)
        {
            yield return null;
            if (m_wallBase[_num].activeSelf == true && m_wallBase[_num].transform.position.x*wallDirection + 1000 < Player.I.transform.position.x*wallDirection)
            {
                m_wallBase[_num].SetActive(false);
                // The black partner shares the base's index and is hidden with it.
                m_wallBaseBlack[_num].SetActive(false);
            }
            _num++;
            if (_num >= m_wallBase.Length) { _num = 0; }

            if (m_wall[_num2].gameObject.activeSelf == true && m_wall[_num2].transform.position.x*wallDirection + 1000 < Player.I.transform.position.x*wallDirection)
            {
                // Walls get Erace before deactivation; the other pools are only deactivated.
                m_wall[_num2].Erace();
                m_wall[_num2].gameObject.SetActive(false);
            }
            _num2++;
            if (_num2 >= m_wall.Length) { _num2 = 0; }

            if (ItemManager.I.itemObj[_itemNum].gameObject.activeSelf == true && ItemManager.I.itemObj[_itemNum].transform.position.x*wallDirection + 1000 < Player.I.transform.position.x*wallDirection)
            {
                ItemManager.I.itemObj[_itemNum].gameObject.SetActive(false);
            }
            _itemNum++;
            if (_itemNum >= ItemManager.I.itemObj.Length) { _itemNum = 0; }

            if (EnemyManager.I.enemyObj[_enemyNum].gameObject.activeSelf == true && EnemyManager.I.enemyObj[_enemyNum].transform.position.x *wallDirection + 1000 < Player.I.transform.position.x*wallDirection)
            {
                EnemyManager.I.enemyObj[_enemyNum].gameObject.SetActive(false);
            }
            _enemyNum++;
            if (_enemyNum >= EnemyManager.I.enemyObj.Length) { _enemyNum = 0; }

            if (TrapManager.I.m_trap[_trapNum].gameObject.activeSelf == true && TrapManager.I.m_trap[_trapNum].transform.position.x*wallDirection + 1000 < Player.I.transform.position.x*wallDirection)
            {
                TrapManager.I.m_trap[_trapNum].gameObject.SetActive(false);
            }
            _trapNum++;
            if (_trapNum >= TrapManager.I.m_trap.Length) { _trapNum = 0; }

        }
    }
    [SerializeField]
    GameObject m_targetPoint;
    /// <summary>
    /// Destroys every child: all pooled walls and bases, goal cubes and the chase point, since Init
    /// and SetWall parent them here. Unity carries out Destroy at the end of the frame.
    /// </summary>
    public void EraceAllObj()
    {
        foreach (Transform n in transform)
        {
            Destroy(n.gameObject);
        }
    }
    /// <summary>
    /// 1 scrolls right and -1 left; set in Init from the floor type.
    /// </summary>
    public int wallDirection;
    [SerializeField]
    ChasePoint m_chasePointOriginal;
    ChasePoint m_chasePoint;
}
