/*
 * Shows a damage value as digit sprites that hop up, fall, and then burst into pieces. Damage
 * fills in the digits and starts the motion. MasterMove moves the whole object until it drops 30
 * units below its start, then starts a PartsMove for each displayed sprite. Each PartsMove
 * decrements m_partsNum and deactivates the object when it reaches zero. In m_number, the first
 * half before the last two holds front sprites, the second half holds back sprites for the same
 * digits, and the final two are extras used only for critical hits.
 */
using System.Collections;
using UnityEngine;

public class DamageNumber : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] m_number;

    [SerializeField]
    private Sprite[] m_sprite;

    //桁数
    private int m_numLength;

    //数字の桁ごとのオフセット
    private const int NUMBEROFFSET = 7;

    //各桁の数字（一の位から順に格納）
    int[] m_damage = new int[8];

    Vector2 m_velocityMaster;       //A地点からの全体の速度
    Vector2[] m_velocity = new Vector2[18];

    private int m_partsNum;         //パーツの数

    private int m_isCritical;

    [SerializeField]
    private SimpleAnimation m_simpleAnimation;

    public void Damage(int _damage, int _isCritical, Color _color)
    {
        m_isCritical = _isCritical;

        // Caps the value at eight digits, the size of m_damage.
        if (_damage > 99999999)
        {
            _damage = 99999999;
        }

        this.gameObject.SetActive(true);

        //桁数分の長さ
        m_numLength = 1;

        // For 1234 the loop sees 1234, 123, 12 and 1, giving 4 digits and m_partsNum 8, which is
        // two sprites per digit.
        for (int i = _damage; i >= 10; i /= 10)
        {
            m_numLength++;
        }
        m_partsNum = m_numLength * 2;

        int loopValue = _damage;

        //一の位から順に各桁の数字を格納する
        for (int i = 0; i < m_numLength; i++)
        {
            // 1234 is stored as 4, 3, 2, 1.
            m_damage[i] = loopValue % 10;
            loopValue /= 10;
        }

        // This uses integer division. Four digits give 4/2*7 = 14, and the even-digit shift of
        // -7/2 = -3 gives 11. The digits then sit at 11, 4, -3 and -10, with the ones digit
        // rightmost.
        Vector3 startPos = new Vector3(m_numLength / 2 * NUMBEROFFSET, 0, 0);

        //桁数が偶数の場合は、中央揃えになるように調整する
        if ((m_numLength % 2) == 0)
        {
            startPos += new Vector3(-NUMBEROFFSET / 2, 0, 0);
        }



        //for文でダメージを表示する
        for (int i = 0; i < m_number.Length - 2; i++)
        {
            int num = 0;   //何桁目かを表す
            bool frontSprite = true;
            // Indices in the first half map to front sprites of digit i. The later ones reuse the
            // same digit positions for back sprites.
            if (i < m_number.Length / 2)
            {
                num = i;
            }
            else
            {
                num = i - m_number.Length / 2;
                frontSprite = false;
            }

            //桁数がそこまで無い場合は飛ばす
            if (num < m_numLength)
            {
                //数字を表示する
                m_number[i].enabled = true;
                //色を変更する
                m_number[i].color = _color;

                //数字の位置を調整する
                m_number[i].transform.localPosition = startPos + new Vector3(-NUMBEROFFSET * num, 0, 0);

                //裏表どっちを表示させるか
                if (frontSprite)
                {
                    m_number[i].sprite = m_sprite[m_damage[num]];
                }
                else
                {
                    // Back-side digit images are stored in the second half of m_sprite, offset by
                    // half its length.
                    m_number[i].sprite = m_sprite[m_damage[num] + m_sprite.Length / 2];
                }
            }
            else
            {
                //数字を非表示にする
                m_number[i].enabled = false;
            }
        }

        // 演出の変更
        int animNum = 0;
        // Value 2 plays the third animation with no digits and never starts the part scatter, so
        // m_partsNum never reaches zero and Death deactivates the object when its timer ends.
        if (m_isCritical == 2)
        {
            m_simpleAnimation.GetStateIndex(2).normalizedTime = 0;
            m_simpleAnimation.PlayIndex(2);
            //数字を全部非表示にする
            for (int i = 0; i < m_number.Length; i++)
            {
                m_number[i].enabled = false;
            }
            m_velocityMaster = Vector2.zero;
            animNum = 2;
            StartCoroutine(Death());
        }
        else
        {
            if (m_isCritical == 1)
            {
                // A critical hit shows the two extra sprites just below the digits and gives a
                // stronger upward launch (200 against 150).
                m_number[m_number.Length - 2].enabled = true;
                m_number[m_number.Length - 1].enabled = true;

                m_simpleAnimation.GetStateIndex(1).normalizedTime = 0;
                m_simpleAnimation.PlayIndex(1);

                m_number[m_number.Length - 2].transform.localPosition = new Vector3(0, -10, 0);
                m_number[m_number.Length - 1].transform.localPosition = new Vector3(0, -10, 0);
                //Aからの速度を決める
                m_velocityMaster = new Vector2(Random.Range(-40, 40), 200);
                animNum = 1;
            }
            else
            {
                m_number[m_number.Length - 2].enabled = false;
                m_number[m_number.Length - 1].enabled = false;

                m_simpleAnimation.GetStateIndex(0).normalizedTime = 0;
                m_simpleAnimation.PlayIndex(0);

                //Aからの速度を決める
                m_velocityMaster = new Vector2(Random.Range(-40, 40), 150);
            }

            // The starting height is passed in so MasterMove knows where the 30-unit drop ends.
            StartCoroutine(MasterMove(transform.position.y, animNum));
        }
    }

    IEnumerator MasterMove(float _startY, int _animNum)
    {
        //Updateが一度走ってからの方が見た目がいいのです
        yield return null;

        //自身の移動
        while (transform.position.y > _startY - 30)
        {
            // This is simple Euler motion under a gravity of 300. At an initial speed of 150, the
            // object peaks about 37 units up after 0.5 s and passes 30 below its start after about
            // 1.2 s.
            transform.position += (Vector3)m_velocityMaster * Time.unscaledDeltaTime;
            m_velocityMaster += new Vector2(0, -300 * Time.unscaledDeltaTime);
            // The animation is advanced by hand in real time, matching the unscaled movement.
            m_simpleAnimation.GetStateIndex(_animNum).time += Time.unscaledDeltaTime;

            yield return null;
        }

        //パーツの移動
        //AからBへの移動
        for (int i = 0; i < m_number.Length - 2; i++)
        {
            int num = 0;   //何桁目かを表す
            bool frontSprite = true;
            if (i < m_number.Length / 2)
            {
                num = i;
            }
            else
            {
                num = i - m_number.Length / 2;
                frontSprite = false;
            }

            if (num < m_numLength)
            {
                if (frontSprite)
                {
                    // Front pieces burst left and back pieces burst right. Both get a strong
                    // upward kick on top of the current velocity.
                    m_velocity[i] = m_velocityMaster + new Vector2(Random.Range(-400, -200), Random.Range(400, 800));
                }
                else
                {
                    m_velocity[i] = m_velocityMaster + new Vector2(Random.Range(400, 200), Random.Range(400, 800));
                }

                StartCoroutine(PartsMove(i));
            }
        }

        if (m_isCritical == 1)
        {
            m_velocity[m_number.Length - 2] = m_velocityMaster + new Vector2(Random.Range(-400, -200), Random.Range(400, 800));
            m_velocity[m_number.Length - 1] = m_velocityMaster + new Vector2(Random.Range(400, 200), Random.Range(400, 800));
            StartCoroutine(PartsMove(m_number.Length - 2));
            StartCoroutine(PartsMove(m_number.Length - 1));
        }
    }

    //各パーツの移動
    IEnumerator PartsMove(int _num)
    {
        // Each piece flies under a gravity of 1000 for 0.2 to 0.4 real seconds and is then hidden.
        float timer = Random.Range(0.2f, 0.4f);

        while (timer > 0)
        {
            m_number[_num].transform.position += (Vector3)m_velocity[_num] * Time.unscaledDeltaTime;
            m_velocity[_num] += new Vector2(0, -1000 * Time.unscaledDeltaTime);
            timer -= Time.unscaledDeltaTime;

            yield return null;
        }

        m_number[_num].enabled = false;
        // The last piece to finish deactivates the whole object, so it can be shown again through
        // Damage.
        m_partsNum--;

        if (m_partsNum <= 0)
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The animation advances on unscaled time, but the 2-second timer counts scaled time, so its
    /// real length follows Time.timeScale.
    /// </summary>
    IEnumerator Death()
    {
        float timer = 2.0f;

        while (timer > 0)
        {
            m_simpleAnimation.GetStateIndex(2).time += Time.unscaledDeltaTime;
            timer -= Time.deltaTime;

            yield return null;
        }

        this.gameObject.SetActive(false);
    }
}
