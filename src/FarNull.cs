/*
 * Runs one parallax background layer that holds a fixed pool of 200 animated sprites. Init fills
 * the pool from FarObjManager's template and must run before SetFarObj. SetFarObj takes the next
 * inactive sprite after the last one placed, then sizes, flips, fog-tints and animates it by type
 * and depth, and retints the layer's ground and ceiling. Update moves the whole layer by a
 * fraction of the camera's travel from FarObjManager.I.m_initPos. Sprites go back to the pool only
 * by being deactivated, either here in EraceAllObj or by a bird's own FarObj script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FarNull : MonoBehaviour
{
	/// <summary>
	/// 移動速度(カメラの平行移動のスケール)
	/// </summary>
	public float m_moveScale = 0f;

	/// <summary>
	/// 回収オブジェクト
	/// </summary>
	private SimpleAnimation[] m_farObj = new SimpleAnimation[200];

	[SerializeField]
	private SpriteRenderer m_ground;

	[SerializeField]
	private SpriteRenderer m_ceiling;

	/// <summary>
	/// 生成順
	/// </summary>
	private int m_count = 0;
	/// <summary>
	/// 背景十字重なり用ID
	/// </summary>
	public int layerNum;

	/// <summary>
	/// SetFarObj sets this for Cave, Well and Water walls; it shows the ceiling sprite and turns on
	/// the lower clamp in Update.
	/// </summary>
	private bool m_isCeiling = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int _layerNum)
	{
		layerNum = _layerNum;
		//配列生成
		m_farObj = new SimpleAnimation[200];
		for (int i = 0; i < m_farObj.Length; i++)
		{
			//生成し,オブジェクトを所属
			m_farObj[i] = Instantiate<SimpleAnimation>(FarObjManager.I.m_farObjOriginal);
			// Parenting keeps each sprite moving with the layer, so a local position given to
			// SetFarObj is relative to this layer.
			m_farObj[i].transform.parent = transform;

			m_farObj[i].gameObject.SetActive(false);
		}
	}

	public void SetFarObj(Vector3 _localPos, FarObjManager.TypeEnum _type, Wall.TypeEnum _wallType, bool _isGrobalPos = false)
	{
		// These are the per-type base stretch and the lower bound of the random size factor; types
		// without a case keep 1, 1 and 0.7.
		float scaleX = 1;
		float scaleY = 1;
		float randMinMag = 0.7f;
		m_isCeiling = false;
		switch (_type)
		{
			case (FarObjManager.TypeEnum.Mountain0):
				scaleX = 1.5f;
				scaleY = 1.5f;
				break;
			case (FarObjManager.TypeEnum.Mountain1):
				scaleX = 1.5f;
				scaleY = 1.5f;
				break;
			case (FarObjManager.TypeEnum.SignalFire):
				scaleY = 4f;
				break;
			case (FarObjManager.TypeEnum.CavePost):
				scaleY = 6;
				randMinMag = 0.4f;
				break;
			case (FarObjManager.TypeEnum.CaveRock0):
				randMinMag = 0.3f;
				break;
			case (FarObjManager.TypeEnum.CaveRock1):
				randMinMag = 0.5f;
				break;
			case (FarObjManager.TypeEnum.CaveRock2):
				randMinMag = 0.5f;
				break;
			case (FarObjManager.TypeEnum.CaveRock3):
				scaleX = 2;
				scaleY = 3;
				randMinMag = 0.5f;
				break;
			case (FarObjManager.TypeEnum.RockMountain0):
				scaleX = 1.5f;
				scaleY = 1.5f;
				randMinMag = 0.3f;
				break;
			case (FarObjManager.TypeEnum.RockMountain1):
				scaleX = 1.5f;
				scaleY = 1.5f;
				randMinMag = 0.3f;
				break;
			case (FarObjManager.TypeEnum.Mole0):
				scaleX = 1f;
				scaleY = 1f;
				randMinMag = 0.1f;
				break;
			case (FarObjManager.TypeEnum.Mole1):
				scaleX = 1f;
				scaleY = 1f;
				randMinMag = 0.1f;
				break;
		}
		// These are the start and end fog colors for the wall type. A sprite's color is
		// interpolated between them by depth, so shallow sprites take the start color and sprites
		// 100 or more units deep take the end color. Walls without a case stay black.
		Color fogColorStartDefault = new Color(0, 0, 0, 1);
		Color fogColorEndDefault = new Color(0, 0, 0, 1);
		switch (_wallType)
		{
			case (Wall.TypeEnum.BaseNight):
				fogColorStartDefault = new Color(0.5f, 0.55f, 0.6f, 1);
				fogColorEndDefault = new Color(0.4f, 0.7f, 0.9f, 1);
				break;
			case (Wall.TypeEnum.BaseSunset):
				fogColorStartDefault = new Color(0.4f, 0.2f, 0.3f, 1);
				fogColorEndDefault = new Color(0.8f, 0.5f, 0.6f, 1);
				break;
			case (Wall.TypeEnum.BaseRain):
				fogColorStartDefault = new Color(0.5f, 0.5f, 0.5f, 1);
				fogColorEndDefault = new Color(0.75f, 0.8f, 0.8f, 1);
				break;
			case (Wall.TypeEnum.CastleNight):
				fogColorStartDefault = new Color(0.55f, 0.5f, 0.6f, 1);
				fogColorEndDefault = new Color(0.6f, 0.4f, 0.9f, 1);
				break;
			case (Wall.TypeEnum.CastleSunset):
				fogColorStartDefault = new Color(0.4f, 0.2f, 0.3f, 1);
				fogColorEndDefault = new Color(0.8f, 0.5f, 0.6f, 1);
				break;
			case (Wall.TypeEnum.CastleRain):
				fogColorStartDefault = new Color(0.5f, 0.5f, 0.5f, 1);
				fogColorEndDefault = new Color(0.75f, 0.8f, 0.8f, 1);
				break;
			case (Wall.TypeEnum.BaseSnow):
				fogColorStartDefault = new Color(0.5f, 0.5f, 0.5f, 1);
				fogColorEndDefault = new Color(0.8f, 0.8f, 0.8f, 1);
				break;
			case (Wall.TypeEnum.Cave):
				fogColorStartDefault = new Color(0.4f, 0.8f, 0.6f, 1);
				fogColorEndDefault = new Color(0f, 0.2f, 0.1f, 1);
				m_isCeiling = true;
				break;
			case (Wall.TypeEnum.Well):
				fogColorStartDefault = new Color(0.6f, 0.4f, 0.8f, 1);
				fogColorEndDefault = new Color(0.1f, 0f, 0.2f, 1);
				m_isCeiling = true;
				break;
			case (Wall.TypeEnum.Mist):
				fogColorStartDefault = new Color(0.5f, 0.5f, 0.5f, 1);
				fogColorEndDefault = new Color(0.75f, 0.8f, 0.8f, 1);
				break;
			case (Wall.TypeEnum.Water):
				fogColorStartDefault = new Color(0.4f, 0.5f, 0.8f, 1);
				fogColorEndDefault = new Color(0f, 0.1f, 0.2f, 1);
				m_isCeiling = true;
				break;
			case (Wall.TypeEnum.Wind):
				fogColorStartDefault = new Color(0.5f, 0.5f, 0.5f, 1);
				fogColorEndDefault = new Color(0.75f, 0.8f, 0.8f, 1);
				break;
		}
		for (int i = 0; i < m_farObj.Length; i++)
		{
			// The search starts at m_count and wraps, so slots are handed out in rotation. If all
			// 200 are active, nothing is placed, but the ground below is still tinted.
			int count = (i + m_count) % m_farObj.Length;
			//使われていないオブジェクトを利用
			if (!m_farObj[count].gameObject.activeSelf)
			{
				m_farObj[count].gameObject.SetActive(true);
				//指定から生成
				if (_isGrobalPos)
				{
					// World position is used for birds placed around the camera; any other
					// position is relative to this layer.
					m_farObj[count].transform.position = _localPos;
				}
				else
				{
					m_farObj[count].transform.localPosition = _localPos;
				}

				//奥設定
				float zpos = m_farObj[count].transform.position.z - FarObjManager.INIT_FARNULL_ZPOS;
				//大きさ調整
				float scale = Random.Range(randMinMag, 1f) * (1f - zpos / 100f);
				// Depth past INIT_FARNULL_ZPOS drives both size and tint. For example, depth 50
				// with a random factor of 0.8 gives 0.8 * (1 - 0.5) = 0.4, so a Mountain0 ends up
				// 0.6 by 0.6. The next line multiplies x by Random.Range(0, 2) * 2 - 1, which is
				// -1 or +1, so about half the sprites are mirrored.
				m_farObj[count].transform.localScale = new Vector3(scale * scaleX, scale * scaleY, 1f);

				//左右反転
				m_farObj[count].transform.localScale = new Vector3(m_farObj[count].transform.localScale.x * (Random.Range(0, 2) * 2 - 1), m_farObj[count].transform.localScale.y, m_farObj[count].transform.localScale.z);

				//カラー調整
				Color col = Color.Lerp(fogColorStartDefault, fogColorEndDefault, zpos / 100f);
				// Color.Lerp clamps its factor to 0..1. The small random darkening of each channel
				// keeps neighbouring sprites from matching exactly, and the result has alpha 1.
				m_farObj[count].GetComponent<SpriteRenderer>().color = new Color(col.r * Random.Range(0.95f, 1f), col.g * Random.Range(0.9f, 1f), col.b * Random.Range(0.95f, 1f));

				//アニメーションセット
				m_farObj[count].PlayIndex((int)_type);
				// The animation state index equals the TypeEnum value, so the state list must
				// follow the enum's order.
				m_farObj[count].GetStateIndex((int)_type).normalizedTime = 0;
				m_farObj[count].GetStateIndex((int)_type).speed = 1;

				//カリング無効を解除
				FarObj script = m_farObj[count].GetComponent<FarObj>();
				// The mover script is turned off for every type but Bird. A Bird gets Init so it
				// can pick a direction from where it stands.
				script.enabled = false;
				script.type = _type;

				//タイプによってはスクリプト追加
				if (_type == FarObjManager.TypeEnum.Bird)
				{
					script.enabled = true;
					script.Init();
				}

				StartCoroutine(DelayCullingAnimation(count));

				//設置オブジェクトカウント
				m_count = count + 1;
				// m_count can reach 200; the modulo in the search wraps it back to slot 0.
				break;
			}
		}
		// The ground uses the layer's own depth; at z = INIT_FARNULL_ZPOS + 20 * 3 it is 60% of
		// the way to the end color.
		m_ground.color = Color.Lerp(fogColorStartDefault, fogColorEndDefault, (transform.position.z - FarObjManager.INIT_FARNULL_ZPOS) / 100f);
		if (m_ceiling != null)
		{
			m_ceiling.color = m_ground.color;
			m_ceiling.gameObject.SetActive(m_isCeiling);
		}
	}

	/// <summary>
	/// This lets a newly placed sprite animate for one frame even when it is off-screen, then goes
	/// back to culling transform updates.
	/// </summary>
	IEnumerator DelayCullingAnimation(int _num)
	{
		m_farObj[_num].cullingMode = AnimatorCullingMode.AlwaysAnimate;

		yield return null;

		m_farObj[_num].cullingMode = AnimatorCullingMode.CullUpdateTransforms;
	}

	private void Update()
	{
		// Parallax: the layer moves m_moveScale times the camera's offset from m_initPos. With a
		// scale of 0.5 and the camera 100 units right of the origin, the layer sits 50 units right
		// of it.
		transform.position = new Vector3((Camera.main.transform.position.x - FarObjManager.I.m_initPos.x) * m_moveScale + FarObjManager.I.m_initPos.x, (Camera.main.transform.position.y - FarObjManager.I.m_initPos.y) * m_moveScale + FarObjManager.I.m_initPos.y, transform.position.z);
		// After this check the layer sits at least 20 units below the camera.
		if (Camera.main.transform.position.y - transform.position.y < 20)
		{
			transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y - 20, transform.position.z);
		}
		// For ceiling walls the layer is also kept at most 350 / m_moveScale below the camera, for
		// example 700 at a scale of 0.5.
		if (m_isCeiling && Camera.main.transform.position.y - transform.position.y > 350f / m_moveScale)
		{
			transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y - 350 / m_moveScale, transform.position.z);
		}
	}

	/// <summary>
	/// 現在残っているオブジェクトを全て消滅させる
	/// </summary>
	public void EraceAllObj()
	{
		// Deactivated sprites become free slots for the next SetFarObj.
		for (int i = 0; i < m_farObj.Length; i++)
		{
			m_farObj[i].gameObject.SetActive(false);
		}
	}
}
