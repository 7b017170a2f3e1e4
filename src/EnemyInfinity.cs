using System;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class EnemyInfinity : MonoBehaviour {

    public float m_timer;

    private static EnemyInfinity m_I;
    public static EnemyInfinity I
    {
        get
        {
            if (m_I == false)
            {
                m_I = GameObject.Find("EnemyInfinity").GetComponent<EnemyInfinity>();
            }
            return (m_I);
        }
    }

    public int score;
    public int enemyNum;

    [SerializeField]
    Trap m_fallingFloor;

    [SerializeField]
    Trap[] m_sowTrap;

    public void Init()
    {
        for (int i = 0; i < m_sowTrap.Length; i++)
        {
            m_sowTrap[i].Init(TrapManager.Type.Sow0, false);
        }

        m_timer = 0;
        score = 0;
        m_bulletTimer = 2.0f;

        StartCoroutine(InitIEnumerator());
    }
    IEnumerator InitIEnumerator()
    {
        System.GC.Collect();
        yield return (null);

        Player.I.transform.position = new Vector3(0,100,0);
        CameraController.I.Move(Player.I.transform.position, 0);

        yield return (StartCoroutine(FarObjManager.I.Init(new Vector2(0,-300), -10, 10, Maingame.I.StageNumToFloorType(), GameManager.I.StageNumToWallType(Maingame.I.stageNum))));

        yield return (new WaitForSeconds(0.1f));

        Maingame.I.m_isEndChangeFloor = true;

        StartCoroutine(CheckInfinityDestroy());

        StartCoroutine(UpdateObj());
    }

    IEnumerator CheckInfinityDestroy()
    {
        int _itemNum = 0;
        int _enemyNum = 0;
        int _trapNum = 0;
        while (true)
        {
            yield return (null);

            //アイテムの削除判定
            if (ItemManager.I.itemObj[_itemNum].gameObject.activeSelf)
            {
                //生成されてからもしくは、最終更新から1000m以上
                if (Vector3.Distance(ItemManager.I.itemObj[_itemNum].transform.position, Player.I.transform.position) > 1000)
                {
                    ItemManager.I.itemObj[_itemNum].gameObject.SetActive(false);
                }
            }
            _itemNum++;
            if (_itemNum >= ItemManager.I.itemObj.Length) { _itemNum = 0; }

            //敵生成の削除判定
            if (EnemyManager.I.enemyObj[_enemyNum].gameObject.activeSelf)
            {
                //生成されてからもしくは、最終更新から1000m以上
                if (Vector3.Distance(EnemyManager.I.enemyObj[_enemyNum].transform.position, Player.I.transform.position) > 1000)
                {
                    EnemyManager.I.enemyObj[_enemyNum].gameObject.SetActive(false);
                    enemyNum--;
                }
            }
            _enemyNum++;
            if (_enemyNum >= EnemyManager.I.enemyObj.Length) { _enemyNum = 0; }

            //罠の削除判定
            if (TrapManager.I.m_trap[_trapNum].gameObject.activeSelf)
            {
                //生成されてからもしくは、最終更新から1000m以上
                if (Vector3.Distance(TrapManager.I.m_trap[_trapNum].transform.position, Player.I.transform.position) > 1000)
                {
                    TrapManager.I.m_trap[_trapNum].gameObject.SetActive(false);
                }
            }
            _trapNum++;
            if (_trapNum >= TrapManager.I.m_trap.Length) { _trapNum = 0; }
        }
    }

    IEnumerator UpdateObj()
    {
        while (m_timer<2.0f)
        {
            m_timer += Time.deltaTime;
            yield return (null);
        }

        while (true)
        {
            yield return (null);
            m_timer += Time.deltaTime;

            m_bulletTimer -= Time.deltaTime;

            Maingame.I.UpdateTargetText();

            if (UnityEngine.Random.Range(0, 200.0f) < (60*Time.deltaTime))//乱数処理
            {
                SetEnemy();
            }

            //x分耐えきるとどんどん敵が生まれ始める
            if (UnityEngine.Random.Range(0, 30.0f) < (60 * Time.deltaTime) && enemyNum <= (m_timer / 10.0f + 1.0f))
            {
                SetEnemy();
            }

            //設定時間以上経過した時の処理
            if (m_bulletTimer < 0.0f)
            {
                SetBullet();
            }
        }
    }
    void SetEnemy()
    {
        EnemyStatus.TypeEnum _type = EnemyStatus.TypeEnum.Fly0;

        //敵情報の中から生成する敵を選定
        int[] _rnd = new int[50];
        Vector2Int setPos;
        Vector2 _smokeEffectoffset = new Vector2Int(0, 0);
        _rnd[(int)EnemyStatus.TypeEnum.Fly0] = 10;
        _rnd[(int)EnemyStatus.TypeEnum.Parachute0] = 10;
        _rnd[(int)EnemyStatus.TypeEnum.Hung0] = 10;
        if (m_timer>30)
        {
            _rnd[(int)EnemyStatus.TypeEnum.Fly1] = 10;
            _rnd[(int)EnemyStatus.TypeEnum.Parachute1] = 10;
            _rnd[(int)EnemyStatus.TypeEnum.Hung1] = 10;
        }
        if (m_timer > 60)
        {
            _rnd[(int)EnemyStatus.TypeEnum.Fly2] = 10;
            _rnd[(int)EnemyStatus.TypeEnum.Parachute2] = 10;
            _rnd[(int)EnemyStatus.TypeEnum.Hung2] = 10;
        }
        _type = (EnemyStatus.TypeEnum)GameManager.I.GetRandomIndex(_rnd);


        //天井型の敵は天井から生成
        if ((int)_type >= (int)EnemyStatus.TypeEnum.Hung0 && (int)_type <= (int)EnemyStatus.TypeEnum.Hung2)
        {
            setPos = new Vector2Int(UnityEngine.Random.Range(-100, 100), 36);
            _smokeEffectoffset = new Vector2(0, -45);
        }
        else//それ以外（地上型など）をランダム生成
        {
            setPos = new Vector2Int(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(36, -130));
        }

        SoundManager.I.PlaySE(SELabel.smoke);
        EffectManager.I.StartEffect(EffectManager.effectType.Smoke, new Vector3(setPos.x, setPos.y, -100) + (Vector3)_smokeEffectoffset, Vector3.one, 0, false);

        EnemyManager.I.SetEnemy(setPos, EnemyDataBase.data[(int)_type]);

        enemyNum++;
    }

    float m_bulletTimer;

    /// <summary>
    /// 画面外から流れ弾を発射
    /// </summary>
    void SetBullet()
    {
        //射出場所確定
        int _surface = UnityEngine.Random.Range(0, 4);
        Vector2 setPos = Vector2.zero;
        int angle = 0;
        switch (_surface)
        {
            case 0://左
                setPos = new Vector2(-300, UnityEngine.Random.Range(100, -200));
                angle = 0;
                break;
            case 1://右
                setPos = new Vector2(300, UnityEngine.Random.Range(100, -200));
                angle = 180;
                break;
            case 2://上
                setPos = new Vector2(UnityEngine.Random.Range(-100, 100), 300);
                angle = 270;
                break;
            case 3://下
                setPos = new Vector2(UnityEngine.Random.Range(-100, 100), -300);
                angle = 90;
                break;
        }

        //射出間隔決定(リスポーンが加速していく)
        m_bulletTimer = UnityEngine.Random.Range(5.0f, 10.0f/Mathf.Sqrt(m_timer));



        //リスポーン弾の弾速
        float _spd = 1+Mathf.Min(2,UnityEngine.Random.Range(0,m_timer/100));
        float interval = 50+Mathf.Min(100, UnityEngine.Random.Range(0, m_timer));
        float range = (m_timer)*2;

        BulletManager.I.SetBullet(Bullet.TypeEnum.EnemySow0, setPos, angle, range, Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 3,false,new Color(0.5f, 0.5f, 0.5f, 1), AttackStatus.AbnormalEnum.Null, 0, _spd, interval);

    }
}
