/*
 * Keeps a fixed pool of 300 bullet objects cloned from one serialized prefab and hands them out on
 * request instead of creating and destroying bullets during play. ReserveBullet has to run before
 * SetBullet or EraceAllBullet, because both read array slots that stay null until it fills them.
 * SetBullet searches round-robin from a shared cursor for an inactive slot, then positions,
 * rotates and scales it and passes a speed from BulletSpeedGravity into Bullet.Init.
 * BulletSpeedGravity is static and also returns a per-type gravity that SetBullet itself does not
 * use.
 */
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    //インスタンス化変数
    private static BulletManager m_I;

    /// <summary>
    /// Prefab that ReserveBullet clones for every pool slot.
    /// </summary>
    [SerializeField]
    private Bullet m_bulletOriginal;

    //カウント
    private int m_count;

    //弾のあれこれ格納配列
    Bullet[] m_bullet = new Bullet[300];

    // インスタンス
    public static BulletManager I
    {
        // Returns the cached instance that Awake normally sets. If that is missing or destroyed
        // (Unity's bool check on objects), it looks up a scene object named "BulletManager" and
        // takes its component.
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("BulletManager").GetComponent<BulletManager>();
            }

            return m_I;
        }
    }

    private void Awake()
    {
        m_I = this;
    }

    public void ReserveBullet()
    {
        // Only slot 0 is checked. Once the pool is filled, later calls return at once, so it is
        // built only once per manager.
        if (m_bullet[0] != null)
        {
            return;
        }

        for (int i = 0; i < m_bullet.Length; i++)
        {
            // Each clone is parented under the manager and switched off. An inactive object is
            // what SetBullet treats as a free slot.
            m_bullet[i] = Instantiate(m_bulletOriginal);
            m_bullet[i].transform.parent = transform;
            m_bullet[i].gameObject.SetActive(false);
        }
    }

    // 弾をプレイヤーの位置から生成
    // なるべくなら②以外の引数にしたい
    public void SetBullet(Bullet.TypeEnum _type,//①弾の種類
                          Vector2 _pos,     //②座標
                          float _angle,       //③角度
                          float _strength,    //④攻撃力
                          Bullet.MotionEnum _motion,//⑥動きの種類
                          float _curveSpeed,    //⑦動きの速度
                          AttackStatus.OwnerEnum _attackType,    //⑧攻撃者
                          int _isBreak,//⑨貫通
                          bool _isItemGet,//この攻撃でアイテムを取れるか 
                          Color _color,     //⑪色
                          AttackStatus.AbnormalEnum _abnormal = AttackStatus.AbnormalEnum.Null, //⑫状態異常
                          float _abnormalTime = 0,        //⑬状態異常時間
                          float _size = 1,       //⑭サイズ
                          float _changeSpeed = 0 //⑮弾の加速度
                  )
    {
        // 空いているスペースを探す
        int index = -1;

        // The scan starts at m_count and wraps with modulo. With m_count 298 it tries slots 298,
        // 299, 0, 1 and so on. If all 300 are active, the loop ends without spawning anything and
        // reports no error.
        for (int i = 0; i < m_bullet.Length; i++)
        {
            if (m_bullet[(i + m_count) % m_bullet.Length].gameObject.activeSelf == false)
            {
                // 弾の好きなGameObjectに入力
                index = (i + m_count) % m_bullet.Length;

                // 座標設定
                m_bullet[index].transform.position = new Vector3(_pos.x, _pos.y, Maingame.BULLETZPOS);

                // アクティブ状態
                m_bullet[index].gameObject.SetActive(true);

                // スプライトの角度調整
                m_bullet[index].transform.rotation = Quaternion.Euler(0, 0, _angle);

                // サイズ調整
                m_bullet[index].transform.localScale = Vector3.one * _size;

                //弾のスピード設定
                float bulletSpeedGravity = BulletSpeedGravity(_type).x;
                // A nonzero _changeSpeed replaces the type's speed outright. Only the x (speed)
                // part of BulletSpeedGravity is used here.
                if (_changeSpeed != 0) { bulletSpeedGravity = _changeSpeed; }

                // 弾の発射処理（最悪チェンジ）
                m_bullet[index].Init(_type,
                                  _strength,
                bulletSpeedGravity,
                                  _motion,
                                  _curveSpeed,
                                  _attackType,
                                  _isBreak,
                                  _isItemGet,
                                  _color,
                                  _abnormal,
                                  _abnormalTime);

                // Moves the cursor past the slot just used so the next search starts at the
                // following slot. It can become 300, which the modulo above wraps to 0.
                m_count = index + 1;

                // ぬける
                break;
            }
        }
    }


    //すべての弾の削除
    public void EraceAllBullet()
    {
        // Returns every slot to the free pool. This relies on ReserveBullet having filled the
        // array.
        for (int i = 0; i < m_bullet.Length; i++)
        {
            m_bullet[i].gameObject.SetActive(false);
        }
    }


    //弾のスピードと重力をまとめた所。弾の種類から速度と重力を読み取って出力する。
    public static Vector2 BulletSpeedGravity(Bullet.TypeEnum _bulletType)
    {
        //初期設定
        float speed = 1000;//スピード
        // Any type that a switch below does not list keeps these defaults: speed 1000 and gravity
        // 1200.
        float gravity = 1200;//重力
        
        //このIFで重力設定
        switch (_bulletType)
        {
            // All of these types get zero gravity.
            case Bullet.TypeEnum.EnemyKnife0:
            case Bullet.TypeEnum.Syuriken0:
            case Bullet.TypeEnum.EnemySyuriken0:
            case Bullet.TypeEnum.Fire:
            case Bullet.TypeEnum.EnemyFire:
            case Bullet.TypeEnum.EnemyKnife1:
            case Bullet.TypeEnum.Syuriken1:
            case Bullet.TypeEnum.EnemySyuriken1:
            case Bullet.TypeEnum.EnemyArrow0:
            case Bullet.TypeEnum.SoundWave:
            case Bullet.TypeEnum.EnemySow0:
            case Bullet.TypeEnum.EnemyBat:
            case Bullet.TypeEnum.EnemySound:
            case Bullet.TypeEnum.EnemyRock:
            case Bullet.TypeEnum.EnemyBubble:
            case Bullet.TypeEnum.EnemyBubbleBig:
            case Bullet.TypeEnum.EnemySmoke:

                gravity = 0;
                break;

            // Half gravity for these types.
            case Bullet.TypeEnum.EnemyShot0:
            case Bullet.TypeEnum.EnemySnowBall:

                gravity = 600;
                break;

            case Bullet.TypeEnum.EnemyFireWorks:

                gravity = 300;
                break;

            // Knife0 is set to the same value as the default.
            case Bullet.TypeEnum.Knife0:

                gravity = 1200;
                break;
        }
    
        //このIFで弾のスピード設定
        switch (_bulletType)
        {
            // This switch runs after the gravity switch, so a case here can also override gravity,
            // as FireCar does.
            case Bullet.TypeEnum.SoundWave:

                speed = 300;
                break;

            case Bullet.TypeEnum.Syuriken0:

                speed = 700;
                break;

            case Bullet.TypeEnum.Syuriken1:
            case Bullet.TypeEnum.EnemySnowBall:

                speed = 500;
                break;

            case Bullet.TypeEnum.Fire:

                speed = 150;
                break;

            case Bullet.TypeEnum.EnemyArrow0:

                speed = 1000;
                break;

            case Bullet.TypeEnum.EnemyShot0:

                speed = 400;
                break;

            case Bullet.TypeEnum.EnemyFire:

                speed = 100;
                break;

            case Bullet.TypeEnum.EnemyKnife0:
            case Bullet.TypeEnum.EnemyKnife1:
            case Bullet.TypeEnum.EnemySound:

                speed = 100;
                break;

            case Bullet.TypeEnum.EnemySyuriken0:
            
                speed = 100;
                break;

            case Bullet.TypeEnum.EnemySyuriken1:
            case Bullet.TypeEnum.EnemyBubble:

                speed = 80; 
                break;

            case Bullet.TypeEnum.EnemyBubbleBig:

                speed = 40;
                break;

            case Bullet.TypeEnum.EnemyBat:

                speed = 300;
                break;

            case Bullet.TypeEnum.EnemyFireWorks:

                speed = 300;
                break;

            case Bullet.TypeEnum.EnemyRock:

                // The int overload excludes its upper bound, so the speed is a whole number from
                // 300 to 499.
                speed = Random.Range(300,500);
                break;
            
            // FireCar is not in the gravity switch, so it gets both values here and returns (300,
            // 300).
            case Bullet.TypeEnum.FireCar:

                speed = 300; 
                gravity = 300;
                break;

            case Bullet.TypeEnum.EnemySmoke:

                // The speed depends on the boss shooter's scroll speed at the moment of the call,
                // so Maingame.I.bossShooter has to exist when this type is requested.
                speed = Maingame.I.bossShooter.m_cameraScrollSpeed + 300;
                break;

            case Bullet.TypeEnum.Knife0:

                speed = 1000;
                break;

        }

        //これが答えだ
        Vector2 ans = new Vector2(speed,gravity);
        // x is speed and y is gravity. For example, EnemyShot0 returns (400, 600) and EnemySmoke
        // returns (scroll speed + 300, 0).
        return ans;
    }
}
