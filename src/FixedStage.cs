/*
 * Builds a fixed stage from a set of CSV grids kept under Resources/mapdata and then runs the
 * stage's auto-scroll rules. InitIEnumerator reads each CSV layer into a string list, parses the
 * lists into [x][y] int grids, and reads the clear type and wind from marker cells. It then places
 * walls, floor backings, items, the player, traps, enemies and special objects, handing each to
 * the manager singletons and yielding a frame whenever a pass runs for more than 0.1 s. It sets
 * Maingame.I.m_isEndChangeFloor last, and Update does nothing until that flag is set. For the four
 * Fixed clear types, Update ramps the scroll speed, applies damage and starts Restart when the
 * player falls behind the camera, and starts ClearWait once the target row or column is passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FixedStage : MonoBehaviour
{
    /// <summary>
    /// Reused for every layer, so after loading it holds whichever asset was loaded last, or null
    /// if the last optional file was absent.
    /// </summary>
    private TextAsset csvFile; // CSVファイル
    /// <summary>
    /// Stage layout grid indexed [x][y], where x is the CSV column and y is the CSV row; a cell
    /// maps to world position (x*60, -y*60), so larger y is lower on screen. Values 0 and 12 count
    /// as open space in the wall passes; every other value counts as solid there, including item
    /// and player markers.
    /// </summary>
    public int[][] mapData;
    public int[][] enemyAppearMapData;
    /// <summary>
    /// First trap layer: a value of -1 or below places nothing, and 0 or above is cast to
    /// TrapManager.Type. Layers 2 to 4 are filled with -1 when their CSV is absent, so their spawn
    /// loops skip every cell.
    /// </summary>
    public int[][] trapData;
    /// <summary>
    /// Quarter-turn counts, with -1 read as 0 when traps are spawned. The special-object pass and
    /// the wind marker also read this first angle layer.
    /// </summary>
    public int[][] trapAngleData;
    public int[][] trapData2;
    public int[][] trapAngleData2;
    public int[][] trapData3;
    public int[][] trapAngleData3;
    public int[][] trapData4;
    public int[][] trapAngleData4;
    /// <summary>
    /// A value of 0 or above is an EnemyStatus.TypeEnum index into EnemyDataBase.data; the matching
    /// cell of enemyAngleData is passed along and stays 0 when the enemyAngle CSV is missing.
    /// </summary>
    public int[][] enemyData;
    public int[][] enemyAngleData;
    public int[][] specialData;
    /// <summary>
    /// Per-cell number passed to exits and villager items; every cell is -1 when the number CSV is
    /// absent.
    /// </summary>
    public int[][] numberData;
    /// <summary>
    /// Working copy of the layout used only by the first backing pass, which sets cells to 1 as
    /// each rectangle is covered.
    /// </summary>
    public int[][] mapDataCheck;
    /// <summary>
    /// Second working copy: set to 1 where random special walls and edge walls are placed, and then
    /// set to 1 by the black backing pass as it covers the remaining open cells.
    /// </summary>
    public int[][] mapDataBase;
    /// <summary>
    /// HEIGHT comes from the wall CSV's row count and WIDTH from the length of its first row; every
    /// other layer is indexed with these sizes.
    /// </summary>
    int HEIGHT;// 行数
    int WIDTH;// 列数
    /// <summary>
    /// Ramped by Update from 0 up to Maingame.I.CameraScrolllSpeed() over 5 seconds and set back to
    /// 0 on death, event, loading or restart.
    /// </summary>
    public float m_cameraScrollSpeed;
    float m_scrollStartTimer;
    /// <summary>
    /// Target position in cell units (x, -y), offset 18 cells in the scroll direction. Update
    /// subtracts the 18 again before multiplying by 60, so its thresholds land on the marker cell
    /// itself.
    /// </summary>
    public Vector2 targetPos;
    /// <summary>
    /// Set when a player-start cell (value 4) is placed; Restart moves the player back here.
    /// </summary>
    Vector2 m_playerInitPos;
    /// <summary>
    /// Latch that stops ClearWait from being started again on later frames after the target is
    /// passed.
    /// </summary>
    bool m_isClear;
    /// <summary>
    /// True when a target-point cell (10) sets the goal; an exit cell (5 or 6) scanned later in
    /// row-major order sets it back to false, so the last of these cells found decides whether the
    /// target clear checks run.
    /// </summary>
    bool m_isTargetPoint;
    [SerializeField] GameObject m_targetPoint;
    /// <summary>
    /// Prefab cloned into m_chasePoint, and also into m_chasePointSymmetry for FixedDown stages;
    /// the null checks in InitIEnumerator mean a later load reuses the existing clones.
    /// </summary>
    [SerializeField] ChasePoint m_chasePointOriginal;
    ChasePoint m_chasePoint;
    ChasePoint m_chasePointSymmetry;
    /// <summary>
    /// Up to 100 door-key items (cell value 8), stored as database IDs with their world positions.
    /// A slot holding -1 is free, and Restart spawns the key again for each slot in use.
    /// </summary>
    int[] m_replaceItemID;
    Vector2[] m_replaceItemPos;


    /// <summary>
    /// Entry point: runs the loading coroutine on this MonoBehaviour, so the caller does not wait
    /// for it. Completion is signalled through Maingame.I.m_isEndChangeFloor.
    /// </summary>
    public void Init(string _stageName)
    {
        StartCoroutine(InitIEnumerator(_stageName));
    }
    /// <summary>
    /// Runs the whole load. It must finish before Update does anything, because Update waits for
    /// the flag set at the end and uses the chase points, targetPos and m_playerInitPos that are
    /// filled in here.
    /// </summary>
    public IEnumerator InitIEnumerator(string _stageName)
    {
        // Every slot starts at -1 on each load, so door keys recorded for an earlier stage are not
        // spawned again on restart.
        m_replaceItemID = new int[100];
        m_replaceItemPos = new Vector2[100];
        for (int i = 0; i < m_replaceItemID.Length; i++)
        {
            m_replaceItemID[i] = -1;
        }
        // In tutorial mode the argument is ignored and the files are looked up as "t" followed by
        // the floor number.
        if (Maingame.I.isTutorial)
        {
            _stageName = "t" + Maingame.I.floorNum;
        }
        // The string lists are fields reused across loads, so each one is emptied before its CSV
        // is read into it.
        m_mapDataString.RemoveRange(0, m_mapDataString.Count);
        // The wall, trap, trapAngle, enemy and special files are read without a null check, so
        // each must exist for every stage name.
        csvFile = Resources.Load("mapdata/" + _stageName + "_wall") as TextAsset; // ResouresフォルダのCSVファイルを取得
        System.IO.StringReader reader = new System.IO.StringReader(csvFile.text);
        // Peek returns -1 only after the final line has been read, so a trailing newline does not
        // add an empty row. Each row is split on commas with no trimming, which means an empty
        // field later fails in int.Parse.
        while (reader.Peek() != -1) // reader.Peekが-1になると終了
        {
            string line = reader.ReadLine(); // 一行ずつ読み込み
            m_mapDataString.Add(line.Split(',')); // , 区切りでリストに追加
        }
        m_trapDataString.RemoveRange(0, m_trapDataString.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trap") as TextAsset; // ResouresフォルダのCSVファイルを取得
        reader = new System.IO.StringReader(csvFile.text);
        while (reader.Peek() != -1) // reader.Peekが-1になると終了
        {
            string line = reader.ReadLine(); // 一行ずつ読み込み
            m_trapDataString.Add(line.Split(',')); // , 区切りでリストに追加
        }
        m_trapAngleDataString.RemoveRange(0, m_trapAngleDataString.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trapAngle") as TextAsset; // ResouresフォルダのCSVファイルを取得
        reader = new System.IO.StringReader(csvFile.text);
        while (reader.Peek() != -1) // reader.Peekが-1になると終了
        {
            string line = reader.ReadLine(); // 一行ずつ読み込み
            m_trapAngleDataString.Add(line.Split(',')); // , 区切りでリストに追加
        }
        m_trapData2String.RemoveRange(0, m_trapData2String.Count);
        // From here on each file is optional: a missing asset leaves its list empty, and the parse
        // loop below fills in default values instead.
        csvFile = Resources.Load("mapdata/" + _stageName + "_trap2") as TextAsset; // ResouresフォルダのCSV
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_trapData2String.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_trapAngleData2String.RemoveRange(0, m_trapAngleData2String.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trapAngle2") as TextAsset; // ResouresフォルダのCSV
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_trapAngleData2String.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_trapData3String.RemoveRange(0, m_trapData3String.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trap3") as TextAsset; // ResouresフォルダのCSVファイルを取得
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_trapData3String.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_trapAngleData3String.RemoveRange(0, m_trapAngleData3String.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trapAngle3") as TextAsset; // ResouresフォルダのCSVファイルを取得
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_trapAngleData3String.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_trapData4String.RemoveRange(0, m_trapData4String.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trap4") as TextAsset; // ResouresフォルダのCSVファイルを取得
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_trapData4String.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_trapAngleData4String.RemoveRange(0, m_trapAngleData4String.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_trapAngle4") as TextAsset; // ResouresフォルダのCSVファイルを取得
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_trapAngleData4String.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_enemyDataString.RemoveRange(0, m_enemyDataString.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_enemy") as TextAsset; // ResouresフォルダのCSVファイルを取得
        reader = new System.IO.StringReader(csvFile.text);
        while (reader.Peek() != -1) // reader.Peekが-1になると終了
        {
            string line = reader.ReadLine(); // 一行ずつ読み込み
            m_enemyDataString.Add(line.Split(',')); // , 区切りでリストに追加
        }
        m_enemyAngleDataString.RemoveRange(0, m_enemyAngleDataString.Count);
        // When this file is absent, enemyAngleData keeps the 0 it was given when the arrays were
        // allocated.
        csvFile = Resources.Load("mapdata/" + _stageName + "_enemyAngle") as TextAsset; // ResouresフォルダのCSVファイルを取得
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_enemyAngleDataString.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        m_specialDataString.RemoveRange(0, m_specialDataString.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_special") as TextAsset; // ResouresフォルダのCSVファイルを取得
        reader = new System.IO.StringReader(csvFile.text);
        while (reader.Peek() != -1) // reader.Peekが-1になると終了
        {
            string line = reader.ReadLine(); // 一行ずつ読み込み
            m_specialDataString.Add(line.Split(',')); // , 区切りでリストに追加
        }
        m_numberDataString.RemoveRange(0, m_numberDataString.Count);
        csvFile = Resources.Load("mapdata/" + _stageName + "_number") as TextAsset; // ResouresフォルダのCSVファイルを取得
        if (csvFile != null)
        {
            reader = new System.IO.StringReader(csvFile.text);
            while (reader.Peek() != -1) // reader.Peekが-1になると終了
            {
                string line = reader.ReadLine(); // 一行ずつ読み込み
                m_numberDataString.Add(line.Split(',')); // , 区切りでリストに追加
            }
        }
        // Each layer must have at least HEIGHT rows and WIDTH columns; a shorter row makes the
        // indexing below throw.
        HEIGHT = m_mapDataString.Count;
        WIDTH = m_mapDataString[0].Length;
        // All grids are allocated again on every load with the outer index as x, which is the
        // reverse of the CSV's row-first layout.
        mapData = new int[WIDTH][];
        mapDataCheck = new int[WIDTH][];
        mapDataBase = new int[WIDTH][];
        enemyAppearMapData = new int[WIDTH][];
        trapData = new int[WIDTH][];
        trapAngleData = new int[WIDTH][];
        trapData2 = new int[WIDTH][];
        trapAngleData2 = new int[WIDTH][];
        trapData3 = new int[WIDTH][];
        trapAngleData3 = new int[WIDTH][];
        trapData4 = new int[WIDTH][];
        trapAngleData4 = new int[WIDTH][];
        enemyData = new int[WIDTH][];
        enemyAngleData = new int[WIDTH][];
        specialData = new int[WIDTH][];
        numberData = new int[WIDTH][];
        for (int x = 0; x < WIDTH; x++)
        {
            mapData[x] = new int[HEIGHT];
            mapDataCheck[x] = new int[HEIGHT];
            mapDataBase[x] = new int[HEIGHT];
            enemyAppearMapData[x] = new int[HEIGHT];
            trapData[x] = new int[HEIGHT];
            trapAngleData[x] = new int[HEIGHT];
            trapData2[x] = new int[HEIGHT];
            trapAngleData2[x] = new int[HEIGHT];
            trapData3[x] = new int[HEIGHT];
            trapAngleData3[x] = new int[HEIGHT];
            trapData4[x] = new int[HEIGHT];
            trapAngleData4[x] = new int[HEIGHT];
            enemyData[x] = new int[HEIGHT];
            enemyAngleData[x] = new int[HEIGHT];
            specialData[x] = new int[HEIGHT];
            numberData[x] = new int[HEIGHT];
        }
        // Transposes each CSV so that row y, column x becomes grid[x][y]. The four layout grids
        // start as identical copies, and each is then changed by a different pass.
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                mapDataCheck[x][y] = int.Parse(m_mapDataString[y][x]);
                mapDataBase[x][y] = int.Parse(m_mapDataString[y][x]);
                mapData[x][y] = int.Parse(m_mapDataString[y][x]);
                enemyAppearMapData[x][y] = int.Parse(m_mapDataString[y][x]);
                trapData[x][y] = int.Parse(m_trapDataString[y][x]);
                trapAngleData[x][y] = int.Parse(m_trapAngleDataString[y][x]);
                // The trap and angle layers for set 2 are read together whenever the trap list is
                // non-empty. When it is empty the trap cell becomes -1 and the angle cell stays 0.
                if (m_trapData2String.Count != 0)
                {
                    trapData2[x][y] = int.Parse(m_trapData2String[y][x]);
                    trapAngleData2[x][y] = int.Parse(m_trapAngleData2String[y][x]);
                }
                else
                {
                    trapData2[x][y] = -1;
                }
                if (m_trapData3String.Count != 0)
                {
                    trapData3[x][y] = int.Parse(m_trapData3String[y][x]);
                    trapAngleData3[x][y] = int.Parse(m_trapAngleData3String[y][x]);
                }
                else
                {
                    trapData3[x][y] = -1;
                }
                if (m_trapData4String.Count != 0)
                {
                    trapData4[x][y] = int.Parse(m_trapData4String[y][x]);
                    trapAngleData4[x][y] = int.Parse(m_trapAngleData4String[y][x]);
                }
                else
                {
                    trapData4[x][y] = -1;
                }
                enemyData[x][y] = int.Parse(m_enemyDataString[y][x]);
                if (m_enemyAngleDataString.Count != 0)
                {
                    enemyAngleData[x][y] = int.Parse(m_enemyAngleDataString[y][x]);
                }
                specialData[x][y] = int.Parse(m_specialDataString[y][x]);
                if (m_numberDataString.Count != 0)
                {
                    numberData[x][y] = int.Parse(m_numberDataString[y][x]);
                }
                else
                {
                    numberData[x][y] = -1;
                }
            }
        }
        // DestroyExit is the default whenever cell (0,0) holds none of the marker values 240 to
        // 248.
        Maingame.I.clearType = Maingame.ClearTypeEnum.DestroyExit;
        // Cell x=0, y=0 of the wall CSV holds the clear type as a marker value instead of a tile.
        switch (mapData[0][0])
        {
            case 240:
                Maingame.I.clearType = Maingame.ClearTypeEnum.Exit;
                break;
            case 241:
                Maingame.I.clearType = Maingame.ClearTypeEnum.KeyExit;
                break;
            case 242:
                Maingame.I.clearType = Maingame.ClearTypeEnum.DestroyExit;
                break;
            case 243:
                Maingame.I.clearType = Maingame.ClearTypeEnum.Destroy;
                break;
            case 244:
                Maingame.I.clearType = Maingame.ClearTypeEnum.EnemyAppear;
                // The enemy-appear clear type also starts EnemyManager's appear coroutine straight
                // away, before the rest of the stage has been built.
                StartCoroutine(EnemyManager.I.AppearEnemy());
                break;
            case 245:
                Maingame.I.clearType = Maingame.ClearTypeEnum.FixedUp;
                break;
            case 246:
                Maingame.I.clearType = Maingame.ClearTypeEnum.FixedDown;
                break;
            case 247:
                Maingame.I.clearType = Maingame.ClearTypeEnum.FixedLeft;
                break;
            case 248:
                Maingame.I.clearType = Maingame.ClearTypeEnum.FixedRight;
                break;
        }
        // Cell x=1, y=0 holding 249 turns on wind. Its direction is read from the first trap-angle
        // layer at the same cell.
        if (mapData[1][0] == 249)
        {
            float angle = 0;
            // Angles 0 to 3 map to the four axis directions in steps of -90 degrees, starting at
            // +90: 0 gives 90 (up), 1 gives 0 (right), 2 gives -90 (down), 3 gives -180 (left).
            // Angles 4 and up give the diagonals: 4 gives (5-4)*90-45 = 45, 5 gives -45, 6 gives
            // -135, 7 gives -225.
            if (trapAngleData[1][0] <= 3)
            {
                angle = (-trapAngleData[1][0] + 1) * 90;
            }
            else
            {
                angle = (-trapAngleData[1][0] + 4 + 1) * 90 - 45;
            }
            Debug.Log(trapAngleData[1][0] + ":" + angle + ":" + Mathf.Cos(angle * Mathf.Deg2Rad));
            // A unit vector at that angle; for angle 45 this is about (0.707, 0.707).
            Vector2 wind = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)).normalized;// ╲のこと
            // Wind strength is the unit vector scaled by Maingame.WINDPOWER.
            Maingame.I.wind = wind * Maingame.WINDPOWER;
            // The fog particles are driven by the same direction at 500 times unit length, with
            // the two float arguments set higher than in the no-wind branch.
            GameManager.I.ChangeParticleFogSetting(wind * 500, 50f, 100f);
        }
        else
        {
            // Without the marker, wind is reset to zero, so wind left over from a previous stage
            // does not carry over.
            Maingame.I.wind = Vector2.zero;
            GameManager.I.ChangeParticleFogSetting(null, 10f, 10f);
        }
        // Clears the cells at x=0,y=0 and x=0,y=1 in all three layout grids before any walls are
        // placed.
        mapData[0][0] = 0;
        mapData[0][1] = 0;
        mapDataCheck[0][0] = 0;
        mapDataCheck[0][1] = 0;
        mapDataBase[0][0] = 0;
        mapDataBase[0][1] = 0;
        // For special wall types, this pass scatters extra single walls over open interior cells
        // before the backing rectangles are built, so those cells are then treated as solid.
        if (Maingame.I.WallOriginal.IsSpecial())
        {
            for (int y = 1; y < HEIGHT - 1; y++)
            {
                for (int x = 1; x < WIDTH - 1; x++)
                {
                    if (mapData[x][y] == 0)
                    {
                        // Counts open (0 or 12) orthogonal neighbours, but an open cell below is
                        // required: if the cell below is solid, the count is reset to 0.
                        int counter = 0;
                        if (mapData[x + 1][y] == 0 || mapData[x + 1][y] == 12)
                        {
                            counter++;
                        }
                        if (mapData[x - 1][y] == 0 || mapData[x - 1][y] == 12)
                        {
                            counter++;
                        }
                        if (mapData[x][y - 1] == 0 || mapData[x][y - 1] == 12)
                        {
                            counter++;
                        }
                        if (mapData[x][y + 1] == 0 || mapData[x][y + 1] == 12)
                        {
                            counter++;
                        }
                        else
                        {
                            counter = 0;
                        }
                        // A count of 0 means the cell below is solid, and 4 means all four sides
                        // are open; both are skipped. What remains is a cell with open space below
                        // and at least one solid neighbour to the right, left or above.
                        switch (counter)
                        {
                            case 0:
                            case 4:
                                continue;
                        }
                        // Random.Range with int bounds excludes the upper bound, so each
                        // qualifying cell has a 1 in 20 chance.
                        if (Random.Range(0, 20) == 0)
                        {
                            if (mapData[x][y + 1] != 5 && mapData[x][y + 1] != 6)
                            {
                                mapDataCheck[x][y] = 1;
                                mapData[x][y] = 1;
                                mapDataBase[x][y] = 1;
                                // Set to 1 in all three grids before being drawn, so the later
                                // backing, edge-wall and bounding-box passes treat this cell as
                                // solid.
                                Wall wall = Instantiate(Maingame.I.WallOriginal);
                                wall.transform.parent = gameObject.transform;
                                wall.transform.position = new Vector3(x * 60, -y * 60, -100.5f);
                                wall.InitSpecial();
                            }
                        }
                    }
                }
            }
        }

        // _timeOld marks the last yield. Every spawn loop below yields one frame once more than
        // 0.1 s of real time has passed, which spreads the load over several frames.
        float _time = Time.realtimeSinceStartup;
        float _timeOld = _time;
        // 壁生成
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                Vector2Int nowInt;
                Vector2Int endInt = new Vector2Int(0, 0);
                // Greedy rectangle cover: from an open cell, grow right along the row, then grow
                // down row by row while the whole span stays open, and cover the result with a
                // single scaled backing object.
                if (mapDataCheck[x][y] == 0)
                {
                    nowInt = new Vector2Int(x, y);
                    endInt = nowInt;
                    // Stops at the first solid cell or at the last column. When x is already the
                    // last column, the loop never runs and the rectangle is one cell wide.
                    for (int x1 = x + 1; x1 < WIDTH; x1++)
                    {
                        if (mapDataCheck[x1][y] != 0)
                        {
                            endInt = new Vector2Int(x1 - 1, y);
                            x = x1;
                            break;
                        }
                        if (x1 == WIDTH - 1)
                        {
                            endInt = new Vector2Int(x1, y);
                            x = x1;
                            break;
                        }
                    }
                    // up
                    for (int y1 = nowInt.y + 1; y1 < HEIGHT; y1++)
                    {
                        // The label says "up", but y1 increases, which is downward on screen. The
                        // first row with a solid cell anywhere in the span ends the rectangle one
                        // row above it, and reaching the last row ends it there.
                        for (int x1 = nowInt.x; x1 < endInt.x + 1; x1++)
                        {
                            if (mapDataCheck[x1][y1] != 0)
                            {
                                endInt = new Vector2Int(endInt.x, y1 - 1);
                                y1 = HEIGHT;
                                break;
                            }
                            if (y1 == HEIGHT - 1)
                            {
                                endInt = new Vector2Int(endInt.x, y1);
                                y1 = HEIGHT;
                                break;
                            }
                        }
                    }

                    // Example: open cells (2..4, 3..4) give a centre at ((2+4)/2*60, -(3+4)/2*60)
                    // = (180, -210) and a scale of (3, 2, 1). This assumes the prefab is one
                    // 60-unit cell at scale 1.
                    GameObject WallBase = Instantiate(Maingame.I.wallBase);
                    WallBase.transform.parent = gameObject.transform;
                    WallBase.transform.position = new Vector3((nowInt.x + endInt.x) / 2f * 60, -(nowInt.y + endInt.y) / 2f * 60, -100);
                    WallBase.transform.localScale = new Vector3((1 + endInt.x - nowInt.x), (1 + endInt.y - nowInt.y), 1);

                    // Marks the covered cells as 1 so that no later scan covers them again; this
                    // is also what ends the outer loop.
                    for (int y1 = nowInt.y; y1 < endInt.y + 1; y1++)
                    {
                        for (int x1 = nowInt.x; x1 < endInt.x + 1; x1++)
                        {
                            mapDataCheck[x1][y1] = 1;
                        }
                    }
                    // Restarts the scan. The for-loop increment runs next, so scanning resumes at
                    // x=1 on row 0, and already covered cells are skipped because they are now 1.
                    x = 0;
                    y = 0;
                }
            }
        }
        // Stays (0,0) when the stage has no exit cell. Cell (0,1) lies outside the edge-wall loop,
        // so in that case no wall is erased below an exit.
        Vector2Int exitPos = Vector2Int.zero;
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                int _num = 0;
                // The Vector3 is converted implicitly to Vector2, so z is dropped; items are
                // placed at the cell's world position.
                Vector2 pos = new Vector3(x * 60, -y * 60);
                // Reads the layout values 1 to 11; any other value places nothing in this pass.
                switch (mapData[x][y])
                {
                    case 1:
                        break;
                    case 2:
                        // Value 2 and value 3 each place the item looked up by its key string,
                        // with default status arguments.
                        ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("1文"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false);
                        break;
                    case 3:
                        ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("小判"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false);
                        break;
                    case 4:
                        // Value 4 is the player start: the player is moved here, the camera snaps
                        // to it, and the position is kept for Restart. If several cells hold 4,
                        // the last one scanned wins.
                        Player.I.transform.position = new Vector3(x * 60, -y * 60, 0);
                        CameraController.I.Move(Player.I.transform.position, 0);
                        Maingame.I.cameraOldPos = CameraController.I.transform.position;
                        m_playerInitPos = Player.I.transform.position;
                        break;
                    case 5:
                        string name = "出口";
                        int exitNumber = numberData[x][y];
                        // SetItem is passed numberData as an extra argument, and the code treats a
                        // return of -1 as "no free item slot".
                        _num = ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID(name), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false, exitNumber);
                        // If no slot was free, a random existing item slot is overwritten so that
                        // the exit is always placed.
                        if (_num == -1)
                        {
                            ItemManager.I.ChangeItem(Random.Range(0, ItemManager.I.itemObj.Length), new ItemStatus(ItemDataBase.I.ItemKeyToID(name), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false, -1);
                        }
                        // Records the exit for the edge-wall pass and for Maingame. If a stage has
                        // several exits, the last one in row-major order is kept.
                        exitPos = new Vector2Int(x, y);
                        Maingame.I.m_exitPos = pos;
                        // On Fixed stages an exit cell also sets the target 18 cells past itself
                        // in the scroll direction. Example: FixedUp at cell (10, 40) gives
                        // targetPos (10, -22).
                        switch (Maingame.I.clearType)
                        {
                            case Maingame.ClearTypeEnum.FixedUp:
                                targetPos = new Vector2(x, -y) + Vector2.up * 18;
                                break;
                            case Maingame.ClearTypeEnum.FixedDown:
                                targetPos = new Vector2(x, -y) - Vector2.up * 18;
                                break;
                            case Maingame.ClearTypeEnum.FixedLeft:
                                targetPos = new Vector2(x, -y) - Vector2.right * 18;
                                break;
                            case Maingame.ClearTypeEnum.FixedRight:
                                targetPos = new Vector2(x, -y) + Vector2.right * 18;
                                break;
                        }
                        // An exit marks this as a normal goal, so Update's target-crossing checks
                        // will not fire unless a target cell (10) comes later in the scan.
                        m_isTargetPoint = false;
                        break;
                    case 6:

                        name = "出口鍵";
                        exitNumber = numberData[x][y];
                        _num = ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID(name), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false, exitNumber);
                        if (_num == -1)
                        {
                            _num = Random.Range(0, ItemManager.I.itemObj.Length);
                            ItemManager.I.ChangeItem(_num, new ItemStatus(ItemDataBase.I.ItemKeyToID(name), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false, -1);
                        }
                        exitPos = new Vector2Int(x, y);
                        Maingame.I.m_exitPos = pos;
                        switch (Maingame.I.clearType)
                        {
                            case Maingame.ClearTypeEnum.FixedUp:
                                targetPos = new Vector2(x, -y) + Vector2.up * 18;
                                break;
                            case Maingame.ClearTypeEnum.FixedDown:
                                targetPos = new Vector2(x, -y) - Vector2.up * 18;
                                break;
                            case Maingame.ClearTypeEnum.FixedLeft:
                                targetPos = new Vector2(x, -y) - Vector2.right * 18;
                                break;
                            case Maingame.ClearTypeEnum.FixedRight:
                                targetPos = new Vector2(x, -y) + Vector2.right * 18;
                                break;
                        }
                        m_isTargetPoint = false;
                        break;
                    case 7:
                        // Value 7 places whatever Inventory.DropItem returns for a stage drop with
                        // the Fly0 enemy type.
                        ItemManager.I.SetItem(Inventory.I.DropItem(Inventory.DropItemType.Stage, EnemyStatus.TypeEnum.Fly0), pos, false, false);
                        break;
                    case 8:
                        // Value 8 is a door key, placed with the same full-slot fallback as the
                        // exits.
                        _num = ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("扉の鍵"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false);
                        if (_num == -1)
                        {
                            _num = Random.Range(0, ItemManager.I.itemObj.Length);
                            ItemManager.I.ChangeItem(_num, new ItemStatus(ItemDataBase.I.ItemKeyToID("扉の鍵"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false);
                        }
                        // Stores the key's database ID and actual position in the first free slot
                        // so that Restart can spawn it again. Once all 100 slots are used, further
                        // keys are not recorded.
                        for (int i = 0; i < m_replaceItemID.Length; i++)
                        {
                            if (m_replaceItemID[i] == -1)
                            {
                                m_replaceItemID[i] = ItemManager.I.itemObj[_num].status.itemDataBaseID;
                                m_replaceItemPos[i] = new Vector2(ItemManager.I.itemObj[_num].transform.position.x, ItemManager.I.itemObj[_num].transform.position.y);
                                break;
                            }
                        }
                        break;
                    case 9:
                        // Value 9 places its item with no fallback, so it is not placed when no
                        // slot is free.
                        _num = ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("箱の鍵"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false);
                        break;
                    case 10:
                        {
                            // Value 10 is the scroll target: it creates a marker object at z -200
                            // and points it in the scroll direction, with 0 degrees for up, 180
                            // for down, 90 for left and -90 for right.
                            GameObject _item = Instantiate(m_targetPoint);
                            _item.transform.parent = gameObject.transform;
                            _item.transform.position = new Vector3(pos.x, pos.y, -200f);
                            switch (Maingame.I.clearType)
                            {
                                case Maingame.ClearTypeEnum.FixedUp:
                                    targetPos = new Vector2(x, -y) + Vector2.up * 18;
                                    _item.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                                    break;
                                case Maingame.ClearTypeEnum.FixedDown:
                                    targetPos = new Vector2(x, -y) - Vector2.up * 18;
                                    _item.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                                    break;
                                case Maingame.ClearTypeEnum.FixedLeft:
                                    targetPos = new Vector2(x, -y) - Vector2.right * 18;
                                    _item.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                                    break;
                                case Maingame.ClearTypeEnum.FixedRight:
                                    targetPos = new Vector2(x, -y) + Vector2.right * 18;
                                    _item.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
                                    break;
                            }
                            m_isClear = false;
                            // Makes Update's target-crossing checks active and resets the clear
                            // latch for this stage.
                            m_isTargetPoint = true;
                        }
                        break;
                    case 11:
                        {
                            exitNumber = numberData[x][y];
                            // The save key is built from the cell's number, and a missing entry
                            // loads as true. The villager item is placed only while that flag is
                            // true and the number is not negative.
                            if (ES3.Load<bool>("isVillageItem" + exitNumber, true) && exitNumber >= 0)
                            {
                                _num = ItemManager.I.SetItem(new ItemStatus(ItemDataBase.I.ItemKeyToID("村人"), false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), pos, false, false, exitNumber);
                            }
                        }
                        break;
                }
            }
        }

        // Chase points are created once and kept. FixedDown needs a second one, which approaches
        // from the opposite side.
        switch (Maingame.I.clearType)
        {
            case Maingame.ClearTypeEnum.FixedUp:
            case Maingame.ClearTypeEnum.FixedLeft:
            case Maingame.ClearTypeEnum.FixedRight:
                if (m_chasePoint == null)
                {
                    m_chasePoint = Instantiate(m_chasePointOriginal);
                    m_chasePoint.transform.parent = gameObject.transform;
                }
                break;
            case Maingame.ClearTypeEnum.FixedDown:
                if (m_chasePoint == null)
                {
                    m_chasePoint = Instantiate(m_chasePointOriginal);
                    m_chasePoint.transform.parent = gameObject.transform;
                }
                if (m_chasePointSymmetry == null)
                {
                    m_chasePointSymmetry = Instantiate(m_chasePointOriginal);
                    m_chasePointSymmetry.transform.parent = gameObject.transform;
                }
                break;
        }

        switch (Maingame.I.clearType)
        {
            case Maingame.ClearTypeEnum.FixedUp:
                // Each chase point starts offset from the camera on the side opposite its movement
                // (300 units vertically, 600 units horizontally) and is given its travel
                // direction. Restart uses the same offsets.
                m_chasePoint.transform.position = new Vector3(0, -300, -200) + CameraController.I.transform.position;
                m_chasePoint.Init(Vector2.up, false);
                break;
            case Maingame.ClearTypeEnum.FixedDown:
                m_chasePoint.transform.position = new Vector3(0, 300, -200) + CameraController.I.transform.position;
                m_chasePoint.Init(Vector2.down, false);
                m_chasePointSymmetry.transform.position = new Vector3(0, -300, -200) + CameraController.I.transform.position;
                // The symmetric point starts below the camera and is given the same direction,
                // with the flag set to true.
                m_chasePointSymmetry.Init(Vector2.down, true);
                break;
            case Maingame.ClearTypeEnum.FixedLeft:
                m_chasePoint.transform.position = new Vector3(600, 0, -200) + CameraController.I.transform.position;
                m_chasePoint.Init(Vector2.left, false);
                break;
            case Maingame.ClearTypeEnum.FixedRight:
                m_chasePoint.transform.position = new Vector3(-600, 0, -200) + CameraController.I.transform.position;
                m_chasePoint.Init(Vector2.right, false);
                break;
        }
        // 壁周辺配置
        for (int y = 1; y < HEIGHT - 1; y++)
        {
            for (int x = 1; x < WIDTH - 1; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                int _neighborWallNum = 0;
                // A trap value of 32, 33 or 34 in any of the four layers on the cell above gives a
                // neighbour code of 1, 2 or 3. The checks run in that order, so 34 takes
                // precedence.
                if (trapData[x][y - 1] == 32 || trapData2[x][y - 1] == 32 || trapData3[x][y - 1] == 32 || trapData4[x][y - 1] == 32)
                {
                    _neighborWallNum = 1;
                }
                if (trapData[x][y - 1] == 33 || trapData2[x][y - 1] == 33 || trapData3[x][y - 1] == 33 || trapData4[x][y - 1] == 33)
                {
                    _neighborWallNum = 2;
                }
                if (trapData[x][y - 1] == 34 || trapData2[x][y - 1] == 34 || trapData3[x][y - 1] == 34 || trapData4[x][y - 1] == 34)
                {
                    _neighborWallNum = 3;
                }
                if (mapData[x][y] == 0 || mapData[x][y] == 12)
                {
                    // Orthogonal bitmask of solid neighbours: up=1, right=2, down=4, left=8.
                    // Example: solid above and to the left gives 1+8 = 9.
                    int _counter = 0;
                    if (mapData[x][y - 1] != 0 && mapData[x][y - 1] != 12)
                    {
                        _counter++;
                    }
                    if (mapData[x + 1][y] != 0 && mapData[x + 1][y] != 12)
                    {
                        _counter += 2;
                    }
                    if (mapData[x][y + 1] != 0 && mapData[x][y + 1] != 12)
                    {
                        _counter += 4;
                    }
                    if (mapData[x - 1][y] != 0 && mapData[x - 1][y] != 12)
                    {
                        _counter += 8;
                    }
                    int _counter2 = 0;
                    // Diagonal bitmask on the same plan: up-left=1, up-right=2, down-right=4,
                    // down-left=8; it is passed alongside the orthogonal mask.
                    if (mapData[x - 1][y - 1] != 0 && mapData[x - 1][y - 1] != 12)
                    {
                        _counter2++;
                    }
                    if (mapData[x + 1][y - 1] != 0 && mapData[x + 1][y - 1] != 12)
                    {
                        _counter2 += 2;
                    }
                    if (mapData[x + 1][y + 1] != 0 && mapData[x + 1][y + 1] != 12)
                    {
                        _counter2 += 4;
                    }
                    if (mapData[x - 1][y + 1] != 0 && mapData[x - 1][y + 1] != 12)
                    {
                        _counter2 += 8;
                    }
                    // An edge wall is placed only on an open cell that has at least one solid
                    // orthogonal neighbour. Open cells with no such neighbour are left for the
                    // black backing pass.
                    if (_counter != 0)
                    {
                        Wall wall = Instantiate(Maingame.I.WallOriginal);
                        wall.transform.parent = gameObject.transform;
                        wall.transform.position = new Vector3(x * 60, -y * 60, -101);
                        // A value of 12 marks the cell as a short wall; it counts as open when
                        // neighbours are tested.
                        bool isShort = mapData[x][y] == 12;
                        wall.Init(_counter, GameManager.I.StageNumToWallType(Maingame.I.stageNum), _counter2, _neighborWallNum, isShort);
                        // The edge wall directly below the recorded exit has its object removed
                        // through EraceObj.
                        if (exitPos + new Vector2Int(0, 1) == new Vector2Int(x, y))
                        {
                            wall.EraceObj();
                        }
                        // Marks the cell so that the black backing pass below leaves out cells
                        // that already have an edge wall.
                        mapDataBase[x][y] = 1;
                    }
                }
            }
        }
        _time = Time.realtimeSinceStartup;
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                Vector2Int nowInt;
                Vector2Int endInt = new Vector2Int(0, 0);
                // The same greedy rectangle cover as the first pass, but run on mapDataBase and
                // counting 12 as open. It fills the remaining open cells with the black backing
                // prefab.
                if (mapDataBase[x][y] == 0 || mapDataBase[x][y] == 12)
                {
                    nowInt = new Vector2Int(x, y);
                    endInt = nowInt;
                    for (int x1 = x + 1; x1 < WIDTH; x1++)
                    {
                        if (mapDataBase[x1][y] != 0 && mapDataBase[x1][y] != 12)
                        {
                            endInt = new Vector2Int(x1 - 1, y);
                            x = x1;
                            break;
                        }
                        if (x1 == WIDTH - 1)
                        {
                            endInt = new Vector2Int(x1, y);
                            x = x1;
                            break;
                        }
                    }
                    // up
                    for (int y1 = nowInt.y + 1; y1 < HEIGHT; y1++)
                    {
                        for (int x1 = nowInt.x; x1 < endInt.x + 1; x1++)
                        {
                            if (mapDataBase[x1][y1] != 0 && mapDataBase[x1][y1] != 12)
                            {
                                endInt = new Vector2Int(endInt.x, y1 - 1);
                                y1 = HEIGHT;
                                break;
                            }
                            if (y1 == HEIGHT - 1)
                            {
                                endInt = new Vector2Int(endInt.x, y1);
                                y1 = HEIGHT;
                                break;
                            }
                        }
                    }

                    GameObject WallBase = Instantiate(Maingame.I.wallBaseBlack);
                    WallBase.transform.parent = gameObject.transform;
                    WallBase.transform.position = new Vector3((nowInt.x + endInt.x) / 2f * 60, -(nowInt.y + endInt.y) / 2f * 60, -100);
                    WallBase.transform.localScale = new Vector3((1 + endInt.x - nowInt.x), (1 + endInt.y - nowInt.y), 1);

                    for (int y1 = nowInt.y; y1 < endInt.y + 1; y1++)
                    {
                        for (int x1 = nowInt.x; x1 < endInt.x + 1; x1++)
                        {
                            mapDataBase[x1][y1] = 1;
                        }
                    }
                    x = 0;
                    y = 0;
                }
            }
        }

        // Despite the names, maxX ends up as the smallest x of a non-zero interior cell, maxWidth
        // as the largest such x, and maxY as the largest such y.
        int maxX = 9999;
        int maxWidth = 0;
        int maxY = 0;
        for (int y = 1; y < HEIGHT - 1; y++)
        {
            for (int x = 1; x < WIDTH - 1; x++)
            {
                if (mapData[x][y] != 0)
                {
                    if (maxX > x)
                    {
                        maxX = x;
                    }
                    if (maxWidth < x)
                    {
                        maxWidth = x;
                    }
                    if (maxY < y)
                    {
                        maxY = y;
                    }
                }
            }
        }
        // Example: non-empty interior cells spanning x 1..30 with maxY 20 give _far = -29/2 - 10 =
        // -24.5 and a centre of (15.5*60, -20*60-50) = (930, -1250).
        float _far = -(maxWidth - maxX) / 2f - 10;
        // Waits for FarObjManager's own coroutine to finish before any traps are spawned.
        yield return StartCoroutine(FarObjManager.I.Init((Vector3)new Vector2((maxX + maxWidth) / 2f * 60, -maxY * 60 - 50), _far, -_far
            , Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum)));
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                // A trap is spawned for each layer cell of 0 or above, and its rotation is
                // -angle*90 degrees; for example, angle 1 gives -90.
                if (trapData[x][y] >= 0)
                {
                    Vector3 trapPos = new Vector3(x * 60, -y * 60, 0);
                    TrapManager.Type trapType = (TrapManager.Type)trapData[x][y];
                    int trapAngle = trapAngleData[x][y];
                    if (trapAngleData[x][y] == -1)
                    {
                        trapAngle = 0;
                    }
                    // Only in the first layer, a Needle1 is switched to Needle0 when the first
                    // trap layer's cell above it holds 0.
                    if (trapType == TrapManager.Type.Needle1 && trapData[x][y - 1] == 0)
                    {
                        trapType = TrapManager.Type.Needle0;
                    }
                    TrapManager.I.SetTrap(trapType, trapPos, 1, -trapAngle * 90);
                }
                if (trapData2[x][y] >= 0)
                {
                    Vector3 trapPos = new Vector3(x * 60, -y * 60, 0);
                    TrapManager.Type trapType = (TrapManager.Type)trapData2[x][y];
                    int trapAngle = trapAngleData2[x][y];
                    if (trapAngleData2[x][y] == -1)
                    {
                        trapAngle = 0;
                    }
                    TrapManager.I.SetTrap(trapType, trapPos, 1, -trapAngle * 90);
                }
                if (trapData3[x][y] >= 0)
                {
                    Vector3 trapPos = new Vector3(x * 60, -y * 60, 0);
                    TrapManager.Type trapType = (TrapManager.Type)trapData3[x][y];
                    int trapAngle = trapAngleData3[x][y];
                    if (trapAngleData3[x][y] == -1)
                    {
                        trapAngle = 0;
                    }
                    TrapManager.I.SetTrap(trapType, trapPos, 1, -trapAngle * 90);
                }
                if (trapData4[x][y] >= 0)
                {
                    Vector3 trapPos = new Vector3(x * 60, -y * 60, 0);
                    TrapManager.Type trapType = (TrapManager.Type)trapData4[x][y];
                    int trapAngle = trapAngleData4[x][y];
                    if (trapAngleData4[x][y] == -1)
                    {
                        trapAngle = 0;
                    }
                    TrapManager.I.SetTrap(trapType, trapPos, 1, -trapAngle * 90);
                }
            }
        }
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                // Enemies are spawned at their cells' world positions with the type read from
                // EnemyDataBase.data. The local names reuse those of the trap loop.
                if (enemyData[x][y] >= 0)
                {
                    Vector2Int trapPos = new Vector2Int(x * 60, -y * 60);
                    EnemyStatus.TypeEnum trapType = (EnemyStatus.TypeEnum)enemyData[x][y];
                    int trapAngle = enemyAngleData[x][y];
                    EnemyManager.I.SetEnemy(trapPos, EnemyDataBase.data[(int)trapType], false, trapAngle);
                }
            }
        }
        // Waits one frame before the boss scan below reads each enemy's activeSelf and status.
        yield return null;
        Maingame.I.m_isBossStage = false;
        Maingame.I.m_boss = new Enemy[5];
        int _bossNum = 0;
        // Collects the active boss enemies into a fresh array of 5 and sets the boss-stage flag
        // when at least one is found.
        for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++)
        {
            if (EnemyManager.I.enemyObj[i].gameObject.activeSelf && EnemyManager.I.enemyObj[i].status.isBoss)
            {
                Maingame.I.m_isBossStage = true;
                Maingame.I.m_boss[_bossNum] = EnemyManager.I.enemyObj[i];
                _bossNum++;
            }
        }
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                _time = Time.realtimeSinceStartup;
                if (_time - _timeOld > 0.1f)
                {
                    _timeOld = _time;
                    yield return null;
                }
                // Special objects take their rotation from the first trap-angle layer as
                // (angle+1)*90: an angle of -1 gives 0 degrees and 0 gives 90.
                if (specialData[x][y] >= 0)
                {
                    Vector2Int trapPos = new Vector2Int(x * 60, -y * 60);
                    SpecialObjManager.TypeEnum trapType = (SpecialObjManager.TypeEnum)specialData[x][y];
                    int trapAngle = trapAngleData[x][y];
                    SpecialObjManager.I.SetSpecialObj(trapPos, (trapAngle + 1) * 90, trapType);
                }
            }
        }

        // Builds a debug dump of the layout: first a solid/open picture (1 or 2 as ■), then the
        // raw values. Concatenating onto null in C# treats it as an empty string.
        string mapText = null;
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (mapData[x][y] == 1 || mapData[x][y] == 2)
                {
                    mapText += "■";
                }
                else
                {
                    mapText += "□";
                }

                if (x == WIDTH - 1)
                {
                    mapText += "\n";
                }
            }
        }
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                mapText += mapData[x][y];

                if (x == WIDTH - 1)
                {
                    mapText += "\n";
                }
            }
        }
        Debug.Log(mapText);

        // Marks loading as finished; Update starts running its scroll logic from here on.
        Maingame.I.m_isEndChangeFloor = true;
    }

    /// <summary>
    /// Runs only on the four Fixed clear types and only after loading has finished. It ramps the
    /// scroll speed, checks whether the player has fallen behind, and checks whether the target has
    /// been passed.
    /// </summary>
    private void Update()
    {
        if (Maingame.I.clearType != Maingame.ClearTypeEnum.FixedUp
            && Maingame.I.clearType != Maingame.ClearTypeEnum.FixedDown
            && Maingame.I.clearType != Maingame.ClearTypeEnum.FixedLeft
            && Maingame.I.clearType != Maingame.ClearTypeEnum.FixedRight)
        {
            return;
        }
        if (!Maingame.I.m_isEndChangeFloor)
        {
            return;
        }

        // Dying, an event or loading stops the scroll and resets the ramp, so scrolling eases in
        // again afterwards.
        if (Player.I.state == Player.StateEnum.Die || Maingame.I.state == Maingame.StateEnum.Event
            || Maingame.I.state == Maingame.StateEnum.Loading)
        {
            m_cameraScrollSpeed = 0;
            m_scrollStartTimer = 0;
        }
        else
        {
            // Linear ramp over 5 seconds of scaled time. For example, at 2.5 s the speed is half
            // of CameraScrolllSpeed(); from 5 s on it is the full value.
            if (m_scrollStartTimer < 5)
            {
                m_scrollStartTimer += Time.deltaTime;
                m_cameraScrollSpeed = m_scrollStartTimer * Maingame.I.CameraScrolllSpeed() / 5;
            }
            else
            {
                m_cameraScrollSpeed = Maingame.I.CameraScrolllSpeed();
            }
        }
        switch (Maingame.I.clearType)
        {
            case Maingame.ClearTypeEnum.FixedUp:
                // The player is behind when more than 200 units below the camera. The activeSelf
                // check keeps this from firing again while the player is hidden during Restart.
                if (Player.I.transform.position.y < Camera.main.transform.position.y - 200
                    && Player.I.gameObject.activeSelf)
                {
                    // Costs a fifth of maximum HP. A restart is started only if the player
                    // survives; otherwise nothing more is done here.
                    Player.I.UpdateHp(-Player.I.status.HPMax / 5);
                    if (Player.I.status.HP > 0)
                    {
                        Player.I.gameObject.SetActive(false);
                        SoulManager.I.gameObject.SetActive(false);
                        StartCoroutine(Restart());
                    }
                }
                // Crossing the target row starts ClearWait once, as the m_isClear latch allows,
                // and tells the chase point. Example: targetPos.y -22 gives a threshold of
                // (-22-18)*60 = -2400, which is the marker cell's own y.
                if (Player.I.transform.position.y > (targetPos.y - 18) * 60 && !m_isClear
                    && m_isTargetPoint)
                {
                    m_isClear = true;
                    StartCoroutine(ClearWait());
                    m_chasePoint.isTargetClear = true;
                }
                // The camera threshold is one cell (60 units) further back than the player
                // threshold; once it is reached, the target distance text shows zero.
                if (Camera.main.transform.position.y > (targetPos.y - 19) * 60 && m_isTargetPoint)
                {
                    Maingame.I.isTargetClear = true;
                }
                break;
            case Maingame.ClearTypeEnum.FixedDown:
                // On FixedDown the player falls behind when more than 160 units above or below the
                // camera, and both chase points are told about the clear.
                if (Mathf.Abs(Player.I.transform.position.y - Camera.main.transform.position.y) > 160
                    && Player.I.gameObject.activeSelf)
                {
                    Player.I.UpdateHp(-Player.I.status.HPMax / 5);
                    if (Player.I.status.HP > 0)
                    {
                        Player.I.gameObject.SetActive(false);
                        SoulManager.I.gameObject.SetActive(false);
                        StartCoroutine(Restart());
                    }
                }
                if (Player.I.transform.position.y < (targetPos.y + 18) * 60 && !m_isClear
                    && m_isTargetPoint)
                {
                    m_isClear = true;
                    StartCoroutine(ClearWait());
                    m_chasePoint.isTargetClear = true;
                    m_chasePointSymmetry.isTargetClear = true;
                }
                if (Camera.main.transform.position.y < (targetPos.y + 19) * 60 && m_isTargetPoint)
                {
                    Maingame.I.isTargetClear = true;
                }
                break;
            case Maingame.ClearTypeEnum.FixedLeft:
                // Negated coordinates: this is true when the player is more than 250 units right
                // of the camera, which is behind when the stage scrolls left.
                if (-Player.I.transform.position.x < -Camera.main.transform.position.x - 250
                    && Player.I.gameObject.activeSelf)
                {
                    Player.I.UpdateHp(-Player.I.status.HPMax / 5);
                    if (Player.I.status.HP > 0)
                    {
                        Player.I.gameObject.SetActive(false);
                        SoulManager.I.gameObject.SetActive(false);
                        StartCoroutine(Restart());
                    }
                }
                // Equivalent to player x < (targetPos.x + 18) * 60, which is the marker cell's x,
                // since targetPos was shifted 18 cells left.
                if (-Player.I.transform.position.x > (-targetPos.x - 18) * 60 && !m_isClear
                    && m_isTargetPoint)
                {
                    m_isClear = true;
                    StartCoroutine(ClearWait());
                    m_chasePoint.isTargetClear = true;
                }
                if (-Camera.main.transform.position.x > (-targetPos.x - 19) * 60 && m_isTargetPoint)
                {
                    Maingame.I.isTargetClear = true;
                }
                break;
            case Maingame.ClearTypeEnum.FixedRight:
                // Scrolling right, the player is behind when more than 250 units left of the
                // camera.
                if (Player.I.transform.position.x < Camera.main.transform.position.x - 250
                    && Player.I.gameObject.activeSelf)
                {
                    Player.I.UpdateHp(-Player.I.status.HPMax / 5);
                    if (Player.I.status.HP > 0)
                    {
                        Player.I.gameObject.SetActive(false);
                        SoulManager.I.gameObject.SetActive(false);
                        StartCoroutine(Restart());
                    }
                }
                if (Player.I.transform.position.x > (targetPos.x - 18) * 60 && !m_isClear
                    && m_isTargetPoint)
                {
                    m_isClear = true;
                    StartCoroutine(ClearWait());
                    m_chasePoint.isTargetClear = true;
                }
                if (Camera.main.transform.position.x > (targetPos.x - 19) * 60 && m_isTargetPoint)
                {
                    Maingame.I.isTargetClear = true;
                }
                break;
        }
        // Shows a distance of zero once the camera has reached the target; until then Maingame
        // updates the text.
        if (Maingame.I.isTargetClear)
        {
            Maingame.I.m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), "０");
        }
        else
        {
            Maingame.I.UpdateTargetText();
        }

    }

    /// <summary>
    /// Sends the player back to the start after a survivable fall behind the camera. Timed waits
    /// use real time, so pausing or a time scale of 0 does not hold them up.
    /// </summary>
    IEnumerator Restart()
    {
        Maingame.I.m_NextFloorButton[0].SetActive(false);
        Maingame.I.m_NextFloorButton[1].SetActive(false);
        // Entering Loading makes Update stop the scroll while the player is being moved.
        Maingame.I.ChangeState(Maingame.StateEnum.Loading);
        Maingame.I.m_floorNumTextScreenEffect.text = "";
        Maingame.I.m_floorNumAnimator.Play("nowLoadingStart", 0, 0f);
        yield return new WaitForSecondsRealtime(0.2f);
        BulletManager.I.EraceAllBullet();
        //演出
        Maingame.I.m_floorNumAnimator.Play("nowLoadingEnd", 0, 0f);
        // The player, camera and chase points go back to their initial offsets. isTargetClear is
        // reset so the distance text counts again.
        Player.I.transform.position = m_playerInitPos;
        Maingame.I.isTargetClear = false;
        CameraController.I.Move(Player.I.transform.position, 0);
        Maingame.I.cameraOldPos = CameraController.I.transform.position;
        switch (Maingame.I.clearType)
        {
            case Maingame.ClearTypeEnum.FixedUp:
                m_chasePoint.transform.position = new Vector3(0, -300, -200) + CameraController.I.transform.position;
                break;
            case Maingame.ClearTypeEnum.FixedDown:
                m_chasePoint.transform.position = new Vector3(0, 300, -200) + CameraController.I.transform.position;
                m_chasePointSymmetry.transform.position = new Vector3(0, -300, -200) + CameraController.I.transform.position;
                break;
            case Maingame.ClearTypeEnum.FixedLeft:
                m_chasePoint.transform.position = new Vector3(600, 0, -200) + CameraController.I.transform.position;
                break;
            case Maingame.ClearTypeEnum.FixedRight:
                m_chasePoint.transform.position = new Vector3(-600, 0, -200) + CameraController.I.transform.position;
                break;
        }
        // Spawns every recorded door key again at its first position, using the same full-slot
        // fallback. The key count is then set to zero, so keys must be collected again.
        for (int i = 0; i < m_replaceItemID.Length; i++)
        {
            if (m_replaceItemID[i] != -1)
            {
                int _num = ItemManager.I.SetItem(new ItemStatus(m_replaceItemID[i], false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), m_replaceItemPos[i], false, false);
                if (_num == -1)
                {
                    _num = Random.Range(0, ItemManager.I.itemObj.Length);
                    ItemManager.I.ChangeItem(_num, new ItemStatus(m_replaceItemID[i], false, 0, false, false, 0, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, ItemData.Skill.Null, false, -1), m_replaceItemPos[i], false, false, -1);
                }
            }
        }
        Player.I.status.doorKeyNum = 0;
        Player.I.UpdateKey();
        yield return new WaitForSecondsRealtime(0.1f);
        EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position, Vector3.one, 0, false);
        yield return new WaitForSecondsRealtime(0.2f);
        EffectManager.I.StartEffect(EffectManager.effectType.Smoke, Player.I.transform.position, Vector3.one, 0, false);
        SoundManager.I.PlaySE(SELabel.smoke);
        SoundManager.I.PlaySE(SELabel.jump);
        yield return new WaitForSecondsRealtime(0.2f);
        // Brings the player and soul back only after the ring and smoke effects have played. The
        // state is then returned to Game.
        Player.I.gameObject.SetActive(true);
        Player.I.statusUI.ChangeFace(StatusUI.FaceEnum.Normal);
        SoulManager.I.gameObject.SetActive(true);
        Player.I.StartPlayer();
        Maingame.I.ChangeState(Maingame.StateEnum.Game);
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseRestart"));
        // Starts the speed ramp from zero again.
        m_cameraScrollSpeed = 0;
        m_scrollStartTimer = 0;
    }
    /// <summary>
    /// Runs once when the target is passed: it hides the player, shows the end message, and calls
    /// StageClear after 2 s.
    /// </summary>
    IEnumerator ClearWait()
    {
        // The state is assigned directly rather than through ChangeState; Update reads Loading and
        // holds the scroll at zero during the wait.
        Maingame.I.state = Maingame.StateEnum.Loading;
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseEnd"), false, false, false);
        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);
        // Unlike Restart, this wait uses scaled time, so a time scale of 0 delays the stage clear.
        yield return new WaitForSeconds(2f);
        Maingame.I.StageClear();
    }

    /// <summary>
    /// Raw comma-split rows for each CSV layer, kept between the read and parse steps and cleared
    /// at the start of each load. An empty optional list tells the parse loop to use its defaults.
    /// </summary>
    List<string[]> m_mapDataString = new List<string[]>();
    List<string[]> m_trapDataString = new List<string[]>();
    List<string[]> m_trapAngleDataString = new List<string[]>();
    List<string[]> m_trapData2String = new List<string[]>();
    List<string[]> m_trapAngleData2String = new List<string[]>();
    List<string[]> m_trapData3String = new List<string[]>();
    List<string[]> m_trapAngleData3String = new List<string[]>();
    List<string[]> m_trapData4String = new List<string[]>();
    List<string[]> m_trapAngleData4String = new List<string[]>();
    List<string[]> m_enemyDataString = new List<string[]>();
    List<string[]> m_enemyAngleDataString = new List<string[]>();
    List<string[]> m_specialDataString = new List<string[]>();
    List<string[]> m_numberDataString = new List<string[]>();
}
