/*
 * Builds and runs a scrolling car stage made of procedurally generated floor columns, where the
 * player is killed for falling behind the camera. Init starts a coroutine that makes the animator
 * clones and the object pools and generates 37 columns with SetWall. It then places the player,
 * spawns one enemy, records active bosses, sets Maingame.I.m_isEndChangeFloor and starts
 * CheckInfinityDestroy. After that, Update calls SetWall whenever the generated edge is less than
 * 1000 units ahead of the player, steers the player's speed toward the camera, keeps the score and
 * drives the animators. CheckInfinityDestroy deactivates pooled objects left 1000 units behind.
 * Horizontal tests multiply x by wallDirection, so the same code scrolls right (1) or left (-1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map rows and columns become world units by multiplying by 60, and a position is further ahead
/// when x * wallDirection is larger.
/// </summary>
public class BossShooter : MonoBehaviour
{
    /// <summary>
    /// Starts at -7. The newest column sits at world x (m_sideOffset + 1) * 60 * wallDirection, and
    /// the column whose wall tiles are built in the same call sits at m_sideOffset * 60 *
    /// wallDirection.
    /// </summary>
    int m_sideOffset;//壁生成メソッドを実行した回数
    /// <summary>
    /// Row bounding where traps, items, enemies and water go; after the start zone SetWall keeps it
    /// within 10..90 and 3 to 5 rows above m_downWallPos.
    /// </summary>
    int m_upWallPos;//壁の頂点
    /// <summary>
    /// Highest floor row of the newest column; rows 0..m_downWallPos of that column are stored as
    /// 0.
    /// </summary>
    int m_downWallPos;//壁の底辺(自分がマップ生成データを見るときにはx y反対に見る)
    /// <summary>
    /// Indexed [column][row], three columns of 100 rows: [0] was generated two calls ago, [1] gets
    /// its tiles now, [2] is generated by the current call. Cells hold 0 at and below the floor and
    /// at a floating block, 1 above, 3 at a special wall.
    /// </summary>
    int[][] m_mapData;
    int[][] m_checkData;
    /// <summary>
    /// Row of the floating block in the newest column, or -1 when there is none; any other value
    /// makes the next SetWall hold the heights.
    /// </summary>
    int m_islandYPos;
    /// <summary>
    /// Result of the last air-trap check; after a true result the next column runs no check and
    /// resets it.
    /// </summary>
    bool m_ischeckTrap;

    /// <summary>
    /// Columns with m_sideOffset up to this value get no height changes, floating blocks, air
    /// traps, items, air enemies, or wall traps and enemies.
    /// </summary>
    int m_startHurdleXpos;
    /// <summary>
    /// Goal in 60-unit columns; Update subtracts 18 columns for the player test and 19 for the
    /// camera test.
    /// </summary>
    public int m_targetXpos;//何Mでクリアか
    bool m_isClear;//クリアしたか

    /// <summary>
    /// Player's x * wallDirection when Init finished; the score is measured from it.
    /// </summary>
    float playerXOffset;//スタート時のプレイヤーの位置

    public float score;
    /// <summary>
    /// Init sets it to true; the clear and goal checks in Update need it false.
    /// </summary>
    bool m_isInfinity;//エンドレスモードか

    public float m_cameraScrollSpeed;//カメラが自動でスクロールする速度
    float m_scrollStartTimer;
    /// <summary>
    /// Slot i is paired with m_wallBaseBlack[i] and both are switched together, except that a
    /// floating block uses only the m_wallBase slot.
    /// </summary>
    GameObject [] m_wallBase = new GameObject[200];//自動生成される単体の壁
    GameObject[] m_wallBaseBlack = new GameObject[200];//自動生成される単体の壁の足場にきずく
    /// <summary>
    /// Tiles are set up through Init or InitSpecial, and CheckInfinityDestroy calls Erace before
    /// deactivating one.
    /// </summary>
    Wall[] m_wall = new Wall[400];
    /// <summary>
    /// 1 when Maingame.I.floorType is RightInfinity, otherwise -1; SetWall also uses it to pick
    /// which map column is the world-right neighbor.
    /// </summary>
    public int wallDirection;
    /// <summary>
    /// Accumulated time fed to the "runTime" float of both animators.
    /// </summary>
    public float runTime;

    [SerializeField]
    Animator m_carAnimatorOriginal;
   /// <summary>
   /// Clones made by Init; the player clone is a child of the car clone, which Update moves onto
   /// the player each frame.
   /// </summary>
   public Animator m_carAnimator;
    [SerializeField]
    Animator m_playerAnimatorOriginal;
    public Animator m_playerAnimator;
    /// <summary>
    /// Indexed by (int)Player.I.chara to give the player clone its controller.
    /// </summary>
    [SerializeField]
    RuntimeAnimatorController[] m_playerAnimatorController;

    /// <summary>
    /// Holds the fraction between whole UpdateFire(1) calls.
    /// </summary>
    float m_firePoint;

    /// <summary>
    /// Most of Update's checks are gated on Maingame.I.m_isEndChangeFloor, which the coroutine sets
    /// to true only at its end.
    /// </summary>
    public void Init()
    {
        StartCoroutine(InitIEnumerator());
    }

    IEnumerator InitIEnumerator()
    {
        System.GC.Collect();
        // Set back to true below only if an active boss enemy is found after the spawn.
        Maingame.I.m_isBossStage = false;
        // Real-time stamps used by the generation loop to yield a frame after every 0.1 s of work.
        float timeCountStart = Time.realtimeSinceStartup;
        float _timeOld = timeCountStart;




        m_startHurdleXpos = 3;
        m_isClear = false;
        m_carAnimator = Instantiate(m_carAnimatorOriginal);
        m_carAnimator.transform.parent = transform;
        m_playerAnimator = Instantiate(m_playerAnimatorOriginal);
        m_playerAnimator.transform.parent = m_carAnimator.transform;
        m_playerAnimator.runtimeAnimatorController = m_playerAnimatorController[(int)Player.I.chara];
        Player.I.isCar = true;
        Player.I.status.fire = 100;
        m_firePoint = 0;

        Wall.TypeEnum wt = GameManager.I.StageNumToWallType(Maingame.I.stageNum);
        if (wt == Wall.TypeEnum.Wind)
        {
            // Random.Range with ints excludes the upper bound, so x is -100..99 and y is 0..19;
            // the normalized wind never points downward.
            Vector2 windV = new Vector2(Random.Range(-100, 100), Random.Range(0, 20)).normalized;
            Maingame.I.wind = windV * Maingame.WINDPOWER;
            GameManager.I.ChangeParticleFogSetting(windV * 500, 50, 100);
        }
        else
        {
            Maingame.I.wind = Vector2.zero;
            GameManager.I.ChangeParticleFogSetting(null, 10, 10);
        }


        m_cameraScrollSpeed = Maingame.I.CameraScrolllSpeed();
        m_isInfinity = true;
        score = 0;
        // Lets a frame pass before the allocation and instantiation below.
        yield return null;

        // SetWall needs exactly three columns, because it reads columns 0 and 2 as the neighbors
        // of column 1.
        m_mapData = new int[3][];
        m_checkData = new int[3][];
        for (int i = 0; i < m_mapData.Length; i++)
        {
            m_mapData[i] = new int[100];
        }
        for (int i = 0; i < m_checkData.Length; i++)
        {
            m_checkData[i] = new int[3];
        }
        for (int i = 0; i < 100; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                m_mapData[j][i] = 0;
            }
        }



        // All 800 pooled objects are created here, inactive and parented to this object, so
        // EraceAllObj destroys them with the other children.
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

        // The first SetWall call raises m_sideOffset to -6 and the loop stops at 30, so 37 columns
        // are made, the newest at 31 * 60 = 1860 units along the scroll direction. Rows 18 and 22
        // give a valid gap of 4.
        m_sideOffset = -7;
        m_upWallPos = 22;
        m_downWallPos = 18;
        // With 50, the player clear threshold is (50 - 18) * 60 = 1920 and the camera goal
        // threshold is (50 - 19) * 60 = 1860.
        m_targetXpos = 50;



        if (Maingame.I.floorType == Maingame.FloorType.RightInfinity)
        {
            wallDirection = 1;//左ならに−１、右は１
        }
        else
        {
            wallDirection = -1;
        }

        // Spreads the 37 SetWall calls over frames instead of blocking one frame.
        while (m_sideOffset < 30)
        {
            timeCountStart = Time.realtimeSinceStartup;
            if (timeCountStart - _timeOld > 0.1f)
            {
                _timeOld = timeCountStart;
                yield return null;
            }

            SetWall();
        }
        Player.I.gameObject.SetActive(true);
        Player.I.status.jumpNum = 1;
        Player.I.status.jumpNumMax = 1;
        Player.I.status.jumpNumMaxInit = 1;
        Player.I.rigbody.velocity = new Vector2(-m_cameraScrollSpeed, Player.I.rigbody.velocity.y);
        // x 120 along the scroll direction, and y 1200, which is row 20, above the starting floor
        // row 18.
        Player.I.transform.position = new Vector3(120 * wallDirection, 1200, 0);
        // Mirrors the player's visuals to face the scroll direction.
        Player.I.m_null.transform.localScale = new Vector3(wallDirection, 1, 1);
        Inventory.I.FindEquipSubweponID();
        CameraController.I.Move(Player.I.transform.position, 0);
        Player.I.isLastSelectJump = false;
        Player.I.m_jumpTrack.transform.localPosition = new Vector3(8, 35, -950);//ボスは剣が浮いてるので修正
        Player.I.boxCollider.size = new Vector2(50, 50);//ボスは剣が浮いてるので修正

        // Spawns EnemyDataBase.data[47] 100 units behind the player at the player's height. The
        // loop below puts each active enemy flagged isBoss into the five m_boss slots.
        EnemyManager.I.SetEnemy(new Vector2Int((int)Player.I.transform.position.x, (int)Player.I.transform.position.y) + Vector2Int.right * -100 * wallDirection, EnemyDataBase.data[47], false, -1);
        float xOffset = Player.I.transform.position.x;
        Maingame.I.m_boss = new Enemy[5];
        int bossIndex = 0;

        for (int i = 0; i < EnemyManager.I.enemyObj.Length; i++)
        {
            if (EnemyManager.I.enemyObj[i].status.isBoss && EnemyManager.I.enemyObj[i].gameObject.activeSelf)
            {
                Maingame.I.m_isBossStage = true;
                Maingame.I.m_boss[bossIndex] = EnemyManager.I.enemyObj[i];
                bossIndex++;
            }
        }

        // Passes FarObjManager the start point and a span from -10 to m_targetXpos + 5 along the
        // scroll direction, and waits for its coroutine to finish.
        yield return StartCoroutine(FarObjManager.I.Init(new Vector2(xOffset, Player.I.transform.position.y - 0), -10 * wallDirection, (m_targetXpos + 5) * wallDirection, Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum)));
        yield return new WaitForSeconds(0.1f);
        Maingame.I.m_isEndChangeFloor = true;
        // With the player at 120 * wallDirection this is 120, so the score counts only progress
        // past the start.
        playerXOffset = Player.I.transform.position.x * wallDirection;
        StartCoroutine(CheckInfinityDestroy());
    }

    /// <summary>
    /// Advances one column. It shifts the window, generates column 2 (floor height, special wall,
    /// floating block, traps, water, items, air enemies), and then builds tiles for column 1, whose
    /// two horizontal neighbors are only now both known.
    /// </summary>
    void SetWall()
    {
        m_sideOffset++;


        // Old column 1 becomes column 0 and old column 2 becomes column 1; column 2 is rewritten
        // below.
        for (int i = 0; i < 100; i++)
        {
                //1つ前のデータをセットする
                m_mapData[0][i] = m_mapData[1][i];
                m_mapData[1][i] = m_mapData[2][i];
            
        }


        if (m_sideOffset > m_startHurdleXpos)//100m間、戦いやすくしているが、200mから初める時があり、それもマシ
        {
            int upPosOld = m_upWallPos;
            int downPosOld = m_downWallPos;
            // During Event, Loading and ConfirmNextFloor the heights are not randomized, so the
            // floor stays flat.
            if (Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)
            {
                // Each bound has a half chance to move by -1, 0 or 1, so it changes at most one
                // row per column.
                if (Random.Range(0, 2) == 0)
                {
                    m_upWallPos += Random.Range(-1, 2);//ランダムで上の高さを変える 急になりすぎないように毎回一つの幅しかかえないようにしている
                }
                if (Random.Range(0, 2) == 0)
                {
                    m_downWallPos += Random.Range(-1, 2);//ランダムで下の高さを変える 急になりすぎないように毎回一つの幅しかかえないようにしている
                }
            }



            // A floating block in the previous column keeps both heights, so the floor stays level
            // under a block that may continue on the same row.
            if (m_islandYPos != -1)
            {
                m_upWallPos = upPosOld;
                m_downWallPos = downPosOld;
            }
            // Redraws from the previous heights until the gap is 3 to 5 rows and both rows lie in
            // 10..90. For example, old 22/18 drawn to 21/19 gives a gap of 2 and is redrawn;
            // keeping the old values is always one possible draw.
            while (m_upWallPos - m_downWallPos >= 6 || m_upWallPos - m_downWallPos <= 2 || m_upWallPos < 10 || m_upWallPos > 90 || m_downWallPos < 10 || m_downWallPos > 90)
            {
                m_upWallPos = upPosOld;
                m_downWallPos = downPosOld;

                if (Random.Range(0, 2) == 0)
                {
                    m_upWallPos += Random.Range(-1, 2);//ランダムで上の高さを変える 急になりすぎないように毎回一つの幅しかかえないようにしている
                }
                if (Random.Range(0, 2) == 0)
                {
                    m_downWallPos += Random.Range(-1, 2);//ランダムで下の高さを変える 急になりすぎないように毎回一つの幅しかかえないようにしている
                }
            }

        }


        // Rows 0..m_downWallPos become 0 and the rows above become 1; the later steps edit single
        // cells.
        for (int i = 0; i < 100; i++)
        {
            if (i <= m_downWallPos)
            {
                m_mapData[2][i] = 0;
            }
            else
            {
                m_mapData[2][i] = 1;
            }
        }




        // Every pool search in this method reuses index; when no slot is inactive it keeps its
        // previous value, and that object is moved.
        int index = 0;


        for (int i = 0; i < m_wallBase.Length; i++)
        {
            if (!m_wallBase[i].activeSelf)
            {
                index = i;
                break;
            }
        }
        m_wallBase[index].SetActive(true);
        m_wallBaseBlack[index].SetActive(true);

        var wallBase = m_wallBase[index];
        var wallBaseBlack = m_wallBaseBlack[index];

        // Keeps pooled objects under this object, which EraceAllObj depends on.
        wallBase.transform.parent = base.gameObject.transform;
        wallBaseBlack.transform.parent = base.gameObject.transform;




        // One chance in 40, only if the previous column's cell at this row is 0 (its floor reaches
        // this row and it is not special) and the wall prefab reports IsSpecial(). The special
        // wall takes the floor's top cell, so both bases drop one row and the cell becomes 3.
        if (Random.Range(0, 40) == 0 && m_mapData[1][m_downWallPos] == 0 && Maingame.I.WallOriginal.IsSpecial())//壁基盤
        {
            for (int i = 0; i < m_wall.Length; i++)
            {
                if (!m_wall[i].gameObject.activeSelf)
                {
                    index = i;
                    break;
                }
            }

            m_wall[index].gameObject.SetActive(true);
            Wall specialWall = m_wall[index];
            specialWall.transform.parent = base.gameObject.transform;
            specialWall.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, m_downWallPos * 60, -100.5f);
            specialWall.InitSpecial();

            wallBase.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 8) * 60, -100);
            wallBaseBlack.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 9) * 60, -100);
            m_mapData[2][m_downWallPos] = 3;
        }
        else
        {
            // The base sits 7 rows and the black base 8 rows below the floor row, both scaled 15
            // times vertically below.
            wallBase.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 7) * 60, -100);//下地にあわせて召喚
            wallBaseBlack.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (m_downWallPos - 8) * 60, -100);//下地にあわせて召喚
        }
        wallBase.transform.localScale = new Vector3(1, 15, 1);
        wallBaseBlack.transform.localScale = new Vector3(1, 15, 1);








        // Needs a gap of at least 4, a place past the start zone and one chance in 3. The row is
        // down+2..down+4, so it never exceeds m_upWallPos, and a block in the previous column
        // fixes the row and extends it into a ledge.
        if (m_upWallPos - m_downWallPos >= 4 && Random.Range(0, 3) == 0 && m_sideOffset > m_startHurdleXpos)//通常の壁の上に一つ空中浮遊している壁を召喚
        {
            int upPos = Random.Range(m_downWallPos + 2, m_downWallPos + 5);

            if (m_islandYPos != -1)
            {
                upPos = m_islandYPos;
            }


            // Marked 0 so that the tile pass in the next call builds a wall tile for it.
            m_mapData[2][upPos] = 0;
            for (int i = 0; i < m_wallBase.Length; i++)//使われていない壁を決定
            {
                if (!m_wallBase[i].activeSelf)
                {
                    index = i;
                    break;
                }
            }
            // Only the main base is used here; its paired black base stays inactive.
            m_wallBase[index].SetActive(true);

            var objUp = m_wallBase[index];
            objUp.transform.parent = base.gameObject.transform;
            objUp.transform.position = new Vector3((m_sideOffset + 1) * 60 * wallDirection, (upPos) * 60, -100);//60このマスで壁を生成する

            objUp.transform.localScale = new Vector3(1, 1, 1);//60平方cmの壁を生成する
            m_islandYPos = upPos;

        }
        else
        {
            m_islandYPos = -1;
        }


        // Past the start zone, one air-trap check per column at a row from m_downWallPos + 1 to
        // m_upWallPos - 2, because the int upper bound is excluded.
        if (Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)
        {
            if (m_sideOffset > m_startHurdleXpos && m_ischeckTrap == false)//障害物召喚
            {
                int h = Random.Range(m_downWallPos + 1, m_upWallPos - 1);
                m_ischeckTrap = TrapManager.I.CheckAirTrapRise(1, h, m_mapData, m_sideOffset * wallDirection, false);//1を入れているが40しかないので、尖ったものは絶対に出ない
            }
            else
            {
                m_ischeckTrap = false;
            }
        }
        // Water stages get a trap in every row strictly between the floor and m_upWallPos; floor
        // 18 and bound 22 give rows 19, 20 and 21.
        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water)
        {
            for (int i = m_downWallPos + 1; i < m_upWallPos; i++)
            {

                // These Water2 traps take the column as x, along wallDirection, and the row
                // (i * 60) as y.
                Vector2 pos = new Vector2((m_sideOffset + 1) * 60 * wallDirection, i * 60);
                TrapManager.I.SetTrap(TrapManager.Type.Water2, pos, 1, 0, false);
            }
        }


        if (Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)
        {
            // One chance in 5; the row is m_downWallPos + 1 to m_upWallPos - 1, and the drop is
            // skipped on the floating block's cell, the only 0 in that range.
            int dropL = 5;
            Wall.TypeEnum wt = GameManager.I.StageNumToWallType(Maingame.I.stageNum);
            if (Random.Range(0, dropL) == 0 && m_sideOffset > m_startHurdleXpos)//ステージから召喚
            {
                int h = Random.Range(m_downWallPos + 1, m_upWallPos);
                if (m_mapData[2][h] != 0)
                {
                    ItemManager.I.SetItem(Inventory.I.DropItem(Inventory.DropItemType.Stage, EnemyStatus.TypeEnum.Fly0),
                                          new Vector2Int((m_sideOffset + 1) * 60 * wallDirection, h * 60), false, false, -1);
                }
            }
        }

        if (Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)
        {
            // Air-enemy chance is 1 in 10 below floor 2, 1 in 9 on floors 2 and 3, and 1 in 8 from
            // floor 4 on.
            bool check = Random.Range(0, 10) == 0;
            if (Maingame.I.floorNum >= 4)
            {
                check = Random.Range(0, 8) == 0;
            }
            else if (Maingame.I.floorNum >= 2)
            {
                check = Random.Range(0, 9) == 0;
            }
            else
            {
                check = Random.Range(0, 10) == 0;
            }

            if (check && m_sideOffset > m_startHurdleXpos)//空中敵召喚
            {
                // Same row rule as the item drop: the floating block's cell gets no enemy.
                int h = Random.Range(m_downWallPos + 1, m_upWallPos);
                if (m_mapData[2][h] != 0)
                {
                    EnemyManager.I.CheckAirEnemy(new Vector2Int((m_sideOffset + 1) * 60 * wallDirection, h * 60));
                }
            }
        }




        //---------------プレイヤーがステージを壊す機能を付与するなら必ず入れて---------
        for (int i = 1; i < 99; i++)
        {
            // Tile pass over column 1. Rows run 1..98 so that i - 1 and i + 1 stay inside 0..99,
            // and only cells holding 0 are handled.
            if (m_mapData[1][i] == 0)//空気なら
            {

                for (int x = 0; x < 3; x++)
                {
                    for (int y = 0; y < 3; y++)
                    {
                        m_checkData[y][x] = m_mapData[(1 + x - 1)][((i + y) - 1)];
                    }
                }




                // Neighbor mask in world directions: 1 above (row i + 1), 2 right, 4 below, 8
                // left. Column 1 + wallDirection is the right neighbor in both modes, because with
                // -1 column 0 lies at larger x; a floor-top cell open above and to the right gives
                // 3.
                int add = 0;

                if (m_mapData[1][i + 1] != 0)
                {
                    add++;
                    // Only a neighbor holding 1 (not a special cell 3) gets a wall trap, at one
                    // chance in 3, and a wall-enemy check. The side index is 0 above, 1 right, 2
                    // below, 3 left; the trap gets row i and the enemy gets -i.
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1][i + 1] == 1 && Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)//障害物召喚
                    {
                        if (Random.Range(0, 3) == 0)
                        {
                            TrapManager.I.CheckWallTrapInfinity(0, new Vector2(m_sideOffset * wallDirection, i));
                        }
                        EnemyManager.I.CheckWallEnemy(0, m_sideOffset * wallDirection, -i, Vector2.zero, Vector2.zero);
                    }
                }
                if (m_mapData[1 + (1 * wallDirection)][i] != 0)
                {
                    add += 2;

                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1 + (1 * wallDirection)][i] == 1 && Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)//障害物召喚
                    {
                        if (Random.Range(0, 3) == 0)
                        {
                            TrapManager.I.CheckWallTrapInfinity(1, new Vector2(m_sideOffset * wallDirection, i));
                        }
                        EnemyManager.I.CheckWallEnemy(1, m_sideOffset * wallDirection, -i, Vector2.zero, Vector2.zero);
                    }
                }
                if (m_mapData[1][i - 1] != 0)
                {
                    add += 4;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1][i - 1] == 1 && Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)//障害物召喚
                    {
                        if (Random.Range(0, 3) == 0)
                        {
                            TrapManager.I.CheckWallTrapInfinity(2, new Vector2(m_sideOffset * wallDirection, i));
                        }
                        EnemyManager.I.CheckWallEnemy(2, m_sideOffset * wallDirection, -i, Vector2.zero, Vector2.zero);
                    }
                }
                if (m_mapData[1 - (1 * wallDirection)][i] != 0)
                {
                    add += 8;
                    if (m_sideOffset > m_startHurdleXpos && m_mapData[1 - (1 * wallDirection)][i] == 1 && Maingame.I.state != Maingame.StateEnum.Event && Maingame.I.state != Maingame.StateEnum.Loading && Maingame.I.state != Maingame.StateEnum.ConfirmNextFloor)//障害物召喚
                    {
                        if (Random.Range(0, 3) == 0)
                        {
                            TrapManager.I.CheckWallTrapInfinity(3, new Vector2(m_sideOffset * wallDirection, i));
                        }
                        EnemyManager.I.CheckWallEnemy(3, m_sideOffset * wallDirection, -i, Vector2.zero, Vector2.zero);
                    }
                }






                // Diagonal mask in the same world orientation, clockwise: 1 upper-left, 2
                // upper-right, 4 lower-right, 8 lower-left.
                int add2 = 0;
                if (m_mapData[1 - (1 * wallDirection)][i + 1] != 0)
                {
                    add2++;
                }
                if (m_mapData[1 + (1 * wallDirection)][i + 1] != 0)
                {
                    add2 += 2;
                }
                if (m_mapData[1 + (1 * wallDirection)][i - 1] != 0)
                {
                    add2 += 4;
                }
                if (m_mapData[1 - (1 * wallDirection)][i - 1] != 0)
                {
                    add2 += 8;
                }

                // Only 0 cells with at least one nonzero orthogonal neighbor get a tile; cells
                // surrounded by 0 stay empty.
                if (add != 0)//100%の壁でないなら（空中に壁があるなら）
                {
                    for (int j = 0; j < m_wall.Length; j++)//使われていない壁を決定
                    {
                        if (!m_wall[j].gameObject.activeSelf)
                        {
                            index = j;
                            break;
                        }
                    }

                    m_wall[index].gameObject.SetActive(true);
                    var obj22 = m_wall[index];
                    obj22.transform.parent = base.gameObject.transform;
                    // m_sideOffset * 60 * wallDirection is where this column's base was placed in
                    // the previous call, so tiles line up with it.
                    obj22.transform.position = new Vector3(m_sideOffset * 60 * wallDirection, (i) * 60, -101);//60このマスで壁を生成する


                    obj22.Init(add, GameManager.I.StageNumToWallType(Maingame.I.stageNum), add2);
                    int _stageNum = Maingame.I.stageNum;
                }
            }
        }
        //---------------プレイヤーがステージを壊す機能を付与するなら必ず入れて---------


    }



    /// <summary>
    /// Runs each frame: the fall-behind check, clear and goal checks, generation on demand, score,
    /// player velocity, animation and fire updates.
    /// </summary>
    void Update()
    {
        // More than 250 units behind the camera along the scroll direction kills the player, with
        // extra lives zeroed first; an inactive player, as during ClearWait, is exempt.
        if (Player.I.transform.position.x * wallDirection < (Camera.main.transform.position.x * wallDirection) - 250)
        {
            if (Maingame.I.m_isEndChangeFloor && Player.I.gameObject.activeSelf)
            {
                Player.I.status.extraLife = 0;
                Player.I.UpdateHp(-99999);//画面端に触れるとゲームオーバー
            }
        }


        // With a goal of 50 this triggers past 1920 units; m_isClear makes it fire only once.
        if ((Player.I.transform.position.x * wallDirection) > (m_targetXpos - 18) * 60)
        {
            if (Maingame.I.m_isEndChangeFloor && !m_isClear && !m_isInfinity)
            {
                //目標に到達したらクリア 
                //クリアの手間に3秒間隔を開けつつ
                m_isClear = true;
                StartCoroutine(ClearWait());
            }
        }
        if ((Camera.main.transform.position.x * wallDirection) > ((m_targetXpos - 19) * 60))
        {
            if (Maingame.I.m_isEndChangeFloor && !m_isInfinity)
            {
                Maingame.I.isTargetClear = true;//目標に到達時のみゴールを出す→下の三秒待つまで現れる時間があるから
            }
        }



        // Generates one column per frame while the edge 60 * m_sideOffset is less than 1000 units
        // ahead. After Init the edge is 30 → 1800, so generation starts once the player passes
        // 800.
        if (((60 * m_sideOffset) < ((Player.I.transform.position.x * wallDirection) + 1000)))//壁生成
        {
            if (Maingame.I.m_isEndChangeFloor)
            {
                SetWall();
            }
        }


        // The score only rises to the furthest progress: offset 120 with the player at 500 gives
        // 380, and moving back leaves it unchanged.
        if (score + playerXOffset < Player.I.transform.position.x * wallDirection)
        {
            if (Maingame.I.m_isEndChangeFloor)
            {
                score = (Player.I.transform.position.x * wallDirection) - playerXOffset;//スコアは右に移動した量が格納される
            }
        }


        // Velocity is -m_cameraScrollSpeed shifted by half the player's distance from the camera,
        // down when the player has the larger x and up otherwise; 100 units away shifts it by 50.
        // The test uses raw x, not x * wallDirection.
        if (Player.I.transform.position.x > CameraController.I.transform.position.x)
        {
            Player.I.rigbody.velocity = new Vector2(-m_cameraScrollSpeed - Mathf.Abs(Player.I.transform.position.x - CameraController.I.transform.position.x) / 2, Player.I.rigbody.velocity.y);
        }
        else
        {
            Player.I.rigbody.velocity = new Vector2(-m_cameraScrollSpeed + Mathf.Abs(Player.I.transform.position.x - CameraController.I.transform.position.x) / 2, Player.I.rigbody.velocity.y);
        }


        // At scroll speed 200 this adds 60 / 18 ≈ 3.33 per second while m_isGround[1] is set, half
        // that in the air, scaling linearly with speed.
        if (Player.I.m_isGround[1]) runTime += Time.deltaTime * 60 / 18 * (m_cameraScrollSpeed / 200);
        else runTime += Time.deltaTime * 60 / 18 / 2 * (m_cameraScrollSpeed / 200);

        //0-360 → 0-7
        float toAngle = Mathf.Atan2(Player.I.m_jumpTrack.vector.y, Player.I.m_jumpTrack.vector.x) * Mathf.Rad2Deg;
        // Atan2 returns -180..180, so negatives are wrapped to 0..360. Adding 22.5 centres eight
        // 45° sectors on the axes and diagonals: (0, 1) → 90 → 112.5 → sector 2, and (1, -0.01) →
        // about 359.4 → 21.9 after the modulo → sector 0.
        if (toAngle < 0)
        {
            toAngle += 360f;
        }
        toAngle += 22.5f;
        toAngle %= 360;
        // The sector as a string names the animator state played below.
        string index = Mathf.FloorToInt(toAngle / 45).ToString();


        // Unity's null check also treats a destroyed clone as null, for example after EraceAllObj.
        if (m_carAnimator != null)
        {
            m_playerAnimator.Play(index);
            m_carAnimator.SetFloat("runTime", runTime);
            m_playerAnimator.SetFloat("runTime", runTime);
            m_carAnimator.transform.position = Player.I.transform.position;
        }


        // 10 per second, 20 while status.fire is 0 or less. A 0.25 s frame at the normal rate adds
        // 2.5, giving two UpdateFire(1) calls with 0.5 carried over.
        m_firePoint += Time.deltaTime * 10;
        if (Player.I.status.fire <= 0)
        {
            m_firePoint += Time.deltaTime * 10;
        }
        while (m_firePoint >= 1)
        {
            Player.I.statusUI.UpdateFire(1);
            m_firePoint--;
        }
    }


    /// <summary>
    /// Loading transition whose waits use real time, so they run even with Time.timeScale at 0. It
    /// moves the player to x 3000 * wallDirection, y 120, snaps the camera, plays effects and
    /// sounds, reactivates player and souls and returns to Game.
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
        Player.I.transform.position = new Vector3(3000 * wallDirection, 120, 0);
        Maingame.I.isTargetClear = false;

        CameraController.I.Move(Player.I.transform.position, 0);
        yield return new WaitForSecondsRealtime(0.1f);
        EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position, Vector3.one, 0);
        yield return new WaitForSecondsRealtime(0.2f);
        EffectManager.I.StartEffect(EffectManager.effectType.Smoke, Player.I.transform.position, Vector3.one, 0);
        SoundManager.I.PlaySE(SELabel.smoke, 1, 0);
        SoundManager.I.PlaySE(SELabel.jump, 1, 0);
        yield return new WaitForSecondsRealtime(0.2f);



        Player.I.gameObject.SetActive(true);
        SoulManager.I.gameObject.SetActive(true);
        Player.I.StartPlayer();

        Maingame.I.ChangeState(Maingame.StateEnum.Game);
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseRestart"));
    }

    /// <summary>
    /// Setting Loading also stops SetWall's random heights and spawns, and hiding the player
    /// disables Update's fall-behind kill. StageClear follows after 2 scaled seconds.
    /// </summary>
    IEnumerator ClearWait()
    {
        Maingame.I.state = Maingame.StateEnum.Loading;
        Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RiseEnd"), false);
        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);
        
        yield return new WaitForSeconds(2);




        
        Maingame.I.StageClear();





    }



    /// <summary>
    /// Each frame checks one slot in each of five pools (bases, tiles, items, enemies, traps) and
    /// deactivates it if it lies over 1000 units behind the player along the scroll direction; one
    /// pass over 400 tiles takes 400 frames.
    /// </summary>
    IEnumerator CheckInfinityDestroy()
    {
        int num = 0;
        int num2 = 0;
        int itemNum = 0;
        int enemyNum = 0;
        int trapNum = 0;
        while (true)
        {
            yield return null;
            // The black base shares the slot index and is switched off with its base.
            if (m_wallBase[num].activeSelf && m_wallBase[num].transform.position.x * wallDirection + 1000 < Player.I.transform.position.x * wallDirection)
            {
                m_wallBase[num].SetActive(false);
                m_wallBaseBlack[num].SetActive(false);
            }
            num++;
            if (num >= m_wallBase.Length)
            {
                num = 0;
            }


            if (m_wall[num2].gameObject.activeSelf && m_wall[num2].transform.position.x * wallDirection + 1000 < Player.I.transform.position.x * wallDirection)
            {
                m_wall[num2].Erace();
                m_wall[num2].gameObject.SetActive(false);
            }
            num2++;
            if (num2 >= m_wall.Length)
            {
                num2 = 0;
            }


            if (ItemManager.I.itemObj[itemNum].gameObject.activeSelf && ItemManager.I.itemObj[itemNum].transform.position.x * wallDirection + 1000 < Player.I.transform.position.x * wallDirection)
            {
                ItemManager.I.itemObj[itemNum].gameObject.SetActive(false);
            }
            itemNum++;
            if (itemNum >= ItemManager.I.itemObj.Length)
            {
                itemNum = 0;
            }


            if (EnemyManager.I.enemyObj[enemyNum].gameObject.activeSelf && EnemyManager.I.enemyObj[enemyNum].transform.position.x * wallDirection + 1000 < Player.I.transform.position.x * wallDirection)
            {
                EnemyManager.I.enemyObj[enemyNum].gameObject.SetActive(false);
            }
            enemyNum++;
            if (enemyNum >= EnemyManager.I.enemyObj.Length)
            {
                enemyNum = 0;
            }

            if (TrapManager.I.m_trap[trapNum].gameObject.activeSelf && TrapManager.I.m_trap[trapNum].transform.position.x * wallDirection + 1000 < Player.I.transform.position.x * wallDirection)
            {
                TrapManager.I.m_trap[trapNum].gameObject.SetActive(false);
            }
            trapNum++;
            if (trapNum >= TrapManager.I.m_trap.Length)
            {
                trapNum = 0;
            }
        }
    }






    /// <summary>
    /// Destroys every child: pooled bases and tiles, plus the car clone with the player clone under
    /// it. The pool arrays then refer to destroyed objects until Init creates new ones.
    /// </summary>
    public void EraceAllObj()
    {

        foreach (Transform n in transform)
        {
            Destroy(n.gameObject);
        }
    }




}
