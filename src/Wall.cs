/*
 * Builds one tile of a stage's walls: picks a wall sprite from an open-direction bitmask and a
 * visual type, and may add a randomly placed and flipped decoration sprite. It then asks
 * BGObjManager to place background and breakable objects along each open direction. The placed
 * objects are kept in m_bgObj and m_breakObj so Erace and EraceObj can hide them and clear the
 * lists before the tile is reused. Init builds a normal tile and InitSpecial a special one; both
 * read the current stage's wall type from GameManager and Maingame, which can differ from the type
 * passed to Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wall : MonoBehaviour
{
    [SerializeField] private Sprite[] m_wallSprite = null;
    [SerializeField] private Sprite[] m_specialSprite = null;
    [SerializeField] private SpriteRenderer m_spriteRenderer = null;
    [SerializeField] private GameObject m_specialCollider = null;

    [SerializeField] private Sprite[] m_addSprite = null;
    [SerializeField] private SpriteRenderer m_addSpriteRenderer = null;

    /// <summary>
    /// Objects placed by Init along the open directions; clearing the tile only deactivates them,
    /// it does not destroy them.
    /// </summary>
    public List<BGObj> m_bgObj = new List<BGObj>();
    public List<BreakObj> m_breakObj = new List<BreakObj>();

    [SerializeField] private GameObject m_minimap = null;
    [SerializeField] private GameObject m_rainDrop = null;

    /// <summary>
    /// Index 0 is used for normal tiles and index 1 for tiles whose road is hidden, so the array
    /// needs at least two entries.
    /// </summary>
    [SerializeField] private Material[] m_material = null;

    public enum TypeEnum
    {
        BaseNight,
        BaseSunset,
        BaseRain,
        CastleNight,
        CastleSunset,
        CastleRain,
        BaseSnow,
        Cave,
        Well,
        Wind,
        Mist,
        Water
    }

    /// <summary>
    /// _wallNum is a 4-bit mask of open directions (0 to 15); _wallNum2 is only read to decide
    /// isBurnoutSee; a positive _waterDepth shortens object rows on Water stages. Erace runs first
    /// so objects from the last use are hidden before new ones are added.
    /// </summary>
    public void Init(int _wallNum, TypeEnum _type, int _wallNum2, int _waterDepth = 0, bool _isHideRoad = false)
    {
        Erace();
        gameObject.SetActive(true);
        m_specialCollider.SetActive(false);
        m_addSpriteRenderer.gameObject.SetActive(false);
        // The minimap object is shown only for hidden-road tiles.
        m_minimap.SetActive(_isHideRoad);
        m_rainDrop.SetActive(false);

        if (_isHideRoad)
        {
            m_spriteRenderer.material = m_material[1];
        }
        else
        {
            m_spriteRenderer.material = m_material[0];
        }

        // Maps the type to a block of 16 wall sprites; several types share a block, e.g.
        // CastleNight and CastleRain both use 3, Wind shares 7 with Cave and Water shares 8 with
        // Well.
        int type = 0;

        switch (_type)
        {
            case TypeEnum.BaseNight:
                type = 0;
                break;
            case TypeEnum.BaseSunset:
                type = 1;
                break;
            case TypeEnum.BaseRain:
                type = 2;
                break;
            case TypeEnum.CastleNight:
                type = 3; break;  //城はスプライト統一
            case TypeEnum.CastleRain:
                type = 3; break;
            case TypeEnum.CastleSunset:
                type = 4; break;
            case TypeEnum.BaseSnow:
                type = 6; break;
            case TypeEnum.Cave:
                type = 7; break;
            case TypeEnum.Well:
                type = 8; break;
            case TypeEnum.Mist:
                type = 5; break;
            case TypeEnum.Wind:
                type = 7; break;
            case TypeEnum.Water:
                type = 8; break;
        }

        //壁スプライトを開通しているほうがくに設定
        int spriteIndex = _wallNum + type * 16;

        // Each block holds one sprite per mask value, so the index is mask + 16 × block; BaseRain
        // (block 2) with mask 5 gives 5 + 32 = 37, and block 8 needs 144 entries. The rotation is
        // reset because InitSpecial tilts this renderer.
        m_spriteRenderer.sprite = m_wallSprite[spriteIndex];
        m_spriteRenderer.transform.rotation = Quaternion.Euler(0, 0, 0);


        //追加スプライト
        int addType = 0;
        // Picks the decoration sprite; Mist and Water have no case here, so they keep index 0.
        switch (_type)
        {
            case TypeEnum.BaseNight:
                addType = 0;
                break;
            case TypeEnum.BaseSunset:
                addType = 1;
                break;
            case TypeEnum.BaseRain:
                addType = 2;
                break;
            case TypeEnum.CastleNight:
            case TypeEnum.CastleSunset:
            case TypeEnum.CastleRain:
                addType = 3; break;  //城はスプライト統一
            case TypeEnum.BaseSnow:
                addType = 4; break;
            case TypeEnum.Cave:
            case TypeEnum.Well:
            case TypeEnum.Wind:
                addType = 2; break;
        }

        //ランダムで追加
        if (Random.Range(0, 3) <= 1)
        {
            // The integer Random.Range(0, 3) yields 0, 1 or 2, so a decoration is added about two
            // times in three.
            m_addSpriteRenderer.sprite = m_addSprite[addType];


            // Uses the current stage's wall type rather than _type: non-castle stages scatter the
            // decoration within -10..9 on x and y, while castle stages show it only for masks 0,
            // 2, 8 and 10 with a tighter -2..1 offset.
            switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum))
            {
                case TypeEnum.BaseNight:
                case TypeEnum.BaseSunset:
                case TypeEnum.BaseRain:
                case TypeEnum.BaseSnow:
                case TypeEnum.Cave:
                case TypeEnum.Well:
                case TypeEnum.Wind:
                case TypeEnum.Mist:
                case TypeEnum.Water:

                    m_addSpriteRenderer.gameObject.SetActive(true);
                    m_addSpriteRenderer.transform.localPosition = new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), -5.0f);
                    // Random.Range(0, 2) * 2 - 1 gives -1 or 1, so each axis is randomly mirrored
                    // as well as scaled by 0.5 to 1.
                    m_addSpriteRenderer.transform.localScale = new Vector3((Random.Range(0, 2) * 2 - 1) * Random.Range(0.5f, 1.0f), (Random.Range(0, 2) * 2 - 1) * Random.Range(0.5f, 1.0f), 1.0f);
                    break;
                case TypeEnum.CastleNight:
                case TypeEnum.CastleSunset:
                case TypeEnum.CastleRain:
                    switch (_wallNum)
                    {
                        case 0:
                        case 2:
                        case 8:
                        case 10:
                            m_addSpriteRenderer.gameObject.SetActive(true);
                            m_addSpriteRenderer.transform.localPosition = new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), -5.0f);
                            m_addSpriteRenderer.transform.localScale = new Vector3((Random.Range(0, 2) * 2 - 1) * Random.Range(0.9f, 1.0f), (Random.Range(0, 2) * 2 - 1) * Random.Range(0.9f, 1.0f), 1.0f);
                            break;
                    }
                    break;
            }

        }



        // 上下左右の開通を確認しオブジェクトを配置
        for (int i = 0; i < 4; i++)
        {
            // Bit i of _wallNum is 2^i, so for mask 5 (binary 0101) only directions 0 and 2 get
            // objects.
            if ((_wallNum & Mathf.RoundToInt(Mathf.Pow(2, i))) != 0)
            {
                // num bounds the object count; isBurnoutSee is passed to BGObjManager for every
                // object in this direction.
                int num = 5;

                bool isBurnoutSee = false;

                switch (i)
                {
                    case 0:
                        num = 5;

                        // isBurnoutSee holds only when directions 1 and 3 are closed in _wallNum
                        // and bits 0 and 1 are set in _wallNum2; the other cases test their own
                        // pairs.
                        if ((_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 1))) == 0
                            && (_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 3))) == 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 0))) != 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 1))) != 0)
                        {
                            isBurnoutSee = true;
                        }

                        // Rain drops appear only when direction 0 is open on a BaseRain or
                        // CastleRain stage.
                        if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == TypeEnum.BaseRain
                            || GameManager.I.StageNumToWallType(Maingame.I.stageNum) == TypeEnum.CastleRain)
                        {
                            m_rainDrop.SetActive(true);
                        }
                        break;

                    case 1:
                        num = 4;

                        if ((_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 0))) == 0
                            && (_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 2))) == 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 1))) != 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 2))) != 0)
                        {
                            isBurnoutSee = true;
                        }


                        break;

                    case 3:
                        num = 4;

                        if ((_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 0))) == 0
                            && (_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 2))) == 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 0))) != 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 3))) != 0)
                        {
                            isBurnoutSee = true;
                        }

                        break;

                    case 2:
                        num = 3;

                        if ((_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 1))) == 0
                            && (_wallNum & Mathf.RoundToInt(Mathf.Pow(2, 3))) == 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 2))) != 0
                            && (_wallNum2 & Mathf.RoundToInt(Mathf.Pow(2, 3))) != 0)
                        {
                            isBurnoutSee = true;
                        }

                        break;

                }

                // Stage adjustments: Wind lowers num by 1, Water lowers it by 2 only when
                // _waterDepth is positive, Mist raises it by 1.
                switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum))
                {
                    case TypeEnum.Wind:
                        num -= 1;
                        break;

                    case TypeEnum.Water:
                        if (_waterDepth > 0)
                        {
                            num -= 2;
                        }
                        break;

                    case TypeEnum.Mist:
                        num += 1;
                        break;
                }






                //ランダムで生成しない方向を指定
                int baseNum = Random.Range(1, num);
                // baseNum comes from the integer Random.Range(1, num), so it lies from 1 to num -
                // 1; with num 5 that is 1 to 4. Except for direction 0, one time in three nothing
                // is placed.
                if (Random.Range(0, 3) == 0 && i != 0)
                {
                    baseNum = 0;
                }

                //方向の幅に応じて複数個生成
                while (baseNum > 0)
                {
                    //ランダムで破壊タイプのオブジェクトを生成
                    if (Random.Range(0, 5) == 0)
                    {
                        // Each pass has a one-in-five chance of a breakable object as well;
                        // SetBreakObj may return null, which is not stored.
                        BreakObj breakObj = BGObjManager.I.SetBreakObj(new Vector2(transform.position.x, transform.position.y), i, 1.0f, _type, isBurnoutSee, _waterDepth);
                        if (breakObj != null)
                        {
                            m_breakObj.Add(breakObj);
                        }
                    }

                    // One background object is placed per pass, so a direction gets baseNum of
                    // them.
                    m_bgObj.Add(BGObjManager.I.SetObj(new Vector2(transform.position.x, transform.position.y), i, 1.0f, _type, isBurnoutSee, _waterDepth));
                    baseNum--;

                }

                if (baseNum != 0)
                {
                    StartCoroutine(DelayCullingAnimation());
                }
            }
        }

    }


    /// <summary>
    /// ボスステージなど特別な壁を表示
    /// </summary>
    public void InitSpecial()
    {
        // Each stage type sets some entries to 10 and leaves the rest 0; the table is handed to
        // GameManager.GetRandomIndex, whose result indexes m_specialSprite.
        int[] specialTable = new int[10];
        // Rain drops are hidden before the switch, so even the castle early return leaves them
        // off.
        m_rainDrop.SetActive(false);

        switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum))
        {
            case TypeEnum.BaseNight:
                specialTable[0] = 10;
                specialTable[1] = 10;
                specialTable[2] = 10;
                break;

            case TypeEnum.BaseSunset:
                specialTable[0] = 10;
                specialTable[1] = 10;
                specialTable[3] = 10;
                break;

            case TypeEnum.BaseRain:
                specialTable[0] = 10;
                specialTable[1] = 10;
                specialTable[4] = 10;
                m_rainDrop.SetActive(true);
                break;

            case TypeEnum.CastleNight:
            case TypeEnum.CastleSunset:
            case TypeEnum.CastleRain:
                // Castle stages leave the wall as it is; IsSpecial returns false for exactly these
                // three types.
                return;

            case TypeEnum.BaseSnow:
                specialTable[5] = 10;
                break;

            case TypeEnum.Cave:
            case TypeEnum.Well:
            case TypeEnum.Water:
                specialTable[6] = 10;
                break;

            case TypeEnum.Wind:
                specialTable[0] = 10;
                specialTable[1] = 10;
                specialTable[4] = 10;
                break;

            case TypeEnum.Mist:
                specialTable[0] = 10;
                specialTable[1] = 10;
                specialTable[2] = 10;
                break;


        }


        // Erace hides the wall and clears old objects, so the activation calls must come after it.
        Erace();
        m_specialCollider.SetActive(true);
        gameObject.SetActive(true);
        m_minimap.SetActive(true);
        int spriteIndex = GameManager.I.GetRandomIndex(specialTable);
        m_spriteRenderer.sprite = m_specialSprite[spriteIndex];
        // The special sprite is tilted by a random angle between -5 and 5 degrees.
        m_spriteRenderer.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-5.0f, 5.0f));
        m_addSpriteRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// 現在ステージのワールドの対象壁かを取得
    /// </summary>
    /// <returns></returns>
    public bool IsSpecial()
    {
        // Lists every non-castle type, so the result is true unless the stage is CastleNight,
        // CastleSunset or CastleRain.
        switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum))
        {
            case TypeEnum.BaseNight:
            case TypeEnum.BaseSunset:
            case TypeEnum.BaseRain:
            case TypeEnum.Cave:
            case TypeEnum.Well:
            case TypeEnum.BaseSnow:
            case TypeEnum.Wind:
            case TypeEnum.Mist:
            case TypeEnum.Water:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Hides each placed object, empties both lists, then deactivates the wall itself; EraceObj
    /// does the same but leaves the wall active.
    /// </summary>
    public void Erace()
    {
        //すべてのオブジェクトを非表示に
        for (int i = 0; i < m_bgObj.Count; i++)
        {
            m_bgObj[i].gameObject.SetActive(false);
        }
        m_bgObj.RemoveRange(0, m_bgObj.Count);

        for (int i = 0; i < m_breakObj.Count; i++)
        {
            m_breakObj[i].gameObject.SetActive(false);
        }
        m_breakObj.RemoveRange(0, m_breakObj.Count);
        gameObject.SetActive(false);
    }

    public void EraceObj()
    {
        //オブジェクトだけを非表示にする
        for (int i = 0; i < m_bgObj.Count; i++)
        {
            m_bgObj[i].gameObject.SetActive(false);
        }
        m_bgObj.RemoveRange(0, m_bgObj.Count);

        for (int i = 0; i < m_breakObj.Count; i++)
        {
            m_breakObj[i].gameObject.SetActive(false);
        }
        m_breakObj.RemoveRange(0, m_breakObj.Count);
    }

    /// <summary>
    /// Switches the placed objects' SimpleAnimation culling to AlwaysAnimate for one frame, then
    /// back to CullUpdateTransforms, so they animate for a frame even while offscreen.
    /// </summary>
    IEnumerator DelayCullingAnimation()
    {
        for (int i = 0; i < m_bgObj.Count; i++)
        {
            m_bgObj[i].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
        for (int i = 0; i < m_breakObj.Count; i++)
        {
            m_breakObj[i].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
        yield return null;
        for (int i = 0; i < m_bgObj.Count; i++)
        {
            m_bgObj[i].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        }
        for (int i = 0; i < m_breakObj.Count; i++)
        {
            m_breakObj[i].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        }
    }
}
