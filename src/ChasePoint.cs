/*
 * Drives a chasing hazard that trails the camera from one side, shown either as an avalanche of
 * sprites or as the Sow row of sprites. Init picks the type from the current stage and floor type,
 * gives each sprite's animation a random phase and speed, and sets the offset from the camera to
 * hover at. Each Update plays a distance-scaled sound every half second, sometimes re-rolls that
 * offset, eases toward it, shakes the camera at random and jiggles the child sprites. Once the
 * public isTargetClear flag is true, the object instead drifts along moveDirection at the camera
 * scroll speed.
 */
using UnityEngine;

public class ChasePoint : MonoBehaviour
{
    //とにかくポイントをプレイヤーに向けて動かし続けてほしい

    float m_targetXpos = 0;
    /// <summary>
    /// The two target fields are the offsets from the camera position along moveDirection's x and
    /// y.
    /// </summary>
    float m_targetYpos = 0;
    enum TypeEnum
    {
        Avalanche,
        Sow,
    }

    [SerializeField]
    private GameObject[] m_obj;

    [SerializeField]
    private SimpleAnimation[] m_avalanche;

    [SerializeField]
    private SimpleAnimation[] m_sow;

    private float[] m_objScale;

    private Vector2[] m_objPos;

    private float m_moveSpeed;
    
    
    /// <summary>
    /// Init resets this to false. Nothing in this class sets it to true.
    /// </summary>
    public bool isTargetClear = false;
    private TypeEnum m_type;

    public Vector2 moveDirection = Vector3.zero;
    private bool m_isSymmetryPos;

    private float m_seTimer = 0;

    //座標と角度
    public void Init(Vector2 _moveDirection, bool _isSymmetryPos = false)
    {
        // Normalizing keeps the angle correct and makes the camera offsets below scale with a unit
        // vector.
        _moveDirection = _moveDirection.normalized;
        m_isSymmetryPos = _isSymmetryPos;
        // Holds degrees after Rad2Deg. For direction (1,0), Atan2 gives 0 and the result is 90. In
        // symmetric mode it becomes 270, and the rotation is then set to -270.
        float radian = Mathf.Atan2(_moveDirection.y, _moveDirection.x) * Mathf.Rad2Deg;
        radian = radian + 90;
        if (m_isSymmetryPos)
        {
            radian += 180;
        }

        transform.rotation = Quaternion.Euler(0, 0, radian);

        // Symmetric mode replaces the rotation set just above with the negated angle.
        if (m_isSymmetryPos)
        {
            transform.rotation = Quaternion.Euler(0, 0, -radian);
        }

        m_targetXpos = 110;

        // Every root is hidden first, so only the one for the chosen type is shown.
        for (int i = 0; i < m_obj.Length; i++)
        {
            m_obj[i].SetActive(false);
        }

        //現在のステージを求める
        Wall.TypeEnum stage = GameManager.I.StageNumToWallType(Maingame.I.stageNum);

        //原作スノーなら出すアニメを変える
        if (stage == Wall.TypeEnum.BaseSnow)
        {
            //原作スノーかつ、横スクロールのみなら雪崩、それ以外なら雪だるまを出す
            if (Maingame.I.floorType == Maingame.FloorType.Left ||
                Maingame.I.floorType == Maingame.FloorType.Right ||
                Maingame.I.floorType == Maingame.FloorType.RightInfinity ||
                Maingame.I.floorType == Maingame.FloorType.LeftInfinity)
            {
                m_type = TypeEnum.Avalanche;
            }
            else
            {
                m_type = TypeEnum.Sow;
            }
        }
        else
        {
            //原作スノー以外なら雪だるまを出す
            m_type = TypeEnum.Sow;
        }

        switch (m_type)
        {
            //雪崩
            case TypeEnum.Avalanche:

                m_obj[1].SetActive(true);
                for (int i = 0; i < m_avalanche.Length; i++)
                {
                    // A random phase and playback speed per sprite keep the sprites from animating
                    // in lockstep.
                    m_avalanche[i].GetStateIndex(0).normalizedTime = Random.Range(0.0f, 1.0f);
                    m_avalanche[i].GetStateIndex(0).speed = Random.Range(0.75f,1.5f);
                }

                m_objScale = new float[m_avalanche.Length];
                m_objPos = new Vector2[m_avalanche.Length];

                for (int i = 0; i < m_objScale.Length; i++)
                {
                    m_objScale[i] = Random.Range(0.5f,1.0f);
                    // Indices up to half the length form one slanted row and the rest form a
                    // second row 80 further left. With 6 sprites, i=3 gives about (-60, 40), while
                    // i=4 gives about (-160, 115), each with random jitter.
                    if (i <= m_objPos.Length / 2)
                    {
                        m_objPos[i] = new Vector2(i * 10 - 90 + Random.Range(-40, 40), 130 - i * 30 + Random.Range(-10, 10));
                    }
                    else
                    {
                        m_objPos[i] = new Vector2((i - (m_objPos.Length / 2)) * 10 - 90 + Random.Range(-40, 40) - 80, (160 - (i - (m_objPos.Length / 2)) * 30 + Random.Range(-10, 10)) - 15 );
                    }
                }
                m_moveSpeed = 3.0f;
                break;

            //雪だるま
            case TypeEnum.Sow:
                m_obj[0].SetActive(true);
                
                for (int i = 0; i < m_sow.Length; i++)
                {
                    m_sow[i].GetStateIndex(0).normalizedTime = Random.Range(0.0f, 1.0f);
                    m_sow[i].GetStateIndex(0).speed = Random.Range(0.75f,1.5f);
                }

                
                m_objPos = new Vector2[m_sow.Length];

                for (int i = 0; i < m_objPos.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        // Sprites are spaced 40 apart leftward from x=520 (i=0 at 520, i=1 at
                        // 480), and even indices sit 10 lower.
                        m_objPos[i] = new Vector2(-i * 40 + 520, -10 + Random.Range(-10, 10));
                    }
                    else
                    {
                        m_objPos[i] = new Vector2(-i * 40 + 520,             Random.Range(-10, 10));
                    }
                }

                m_moveSpeed = 5.0f;
                break;
        }

