/*
 * Builds a random floor on integer grids where 0 is solid, 1 is room space, 2 is corridor, 12 is
 * hidden corridor and 3 is a pillar; row y grows downward, and cell (x, y) sits at world (x*60,
 * -y*60). Init picks a layout type from the stage's wall type and starts InitIEnumerator. That
 * coroutine carves rooms and joins them with L-shaped corridors, then fills some strips back to
 * solid. It then instantiates tiles, edge walls, traps, enemies, items, the player spot, the exit
 * and a far background. The work spans frames, and callers must wait for
 * Maingame.I.m_isEndChangeFloor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//----------------------------------------------
//　マップのランダム生成処理(フロア名"RandomRoom"のゲームオブジェクトにアタッチ)

public class RandomRoom : MonoBehaviour
{
    //マップの配列
    public int[][] mapData;              //フィールド作成用
    /// <summary>
    /// Copy of mapData taken after carving and pillars; the wall-tile pass sets each rectangle it
    /// covers to 1, so no solid cell is tiled twice.
    /// </summary>
    public int[][] mapDataCheck; //チェック用
    /// <summary>
    /// Second copy of mapData; cells that receive an edge Wall are set to 1 before the black
    /// background pass, so that pass covers only solid cells without a Wall.
    /// </summary>
    public int[][] mapDataBase; //外枠作成用
    public int[][] mapDataSwanp; // 置き換え用

    //部屋の大きさ
    public int WIDTH = 26; //マップの横幅
    /// <summary>
    /// Both are overwritten from the size argument at the start of InitIEnumerator, before any grid
    /// is allocated; every grid is indexed [x][y].
    /// </summary>
    public int HEIGHT = 26; //マップの縦幅

    //生成した部屋の位置と大きさを配列で格納
    private Vector2Int[] m_roomSize;
    /// <summary>
    /// Smallest-x, smallest-y corner of each room; with m_roomSize[i] the room spans x to
    /// x+size.x-1 and y to y+size.y-1.
    /// </summary>
    private Vector2Int[] m_roomPos;

    //生成した部屋の中心地点を配列で格納
    private Vector2Int[] m_roomCenterPos;

    //部屋生成で重なることがないかチェック
    private int m_createRoomCheckNum;
    /// <summary>
    /// Per-room retry counter and failure flag: the flag is raised after 10000 overlapping
    /// attempts, and the next pass of the room loop reads it and stops placing rooms.
    /// </summary>
    private bool m_createRoomCheck;

    //プレイヤーと出口のマス位置
    private Vector2Int m_playerPos;
    /// <summary>
    /// Grid cells chosen for the player and the exit; both are handed to the trap and enemy checks,
    /// and the exit cell also picks out the Wall erased beneath it.
    /// </summary>
    private Vector2Int m_exitPos;


    /// <summary>
    /// Layout variant for one generation: the two OneRoom variants build a single long room and
    /// restrict wall strips to one axis, and HideRoute lets each corridor be written as 12 with
    /// even odds.
    /// </summary>
    public enum TypeEnum
    {
        Normal          = 0, //通常
        OneRoomVerticalWall    = 1, //縦壁だけ部屋
        OneRoomHorizontalWall      = 2, // 横壁だけ部屋
        HideRoute       = 3, //隠し通路
    }


    /// <summary>
    /// Maps the current stage's wall type to a layout: Water and Wind give OneRoomVerticalWall,
    /// Mist gives OneRoomHorizontalWall, anything else Normal. Generation then runs as a coroutine
    /// on this component, so the floor is not ready when this method returns.
    /// </summary>
    public void Init(int _size)
    {
        var _type = TypeEnum.Normal;

        //壁が面白い場合、必ず起こる部屋にする
        var _wallType = GameManager.I.StageNumToWallType(Maingame.I.stageNum);
        if (_wallType == Wall.TypeEnum.Water ||
            _wallType == Wall.TypeEnum.Wind)
        {
            _type = TypeEnum.OneRoomVerticalWall;
        }
        else if (_wallType == Wall.TypeEnum.Mist)
        {
            _type = TypeEnum.OneRoomHorizontalWall;
        }
        else
        {
            _type = TypeEnum.Normal;
        }

        StartCoroutine(InitIEnumerator(_size, _type));
    }

    //処理
    IEnumerator InitIEnumerator(int _size, TypeEnum _type)
    {
        // ステージ広さ調整
        switch (_size)
        {
            case 0:
                WIDTH = 36;
                HEIGHT = 36;
                break;
            case 1:
                WIDTH = 40;
                HEIGHT = 40;
                break;
            case 2:
                WIDTH = 48;
                HEIGHT = 48;
                break;
            case 3:
                WIDTH = 60;
                HEIGHT = 60;
                break;
            default:
                WIDTH = 72;
                HEIGHT = 72;
                break;
        }
        // ↓こっちで簡略化できそう
        WIDTH = Mathf.Min(36 + _size * 4, 72);
        HEIGHT = Mathf.Min(36 + _size * 4, 72);

        //メモリに少し空きが空くので最初に解放しておく
        System.GC.Collect();

        //経過時間が0.1秒を超えたら一旦処理を切る
        float _timeOld = Time.realtimeSinceStartup;

        //配列初期化
        mapData = new int[WIDTH][];
        // All four grids are WIDTH columns of HEIGHT cells and start at 0, so the whole map begins
        // solid.
        mapDataCheck = new int[WIDTH][];
        mapDataBase = new int[WIDTH][];
        mapDataSwanp = new int[WIDTH][];
        for (int i = 0; i < WIDTH; i++)
        {
            mapData[i] = new int[HEIGHT];
            mapDataCheck[i] = new int[HEIGHT];
            mapDataBase[i] = new int[HEIGHT];
            mapDataSwanp[i] = new int[HEIGHT];
        }

        //1フレーム待機
        yield return null;

        //生成する部屋の数を決める
        int _roomNum = Random.Range(3 * (1 + _size * _size), 6 * (1 + _size * _size));
        // 決められた部屋の場合生成する部屋の数は1個
        if (_type == TypeEnum.OneRoomVerticalWall || _type == TypeEnum.OneRoomHorizontalWall)
        {
            // The room count above is Random.Range(3k, 6k) with k = 1 + _size squared and an
            // exclusive upper bound: _size 0 gives 3 to 5 rooms, _size 1 gives 6 to 11, _size 2
            // gives 15 to 29.
            _roomNum = 1;
        }

        //生成した部屋の位置と大きさを配列で格納
        m_roomSize = new Vector2Int[_roomNum];
        m_roomPos = new Vector2Int[_roomNum];

        //部屋設置で他の部屋に重ならないように出来ているかを管理する
        m_createRoomCheck = false;
        // Extra length for normal rooms, drawn once per floor: 0 to 4*_size+3, so a room's long
        // side ranges from 4 to 6+_roomAdd cells.
        int _roomAdd = Random.Range(0, 4 * _size + 4);

        // 処理開始

        //部屋の数だけ繰り返す
        for (int i = 0; i < _roomNum; i++)
        {
            //以前の生成状況が失敗で終わっていたら中断する
            if (m_createRoomCheck == true)
            {
                //最後に生成した部屋が設置できていなかったら消す
                _roomNum = i - 1;
                // Room i-1 ran out of retries without writing into mapData, so only rooms 0 to i-2
                // exist and the count becomes i-1; every later loop uses this trimmed count.
                break;
            }
            // The retry counter is reset for each room and allows up to 10000 overlap rejections
            // before the failure flag is set.
            m_createRoomCheckNum = 0;

            //ループ抜け用
            bool _endcheck = true;

            //ループ
            while (_endcheck == true)
            {
                //「時間経過を管理」
                float _timeNow = Time.realtimeSinceStartup;
                // Yields one frame once more than 0.1 s of real time has passed; _timeOld is
                // shared by every such check in this coroutine, so each slice is measured from the
                // previous pause.
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }

                // 部屋の大きさをランダムに変更
                if (_type == TypeEnum.OneRoomVerticalWall)
                {
                    // A single wide room five cells tall, WIDTH-29 to WIDTH-25 cells across, for
                    // example 7 to 11 on a 36-wide map.
                    m_roomSize[i] = new Vector2Int(Random.Range(WIDTH - 29, WIDTH - 24), 5);
                }
                else if (_type == TypeEnum.OneRoomHorizontalWall)
                {
                    // Mirror of the vertical case: five cells wide and HEIGHT-29 to HEIGHT-25
                    // cells tall.
                    m_roomSize[i] = new Vector2Int(5, Random.Range(HEIGHT - 29, HEIGHT - 24));
                }
                else if (Random.Range(0, 2) == 0)
                {   
                    // Normal rooms flip a coin between this wide shape, 4 to 6+_roomAdd across and
                    // 3 or 4 tall, and the tall shape below.
                    m_roomSize[i] = new Vector2Int(Random.Range(4, 7 + _roomAdd), Random.Range(3, 5));
                }
                else
                {    
                    // Tall shape: 3 or 4 across and 4 to 6+_roomAdd tall.
                    m_roomSize[i] = new Vector2Int(Random.Range(3, 5), Random.Range(4, 7 + _roomAdd));
                }

                // 部屋の位置をランダムに変更
                m_roomPos[i] = new Vector2Int(Random.Range(12, WIDTH - 12 - m_roomSize[i].x), Random.Range(12, HEIGHT - 12 - m_roomSize[i].y));

                //すでに通路か部屋があると2
                bool _check = false;
                // The position keeps the room at least 12 cells from each edge. This scan covers
                // the room plus a 2-cell ring, and any nonzero cell there rejects the spot, so
                // rooms stay at least two solid cells apart and the indices stay inside the grid.
                for (int j = m_roomPos[i].x - 2; j < m_roomPos[i].x + m_roomSize[i].x + 2; j++)
                {
                    // Both loops break out on the first occupied cell, since one hit is enough to
                    // reject the spot.
                    for (int k = m_roomPos[i].y - 2; k < m_roomPos[i].y + m_roomSize[i].y + 2; k++)
                    {
                        //通路か部屋があるかをチェック
                        if (mapData[j][k] != 0)
                        {
                            _check = true;
                            break;
                        }
                    }
                    if (_check == true)
                    {
                        break;
                    }
                }

                //もし部屋や通路があったら再処理する
                if (_check == true)
                {
                    //10000回処理しても出来なかったら失敗扱い
                    if (m_createRoomCheckNum < 10000)
                    {
                        // The while loop runs again and draws a fresh size and position for the
                        // same room index.
                        m_createRoomCheckNum++;
                        _endcheck = true;
                    }
                    else
                    {
                        //最後は失敗で処理を終了する
                        m_createRoomCheck = true;
                        // Giving up leaves this room unwritten; the flag makes the for loop stop
                        // at its next iteration.
                        _endcheck = false;
                    }
                }
                else
                {
                    //上記の条件をクリアしていれば部屋を作る
                    for (int j = m_roomPos[i].x; j < m_roomPos[i].x + m_roomSize[i].x; j++)
                    {
                        for (int k = m_roomPos[i].y; k < m_roomPos[i].y + m_roomSize[i].y; k++)
                        {
                            // Room cells are marked 1. Corridors later write only over 0 cells, so
                            // room cells keep this value; _endcheck is cleared as soon as one cell
                            // is written.
                            mapData[j][k] = 1;
                            _endcheck = false;
                        }
                    }
                }
            }
        }
        // 部屋の中心地点を計算する
        m_roomCenterPos = new Vector2Int[_roomNum];

        // Each center is a random interior point, not the geometric middle: x offset 1 to size.x-1
        // and y offset 1 to size.y/2-1. For a 3-tall room, size.y/2 is 1, so the y range collapses
        // to an offset of 1.
        for (int i = 0; i < _roomNum; i++)
        {
            m_roomCenterPos[i] = new Vector2Int(
                m_roomPos[i].x + Random.Range(1, m_roomSize[i].x),
                m_roomPos[i].y + Random.Range(1, m_roomSize[i].y / 2));
        }

        //中心距離が近いものから順に設定されているように並び替える
        for (int i = 0; i < _roomNum - 1; i++)
        {
            // Greedy nearest-neighbour ordering: for each i, adjacent entries after i are swapped
            // whenever the later one is nearer center i. This repeats until a pass makes no swap,
            // so entry i+1 ends up nearest to i. Center i itself never moves, and each later i
            // reorders what remains, so consecutive centers form a short chain for the corridor
            // pass.
            bool _check = true;
            while (_check == true)
            {
                _check = false;

                for (int j = i + 1; j < _roomNum - 1; j++)
                {
                    //次の中心との距離が反対側の方が近い場合、交換
                    if (Vector2.Distance(m_roomCenterPos[i], m_roomCenterPos[j]) > Vector2.Distance(m_roomCenterPos[i], m_roomCenterPos[j + 1]))
                    {
                        Vector2Int _vsw = m_roomCenterPos[j];
                        m_roomCenterPos[j] = m_roomCenterPos[j + 1];
                        m_roomCenterPos[j + 1] = _vsw;

                        _check = true;
                    }
                }
            }
        }

        //通路
        for (int i = 0; i < _roomNum; i++)
        {
            //「時間経過を管理」
            float _timeNow = Time.realtimeSinceStartup;
            if (_timeNow - _timeOld > 0.1f)
            {
                _timeOld = _timeNow;
                //1フレーム待機
                yield return null;
            }

            //通路を繋げる
            Vector2Int _startPos, _endPos;
            // Center i joins center i+1, and the last joins center 0, closing the chain into a
            // loop.
            if (i != _roomNum - 1)
            {
                _startPos = m_roomCenterPos[i];
                _endPos = m_roomCenterPos[i + 1];
            }
            else
            {
                //最後の部屋は最初の部屋と繋げて通路ができるようにする
                _startPos = m_roomCenterPos[i];
                _endPos = m_roomCenterPos[0];
            }

            //どっちに先にいくか
            int _random = Random.Range(0, 2);

            // 隠し通路にするかどうか
            var _hideRoute = false;
            // HideRoute only: each corridor independently has a 1 in 2 chance of being written as
            // 12 instead of 2.
            if (_type == TypeEnum.HideRoute && Random.Range(0,2) == 0)
            {
                _hideRoute = true;
            }

            //水平方向から
            if (_random == 0)
            {
                //開始ポジションが終了ポジションと同じになるまで繰り返す
                while (_startPos.x != _endPos.x)
                {
                    //スタートポジションのマスが空白だったら通路にする
                    if (mapData[_startPos.x][_startPos.y] == 0)
                    {
                        // Only solid cells are overwritten, so stretches crossing a room stay 1.
                        // This leg stops as soon as x matches, before marking the corner cell; the
                        // y leg marks it on its first pass, and the final cell is a room center
                        // that is already 1.
                        mapData[_startPos.x][_startPos.y] = 2;
                        if (_hideRoute)
                        {
                            mapData[_startPos.x][_startPos.y] = 12;
                        }
                    }

                    if (_startPos.x > _endPos.x)
                    {
                        _startPos += new Vector2Int(-1, 0);
                    }
                    else if (_startPos.x < _endPos.x)
                    {
                        _startPos += new Vector2Int(1, 0);
                    }
                }

                // Second leg of the L: the same walk along y from the corner toward the end
                // center.
                while (_startPos.y != _endPos.y)
                {
                    if (mapData[_startPos.x][_startPos.y] == 0)
                    {
                        mapData[_startPos.x][_startPos.y] = 2;
                        if (_hideRoute)
                        {
                            mapData[_startPos.x][_startPos.y] = 12;
                        }
                    }
                    if (_startPos.y > _endPos.y)
                    {
                        _startPos += new Vector2Int(0, -1);
                    }
                    else if (_startPos.y < _endPos.y)
                    {
                        _startPos += new Vector2Int(0, 1);
                    }
                }
            }
            else
            {
                //遅直方向から

                //開始ポジションが終了ポジションと同じになるまで繰り返す
                while (_startPos.y != _endPos.y)
                {
                    //スタートポジションのマスが空白だったら通路にする
                    if (mapData[_startPos.x][_startPos.y] == 0)
                    {
                        // Vertical-first variant: the same marking rules with the legs in the
                        // other order, which gives the other L shape between the same two centers.
                        mapData[_startPos.x][_startPos.y] = 2;
                        if (_hideRoute)
                        {
                            mapData[_startPos.x][_startPos.y] = 12;
                        }
                    }

                    if (_startPos.y > _endPos.y)
                    {
                        _startPos += new Vector2Int(0, -1);
                    }
                    else if (_startPos.y < _endPos.y)
                    {
                        _startPos += new Vector2Int(0, 1);
                    }
                }
                while (_startPos.x != _endPos.x)
                {
                    //スタートポジションのマスが空白だったら通路にする
                    if (mapData[_startPos.x][_startPos.y] == 0)
                    {
                        mapData[_startPos.x][_startPos.y] = 2;
                        if (_hideRoute)
                        {
                            mapData[_startPos.x][_startPos.y] = 12;
                        }
                    }

                    if (_startPos.x > _endPos.x)
                    {
                        _startPos += new Vector2Int(-1, 0);
                    }
                    else if (_startPos.x < _endPos.x)
                    {
                        _startPos += new Vector2Int(1, 0);
                    }
                }
            }
        }

        //オマケの空白地帯(1/3くらい)
        int _wallBackNum = Mathf.RoundToInt(10 * (1 + _size * _size) * UnityEngine.Random.Range(0f, 1f));
        // 通路タイプ
        if (_type == TypeEnum.OneRoomVerticalWall || _type == TypeEnum.OneRoomHorizontalWall)
        {
            // Wall-strip count is round(10 * (1 + _size squared) * r) with r in 0..1, so _size 1
            // and r 0.5 give 10; the one-room layouts use HEIGHT strips instead.
            _wallBackNum = HEIGHT;
        }

        // Each pass picks a start cell and an axis, then fills open cells with 0 along that axis
        // to split open space into parts. If no start is found within 50000 tries, all remaining
        // passes end.
        for (int i = 0; i < _wallBackNum; i++)
        {
            //「時間経過を管理」
            float _timeNow = Time.realtimeSinceStartup;
            if (_timeNow - _timeOld > 0.1f)
            {
                _timeOld = _timeNow;
                //1フレーム待機
                yield return null;
            }

            // 消すマスをランダムに選択(XかY方向)
            bool _endcheck = true;
            int _checkNum = 0;
            int _wx = 0;
            int _wy = 0;

            // The direction is one of the four unit steps, since Random.Range(0, 2) * 2 - 1 yields
            // -1 or 1. One-room layouts force the axis: steps along y for OneRoomVerticalWall and
            // along x for OneRoomHorizontalWall.
            Vector2Int _direction = new Vector2Int(Random.Range(0, 2) * 2 - 1, 0);
            if (Random.Range(0, 2) == 0)
            {
                _direction = new Vector2Int(0, Random.Range(0, 2) * 2 - 1);
            }

            if (_type == TypeEnum.OneRoomVerticalWall)
            {
                _direction = new Vector2Int(0, Random.Range(0, 2) * 2 - 1);
            }
            else if (_type == TypeEnum.OneRoomHorizontalWall)
            {
                _direction = new Vector2Int(Random.Range(0, 2) * 2 - 1, 0);
            }

            // _wx                  _wx + 1                      
            // []----------[]
            //  ｜          ｜ _wy + 1
            //  ｜   base   ｜ 
            //  ｜          ｜
            // []----------[] 
            //

            //何回かやり直してもできなかった時処理を止めるための
            while (_endcheck == true)
            {
                // The start stays 3 cells in from each edge, so the checks below, which reach two
                // cells out, stay inside the grid.
                _wx = Random.Range(3, WIDTH - 3);
                _wy = Random.Range(3, HEIGHT - 3);
                _endcheck = true;

                bool _check = false;
                // Four overlapping blocks around the start are tested: the 3x2 covering rows _wy-1
                // and _wy, the 3x2 covering rows _wy and _wy+1, the 2x3 covering columns _wx-1 and
                // _wx, and the 2x3 covering _wx and _wx+1. The start is accepted if at least one
                // block has no solid cell.
                for (int j = _wy - 1; j < _wy + 1; j++)
                {
                    for (int k = _wx - 1; k < _wx + 2; k++)
                    {
                        if (mapData[k][j] == 0)
                        {
                            _check = true;
                        }
                    }
                }
                // A block with no 0 cell clears _endcheck; a later block that does contain solid
                // leaves it cleared.
                if (_check == false)
                {
                    _endcheck = false;
                }
                _check = false;
                for (int j = _wy; j < _wy + 2; j++)
                {
                    for (int k = _wx - 1; k < _wx + 2; k++)
                    {
                        if (mapData[k][j] == 0)
                        {
                            _check = true;
                        }
                    }
                }
                if (_check == false)
                {
                    _endcheck = false;
                }

                _check = false;
                for (int j = _wy - 1; j < _wy + 2; j++)
                {
                    for (int k = _wx - 1; k < _wx + 1; k++)
                    {
                        if (mapData[k][j] == 0)
                        {
                            _check = true;
                        }
                    }
                }
                if (_check == false)
                {
                    _endcheck = false;
                }
                _check = false;
                for (int j = _wy - 1; j < _wy + 2; j++)
                {
                    for (int k = _wx; k < _wx + 2; k++)
                    {
                        if (mapData[k][j] == 0)
                        {
                            _check = true;
                        }
                    }
                }
                if (_check == false)
                {
                    _endcheck = false;
                }

                //通路と繋がっていない壁は1個残して掘るの中断
                for (int j = _wy - 2; j < _wy + 3; j++)
                {
                    // Any corridor cell (2) in the 5x5 square centered on the start rejects it
                    // again, so strips never start within two cells of a corridor.
                    for (int k = _wx - 2; k < _wx + 3; k++)
                    {
                        if (mapData[k][j] == 2)
                        {
                            _endcheck = true;
                        }
                    }
                }

                //「時間経過を管理」
                _timeNow = Time.realtimeSinceStartup;
                // This time check also runs inside the search loop, since thousands of rejected
                // starts can pile up within one pass.
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }
                //何回かやり直してもできなかった時処理を止める
                _checkNum++;
                // After 50000 rejected starts, i is pushed past any _wallBackNum so the outer for
                // loop ends; _endcheck is still true, so no strip is drawn for this pass.
                if (_checkNum > 50000)
                {
                    i = 900000;
                    break;
                }
            }

            //マスを消す処理

            //使用済み_wx を所持して掘る方向へ移動
            if (_endcheck == false)
            {
                //水平方向を掘る
                if (_direction.x != 0)
                {
                    // Horizontal strip: moves along x, filling cells with 0. It stops without
                    // filling when the layout is OneRoomVerticalWall, when the cell two ahead is a
                    // corridor (2 or 12), or when the next cell or either of its vertical
                    // neighbours is solid. The counter j starts at _wx, so at most 100 - _wx cells
                    // are visited.
                    for (int j = _wx; j < 100; j++)
                    {
                        if (_type == TypeEnum.OneRoomVerticalWall || mapData[_wx + _direction.x * 2][_wy] == 2 || mapData[_wx + _direction.x * 2][_wy] == 12 || mapData[_wx + _direction.x][_wy] == 0 || mapData[_wx + _direction.x][_wy - 1] == 0 || mapData[_wx + _direction.x][_wy + 1] == 0)
                        {
                            //掘る部分が幅5以下にならない用にする
                            break;
                        }
                        else
                        {
                            // A cell that is already solid, or has solid directly above or below,
                            // is filled and ends the strip, so each strip ends joined to existing
                            // rock.
                            if (mapData[_wx][_wy] == 0 || mapData[_wx][_wy - 1] == 0 || mapData[_wx][_wy + 1] == 0)
                            {
                                mapData[_wx][_wy] = 0;
                                break;
                            }
                            else
                            {
                                mapData[_wx][_wy] = 0;
                                _wx += _direction.x;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = _wy; j < 100; j++)
                    {
                        // Vertical strip, with the same stopping rules turned 90 degrees; it stops
                        // at once for OneRoomHorizontalWall.
                        if (_type == TypeEnum.OneRoomHorizontalWall || mapData[_wx][_wy + _direction.y * 2] == 2 || mapData[_wx][_wy + _direction.y * 2] == 12 || mapData[_wx][_wy + _direction.y] == 0 || mapData[_wx - 1][_wy + _direction.y] == 0 || mapData[_wx + 1][_wy + _direction.y] == 0)
                        {
                            //掘る部分が幅5以下にならない用にする
                            break;
                        }
                        else
                        {
                            // 縦壁部屋
                            if (_type == TypeEnum.OneRoomVerticalWall)
                            {
                                // In OneRoomVerticalWall the side-neighbour test is skipped: the
                                // strip is not stopped by solid cells beside the current cell,
                                // only by the checks above or by a current cell that is already
                                // solid.
                                if (mapData[_wx][_wy] == 0)
                                {
                                    mapData[_wx][_wy] = 0;
                                    break;
                                }
                            }
                            // 隣が空間なら掘るのを止める
                            else if (mapData[_wx][_wy] == 0 || mapData[_wx - 1][_wy] == 0 || mapData[_wx + 1][_wy] == 0)
                            {
                                mapData[_wx][_wy] = 0;
                                break;
                            }
                            mapData[_wx][_wy] = 0;
                            _wy += _direction.y;
                        }
                    }
                }
            }
        }

        // 空気タイプ用の処理
        if (Maingame.I.WallOriginal.IsSpecial())
        {
            // 四方の内1つでも空間になっていたら柱を立てる
            for (int j = 1; j < HEIGHT - 1; j++)
            {
                // Pillar pass, run only when the wall prefab's IsSpecial returns true; the loops
                // stay one cell in from the edges so the four neighbour reads stay in range.
                for (int i = 1; i < WIDTH - 1; i++)
                {
                    // 空間の場合
                    if (mapData[i][j] == 0)
                    {
                        // _num counts the neighbours that are solid or hidden corridor. The else
                        // on the down test resets it to 0 whenever the cell below is open, so only
                        // cells resting on solid are considered; then counts of 1 to 3 may get a
                        // pillar, and 0 or 4 never do.
                        int _num = 0;
                        // 横方向
                        if (mapData[i + 1][j] == 0 || mapData[i + 1][j] == 12)
                        {
                            _num++;
                        }
                        if (mapData[i - 1][j] == 0 || mapData[i - 1][j] == 12)
                        {
                            _num++;
                        }
                        if (mapData[i][j - 1] == 0 || mapData[i][j - 1] == 12)
                        {
                            _num++;
                        }
                        if (mapData[i][j + 1] == 0 || mapData[i][j + 1] == 12)
                        {
                            _num++;
                        }
                        else
                        {
                            _num = 0;
                        }

                        switch (_num)
                        {
                            // 生成しない
                            case 0: break;
                            // 生成しない
                            case 4: break;
                            // 生成する
                            default:
                                // About one in twenty eligible cells becomes a pillar. mapData
                                // changes immediately, so a new pillar (3) no longer counts as
                                // solid for cells scanned after it.
                                if (Random.Range(0, 20) == 0)
                                {
                                    // 柱生成フラグ
                                    mapData[i][j] = 3;
                                    var _wall = Instantiate(Maingame.I.WallOriginal);
                                    _wall.transform.parent = gameObject.transform;
                                    // The pillar sits at the cell's world position at z -100.5,
                                    // between the wall tiles at -100 and the edge walls at -101.
                                    _wall.transform.position = new Vector3(i * 60, -j * 60, -100.5f);
                                    _wall.InitSpecial();
                                }
                                break;

                        }
                    }
                }
            }
        }

        //作った部屋と通路を地図データへコピー
        for (int j = 0; j < HEIGHT; j++)
        {
            // Both copies are taken after pillars are set, so pillar cells (3) count as occupied
            // in each and are never tiled.
            for (int i = 0; i < WIDTH; i++)
            {
                mapDataCheck[i][j] = mapData[i][j];
                mapDataBase[i][j] = mapData[i][j];
            }
        }

        //縦かX方向が限界まで伸ばしてまとまりになっていた場合マップタイル生成
        for (int j = 0; j < HEIGHT; j++)
        {
            // Greedy rectangle tiling of solid cells: from the first 0 cell found, extend right
            // along the row to the last 0 before a nonzero cell or the edge, then extend down
            // while every cell across that span is 0. One wallBase instance is stretched over the
            // rectangle, its cells are set to 1, and the scan restarts; this repeats until no 0
            // cell remains.
            for (int i = 0; i < WIDTH; i++)
            {
                //「時間経過を管理」
                float _timeNow = Time.realtimeSinceStartup;
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }

                // xyScale
                // []----------[rt]
                // ｜           ｜
                // ｜   base    ｜
                // ｜           ｜
                // [lb]---------[]

                Vector2Int xyScale = new Vector2Int(0, 0);

                if (mapDataCheck[i][j] == 0)
                {
                    Vector2Int lb = new Vector2Int(i, j);

                    //X方向にどれだけ伸びるのか調べる
                    for (int k = i + 1; k < WIDTH; k++)
                    {
                        if (mapDataCheck[k][j] != 0)
                        {
                            //空白にぶつかったらこのマスが終了
                            xyScale = new Vector2Int(k - 1, j);
                            // Setting i to k moves the row scan past this run; the rectangle's
                            // cells are marked below in any case.
                            i = k;
                            break;
                        }
                        else if (k == WIDTH - 1)
                        {
                            //端っこまで見たらこのマスが終了
                            xyScale = new Vector2Int(k, j);
                            i = k;
                            break;
                        }
                    }
                    //Y方向にどれだけ伸びるのか調べる
                    for (int k = lb.y + 1; k < HEIGHT; k++)
                    {
                        for (int l = lb.x; l < xyScale.x + 1; l++)
                        {
                            if (mapDataCheck[l][k] != 0)
                            {
                                //空白にぶつかったらこのマスが終了
                                xyScale = new Vector2Int(xyScale.x, k - 1);
                                // k = HEIGHT ends the downward search once the inner loop breaks.
                                k = HEIGHT;
                                break;
                            }
                            else if (k == HEIGHT - 1)
                            {
                                //端っこまで見たらこのマスが終了
                                xyScale = new Vector2Int(xyScale.x, k);
                                k = HEIGHT;
                                break;
                            }
                        }
                    }

                    // マップタイルを生成する
                    GameObject _stage = Instantiate(Maingame.I.wallBase);
                    _stage.transform.parent = gameObject.transform;
                    // The instance sits at the rectangle's center in world units: cells x 3 to 7
                    // and y 5 to 6 give position (300, -330) and scale (5, 2, 1).
                    _stage.transform.position = new Vector3((lb.x + xyScale.x) / 2f * 60f, -(lb.y + xyScale.y) / 2f * 60f, -100f);
                    _stage.transform.localScale = new Vector3(1 + xyScale.x - lb.x, 1 + xyScale.y - lb.y, 1);

                    //使用したマスを地図データから消す
                    for (int k = lb.y; k < xyScale.y + 1; k++)
                    {
                        for (int l = lb.x; l < xyScale.x + 1; l++)
                        {
                            mapDataCheck[l][k] = 1;
                        }
                    }
                    //最初から処理しなおす
                    i = 0;
                    // Resetting i and j restarts the scan from the top row; cells tiled so far are
                    // already 1 and are skipped.
                    j = 0;
                }
            }
        }

        //空中の敵を配置する場所を決める

        int _roomX = 0;
        int _roomY = 0;

        // Airborne enemy checks: a multiplier of 5, 4 or 3 by floorNum (4 or more, 2 or more,
        // otherwise) times 1 + _size*_size/2 with integer division. _size 3 on floor 1 gives 3 *
        // (1 + 4) = 15.
        int _particleNum = 5 * (1 + _size * _size / 2);

        if (Maingame.I.floorNum >= 4)
        {

            _particleNum = 5 * (1 + _size * _size / 2);
        }
        else if (Maingame.I.floorNum >= 2)
        {
            _particleNum = 4 * (1 + _size * _size / 2);
        }
        else
        {
            _particleNum = 3 * (1 + _size * _size / 2);
        }
        
        
        for (int j = 0; j < _particleNum; j++)
        {
            //空じゃないマスが見つかるまで繰り返す
            bool _check = false;
            while (_check == false)
            {
                //ランダムで座標設置
                _roomX = Random.Range(0, WIDTH);
                _roomY = Random.Range(0, HEIGHT);

                // 柱以外の空じゃないマスなら空中の敵の配置をチェックする
                if (mapData[_roomX][_roomY] != 0 && mapData[_roomX][_roomY] != 3)
                {
                    // Each sample is a random open, non-pillar cell, passed to CheckAirEnemy in
                    // world coordinates.
                    EnemyManager.I.CheckAirEnemy(new Vector2Int(_roomX * 60, -_roomY * 60));
                    _check = true;
                }
            }
        }

        //すでに配置したか
        bool[][] _checkdata = new bool[WIDTH][];
        // Marks cells already taken by the player, exit, door key or items, so no two of them
        // share a cell.
        for (int i = 0; i < WIDTH; i++)
        {
            _checkdata[i] = new bool[HEIGHT];
        }
        for (int j = 0; j < HEIGHT; j++)
        {
            for (int i = 0; i < WIDTH; i++)
            {
                _checkdata[i][j] = false;
            }
        }

        //プレイヤーの位置を決める
        bool _playerCheck = false;
        // Player cell: an open, non-pillar cell whose lower neighbour is solid. Border rows are
        // never opened, so the first test fails there before row _roomY+1 is read.
        while (_playerCheck == false)
        {
            //ランダムで座標設置
            _roomX = Random.Range(0, WIDTH);
            _roomY = Random.Range(0, HEIGHT);
            //壁があって、下が空いて、プレイヤー、出口と被ってなければ
            if (mapData[_roomX][_roomY] != 0 && mapData[_roomX][_roomY + 1] == 0 && mapData[_roomX][_roomY] != 3)
            {
                // The exit and key placement below measure distance and line of sight from this
                // transform position, so it must be set before them.
                Player.I.transform.position = new Vector3(_roomX * 60, -_roomY * 60, 0);
                CameraController.I.Move((Vector2)Player.I.transform.position, 0f);

                //使用済み配置チェック
                _checkdata[_roomX][_roomY] = true;
                m_playerPos = new Vector2Int(_roomX, _roomY);

                _playerCheck = true;

            }
        }

        // Exit placement is skipped for ClearTypeEnum.Destroy, in which case m_exitPos is not
        // assigned here.
        bool _exitCheck = false;

        //失敗したら壊し予定の場所でキーを生成する用に
        if (Maingame.I.clearType != Maingame.ClearTypeEnum.Destroy)
        {
            //鍵のタグ確認の都合上ここ逆だめ
            //出口に置くアイテム選択
            string _exitString = "出口";
            // Item key for the exit object: the first string by default, the second for KeyExit
            // and DestroyExit.
            if (
                Maingame.I.clearType == Maingame.ClearTypeEnum.KeyExit ||
                Maingame.I.clearType == Maingame.ClearTypeEnum.DestroyExit)
            {
                _exitString = "出口鍵";
            }

            int _exitRoop = 0;//ループ回数
            //出口の位置を決める
            while (_exitCheck == false)
            {
                //「時間経過を管理」
                float _timeNow = Time.realtimeSinceStartup;
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }

                //ランダムで座標設置
                _roomX = Random.Range(0, WIDTH);
                _roomY = Random.Range(0, HEIGHT);
                Vector3 _exitpos = new Vector3(_roomX * 60, -_roomY * 60, 0);

                // _check reaches 2 only when both tests pass: a free, open, non-pillar cell with
                // solid below, and the distance and ray test.
                int _check = 0;

                //壁があって、下が空いて、プレイヤーや出口と被ってなければ
                if (mapData[_roomX][_roomY] != 0 && mapData[_roomX][_roomY + 1] == 0 && 
                    _checkdata[_roomX][_roomY] == false &&
                    mapData[_roomX][_roomY] != 3)
                {
                    _check++;
                }

                //コンティニュー(1 / 2)
                float _dis = Vector2.Distance(Player.I.transform.position, _exitpos);//観測点との距離
                // Casts a ray from the player toward the candidate over exactly the distance
                // between them, against layer mask 1024. The test passes when the candidate is
                // more than 300 units away and the ray hits a collider on that mask. After 1000
                // tries, or whenever clearType differs from the enum's default value, it always
                // passes.
                RaycastHit2D hit = Physics2D.Raycast(
                    Player.I.transform.position, //視点の場所
                    ((Vector2)_exitpos - (Vector2)Player.I.transform.position).normalized, //視点から対象に向かう方向
                    _dis, //Rayを飛ばす距離
                    1024); //当たり判定をするコライダをもつゲームオブジェクトのレイヤー
                //プレイヤーから一定距離以上離れていてかつ間に壁がなかったら
                if (_dis > 300f && hit.collider != null || _exitRoop > 1000 || Maingame.I.clearType != default(Maingame.ClearTypeEnum))
                {
                    _check++;
                }

                if (_exitRoop > 1000)
                {
                    // After 1000 failed tries, clearType becomes DestroyExit and the exit item
                    // switches to the second key, matching the choice above for that type.
                    Maingame.I.clearType = Maingame.ClearTypeEnum.DestroyExit;

                    //失敗したら壊し予定の場所でキーを生成する用に
                    _exitString = "出口鍵";
                }

                //プレイヤーや出口と被ってない
                if (_check >= 2)
                {
                    //アイテム処理
                    if (ItemManager.I.SetItem(new ItemStatus(
                        ItemDataBase.I.ItemKeyToID(_exitString),
                        false,
                        0,
                        false,
                        false,
                        0,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        false,
                        -1), _exitpos, 
                        false, false) == -1)
                    {
                        // When SetItem returns -1, ChangeItem is called with a random index into
                        // itemObj and the same status and position.
                        ItemManager.I.ChangeItem(Random.Range(0, ItemManager.I.itemObj.Length),
                        new ItemStatus(
                        ItemDataBase.I.ItemKeyToID(_exitString),
                        false,
                        0,
                        false,
                        false,
                        0,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        false,
                        -1), _exitpos, 
                        false, false);
                    }

                    //使用済み配置チェック
                    _checkdata[_roomX][_roomY] = true;
                    m_exitPos = new Vector2Int(_roomX, _roomY);
                    //出口の座標を作成したゴールオブジェクトに設定する
                    _exitCheck = true;
                    // Maingame receives the exit's world position, while m_exitPos keeps its grid
                    // cell for the trap and wall passes.
                    Maingame.I.m_exitPos = _exitpos;
                }

                _exitRoop++;
            }
        }

        //ドアの鍵を設置
        if (Maingame.I.clearType == Maingame.ClearTypeEnum.KeyExit)
        {
            // clearType is read after the exit loop, so a floor switched to DestroyExit above gets
            // no door key.
            _exitCheck = false;
            int _exitRoop = 0;//ループ回数

            //プレイヤーよりも自分と出口から遠いところに設置する
            while (_exitCheck == false)
            {
                //「時間経過を管理」
                float _timeNow = Time.realtimeSinceStartup;
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }

                //ランダムで座標設置
                _roomX = Random.Range(0, WIDTH);
                _roomY = Random.Range(0, HEIGHT);
                Vector3 _doorkeypos = new Vector3(_roomX * 60, -_roomY * 60, 0);

                //コンティニュー
                float _dis = Vector2.Distance(Player.I.transform.position, _doorkeypos);//観測点との距離
                RaycastHit2D hit = Physics2D.Raycast(
                    Player.I.transform.position, //視点の場所
                    ((Vector2)_doorkeypos - (Vector2)Player.I.transform.position).normalized, //視点から対象に向かう方向
                    _dis, //Rayを飛ばす距離
                    1024); //当たり判定をするコライダをもつゲームオブジェクトのレイヤー

                //プレイヤーから一定距離以上離れていてかつ間に壁がなかったら
                bool _distanceCheck = false;
                // The same distance and ray test as for the exit, without the default-clearType
                // clause; after 1000 tries, any free cell qualifies. Unlike the exit, the key does
                // not need solid beneath it.
                if (_dis > 300f && hit.collider != null || _exitRoop > 1000)
                {
                    _distanceCheck = true;
                }

                //空いている場所を所持しており
                //プレイヤーや出口と被ってない & 遠くにいる
                if (mapData[_roomX][_roomY] != 0 &&
                    _checkdata[_roomX][_roomY] == false &&
                    mapData[_roomX][_roomY] != 3 &&
                    _distanceCheck)
                {
                    Vector3 itempos = new Vector3(_roomX * 60, -_roomY * 60, 0);

                    //扉の鍵を一つ確かにつくり残しておく
                    //アイテム処理
                    if (ItemManager.I.SetItem(new ItemStatus(
                        ItemDataBase.I.ItemKeyToID("扉の鍵"),
                        false,
                        0,
                        false,
                        false,
                        0,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        ItemData.Skill.Null,
                        false,
                        -1),
                        itempos, false, false) == -1)
                    {
                        ItemManager.I.ChangeItem(Random.Range(0, ItemManager.I.itemObj.Length),
                        new ItemStatus(
                            ItemDataBase.I.ItemKeyToID("扉の鍵"),
                            false,
                            0,
                            false,
                            false,
                            0,
                            ItemData.Skill.Null,
                            ItemData.Skill.Null,
                            ItemData.Skill.Null,
                            ItemData.Skill.Null,
                            ItemData.Skill.Null,
                            false,
                            -1),
                        itempos,
                        false, false);
                    }

                    //使用済み配置チェック
                    _checkdata[_roomX][_roomY] = true;
                    _exitCheck = true;
                }

                _exitRoop++;
            }
        }
        //アイテムをランダムに設置する

        _roomX = 0;
        _roomY = 0;
        // Random item count is round((1 + _size) * r) with r in 1..2, so _size 0 gives 1 or 2 and
        // _size 2 gives 3 to 6.
        int _randomNum = Mathf.RoundToInt((1 + _size) * Random.Range(1f, 2f));

        for (int j = 0; j < _randomNum; j++)
        {
            //空じゃないマスが見つかるまで繰り返す
            bool _check = false;
            // Retries until a free, open, non-pillar cell turns up; the item comes from
            // Inventory.DropItem with the Stage drop type.
            while (_check == false)
            {
                //ランダムで座標設置
                _roomX = Random.Range(0, WIDTH);
                _roomY = Random.Range(0, HEIGHT);
                Vector3 _randompos = new Vector3(_roomX * 60, -_roomY * 60, 0);

                //壁があって、出口、プレイヤー、アイテムと被ってなければアイテム設置処理＋処理終了
                if (mapData[_roomX][_roomY] != 0 && _checkdata[_roomX][_roomY] == false &&
                    mapData[_roomX][_roomY] != 3)
                {
                    //アイテム処理
                    ItemManager.I.SetItem(Inventory.I.DropItem(Inventory.DropItemType.Stage, EnemyStatus.TypeEnum.Fly0), _randompos, false, false);
                    
                    //使用済み配置チェック
                    _checkdata[_roomX][_roomY] = true;

                    _check = true;
                }
            }
        }

        // 風フィールドの場合生成時に風を生成するか決める(巻き込まれたらまきこまれた方向へ行く)

        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Wind)
        {
            // 横向きに少し上向きを加えた風の向きをランダムに決める
            Vector2 _windVect = new Vector2(Random.Range(-1 * 100, 1 * 100), Random.Range(0, 1 * 20)).normalized;
            // x lies in -100..99 and y in 0..19 before normalising, so the wind is mostly sideways
            // with at most a small upward part. The same direction scaled by 500 drives the fog
            // particles.
            Maingame.I.wind = _windVect * Maingame.WINDPOWER;
            GameManager.I.ChangeParticleFogSetting(_windVect * 500.0f, 50f, 100f);
        }
        else
        {
            // 初期化
            Maingame.I.wind = Vector2.zero;
            // Other wall types reset wind and fog, so no setting carries over from a previous
            // floor.
            GameManager.I.ChangeParticleFogSetting(null, 10, 10);
        }



        //最低地点や最高地点を見つけて水の高さ変数に設定
        int _bottom = 0, _top = 100000;
        // Scans interior open cells (1, 2, 12) for the smallest row index (_top) and the largest
        // (_bottom); since y grows downward, _bottom is the deepest open row.
        for (int j = 1; j < HEIGHT - 1; j++)
        {
            for (int i = 1; i < WIDTH - 1; i++)
            {
                if (mapData[i][j] == 1 || mapData[i][j] == 2 ||
                    mapData[i][j] == 12)
                {
                    if (_bottom < j)
                    {
                        _bottom = j;
                    }
                    if (_top > j)
                    {
                        _top = j;
                    }
                }
            }
        }
        //水の高さを設置
        int _waterHeight = (_top + _bottom) / 2 + Random.Range(0, (_bottom - _top) / 5) * (Random.Range(0, 2) * 2 - 1);

        //外枠と空洞の生成(マップに使われていない空いているマスがすべてなくなるまで)
        for (int j = 1; j < HEIGHT - 1; j++)
        {
            // Main pass over interior cells. Solid and hidden-corridor cells that border open
            // space get an edge Wall plus wall-side trap and enemy checks. Open and pillar cells
            // get air traps (pillars excepted). Cells of any kind below the water line can get
            // water traps.
            for (int i = 1; i < WIDTH - 1; i++)
            {
                // The water line is the midpoint of _top and _bottom, shifted by 0 to span/5-1
                // rows up or down: _top 12 and _bottom 30 give 21 shifted by 0 to 2, so 19 to 23.
                // _water is positive for rows below it, and 1 is the first submerged row.
                int _water = j - _waterHeight;

                //「時間経過を管理」
                float _timeNow = Time.realtimeSinceStartup;
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }
                //空いているマスなら
                if (mapData[i][j] == 0 || mapData[i][j] == 12)
                {
                    //四方を調べる
                    int _num = 0;

                    //上方向
                    if (mapData[i][j - 1] != 0 && mapData[i][j - 1] != 12)
                    {
                        // Neighbour mask for the edge wall: up adds 1, right 2, down 4, left 8,
                        // counting only neighbours that are neither solid nor hidden corridor;
                        // open space above and to the left gives 9.
                        _num += 1;
                        // Pillar neighbours still count in the mask but trigger no trap or enemy
                        // checks. Direction 0 is up here; the other branches pass 1 for right, 2
                        // for down and 3 for left.
                        if (mapData[i][j - 1] != 3)
                        {
                            TrapManager.I.CheckWallTrap(0, i, j,
                            (Vector2)m_exitPos,
                            (Vector2)m_playerPos,
                            mapData,
                            //隠し通路ならトラップ非設置
                            mapData[i][j - 1] == 12,
                            _water);

                            // 床仕掛け(トラップ,回復,金など)
                            TrapManager.I.CheckFloorTrap(0, i, j);

                            // 壁仕掛け(敵)
                            EnemyManager.I.CheckWallEnemy(0, i, j, (Vector2)m_exitPos, (Vector2)m_playerPos);
                        }
                    }
                    if (mapData[i + 1][j] != 0 && mapData[i + 1][j] != 12)
                    {
                        _num += 2;
                        if (mapData[i + 1][j] != 3)
                        {
                            TrapManager.I.CheckWallTrap(1, i, j,
                            (Vector2)m_exitPos,
                            (Vector2)m_playerPos,
                            mapData,
                            //隠し通路ならトラップ非設置
                            mapData[i + 1][j] == 12,
                            _water);

                            // 床仕掛け(トラップ,回復,金など)
                            TrapManager.I.CheckFloorTrap(1, i, j);

                            // 壁仕掛け(敵)
                            EnemyManager.I.CheckWallEnemy(1, i, j, (Vector2)m_exitPos, (Vector2)m_playerPos);
                        }
                    }
                    if (mapData[i][j + 1] != 0 && mapData[i][j + 1] != 12)
                    {
                        _num += 4;
                        if (mapData[i][j + 1] != 3)
                        {
                            TrapManager.I.CheckWallTrap(2, i, j,
                            (Vector2)m_exitPos,
                            (Vector2)m_playerPos,
                            mapData,
                            //隠し通路ならトラップ非設置
                            mapData[i][j + 1] == 12,
                            _water);

                            // 床仕掛け(トラップ,回復,金など)
                            TrapManager.I.CheckFloorTrap(2, i, j);

                            // 壁仕掛け(敵)
                            EnemyManager.I.CheckWallEnemy(2, i, j, (Vector2)m_exitPos, (Vector2)m_playerPos);
                        }
                    }
                    if (mapData[i - 1][j] != 0 && mapData[i - 1][j] != 12)
                    {
                        _num += 8;
                        if (mapData[i - 1][j] != 3)
                        {
                            TrapManager.I.CheckWallTrap(3, i, j,
                            (Vector2)m_exitPos,
                            (Vector2)m_playerPos,
                            mapData,
                            //隠し通路ならトラップ非設置
                            mapData[i - 1][j] == 12,
                            _water);

                            // 床仕掛け(トラップ,回復,金など)
                            TrapManager.I.CheckFloorTrap(3, i, j);

                            // 壁仕掛け(敵)
                            EnemyManager.I.CheckWallEnemy(3, i, j, (Vector2)m_exitPos, (Vector2)m_playerPos);
                        }
                    }
                    //斜め
                    int _num2 = 0;
                    // Diagonal mask in the same manner: top-left 1, top-right 2, bottom-right 4,
                    // bottom-left 8.
                    if (mapData[i - 1][j - 1] != 0 && mapData[i - 1][j - 1] != 12)
                    {
                        _num2 += 1;
                    }
                    if (mapData[i + 1][j - 1] != 0 && mapData[i + 1][j - 1] != 12)
                    {
                        _num2 += 2;
                    }
                    if (mapData[i + 1][j + 1] != 0 && mapData[i + 1][j + 1] != 12)
                    {
                        _num2 += 4;
                    }
                    if (mapData[i - 1][j + 1] != 0 && mapData[i - 1][j + 1] != 12)
                    {
                        _num2 += 8;
                    }
                    //生成
                    if (_num != 0)
                    {
                        // Only cells with at least one open side neighbour get a Wall; a solid
                        // cell that touches open space only diagonally gets none.
                        Wall _wall = Instantiate(Maingame.I.WallOriginal);
                        _wall.transform.parent = gameObject.transform;
                        _wall.transform.position = new Vector3(i * 60, -j * 60, -101);

                        bool _hid = mapData[i][j] == 12;
                        // Wall.Init receives both masks, the stage wall type, the water depth and
                        // whether this cell is a hidden corridor.
                        _wall.Init(_num, GameManager.I.StageNumToWallType(Maingame.I.stageNum), _num2, _water, _hid);

                        // 出口から出れなくならないように
                        if (m_exitPos + new Vector2Int(0, 1) == new Vector2Int(i, j))
                        {
                            // The exit was placed on an open cell with solid beneath, so that
                            // lower cell gets a Wall here, and EraceObj is called on it.
                            _wall.EraceObj();
                        }

                        // 壁を置いたマスは背景を作らない
                        mapDataBase[i][j] = 1;
                    }

                    //湧き水タイプならば
                    if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water &&
                        _water > 0 &&
                        _num > 0
                        )
                    {
                        //湧き水オブジェクトを生成してトラップ生成
                        Vector2 _setpos = new Vector2(i * 60, -j * 60);

                        // Water depth 1 picks Water0, 2 picks Water1, and 3 or deeper picks
                        // Water2. Here this applies only to cells that received an edge Wall; the
                        // branches below do the same for open and pillar cells.
                        switch (_water)
                        {
                            case 1:
                                TrapManager.I.SetTrap(TrapManager.Type.Water0, _setpos, 1, 0);
                                break;
                            case 2:
                                TrapManager.I.SetTrap(TrapManager.Type.Water1, _setpos, 1, 0);
                                break;

                            default:
                                TrapManager.I.SetTrap(TrapManager.Type.Water2, _setpos, 1, 0);
                                break;
                        }
                    }
                }
                //ここは床(マップに使われていない空いているマスの真ン中)の処理
                else
                {
                    // 空気床生成
                    if (mapData[i][j] != 3) // 柱の場所ではない
                    {
                        // Open non-pillar cell: CheckAirTrap receives the grid cell, the exit and
                        // player cells, and the whole map.
                        TrapManager.I.CheckAirTrap(i, j, (Vector2)m_exitPos, (Vector2)m_playerPos, mapData);

                        //湧き水タイプならば
                        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water &&
                            _water > 0
                            )
                        {
                            //湧き水オブジェクトを生成してトラップ生成
                            Vector2 _setpos = new Vector2(i * 60, -j * 60);

                            switch (_water)
                            {
                                case 1:
                                    TrapManager.I.SetTrap(TrapManager.Type.Water0, _setpos, 1, 0);
                                    break;
                                case 2:
                                    TrapManager.I.SetTrap(TrapManager.Type.Water1, _setpos, 1, 0);
                                    break;

                                default:
                                    TrapManager.I.SetTrap(TrapManager.Type.Water2, _setpos, 1, 0);
                                    break;
                            }
                        }

                    }
                    else
                    {
                        //湧き水タイプならば
                        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water &&
                            _water > 0
                            )
                        {
                            //湧き水オブジェクトを生成してトラップ生成
                            Vector2 _setpos = new Vector2(i * 60, -j * 60);

                            // Pillar cells skip the air-trap check but still get water traps when
                            // submerged.
                            switch (_water)
                            {
                                case 1:
                                    TrapManager.I.SetTrap(TrapManager.Type.Water0, _setpos, 1, 0);
                                    break;
                                case 2:
                                    TrapManager.I.SetTrap(TrapManager.Type.Water1, _setpos, 1, 0);
                                    break;

                                default:
                                    TrapManager.I.SetTrap(TrapManager.Type.Water2, _setpos, 1, 0);
                                    break;
                            }
                        }

                    }


                }
            }
        }


        //背景を作って見えないマスの生成

        //縦かX方向が限界まで伸ばしてまとまりになっていた場合マップタイル生成
        //タイルのものをそのまま利用
        for (int j = 0; j < HEIGHT; j++)
        {
            for (int i = 0; i < WIDTH; i++)
            {
                //「時間経過を管理」
                float _timeNow = Time.realtimeSinceStartup;
                if (_timeNow - _timeOld > 0.1f)
                {
                    _timeOld = _timeNow;
                    //1フレーム待機
                    yield return null;
                }

                // xyScale
                // []----------[rt]
                // ｜           ｜
                // ｜   base    ｜
                // ｜           ｜
                // [lb]---------[]

                Vector2Int xyScale = new Vector2Int(0, 0);

                // Second rectangle tiling, the same algorithm as the wallBase pass but over
                // mapDataBase cells that are 0 or 12. Solid and hidden-corridor cells without an
                // edge Wall get wallBaseBlack instances, because Wall cells were set to 1 above.
                if (mapDataBase[i][j] == 0 || mapDataBase[i][j] == 12)
                {
                    Vector2Int lb = new Vector2Int(i, j);

                    //X方向にどれだけ伸びるのか調べる
                    for (int k = i + 1; k < WIDTH; k++)
                    {
                        if (mapDataBase[k][j] != 0 && mapDataBase[k][j] != 12)
                        {
                            //空白にぶつかったらこのマスが終了
                            xyScale = new Vector2Int(k - 1, j);
                            i = k;
                            break;
                        }
                        else if (k == WIDTH - 1)
                        {
                            //端っこまで見たらこのマスが終了
                            xyScale = new Vector2Int(k, j);
                            i = k;
                            break;
                        }
                    }
                    //Y方向にどれだけ伸びるのか調べる
                    for (int k = lb.y + 1; k < HEIGHT; k++)
                    {
                        for (int l = lb.x; l < xyScale.x + 1; l++)
                        {
                            if (mapDataBase[l][k] != 0 && mapDataBase[l][k] != 12)
                            {
                                //空白にぶつかったらこのマスが終了
                                xyScale = new Vector2Int(xyScale.x, k - 1);
                                k = HEIGHT;
                                break;
                            }
                            else if (k == HEIGHT - 1)
                            {
                                //端っこまで見たらこのマスが終了
                                xyScale = new Vector2Int(xyScale.x, k);
                                k = HEIGHT;
                                break;
                            }
                        }
                    }

                    //マップタイルを作成
                    GameObject _stage = Instantiate(Maingame.I.wallBaseBlack);
                    _stage.transform.parent = gameObject.transform;
                    _stage.transform.position = new Vector3((lb.x + xyScale.x) / 2f * 60f,
                        -(lb.y + xyScale.y) / 2f * 60f, -100f);
                    _stage.transform.localScale = new Vector3(
                        1 + xyScale.x - lb.x, 1 + xyScale.y - lb.y, 1);

                    //使用したマスを地図データから消す
                    for (int k = lb.y; k < xyScale.y + 1; k++)
                    {
                        for (int l = lb.x; l < xyScale.x + 1; l++)
                        {
                            mapDataBase[l][k] = 1;
                        }
                    }
                    //最初から処理しなおす
                    i = 0;
                    j = 0;
                }
            }
        }

        //遠くの背景設置

        int _left;
        int _right;
        int _maxY;

        // _left and _right become the smallest and largest x of open, non-pillar interior cells,
        // and _maxY the deepest such row; 9999 and 0 start them outside any grid index.
        _left = 9999;
        _right = 0;
        _maxY = 0;

        for (int j = 1; j < HEIGHT - 1; j++)
        {
            for (int i = 1; i < WIDTH - 1; i++)
            {
                if (mapData[i][j] != 0 && mapData[i][j] != 3)
                {
                    if (_left > i)
                    {
                        _left = i;
                    }
                    if (_right < i)
                    {
                        _right = i;
                    }
                    if (_maxY < j)
                    {
                        _maxY = j;
                    }
                }
            }
        }

        // Half the open span plus 10, negated: _left 12 and _right 40 give -24, passed as -24 and
        // 24, together with the span's center x times 60 and a y 50 units below the deepest open
        // row.
        float _yPos = -(_right - _left) / 2f - 10;

        //遠景の読み込みが終わるまで待機
        yield return StartCoroutine(FarObjManager.I.Init(new Vector2((_right + _left) / 2f * 60, -_maxY * 60 - 50), _yPos, -_yPos, Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum)));

        //マス確認
        string _str = null;
        // Log dump: a picture with one mark for room and corridor cells and another for every
        // other value, then the raw numbers row by row; appending to the initial null starts from
        // an empty string.
        for (int j = 0; j < HEIGHT; j++)
        {
            for (int i = 0; i < WIDTH; i++)
            {
                if (mapData[i][j] == 1 || mapData[i][j] == 2)
                {
                    _str += "■";
                }
                else
                {
                    _str += "□";
                }
                if (i == WIDTH - 1)
                {
                    _str += "\n";
                }
            }
        }
        for (int j = 0; j < HEIGHT; j++)
        {
            for (int i = 0; i < WIDTH; i++)
            {
                _str += mapData[i][j];
                if (i == WIDTH - 1)
                {
                    _str += "\n";
                }
            }
        }
        Debug.Log(_str);

        //ゲーム開始へ進むようにする
        Maingame.I.m_isEndChangeFloor = true;
    }
}
