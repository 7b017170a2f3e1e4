/*
 * Keeps a pool of ten SimpleAnimation copies of one template and plays tutorial animations on them
 * at given spots. ReserveObj must run first, because until then the pool slots are null.
 * SetSpecialObj shifts the requested type by language and input and takes the first inactive copy.
 * It then randomizes that copy's playback and changes its culling one frame later. EraceAllObj
 * deactivates every copy, which frees them all for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialObjManager : MonoBehaviour
{
    /// <summary>
    /// The enum holds four blocks of eight in a fixed order. SetSpecialObj picks a block by adding
    /// 8 and 16 and passes the result to PlayIndex as an int, so this order must match the
    /// template's state indices.
    /// </summary>
    public enum TypeEnum
    {
        Tutorial0,
        Tutorial1,
        Tutorial2,
        Tutorial3,
        Tutorial4,
        Tutorial5,
        Tutorial6,
        Tutorial7,

        Tutorial0E,
        Tutorial1E,
        Tutorial2E,
        Tutorial3E,
        Tutorial4E,
        Tutorial5E,
        Tutorial6E,
        Tutorial7E,

        TutorialJoy0,
        TutorialJoy1,
        TutorialJoy2,
        TutorialJoy3,
        TutorialJoy4,
        TutorialJoy5,
        TutorialJoy6,
        TutorialJoy7,

        TutorialJoy0E,
        TutorialJoy1E,
        TutorialJoy2E,
        TutorialJoy3E,
        TutorialJoy4E,
        TutorialJoy5E,
        TutorialJoy6E,
        TutorialJoy7E


    }

    static SpecialObjManager m_I;

    [SerializeField] SimpleAnimation m_objOriginal;

    SimpleAnimation[] m_obj = new SimpleAnimation[10];

    public static SpecialObjManager I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("SpecialObjManager").GetComponent<SpecialObjManager>();
            }
            return m_I;
        }
    }

    void Awake()
    {
        m_I = this;
    }

    public void ReserveObj()
    {
        // A filled first slot means the pool was already built, so repeat calls do nothing.
        if(m_obj[0] != null)
        {
            return;
        }

        for(int lp = 0; lp < m_obj.Length; lp++)
        {
            m_obj[lp] = Object.Instantiate(m_objOriginal);
            m_obj[lp].transform.parent = transform;
            m_obj[lp].gameObject.SetActive(false);
        }
    }

    /// <param name="_pos"></param> <param name="_angle"></param> <param name="_type"></param>
    public void SetSpecialObj(Vector2 _pos, float _angle, TypeEnum _type)
    {
        const float posz = -110;

        if(GameManager.I.language == GameManager.languageEnum.Japanese)
        {
            // Callers pass one of the first eight values. For example, Tutorial3 with Japanese and
            // no mouse input becomes 3 + 8 + 16 = 27, which is TutorialJoy3E.
            _type += 8;
        }
        if (!GameManager.ISMOUSEINPUT)
        {
            _type += 16;
        }

        for(int lp = 0; lp < m_obj.Length; lp++)
        {
            //使われていなかったら使用する
            if (!m_obj[lp].gameObject.activeSelf)
            {
                m_obj[lp].gameObject.SetActive(true);
                m_obj[lp].gameObject.transform.position = new Vector3(_pos.x, _pos.y, posz);

                //speedを変えることによって生成したときのタイミングをその都度変える
                m_obj[lp].GetStateIndex((int)_type).speed = Random.Range(0.75f, 1.5f);
                //ついでに始めのアニメーションのタイミングを変更する
                m_obj[lp].GetStateIndex((int)_type).normalizedTime = Random.Range(0.0f, 1.0f);
                m_obj[lp].PlayIndex((int)_type);
                //更新処理を取り合えず頻繁に更新しておく
                m_obj[lp].cullingMode = AnimatorCullingMode.AlwaysAnimate;
                m_obj[lp].transform.rotation = Quaternion.Euler(0.0f, 0.0f, _angle);

                StartCoroutine(DelayCullingAnimation(lp));
                break;
            }
        }
    }

    /// <summary>
    /// cullingModeを変更するのに
    /// 1ループしなければ次のグリットで不具合を起こす
    /// </summary>
    /// <param name="_num"></param>
    /// <returns></returns>
    IEnumerator DelayCullingAnimation(int _num)
    {
        yield return null;
        m_obj[_num].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullCompletely;
    }

    public void EraceAllObj()
    {
        // Deactivated copies count as free again in SetSpecialObj. Like SetSpecialObj, this needs
        // ReserveObj to have filled the pool.
        for(int lp = 0; lp < m_obj.Length; lp++)
        {
            m_obj[lp].gameObject.SetActive(false);
        }
    }
}
