using System;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class EnemyManager : MonoBehaviour {


    private static EnemyManager m_I;
    public static EnemyManager I
    {
        get
        {
            if (m_I == false)
            {
                m_I = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
            }
            return (m_I);
        }
    }
    
    [SerializeField]
    private Enemy m_enemyOriginal;

    [HideInInspector]
    public Enemy[] enemyObj;

    //敵の全体数を考える
    public int enemyAppearDestoroyNum;
    public int enemyAppearNum;
    public int enemyAppearEndNum;

    private int m_setEnemyCount;
    

    private void Awake()
    {
        m_I = this;

        //敵生成内容
        enemyObj = new Enemy[200];
        for (int i = 0; i < enemyObj.Length; i++)
        {
            enemyObj[i] = Instantiate(m_enemyOriginal);
            enemyObj[i].transform.parent = this.transform;
            enemyObj[i].status.id = i;
            enemyObj[i].gameObject.SetActive(false);
        }
        m_setEnemyCount = 0;
    }

    /// <summary>
    /// 敵を生成
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_enemyStatus"></param>
    /// <param name="_isFlip"></param>
    public Enemy SetEnemy(Vector2Int _position, EnemyStatus _enemyStatus, bool _isFlip = false, int _surface = -1)
    {
        int _firstNum = m_setEnemyCount;
        int _num;

        int _lv = Maingame.I.GetEnemyLV();

        for (int i = 0; i < enemyObj.Length; i++)
        {
            _num = i + _firstNum;
            if (_num >= enemyObj.Length)
            {
                _num -= enemyObj.Length;
            }

            if (enemyObj[_num].gameObject.activeSelf == false)
            {
                enemyObj[_num].gameObject.SetActive(true);
                enemyObj[_num].transform.localScale = Vector3.one;

                if (_isFlip)
                {
                    enemyObj[_num].transform.localScale = new Vector3(-1, 1, 1);
                }
                //向き調整
                switch (_enemyStatus.type)
                {
                    case EnemyStatus.TypeEnum.Chop0:
                    case EnemyStatus.TypeEnum.Chop1:
                    case EnemyStatus.TypeEnum.Chop2:
                    case EnemyStatus.TypeEnum.Cliff0:
                    case EnemyStatus.TypeEnum.Cliff1:
                    case EnemyStatus.TypeEnum.Cliff2:
                        switch (_surface)
                        {
                            case 1:
                                enemyObj[_num].transform.localScale = new Vector3(1, 1, 1);
                                _position += new Vector2Int(30, 0);
                                break;
                            case 3:
                                enemyObj[_num].transform.localScale = new Vector3(-1, 1, 1);
                                _position += new Vector2Int(-30, 0);
                                break;
                        }
                        break;
                }
                

                enemyObj[_num].Init(_position, _enemyStatus, _lv);

                m_setEnemyCount = _num + 1;
                return enemyObj[_num];
            }
        }
        return (null);
    }

    /// <summary>
    /// 現在の敵を全消し
    /// </summary>
    public void EraceAllEnemy()
    {
        for (int i = 0; i < enemyObj.Length; i++)
        {
            enemyObj[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ゲームの勝利条件を満たしたかチェック
    /// </summary>
    public void CheckDestroy()
    {
        if(Maingame.I.clearType == Maingame.ClearTypeEnum.EnemyAppear)
        {
            //一定時間の撃破数を超えたならば
            if (enemyAppearDestoroyNum >= enemyAppearEndNum)
            {
                //ゲートを開くことができたか
                if (ItemManager.I.OpenExit() == false)
                {
                    Maingame.I.clearType = Maingame.ClearTypeEnum.Destroy;
                }
                
                StartCoroutine(DestroyWait());
            }

            Maingame.I.UpdateTargetText();
            return;
        }

        //各クリア条件ではない
        if (Maingame.I.clearType != Maingame.ClearTypeEnum.Destroy &&
            Maingame.I.clearType != Maingame.ClearTypeEnum.DestroyExit &&
            Maingame.I.clearType != Maingame.ClearTypeEnum.BossShooter){ return; }

        bool _isExist = false;

        switch (Maingame.I.clearType)
        {
            case Maingame.ClearTypeEnum.BossShooter:
                for (int i = 0; i < enemyObj.Length; i++)
                {
                    if (enemyObj[i].gameObject.activeSelf && enemyObj[i].state != Enemy.StateEnum.Die && enemyObj[i].state != Enemy.StateEnum.TrueDie && enemyObj[i].status.isEnemy && enemyObj[i].status.isBoss)
                    {
                        _isExist = true;
                        break;
                    }
                }
                break;
            default:
                for (int i = 0; i < enemyObj.Length; i++)
                {
                    if (enemyObj[i].gameObject.activeSelf && enemyObj[i].state != Enemy.StateEnum.Die && enemyObj[i].state != Enemy.StateEnum.TrueDie && enemyObj[i].status.isEnemy)
                    {
                        _isExist = true;
                        break;
                    }
                }
                break;
        }

        //全滅した
        if (_isExist == false)
        {
            //ゲートを開けて終了
            switch (Maingame.I.clearType)
            {
                case Maingame.ClearTypeEnum.DestroyExit:
                    //ゲートを開くことができたか
                    if (ItemManager.I.OpenExit() == false)
                    {
                        //ゲートを開くことができなかった
                        Maingame.I.clearType = Maingame.ClearTypeEnum.Destroy;
                    }

                    StartCoroutine(DestroyWait());
                    break;
                default:
                    //終了処理を開始
                    StartCoroutine(DestroyWait());
                    break;
            }


        }

        Maingame.I.UpdateTargetText();
    }

    public bool CheckAllBossDestroy()
    {
        //各クリア条件ではない
        if (Maingame.I.clearType != Maingame.ClearTypeEnum.Destroy &&
            Maingame.I.clearType != Maingame.ClearTypeEnum.DestroyExit &&
            Maingame.I.clearType != Maingame.ClearTypeEnum.BossShooter) { return (true); }

        int _isExist = 0;
        Enemy _enemy = null;

        for (int i = 0; i < enemyObj.Length; i++)
        {
            if (enemyObj[i].status.isBoss && enemyObj[i].state != Enemy.StateEnum.Die && enemyObj[i].gameObject.activeSelf)
            {
                _enemy = enemyObj[i];
                _isExist++;
            }
        }

        if(_isExist == 1)
        {
            _enemy.isPowerUp = true;
        }

        if (_isExist >= 1)
        {
            return (false);
        }
        else
        {
            for (int i = 0; i < enemyObj.Length; i++)
            {
                if (enemyObj[i].status.isBoss && enemyObj[i].gameObject.activeSelf)
                {
                    enemyObj[i].PlayTrueDie();
                }
            }
        }

        return (true);
    }

    IEnumerator DestroyWait()
    {
        switch (Maingame.I.clearType)
        {
            //扉が開いた状態での終了の場合
            case Maingame.ClearTypeEnum.DestroyExit:
            case Maingame.ClearTypeEnum.EnemyAppear:
                Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("DestroyAllOpen"), true);
                Maingame.I.clearType = Maingame.ClearTypeEnum.Exit;
                break;

            //扉が開いていない状態での終了の場合
            case Maingame.ClearTypeEnum.Destroy:
            case Maingame.ClearTypeEnum.BossShooter:
                Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("DestroyAll"));
                yield return (new WaitForSeconds(2.0f));
                //ゲーム終了
                Maingame.I.StageClear();
                break;
        }
    }

    public void CheckAirEnemy(Vector2Int _pos)
    {
        EnemyStatus.TypeEnum _type = EnemyStatus.TypeEnum.Fly0;
        int[] _rnd = new int[50];
        switch (Maingame.I.stageNum)
        {
            case 0:
                if (Maingame.I.floorNum >= 4)
                {
                    _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 3;
                    _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 3;

                    _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                    _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                }
                else
                {
                    _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                    _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                }
                break;
            case 1:
                if (Maingame.I.floorNum >= 6)
                {
                    _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                    _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 5;
                    _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                    _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 5;
                }
                else
                {
                    _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                    _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                }
                break;
            case 2:
                _rnd[(int)EnemyStatus.TypeEnum.Fly2] = 2;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute2] = 2;

                _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 5;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 5;

                _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                break;

            case 3:
                _rnd[(int)EnemyStatus.TypeEnum.Fly2] = 5;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute2] = 5;

                _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 10;
                
                _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                break;

            case 4:
                _rnd[(int)EnemyStatus.TypeEnum.Fly2] = 5;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute2] = 5;

                _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 10;
                break;

            case 5:
                _rnd[(int)EnemyStatus.TypeEnum.Fly2] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute2] = 10;

                _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 10;
                break;
            case 99996:
            case 99997:
            case 99998:
            case 99999:
                _rnd[(int)EnemyStatus.TypeEnum.Fly2] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute2] = 10;

                _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 10;

                _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
                _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
                break;
        }

        bool _isExist = false;
        for (int i = 0; i < _rnd.Length; i++)
        {
            if (_rnd[i] != 0)
            {
                _isExist = true;
                break;
            }
        }
        if (_isExist)
        {
            _type = (EnemyStatus.TypeEnum)GameManager.I.GetRandomIndex(_rnd);

            I.SetEnemy(_pos, EnemyDataBase.data[(int)_type]);
        }
    }
    /// <summary>
    /// 敵を配置できるか確認する
    /// </summary>
    /// <param name="_surface"></param>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    /// <param name="_exitPos"></param>
    /// <param name="_playerPos"></param>
    /// <returns>生成の成功判定</returns>
    public bool CheckWallEnemy(int _surface,int _x, int _y, Vector2 _exitPos = default, Vector2 _playerPos = default,int _forceRnd = -1,bool _isBox = true)
    {
        if (Vector2.Distance(_exitPos, new Vector2Int(_x, _y)) < 1.5f || Vector2.Distance(_playerPos, new Vector2Int(_x, _y)) < 1.5f)
        {
            return (false);
        }

        int _rndSpawn = 0;
        EnemyStatus.TypeEnum _type = EnemyStatus.TypeEnum.Fly0;
        int[] _rnd = new int[50];
        switch (Maingame.I.stageNum)
        {
            case 0:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 4)
                        {
                            _rndSpawn = 7;
                        }
                        else
                        {
                            _rndSpawn = 5;
                        }

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 4)
                        {
                            _rndSpawn = 7;
                        }
                        else
                        {
                            _rndSpawn = 5;
                        }
                        break;
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 4)
                        {
                            _rndSpawn = 7;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        }
                        break;
                }
                break;

            case 1:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 6)
                        {
                            _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;
                            _rndSpawn = 7;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;
                        }

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 6)
                        {
                            _rndSpawn = 7;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;

                            _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        }
                        break;
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 6)
                        {
                            _rndSpawn = 7;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        }
                        break;
                }
                break;

            case 2:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 2;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot2] = 2;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire2] = 2;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 5;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 2;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff2] = 2;
                        break;
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 2;
                        break;
                }
                break;

            case 3:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot2] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire2] = 5;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 5;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff2] = 5;
                        break;
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 5;
                        break;
                }
                break;
            case 4:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot2] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire2] = 5;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 5;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff2] = 5;
                        break;
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 5;
                        break;
                }
                break;
            case 5:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire2] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff2] = 10;
                        break;
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 10;
                        break;
                }
                break;
            default:
                switch (_surface)
                {
                    //上面
                    case 0:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 4)
                        {
                            _rndSpawn = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 10;
                        }
                        else if (Maingame.I.floorNum >= 2)
                        {
                            _rndSpawn = 8;
                            _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        }

                        _rnd[(int)EnemyStatus.TypeEnum.Box0] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box1] = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Box2] = 5;
                        break;
                    //左右面
                    case 1:
                    case 3:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 4)
                        {
                            _rndSpawn = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 10;
                            break;
                        }
                        else if (Maingame.I.floorNum >= 2)
                        {
                            _rndSpawn = 8;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;
                            break;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                            break;
                        }
                    //下面
                    case 2:
                        _rndSpawn = 10;
                        if (Maingame.I.floorNum >= 4)
                        {
                            _rndSpawn = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 10;
                        }
                        else if (Maingame.I.floorNum >= 2)
                        {
                            _rndSpawn = 8;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        }
                        else
                        {
                            _rndSpawn = 5;
                            _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                        }
                        break;
                }
                break;
        }

        if(Maingame.I.clearType == Maingame.ClearTypeEnum.VerticalInfinity)
        {
            _rnd = new int[50];
            //縦型無限
            switch (_surface)
            {
                //上面
                case 0:
                    _rndSpawn = 10;
                    if (RiseRoomInfinity.I.score >= 100)
                    {
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire2] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;
                    }
                    else if (RiseRoomInfinity.I.score >= 50)
                    {
                        _rndSpawn = 8;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;
                    }
                    else
                    {
                        _rndSpawn = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;
                    }
                    break;
                //左右面
                case 1:
                case 3:
                    _rndSpawn = 10;
                    if (RiseRoomInfinity.I.score >= 100)
                    {
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        break;
                    }
                    else if (RiseRoomInfinity.I.score >= 50)
                    {
                        _rndSpawn = 8;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        break;
                    }
                    else
                    {
                        _rndSpawn = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        break;
                    }
                //下面
                case 2:
                    _rndSpawn = 10;
                    if (RiseRoomInfinity.I.score >= 100)
                    {
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                    }
                    else if (RiseRoomInfinity.I.score >= 50)
                    {
                        _rndSpawn = 8;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                    }
                    else
                    {
                        _rndSpawn = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                    }
                    break;
            }
        }
        if (Maingame.I.clearType == Maingame.ClearTypeEnum.HorizontalInfinity)
        {
            _rnd = new int[50];
            //横型無限
            switch (_surface)
            {
                //上面
                case 0:
                    _rndSpawn = 10;
                    if (SideRoomInfinity.I.score >= 100)
                    {
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire2] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;
                    }
                    else if (SideRoomInfinity.I.score >= 50)
                    {
                        _rndSpawn = 8;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Arrow1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire1] = 10;
                    }
                    else
                    {
                        _rndSpawn = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Arrow0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Shot0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Fire0] = 10;
                    }

                    _rnd[(int)EnemyStatus.TypeEnum.Box0] = 1;
                    _rnd[(int)EnemyStatus.TypeEnum.Box1] = 1;
                    _rnd[(int)EnemyStatus.TypeEnum.Box2] = 1;
                    break;
                //左右面
                case 1:
                case 3:
                    _rndSpawn = 10;
                    if (SideRoomInfinity.I.score >= 100)
                    {
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        break;
                    }
                    else if (SideRoomInfinity.I.score >= 50)
                    {
                        _rndSpawn = 8;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop1] = 10;

                        _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff1] = 10;
                        break;
                    }
                    else
                    {
                        _rndSpawn = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Chop0] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Cliff0] = 10;
                        break;
                    }
                //下面
                case 2:
                    _rndSpawn = 10;
                    if (SideRoomInfinity.I.score >= 100)
                    {
                        _rndSpawn = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                    }
                    else if (SideRoomInfinity.I.score >= 50)
                    {
                        _rndSpawn = 8;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                    }
                    else
                    {
                        _rndSpawn = 5;
                        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
                    }
                    break;
            }
        }

        if (_isBox == false)
        {
            _rnd[(int)EnemyStatus.TypeEnum.Box0] = 0;
            _rnd[(int)EnemyStatus.TypeEnum.Box1] = 0;
            _rnd[(int)EnemyStatus.TypeEnum.Box2] = 0;
        }

        bool _isExist = false;
        for (int i = 0; i < _rnd.Length; i++)
        {
            if (_rnd[i] != 0)
            {
                _isExist = true;
                break;
            }
        }
        if (_forceRnd > 0) _rndSpawn = _forceRnd;
        if (_isExist)
        {
            _type = (EnemyStatus.TypeEnum)GameManager.I.GetRandomIndex(_rnd);
            if (UnityEngine.Random.Range(0, 100.0f) < _rndSpawn)
            {
                Vector2Int _setPos = new Vector2Int(_x * 60, -_y * 60);
                I.SetEnemy(_setPos, EnemyDataBase.data[(int)_type],false, _surface);
                return (true);
            }
        }

        return (false);

    }

    /// <summary>
    /// 敵の個数を出力
    /// </summary>
    public int CheckEnemyNum()
    {
        int _num = 0;
        for (int i = 0; i < enemyObj.Length; i++)
        {
            if (enemyObj[i].gameObject.activeSelf && enemyObj[i].status.isEnemy)
            {
                _num++;
            }
        }

        return (_num);
    }

    public IEnumerator AppearEnemy()
    {
        EnemyManager.I.enemyAppearDestoroyNum = 0;
        EnemyManager.I.enemyAppearNum = 0;
        EnemyManager.I.enemyAppearEndNum = 15 + Maingame.I.stageNum * 5;

        int[][] _mapData;
        while (Maingame.I.m_isEndChangeFloor==false || (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory) == true)
        {
            yield return (null);
        }
        switch (Maingame.I.floorType)
        {
            case Maingame.FloorType.Fixd:
                _mapData = Maingame.I.m_fixedStage.enemyAppearMapData;
                break;

            default:
                _mapData = Maingame.I.m_randomRoom.mapData;
                break;
        }

        while (EnemyManager.I.enemyAppearEndNum > EnemyManager.I.enemyAppearNum)
        {
            for (int i = 0; i < 100; i++)
            {
                int _x = UnityEngine.Random.Range(0, _mapData.Length);
                int _y = UnityEngine.Random.Range(0, _mapData[0].Length);

                int _annihilationNum = EnemyManager.I.enemyAppearNum - EnemyManager.I.enemyAppearDestoroyNum;
                float _rndSpawn = Mathf.Max(10 / (_annihilationNum + 1.0f), 1);

                if (_annihilationNum < ((EnemyManager.I.enemyAppearEndNum) / 5.0f) && _mapData[_x][_y] == 1)
                {
                    i = 100;
                    if (1 < _rndSpawn / UnityEngine.Random.Range(0, 50.0f) * Time.deltaTime * 60)
                    {
                        int _surface = -1;
                        while (UnityEngine.Random.Range(0, 1.0f) < 0.8f)
                        {
                            switch (UnityEngine.Random.Range(0, 4))
                            {
                                case 0:
                                    if (_y + 1 < _mapData[_x].Length && _mapData[_x][_y + 1] == 0)
                                    {
                                        _surface = 0;
                                    }
                                    break;
                                case 1:
                                    if (_x - 1 >= 0 && _mapData[_x - 1][_y] == 0)
                                    {
                                        _surface = 1;
                                    }
                                    break;
                                case 2:
                                    if (_y - 1 >= 0 && _mapData[_x][_y - 1] == 0)
                                    {
                                        _surface = 2;
                                    }
                                    break;
                                case 3:
                                    if (_x + 1 < _mapData.Length && _mapData[_x + 1][_y] == 0)
                                    {
                                        _surface = 3;
                                    }
                                    break;
                            }
                        }

                        bool _isSet = true;
                        switch (_surface)
                        {
                            case 0: _isSet = EnemyManager.I.CheckWallEnemy(_surface, _x, _y + 1, Vector2.one * 1000, Vector2.one * 1000, 100, false); break;
                            case 1: _isSet = EnemyManager.I.CheckWallEnemy(_surface, _x - 1, _y, Vector2.one * 1000, Vector2.one * 1000, 100, false); break;
                            case 2: _isSet = EnemyManager.I.CheckWallEnemy(_surface, _x, _y - 1, Vector2.one * 1000, Vector2.one * 1000, 100, false); break;
                            case 3: _isSet = EnemyManager.I.CheckWallEnemy(_surface, _x + 1, _y, Vector2.one * 1000, Vector2.one * 1000, 100, false); break;
                            default: EnemyManager.I.CheckAirEnemy(new Vector2Int(_x * 60, -_y * 60)); break;
                        }

                        if (_isSet == true)
                        {
                            Vector2 _offset = new Vector2(0, 0);
                            SoundManager.I.PlaySE(SELabel.smoke);
                            EffectManager.I.StartEffect(EffectManager.effectType.Smoke, new Vector3(_x * 60, -_y * 60, -100) + (Vector3)_offset, Vector3.one, 0, false);

                            EnemyManager.I.enemyAppearNum++;
                        }
                    }
                }
                if (_annihilationNum >= (EnemyManager.I.enemyAppearEndNum / 5.0f))
                {
                    i = 100;
                }
            }
            yield return (null);
        }
    }

    public void ChangeMinimapSize()
    {
        for (int i = 0; i < enemyObj.Length; i++)
        {
            if (enemyObj[i].gameObject.activeSelf)
            {
                enemyObj[i].minimapIcon.transform.localScale = Vector3.one * 6 / (1 + GameManager.I.minimapSize / 2.0f);
            }
        }
    }
}
