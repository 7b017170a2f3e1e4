/*
 * Drives the stage select screen: a ring of stage icons that turns to the chosen stage, background
 * layers, a wandering cursor and a start button. Awake restores the last selection and the
 * cleared-stage count from ES3 save data and builds the ring. Start then reads the lap count and
 * calls ChangeStage, which redraws labels, best time, colours and decorations. PushLeft and
 * PushRight move the selection within the unlocked range and call ChangeStage. SelectStage locks
 * input, saves the choice, passes it on through GameManager.passNum and, after a short cursor
 * animation, switches to the main game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//ステージ選択クラス

public class StageSelect : MonoBehaviour
{
    //シングルトンになっている

    private static StageSelect m_I = null;		//唯一のインスタンスを保持
    /// <summary>
    /// Index of the highlighted stage, restored from and saved under the "SelectStageNum" key.
    /// </summary>
    private int m_selectStageNum = 0;           //現在選択中のステージ
    /// <summary>
    /// Read from GameManager.passNum[1] in Start and written back there on selection; it is also
    /// part of the best-time save key.
    /// </summary>
    public int m_rebirthNum = 0;                //何周目かカウント
    [SerializeField] private Text m_rebirthNumText = null;     //ステージ表記のテキスト

    [SerializeField] private GameObject m_cursor = null;       //カーソル
    [SerializeField]private RuntimeAnimatorController[] m_cursorAnimatorController = null;

    /// <summary>
    /// Index 0 holds the rest position of m_stageObjNull and index i+1 that of m_farNull[i], so at
    /// most 19 far layers fit.
    /// </summary>
    private Vector3[] m_nullInitPos = new Vector3[20];
    /// <summary>
    /// Home position that the cursor keeps steering back toward.
    /// </summary>
    private Vector3 m_cursorInitPos;

    private Vector2 m_velocity;                 //カーソルの移動速度

    [SerializeField] private GameObject m_stageObjNull = null; //ステージオブジェクトの親用ヌル
    [SerializeField] private SpriteRenderer[] m_stageSpriteRenderer = null;  //ステージオブジェクトのスプライトレンダラー
    [SerializeField] private GameObject[] m_farNull = null;    //奥にあるオブジェクトの親用ヌル

    [SerializeField] private Text m_startButtonText = null;    //ゲームスタートボタンに表示させるテキスト
    [SerializeField] private Text m_startButtonMissionText = null;    //ゲームスタートボタンに表示させるテキスト

    [SerializeField] private SpriteRenderer[] m_mountain1 = null;    //山1色用配列
    [SerializeField] private SpriteRenderer[] m_mountain2 = null;    //山2色用配列
    [SerializeField] private SpriteRenderer m_fogBase = null;    //霧BG色用配列
    [SerializeField] private Material m_fogMaterial = null;    //霧を含む必要か不要なものの色用マテリアル
    [SerializeField] private SimpleAnimation m_fogFront = null;    //前にある霧色用アニメーター

    [SerializeField] private GameObject m_leftArrow = null;
    [SerializeField] private GameObject m_rightArrow = null;

    public RectTransform m_startButton = null;
    [SerializeField] private Image m_startButtonFrame = null;
    [SerializeField] private Image m_startButtonCursor = null;
    [SerializeField] private Image m_startButtonButton = null;


    

    [SerializeField] private GameObject m_cursorDicideEffect = null;

    //ステージによって表示するか決めるオブジェクトの親用ヌル
    [SerializeField] private GameObject m_paper = null;    
    [SerializeField] private GameObject m_paperAdd = null;    
    [SerializeField] private GameObject m_cloud = null;    
    [SerializeField] private GameObject m_cloudAdd = null;
    [SerializeField] private GameObject m_snow = null;
    [SerializeField] private GameObject m_flame = null;

    [SerializeField] private GameObject m_clearStageObj = null;  //ステージクリアを表示するオブジェクト

    public GameObject debugObj = null;          //デバッグボタン

    /// <summary>
    /// Multiplier on cursor travel. It is set to 10 on a stage change and eased back toward the
    /// distance-based scale in Update.
    /// </summary>
    private float m_speed;

    /// <summary>
    /// Set once a stage is picked; it blocks further selection and stops cursor movement in Update.
    /// </summary>
    private bool isDecide;

    [SerializeField] private Toggle m_bossDebugToggle = null;

    

    /// <summary>
    /// Highest cleared stage index from the save, -1 when nothing is saved and capped at 9.
    /// </summary>
    int m_clearStage;
    [SerializeField] TextMeshProUGUI m_clearTimeText = null;

    private void Awake()
    {
        //シングルトンになる
        m_I = this;

        m_startButton.gameObject.SetActive(true);
        m_startButtonFrame.enabled = true;
        m_startButtonCursor.enabled = true;
        m_startButtonButton.enabled = true;
        m_startButton.GetComponent<Button>().interactable = true;

        // ES3 returns the default 0 when no value is saved.
        m_selectStageNum = ES3.Load("SelectStageNum", 0);

        //スカイボックスをこのステージのものにする
        GameManager.I.ChangeSkybox((int)GameManager.I.StageNumToWallType(m_selectStageNum)+1);


        //キャラクター別のカーソル
        m_cursor.GetComponent<Animator>().runtimeAnimatorController = m_cursorAnimatorController[(int)GameManager.I.useChara];
        // Stored before the random offset below, so the cursor has a home to fly back to.
        m_cursorInitPos = m_cursor.transform.localPosition;
        if (GameManager.I.useChara == Player.CharaEnum.Magician)
        {
            m_cursor.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            m_cursor.transform.rotation = Quaternion.Euler(0, 0, -90);
        }

        // The cursor spawns 100 units above its home at a random x offset and heads mostly
        // downward.
        m_cursor.transform.localPosition += new Vector3(Random.Range(-10f, 10f), 100, 0);              //カーソルの位置をランダムに
        m_velocity = new Vector2(Random.Range(-0.1f, 0.1f), -1).normalized;          //カーソルの移動速度をランダムに
        m_cursor.transform.localScale = Vector3.one;                                 //ランダムに出現する際のデフォルト演出

        debugObj.SetActive(false);


        for (int i = 0; i < m_stageSpriteRenderer.Length; i++)
        {
            //クリアしているステージ数
            m_clearStage = ES3.Load("ClearStageNum", -1);
            if (m_clearStage >= 9) { m_clearStage = 9; } //クリアステージが9を超えてしまったら元に戻す

            // Icons show for every cleared stage plus the next one, never past MAXSTAGE. With
            // nothing saved (-1), only stage 0 appears.
            if (i <= m_clearStage + 1 && i <= GameManager.MAXSTAGE)
            {
                //ステージをオブジェクトでそれぞれ作成
                m_stageSpriteRenderer[i].gameObject.SetActive(true);
                int set = i * 20;
                m_stageSpriteRenderer[i].transform.rotation = Quaternion.Euler(0, 0, -set);
                // Places icon i on a circle of radius 650 at i*20 degrees (0.0174533 converts
                // degrees to radians). For example, i=1 gives about (222, 611), rotated -20
                // degrees.
                m_stageSpriteRenderer[i].transform.localPosition = new Vector3(650 * Mathf.Sin(set * 0.0174533f), 650 * Mathf.Cos(set * 0.0174533f), 0);
            }
            else
            {
                m_stageSpriteRenderer[i].gameObject.SetActive(false);
            }
        }
        m_cursorDicideEffect.SetActive(false);


        for (int i = 0; i < m_farNull.Length; i++)
        {
            // Each far layer turns by a fraction of the stage angle that is smaller for deeper
            // layers, plus a fixed 5 degrees per layer.
            m_farNull[i].transform.rotation = Quaternion.Euler(0, 0, m_selectStageNum * 15f / (i * 4 + 4) + i * 5); //奥にあるオブジェクトの位置を調整
            m_nullInitPos[i + 1] = m_farNull[i].transform.localPosition;
        }
        m_nullInitPos[0] = m_stageObjNull.transform.localPosition;

        m_speed = 10f;
        isDecide = false;

        // Boss debug is switched off on every load, and the toggle is set to match.
        GameManager.I.isBossDebug = false;
        m_bossDebugToggle.isOn = false;

        m_clearStageObj.SetActive(false);
    }

    //何周目化のカウント
    private void Start()
    {
        // passNum[1] carries the lap count between screens.
        m_rebirthNum = (int)GameManager.I.passNum[1];

        if (m_rebirthNum == 0)
        {
            GameManager.I.ChangePostEffect((int)GameManager.PostEffectMode.Normal);
            m_rebirthNumText.gameObject.SetActive(false);
        }
        else
        {
            GameManager.I.ChangePostEffect((int)GameManager.PostEffectMode.Rebirth);
            m_rebirthNumText.gameObject.SetActive(false);
        }
        // Applies labels, colours and icon states for the restored selection.
        ChangeStage(m_selectStageNum);
    }

    //StageSelect.Iの省略

    public static StageSelect I
	{
		get
		{
			// Falls back to finding the spawned object named "StageSelect(Clone)" when Awake has
			// not yet stored the instance.
			if (!m_I) { m_I = GameObject.Find("StageSelect(Clone)").GetComponent<StageSelect>(); }
			return m_I;
		}
	}

    //メインループ
    void Update()
    {
        // Grows with the cursor's distance from home: 150 units gives 3, and anything within 50
        // units gives 1.
        float _scale = Mathf.Max(Vector2.Distance(m_cursorInitPos, m_cursor.transform.localPosition) / 50, 1);
        // The ring eases toward stage*20 degrees, undoing icon i's -i*20 placement so the selected
        // icon turns to the top.
        m_stageObjNull.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(m_stageObjNull.transform.eulerAngles.z, m_selectStageNum * 20, Time.deltaTime * 10));
        for (int i = 0; i < m_farNull.Length; i++)
        {
            // Far layers aim for stage*20/(4i+4)+5i degrees, for example 5 degrees per stage for
            // layer 0 and 2.5 for layer 1, so deeper layers turn less.
            m_farNull[i].transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(m_farNull[i].transform.eulerAngles.z, m_selectStageNum * 20f / (i * 4 + 4) + i * 5, Time.deltaTime * 10)); //選択中のステージに合わせて奥にあるオブジェクトも回転
        }

        if(!isDecide)
        {
            //カーソルを動かす
            m_cursor.transform.localPosition += (Vector3)m_velocity * Time.deltaTime * 30 * m_speed + new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f),0).normalized * Time.deltaTime * 10;
            // Turns the velocity toward home, faster the farther away the cursor is, so it wanders
            // but keeps coming back. Each step moves 30*m_speed units per second plus 10 units per
            // second of random jitter.
            m_velocity = Vector2.Lerp(m_velocity, (m_cursorInitPos - m_cursor.transform.localPosition).normalized, Time.deltaTime * 2 * _scale).normalized;
            // m_speed eases toward _scale, so the burst of 10 after a stage change fades out.
            m_speed = Mathf.Lerp(m_speed, _scale, Time.deltaTime * 3);
        }

        for (int i = 0; i < m_farNull.Length; i++)
        {
            // Layers shake by up to 1/(i+1) units around their stored rest positions. The offset
            // never builds up, because it is rebuilt from m_nullInitPos every frame.
            m_farNull[i].transform.localPosition = m_nullInitPos[i + 1] + new Vector3(Random.Range(-1f, 1f) / (i + 1), Random.Range(-1f, 1f) / (i + 1),0);
        }
        m_stageObjNull.transform.localPosition = m_nullInitPos[0] + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f),0);

        // The object moves down 300 units per second, and the camera is moved to its position
        // every frame.
        transform.position += Vector3.down * Time.deltaTime * 300;
        CameraController.I.Move(transform.position, 0);
    }

    /// <summary>
    /// Rebuilds every stage-dependent view. The skybox and start button labels read
    /// m_selectStageNum rather than _stageNum, so callers pass that field.
    /// </summary>
    public void ChangeStage(int _stageNum)
    {
        //ステージのオブジェクトに合わせて色を変える
        SoundManager.I.PlaySE(SELabel.moveJoystick, 1, 0);
        GameManager.I.ChangeSkybox((int)GameManager.I.StageNumToWallType(m_selectStageNum) + 1);
        
        m_startButtonText.text = LocalizationManager.I.GetLocalizedString("SelectStage" + GameManager.I.StageNumToWallType(m_selectStageNum));
        m_startButtonMissionText.text = string.Format(LocalizationManager.I.GetLocalizedString("SelectStageMission"), StringWidthConverter.ConvertToFullWidth((m_selectStageNum + 1).ToString()));

        // The best time is saved per lap and stage under "clearTime{lap}_{stage}", and -1 when
        // absent blanks the text. For example, 125.5 seconds shows as "2:5.50", because the
        // seconds are not zero-padded.
        float clearTime = ES3.Load("clearTime" + m_rebirthNum.ToString() + "_" + _stageNum.ToString(), -1.0f);
        if (clearTime > 0.0f)
        {
            m_clearTimeText.text = LocalizationManager.I.GetLocalizedString("BestTime") + " " + Mathf.FloorToInt(clearTime / 60).ToString("D") + ":" + (clearTime % 60).ToString("F2");
        }
        else
        {
            m_clearTimeText.text = "";
        }


        // Every decoration is hidden and the fog speed reset first, so only those the switch
        // enables remain.
        m_paper.SetActive(false);
        m_paperAdd.SetActive(false);
        m_cloud.SetActive(false);
        m_cloudAdd.SetActive(false);
        m_snow.SetActive(false);
        m_flame.SetActive(false);
        m_fogFront.GetStateIndex(0).speed = 1;

        // The cleared marker shows for stages up to m_clearStage.
        m_clearStageObj.SetActive(_stageNum <= m_clearStage);

        //色をデフォルトにセット
        Color topColor = new Color(0.12f, 0.12f, 0.14f);
        Color groundColor = new Color(0.19f, 0.22f, 0.28f);
        Color grass1 = new Color(0.15f, 0.2f, 0.2f);
        Color grass2 = new Color(0.35f, 0.66f, 0.66f,0.6f);


        Wall.TypeEnum type = GameManager.I.StageNumToWallType(_stageNum);
        switch (type)
        {
            case Wall.TypeEnum.BaseNight:
                topColor = new Color(0.12f, 0.12f, 0.14f);
                groundColor = new Color(0.19f, 0.22f, 0.28f);
                grass1 = new Color(0.15f, 0.2f, 0.2f);
                grass2 = new Color(0.0f, 0.8f, 1.00f, 0.5f);
                m_paper.SetActive(true);
                m_cloud.SetActive(true);
                break;

            case Wall.TypeEnum.CastleNight:
                topColor = new Color(0.1f, 0.07f, 0.18f);
                groundColor = new Color(0.24f, 0.17f, 0.38f);
                grass1 = new Color(0.17f, 0.15f, 0.2f);
                grass2 = new Color(0.6f, 0, 1.0f,0.5f);
                m_paper.SetActive(true);
                m_cloud.SetActive(true);
                break;

            case Wall.TypeEnum.CastleSunset:
                topColor = new Color(0.11f, 0.01f, 0.03f);
                groundColor = new Color(0.2f, 0.03f, 0.1f);
                grass1 = new Color(0.35f, 0.1f, 0.1f);
                grass2 = new Color(1.0f, 0.65f, 0,0.5f);
                m_paper.SetActive(true);
                m_cloud.SetActive(true);
                m_flame.SetActive(true);
                break;

            case Wall.TypeEnum.BaseSnow:
                topColor = new Color(0.12f, 0.12f, 0.14f);
                groundColor = new Color(0.19f, 0.22f, 0.28f);
                grass1 = new Color(0.1f, 0.15f, 0.3f, 1.00f);
                grass2 = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                m_paper.SetActive(true);
                m_cloud.SetActive(true);
                m_snow.SetActive(true);
                break;

            case Wall.TypeEnum.Cave:
                topColor = new Color(0.12f, 0.14f, 0.12f);
                groundColor = new Color(0.19f, 0.28f, 0.22f);
                grass1 = new Color(0.2f, 0.3f, 0.2f, 1.00f);
                grass2 = new Color(0.4f, 1.0f, 0.5f, 0.6f);
                m_paper.SetActive(true);
                m_cloud.SetActive(true);
                break;
        
            case Wall.TypeEnum.Wind:
                topColor = new Color(0.12f, 0.14f, 0.12f);
                groundColor = new Color(0.19f, 0.28f, 0.22f);
                grass1 = new Color(0.0f, 0.0f, 0.0f, 1.00f);
                grass2 = new Color(1.0f, 1.0f, 1.0f, 0.75f);
                m_paper.SetActive(true);
                m_paperAdd.SetActive(true);
                m_cloud.SetActive(true);
                m_cloudAdd.SetActive(true);
                // The Wind type plays the front fog animation four times faster.
                m_fogFront.GetStateIndex(0).speed = 4;
                break;

            case Wall.TypeEnum.Mist:
                topColor = new Color(0.12f, 0.14f, 0.12f);
                groundColor = new Color(0.19f, 0.28f, 0.22f);
                grass1 = new Color(0.5f, 0.5f, 0.5f, 1.00f);
                grass2 = new Color(1.0f, 1.0f, 1.0f, 1.00f);
                m_paper.SetActive(true);
                m_cloud.SetActive(true);
                break;
        }

        for(int i = 0; i < m_mountain1.Length; i++)
        {
            m_mountain1[i].color = topColor;
        }
        for (int i = 0; i < m_mountain2.Length; i++)
        {
            m_mountain2[i].color = groundColor;
        }
        m_fogBase.color = grass1;
        // Sets the colour on the material itself, so every renderer sharing that material changes.
        m_fogMaterial.color = grass2;

        for (int i = 0; i < m_stageSpriteRenderer.Length; i++)
        {
            // The selected icon plays its "on" animation at z 0, and every other icon plays "off"
            // at z 1.
            if (i == _stageNum)
            {
                m_stageSpriteRenderer[i].GetComponent<Animator>().Play("stageObjOn",0,0);
                m_stageSpriteRenderer[i].transform.localPosition = new Vector3(m_stageSpriteRenderer[i].transform.localPosition.x, m_stageSpriteRenderer[i].transform.localPosition.y, 0);
            }
            else
            {
                m_stageSpriteRenderer[i].GetComponent<Animator>().Play("stageObjOff", 0, 0);
                m_stageSpriteRenderer[i].transform.localPosition = new Vector3(m_stageSpriteRenderer[i].transform.localPosition.x, m_stageSpriteRenderer[i].transform.localPosition.y, 1);
            }
        }


        

        //左右矢印の表示、非表示
        if (_stageNum == 0)
        {
            m_leftArrow.SetActive(false);
        }
        else
        {
            m_leftArrow.SetActive(true);
        }
        // These conditions match PushRight's upper bound, so the arrow hides exactly when no
        // further stage can be reached.
        if (_stageNum < m_clearStage + 1 && _stageNum < GameManager.MAXSTAGE)
        {
            m_rightArrow.SetActive(true);
        }
        else
        {
            m_rightArrow.SetActive(false);
        }
        m_leftArrow.GetComponent<Animator>().CrossFade("arrow", 0.1f, 0, 0);
        m_rightArrow.GetComponent<Animator>().CrossFade("arrow", 0.1f, 0, 0);

        StartCoroutine(ChangeButton());
        CameraController.I.Shake(20, 0.2f);
    }

    public void SelectStage()
    {
        // Only the first selection counts, because isDecide is cleared again only when Awake runs.
        if(isDecide)
        {
            return;
        }
        SoundManager.I.PlaySE(SELabel.push, 1, 0);
        isDecide = true;
        m_startButton.GetComponent<Button>().interactable = false;
        m_startButtonFrame.enabled = false;
        m_startButtonCursor.enabled = false;
        m_startButtonButton.enabled = false;

        StartCoroutine(SelectStageIEnumerator());
        m_leftArrow.SetActive(false);
        m_rightArrow.SetActive(false);

        // Stage and lap are handed to the main game through GameManager.passNum[0] and passNum[1].
        ES3.Save("SelectStageNum", m_selectStageNum);
        GameManager.I.passNum[0] = m_selectStageNum;
        GameManager.I.passNum[1] = m_rebirthNum;

        CameraController.I.Shake(20, 0.1f);

        m_cursor.GetComponent<Animator>().Play("cursorDecide", 0, 0);
        m_cursor.transform.rotation = Quaternion.Euler(0, 0, 0);
        m_cursorDicideEffect.SetActive(true);
    }

    IEnumerator SelectStageIEnumerator()
    {
        float _timer = 0;
        float _scale = 1;
        Vector3 _startPos = m_cursor.transform.localPosition;
        // Runs for about one second. Progress t^4*1.5, capped at 1, is full at t≈0.9, so the
        // cursor shrinks to nothing and reaches (0, -135) mostly near the end while the label
        // stretches to 1.25 by 1.125.
        while(_timer < 1)
        {
            m_cursor.transform.localScale = Vector3.one * Mathf.Lerp(_scale, 0, Mathf.Min(Mathf.Pow(_timer, 4) * 1.5f, 1));
            m_cursor.transform.localPosition = Vector3.Lerp(_startPos,new Vector3(0f,-135,0), Mathf.Min(Mathf.Pow(_timer, 4) * 1.5f, 1));
            m_startButtonText.transform.localScale = new Vector3(_timer / 4 + 1, _timer / 8 + 1, 1);
            _timer += Time.deltaTime;
            yield return null;
        }
        GameManager.I.ScreenChange(GameManager.ScreenEnum.Maingame);
    }

    public void PushLeft()
    {
        m_selectStageNum--;
        // Below stage 0 the index is put back and nothing else happens: no sound and no redraw.
        if (m_selectStageNum < 0) 
        { 
            m_selectStageNum = 0; 
            return;
        }

        //カーソルを動かす
        m_velocity = -Vector2.right;
        m_speed = 10;

        ChangeStage(m_selectStageNum); 
    }

    public void PushRight()
    {
        m_selectStageNum++;
        // The upper bound is the next uncleared stage or MAXSTAGE, whichever is lower. For
        // example, with stage 2 cleared, the highest reachable stage is 3.
        if (m_selectStageNum > m_clearStage + 1 || m_selectStageNum > GameManager.MAXSTAGE) 
        { 
            m_selectStageNum = Mathf.Min(m_clearStage + 1,GameManager.MAXSTAGE);
            return;
        }

        //カーソルを動かす
        m_velocity = Vector2.right;
        m_speed = 10;

        ChangeStage(m_selectStageNum);
    }

    IEnumerator ChangeButton()
    {
        m_startButton.GetComponent<Button>().interactable = false;
        // Slides the button left toward -600 until it passes -400, jumps it to +600, then slides
        // it in until it is within 1 unit of 0. The button stays non-interactable until it snaps
        // to 0.
        while(m_startButton.transform.localPosition.x > -400)
        {
            m_startButton.anchoredPosition3D = new Vector3(Mathf.Lerp(m_startButton.anchoredPosition3D.x, -600, Time.deltaTime * 20), m_startButton.anchoredPosition3D.y, 0);
            yield return null;
        }
        m_startButton.anchoredPosition3D = new Vector3(600, m_startButton.anchoredPosition3D.y, 0);
        while (m_startButton.anchoredPosition3D.x > 1)
        {
            m_startButton.anchoredPosition3D = new Vector3(Mathf.Lerp(m_startButton.anchoredPosition3D.x, 0, Time.deltaTime * 20), m_startButton.anchoredPosition3D.y, 0);
            yield return null;
        }
        m_startButton.GetComponent<Button>().interactable = true;
        m_startButton.anchoredPosition3D = new Vector3(0, m_startButton.anchoredPosition3D.y ,0);
    }

    public void PushBossDebug()
    {
        SoundManager.I.PlaySE(SELabel.push, 1, 0);
        GameManager.I.isBossDebug = m_bossDebugToggle.isOn;
    }

    public void PushStageDebug()
    {
        SoundManager.I.PlaySE(SELabel.push, 1, 0);
        // Marks every stage as cleared, then reruns Awake and Start to rebuild the screen; Awake
        // caps the loaded value at 9.
        ES3.Save("ClearStageNum", GameManager.MAXSTAGE);
        Awake();
        Start();
    }
}
