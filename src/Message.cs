/*
 * Shows short on-screen messages in three slots and queues any that cannot show yet. StartMessage
 * puts a message in the first free slot when the spacing timer has run out and nothing is queued
 * ahead of it. Otherwise it stores the message in a 20-entry queue and starts a WaitMessage
 * coroutine. Each waiter polls until a slot is free and the timer has expired, moves the first
 * queued message to the queue front, and shows it through StartMessage. CheckEndMessage frees a
 * slot after its display time, and EndAllMessage clears the queue and every slot at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//メッセージクラス

public class Message : MonoBehaviour
{
    public static Message I;

    /// <summary>
    /// Slot i shows m_text[i] inside m_animator[i], and m_isEnd[i] records whether that slot is
    /// free, so these arrays are indexed in parallel.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] m_text = null;  //テキスト
    [SerializeField] private Animator[] m_animator = null;     //エフェクト
    /// <summary>
    /// Waiting queue of up to 20 messages, where a null entry is free; m_isLong holds the matching
    /// duration flag at the same index.
    /// </summary>
    private string[] m_message = new string[20];
    private bool[] m_isLong = new bool[20];   //長さが長いかどうか

    /// <summary>
    /// True means the slot is free. The length of three sets how many messages can show at once.
    /// </summary>
    private bool[] m_isEnd = new bool[3];     //表示が終了歌
    /// <summary>
    /// Counts down every frame and may go negative. A new message starts only once it is below
    /// zero, so consecutive messages start at least 0.3 seconds apart.
    /// </summary>
    private float m_waitTimer;                //表示する間隔の制御用タイマー
    private int m_num;                        //表示するメッセージの個数
    private void Awake()
    {
        I = this;
        for (int i = 0; i < m_text.Length; i++)
        {
            //アニメーターをfalsedに
            m_animator[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_isEnd.Length; i++)
        {
            // All slots start free, so the first StartMessage can show at once.
            m_isEnd[i] = true;
        }
    }

    private void Update()
    {
        m_waitTimer -= Time.deltaTime;
    }

    //メッセージの表示開始
    //_string : 表示するメッセージの文章
    //_isLong : 表示時間が長いかどうか
    //_isWhite : 白色かどうか
    //_isWait : _stringがnullだった場合元から表示されている文字を更新させるかどうか
    public void StartMessage(string _string = null, bool _isLong = false, bool _isWhite = false, bool _isWait = false)
    {
        string _nextString = _string;

        //表示していないのがあるなら次はそれを表示させ、_stringからnullになる
        int _num = -1;
        // Picks the lowest-numbered free slot; _num stays -1 while every slot is showing.
        for (int i = 0; i < m_isEnd.Length; i++)
        {
            if(m_isEnd[i])
            {
                _num = i;
                break;
            } 
        }

        // Becomes true when the queue already holds a message. A later call without _isWait is
        // then queued behind it instead of jumping ahead.
        bool _isAdd = false;

        //次に糊井メッセージがあるかどうか
        for (int i = 0; i < m_message.Length - 1; i++)
        {
            if (m_message[i] != null)
            {
                _isAdd = true;
                break;
            }
        }

        //表示されていないメッセージがあるかつ、次のメッセージを流してから少し時間が経ったか、それぞれが同じ時間だけ止まると表示が不自然になるから追加
        if (_num >= 0 && m_waitTimer < 0 && (!_isAdd || _isWait))
        {
            //そのメッセージを表示開始
            m_animator[_num].gameObject.SetActive(true);
            // White background at 30% alpha, otherwise black at 20% alpha.
            if (_isWhite) { m_animator[_num].GetComponent<Image>().color = new Color(1, 1, 1, 0.3f); }
            else { m_animator[_num].GetComponent<Image>().color = new Color(0, 0, 0, 0.2f); }
            m_text[_num].text = _nextString;
            if (_isLong) { m_animator[_num].Play("messageLong", 0, 0); }
            else { m_animator[_num].Play("message", 0, 0); }
            // Frees this slot after 10 seconds for long messages or after 2 seconds otherwise.
            StartCoroutine(CheckEndMessage(_num, _isLong));

            //次に流すメッセージを少し止める
            m_waitTimer = 0.3f;

            //メッセージを表示した
            m_isEnd[_num] = false;

        }
        else
        {
            //追記が不要ならば配列に入れておく
            for (int i = 0; i < m_message.Length; i++)
            {
                // Stores the message in the first free queue entry. If all 20 entries are taken,
                // the message is dropped and no waiter starts; otherwise one waiter is started per
                // queued message.
                if (m_message[i] == null)
                {
                    m_message[i] = _nextString;
                    m_isLong[i] = _isLong;
                    StartCoroutine(WaitMessage(_isWhite));   //ずっと待った状態で非表示になったメッセージを表示させるためにあるか確認
                    break;
                }
            }
        }
    }

    //メッセージの追記
    private IEnumerator WaitMessage(bool _isWhite)
    {
        // Each coroutine shows one queued message. It polls once per frame until the spacing timer
        // is no longer positive and a slot is free.
        bool _end = false;

        m_num++;        //表示数を１つ増やす
        while(!_end)
        {
            //表示していないメッセージが出現するか、次のメッセージを待つ時間が待ったら表示
            int _num = -1;
            while (m_waitTimer > 0 || _num < 0)
            {
                yield return null;
                _num = -1;
                for (int i = 0; i < m_isEnd.Length; i++)
                {
                    if (m_isEnd[i])
                    {
                        _num = i;
                        break;
                    }
                }
            }

            //新しく表示するメッセージがあるか確認
            bool _isString = false;
            for (int i = 0; i < m_message.Length; i++)
            {
                if (m_message[i] != null)
                {
                    _isString = true;
                    break;
                }
            }

            if (_isString)
            {
                //そのメッセージを表示するために次のメッセージに移動してからその次のメッセージは調べない
                int _loopNum = 0;
                // Shifts the queue left until index 0 holds a message, at most 20 times. For
                // example, [null, null, "A", ...] moves "A" to index 0 after two shifts.
                while (m_message[0] == null && _loopNum < m_message.Length)
                {
                    for (int j = 0; j < m_message.Length - 1; j++)
                    {
                        m_message[j] = m_message[j + 1];
                        m_isLong[j] = m_isLong[j + 1];
                    }
                    m_message[m_message.Length - 1] = null;
                    _loopNum++;
                }
                // _isWait true lets this call skip the queued-message check, because the message
                // being shown is the queued one.
                StartMessage(m_message[0], m_isLong[0], _isWhite, true);
                m_message[0] = null;
                _loopNum = 0;
                // Compacts again so the next queued message sits at index 0 for the following
                // waiter. With an empty queue it runs all 20 shifts and stops.
                while (m_message[0] == null && _loopNum < m_message.Length)
                {
                    for (int j = 0; j < m_message.Length - 1; j++)
                    {
                        m_message[j] = m_message[j + 1];
                        m_isLong[j] = m_isLong[j + 1];
                    }
                    m_message[m_message.Length - 1] = null;
                    _loopNum++;
                }
                _end = true;
            }
            else
            {
                _end = true;
            }
        }
    }
    //メッセージを最後まで表示させて非表示にする
    private IEnumerator CheckEndMessage(int _num, bool _isLong)
    {
        // The duration counts in unscaled time, so it still runs out while Time.timeScale is zero;
        // it ends early once the main game reaches its loading state.
        float _time = 0;
        if (_isLong) { _time = 10; }
        else { _time = 2; }

        while (_time > 0)
        {
            //指定した時間だけ表示
            _time -= Time.unscaledDeltaTime;
            //ロード画面になったらメッセージを消す
            if (GameManager.I.CheckMainGame() && Maingame.I.state == Maingame.StateEnum.Loading) { _time = -1; }
            yield return null;
        }
        // Marks the slot free for StartMessage and WaitMessage, which search m_isEnd, and hides
        // it.
        m_isEnd[_num] = true;
        m_animator[_num].gameObject.SetActive(false);
    }

    //全てのメッセージ表示の中止
    public void EndAllMessage()
    {
        // Empties the queue so waiting coroutines find nothing to show, then frees and hides every
        // slot.
        for (int i = 0; i < m_message.Length; i++)
        {
            m_message[i] = null;
        }
        for (int i = 0; i < m_isEnd.Length; i++)
        {
            m_isEnd[i] = true;
        }
        for (int i = 0; i < m_animator.Length; i++)
        {
            m_animator[i].gameObject.SetActive(false);
        }
    }
}