        moveDirection = _moveDirection;
        isTargetClear = false;
        

        // With both components nonzero, the vertical block runs last and zeroes the X offset. The
        // avalanche type has no vertical case, so it keeps whatever m_targetYpos already held.
        if (moveDirection.x != 0)
        {
            switch (m_type)
            {
                case TypeEnum.Avalanche:
                    m_targetXpos = 120 + Random.Range(-20f, 20f);
                    break;

                case TypeEnum.Sow:
                    m_targetXpos = 235 + Random.Range(-5f, 5f);
                    break;
            }
            m_targetYpos = 0;
        }

        if (moveDirection.y != 0)
        {
            switch (m_type)
            {
                case TypeEnum.Sow:
                    m_targetYpos = 130 + Random.Range(-5f, 5f);
                    break;
            }
            m_targetXpos = 0;
        }
    }
    private void Update()
    {
        //出ていったら画角ぬける
        if (isTargetClear)
        {
            // This drift runs before the state check below, so it continues during events and
            // loading.
            transform.position += (Vector3)moveDirection * Time.deltaTime * Maingame.I.CameraScrolllSpeed();
        }

        //イベント、ローディング、少し中断してたらめっちゃ急に動くようになるから止めておく
        if(Maingame.I.state == Maingame.StateEnum.Event ||
            Maingame.I.state == Maingame.StateEnum.Loading||
            Maingame.I.state==Maingame.StateEnum.ConfirmNextFloor)
        {
            return;
        }

        //SEの処理
        if (m_seTimer < 0)
        {
            //距離が遠いほど小さくなる音
            float d = Mathf.Max(0, 400 - Vector2.Distance(Player.I.transform.position, this.transform.position)) / 400;
            SoundManager.I.PlaySE(SELabel.chase, d);
            m_seTimer = 0.5f;
        }
        // Unscaled time keeps the sound on a real-time half-second cadence regardless of the
        // game's time scale.
        m_seTimer -= Time.unscaledDeltaTime;


        //やりたい処理：ずっとポイントがふるふる動き続ける
        if (moveDirection.x != 0)
        {
            switch (m_type)
            {
                case TypeEnum.Avalanche:
                    // At 60 fps, Time.deltaTime times 60 is 1, so this passes about one frame in
                    // five. At 30 fps the factor is 2, so it passes one frame in ten, which keeps
                    // the rate per second roughly steady.
                    if ((Random.Range(0f, 5f) * Time.deltaTime * 60f) < 1)
                    {
                        m_targetXpos = 120 + Random.Range(-20f, 20f);
                    }
                    break;

                case TypeEnum.Sow:
                    if ((Random.Range(0f, 5f) * Time.deltaTime * 60f) < 1)
                    {
                        m_targetXpos = 235 + Random.Range(-5f, 5f);
                    }
                    break;
            }
            m_targetYpos = 0;
        }

        if (moveDirection.y != 0)
        {
            switch (m_type)
            {
                case TypeEnum.Sow:
                    if ((Random.Range(0f, 5f) * Time.deltaTime * 60f) < 1)
                    {
                        m_targetYpos = 130 + Random.Range(-5f, 5f);
                    }
                    break;
            }
            m_targetXpos = 0;
        }

        if (!isTargetClear)
        {
            Vector2 v = Vector2.zero;
            if (m_isSymmetryPos)
            {
                // The target lies ahead of the camera along the direction, with an extra fifth of
                // the scroll speed added. It eases twice as fast as the normal case. For an X
                // offset of 235 and a scroll speed of 100, the point aims 255 ahead.
                v = Vector2.Lerp(transform.position, CameraController.I.transform.position + (Vector3.right * (m_targetXpos + (Maingame.I.cameraScrollSpeed / 5)) * moveDirection.x) + (Vector3.up * (m_targetYpos + (Maingame.I.cameraScrollSpeed / 5)) * moveDirection.y), Time.deltaTime * m_moveSpeed * 2);
            }
            else
            {
                // The target lies behind the camera along the direction. At 60 fps with speed 5,
                // about 8% of the gap closes each frame.
                v = Vector2.Lerp(transform.position, CameraController.I.transform.position - (Vector3.right * m_targetXpos * moveDirection.x) - (Vector3.up * m_targetYpos * moveDirection.y), Time.deltaTime * m_moveSpeed);
            }
            // Z is pinned to -200 regardless of the camera's depth.
            transform.position = new Vector3(v.x,v.y,- 200);
        }

        switch (m_type)
        {
            case TypeEnum.Avalanche:
                if ((Random.Range(0f, 5f) * Time.deltaTime * 60) < 1)
                {
                    // Shake power is 5 to 10 and lasts 0.1 to 0.2 seconds. This uses the same
                    // per-frame chance as the re-roll above.
                    CameraController.I.Shake(Random.Range(5f, 10f), Random.Range(0.1f, 0.2f));
                }

                //ポイントを瞬間的にずらす
                if ((Random.Range(0f, 3f) * Time.deltaTime * 60) < 1)
                {
                    //さらに小道具も瞬間的にずらして大きさも変える
                    for (int i = 0; i < Random.Range(5, m_objScale.Length); i++)
                    {
                        m_objScale[Random.Range(0, m_objScale.Length)] = Random.Range(0.5f, 1.0f);
                        int r = Random.Range(0, m_objPos.Length);
                        if (r <= m_objPos.Length / 2)
                        {
                            m_objPos[r] = new Vector2(r * 10 - 90 + Random.Range(-40, 40), 130 - r * 30 + Random.Range(-10, 10));
                        }
                        else
                        {
                            m_objPos[r] = new Vector2((r - (m_objPos.Length / 2)) * 10 - 90 + Random.Range(-40, 40) - 80, (160 - (r - (m_objPos.Length / 2)) * 30 + Random.Range(-10, 10)) - 15);
                        }
                    }
                }

                for (int i = 0; i < m_avalanche.Length; i++)
                {
                    // Scale and local position ease toward their targets, so each re-roll becomes
                    // a quick lurch rather than a jump.
                    m_avalanche[i].transform.localScale = Vector3.one * Mathf.Lerp(m_avalanche[i].transform.localScale.x, m_objScale[i], Time.deltaTime * 10f);
                    m_avalanche[i].transform.localPosition = Vector3.Lerp(m_avalanche[i].transform.localPosition, m_objPos[i], Time.deltaTime * 20f);
                }
                break;

            case TypeEnum.Sow:
                if ((Random.Range(0f, 5f) * Time.deltaTime * 60) < 1)
                {
                    CameraController.I.Shake(Random.Range(5f, 10f), Random.Range(0.1f, 0.2f));
                }

                // Sow positions are re-rolled every frame with ±20 jitter, wider than Init's ±10.
                // The Lerp below smooths this into a tremble.
                for (int i = 0; i < m_objPos.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        m_objPos[i] = new Vector2(-i * 40 + 520, -10 + Random.Range(-20, 20));
                    }
                    else
                    {
                        m_objPos[i] = new Vector2(-i * 40 + 520, Random.Range(-20, 20));
                    }
                }

                for (int i = 0; i < m_sow.Length; i++)
                {
                    m_sow[i].transform.localPosition = Vector3.Lerp(m_sow[i].transform.localPosition, m_objPos[i], Time.deltaTime * 20f);
                }
                break;
        }
    }
}
