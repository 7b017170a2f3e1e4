/*
 * Sets up the distant background for a stage. Awake registers the singleton if none exists and
 * gives each FarNull layer its index. The Init coroutine then stores the stage origin and x range,
 * stacks the layers 20 units apart in depth from INIT_FARNULL_ZPOS, and chooses fog and its colors
 * for the wall type. Next it waits while weighted random scenery is spread over several frames,
 * then restarts a bird-spawning coroutine where the wall allows birds. Fog animation follows the
 * main game's wind, and the far wall is initialized last. EraceAllObj empties every layer and the
 * far wall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FarObjManager : MonoBehaviour
{
	//インスタンス
	private static FarObjManager m_I = null;

	/// <summary>
	/// 画面原点
	/// </summary>
	public Vector2 m_initPos;

	/// <summary>
	/// 管理記録
	/// </summary>
	[SerializeField]
	private FarNull[] m_FarNull;

	/// <summary>
	/// Every FarNull clones this template 200 times.
	/// </summary>
	public SimpleAnimation m_farObjOriginal;

	public enum TypeEnum
	{
		Tree0,
		Mountain0,
		Mountain1,
		Bird,
		SignalFire,
		TreeSnow0,
		CavePost,
		CaveRock0,
		CaveRock1,
		CaveRock2,
		CaveRock3,
		RockMountain0,
		RockMountain1,
		WindTree,
		Mole0,
		Mole1,

		/// <summary>
		/// Null marks an empty pick from ObjType and is never spawned.
		/// </summary>
		Null
	};


	/// <summary>
	/// ステージ移動方向
	/// </summary>
	private float m_minx;
	/// <summary>
	/// This is the stage x range from Init; SetObjStatic uses it both for scenery count and for
	/// spread.
	/// </summary>
	private float m_maxx;

	/// <summary>
	/// 霧管理
	/// </summary>
	public SimpleAnimation[] m_fog;

	/// <summary>
	/// Init writes these material colors per wall type; index 0 and 1 pair with m_fog[0] and
	/// m_fog[1].
	/// </summary>
	[SerializeField]
	private Material[] m_fogMaterial;

	[SerializeField]
	private FarWallNull m_farWallNull;

	/// <summary>１ステージあたりの大まかな生成する奥行量</summary>
	public static float INIT_FARNULL_ZPOS = 1000;
	/// <summary>
	/// Layer i sits at depth INIT_FARNULL_ZPOS + FARNULL_OFFSET * i, and scenery gets a random
	/// depth below FARNULL_OFFSET inside its layer, so layers do not overlap in depth.
	/// </summary>
	public static float FARNULL_OFFSET = 20;

	/// <summary>管理</summary>
	private IEnumerator m_GenerateActiveObj;

	/// <summary>
	/// The handle of the running bird coroutine is kept so that a later Init can stop it.
	/// </summary>
	public static FarObjManager I
	{
		get
		{
			//値がないならFind
			if (!m_I)
			{
				// When accessed before Awake, the getter falls back to finding an object named
				// FarObjManager.
				m_I = GameObject.Find("FarObjManager").GetComponent<FarObjManager>();
			}
			return m_I;
		}
	}

	private void Awake()
	{
		//起動中のインスタンスがなければ自分を登録
		if (!m_I)
		{
			m_I = this;
		}

		// Each layer builds its 200-sprite pool here, so the pools exist before any Init call
		// places scenery.
		for (int i = 0; i < m_FarNull.Length; i++)
		{
			m_FarNull[i].Init(i);
		}
	}

	/// <summary>
	/// 大まかなステージ生成
	/// </summary>
	/// <param name="_minx"></param>
	/// <param name="_maxx"></param>
	public IEnumerator Init(Vector3 _pos, float _minx, float _maxx, Maingame.FloorType _floorType, Wall.TypeEnum _wallType)
	{
		m_initPos = _pos;
		m_minx = _minx;
		m_maxx = _maxx;

		//オブジェクトの位置
		for (int i = 0; i < m_FarNull.Length; i++)
		{
			// This gives layer 0 a depth of 1000 and layer 3 a depth of 1060.
			m_FarNull[i].transform.position = new Vector3(0, 0, INIT_FARNULL_ZPOS + FARNULL_OFFSET * i);
		}

		//霧削除
		m_fog[0].gameObject.SetActive(false);
		// Both fog layers start hidden, so only the ones a case turns back on are shown.
		m_fog[1].gameObject.SetActive(false);

		//霧を再セット
		switch (_wallType)
		{
			case (Wall.TypeEnum.BaseNight):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0, 0.62f, 0.66f, 0.5f);
				break;
			case (Wall.TypeEnum.BaseSunset):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(1, 0.2f, 0f, 0.5f);
				break;
			case (Wall.TypeEnum.BaseRain):
				// Rain shows only the second fog layer but still tints both materials.
				m_fog[1].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.7f, 0.7f, 0.7f, 0.6f);
				m_fogMaterial[1].color = new Color(0.9f, 0.9f, 0.9f, 0.8f);
				break;
			case (Wall.TypeEnum.CastleNight):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.62f, 0f, 0.66f, 0.5f);
				break;
			case (Wall.TypeEnum.CastleSunset):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(1, 0.2f, 0f, 0.5f);
				break;
			case (Wall.TypeEnum.CastleRain):
			case (Wall.TypeEnum.Wind):
				m_fog[1].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.7f, 0.7f, 0.7f, 0.6f);
				m_fogMaterial[1].color = new Color(0.9f, 0.9f, 0.9f, 0.8f);
				break;
			case (Wall.TypeEnum.BaseSnow):
				m_fog[1].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.7f, 0.7f, 0.7f, 0.5f);
				m_fogMaterial[1].color = new Color(0.9f, 0.9f, 0.9f, 0.8f);
				break;
			case (Wall.TypeEnum.Cave):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0, 0.7f, 0.5f, 0.5f);
				break;
			case (Wall.TypeEnum.Well):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.5f, 0, 0.7f, 0.5f);
				break;
			case (Wall.TypeEnum.Mist):
				m_fog[0].gameObject.SetActive(true);
				m_fog[1].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.6f, 0.6f, 0.6f, 1);
				m_fogMaterial[1].color = new Color(0.8f, 0.8f, 0.8f, 1);
				break;
			case (Wall.TypeEnum.Water):
				m_fog[0].gameObject.SetActive(true);
				m_fogMaterial[0].color = new Color(0.1f, 0.4f, 0.7f, 0.5f);
				break;
		}

		switch (_wallType)
		{
			case (Wall.TypeEnum.CastleNight):
			case (Wall.TypeEnum.CastleSunset):
			case (Wall.TypeEnum.CastleRain):
				// Castle origins lie 500 units lower and Wind 1000 units lower, which shifts where
				// the layers sit relative to the camera.
				m_initPos += new Vector2(0, -500);
				break;
			case (Wall.TypeEnum.Wind):
				m_initPos += new Vector2(0, -1000);
				break;
		}

		//静的オブジェクトの配置
		yield return StartCoroutine(SetObjStatic(_wallType));

		// Any running bird coroutine from an earlier stage is stopped, so birds are neither
		// spawned twice as fast nor carried into a stage that has none.
		if (m_GenerateActiveObj != null)
		{
			StopCoroutine(m_GenerateActiveObj);
			m_GenerateActiveObj = null;
		}
		//動的オブジェクト配置開始
		switch (_wallType)
		{
			// Cave, Well, Mist and Water get no birds; they are set up only after the static
			// scenery has finished loading.
			case (Wall.TypeEnum.Cave):
			case (Wall.TypeEnum.Well):
			case (Wall.TypeEnum.Mist):
			case (Wall.TypeEnum.Water):
				break;
			default:
				//動的オブジェクト
				m_GenerateActiveObj = GenerateActiveObj(_wallType);
				StartCoroutine(m_GenerateActiveObj);
				break;
		}

		if (GameManager.I.CheckMainGame())
		{
			//霧座標
			if (Maingame.I.wind.x > 0)
			{
				// Fog scrolls with the wind: clip 0 plays for positive wind.x and clip 1
				// otherwise, at |wind.x| / 20 + 0.1. For example, a wind of 4 gives 0.3, and calm
				// gives 0.1 on clip 1.
				m_fog[0].PlayIndex(0);
				m_fog[1].PlayIndex(0);
				m_fog[0].GetStateIndex(0).speed = (Maingame.I.wind.x / 20f) + 0.1f;
				m_fog[1].GetStateIndex(0).speed = (Maingame.I.wind.x / 20f) + 0.1f;
			}
			else
			{
				m_fog[0].PlayIndex(1);
				m_fog[1].PlayIndex(1);
				m_fog[0].GetStateIndex(1).speed = (-Maingame.I.wind.x / 20f) + 0.1f;
				m_fog[1].GetStateIndex(1).speed = (-Maingame.I.wind.x / 20f) + 0.1f;
			}

			//攻略中は一つだけ削除
			if (GameManager.I.m_fogParticle.gameObject.activeSelf)
			{
				// While the fog particles are active, the second fog layer stays hidden.
				m_fog[1].gameObject.SetActive(false);
			}
		}

		//奥の壁生成
		if (m_farWallNull != null)
		{
			// This step is skipped when no far wall is assigned.
			m_farWallNull.Init(_wallType);
		}
	}

	private IEnumerator SetObjStatic(Wall.TypeEnum _wallType)
	{
		//経過時間チェック用
		float _time = Time.realtimeSinceStartup;
		float _timeOld = _time;

		//ステージのX軸方向の距離
		float _distance = Mathf.Abs(m_maxx - m_minx);
		//ステージに合わせた個数調整
		float _objNumScale = 1;
		float _ypos = 0;

		//背景生成するか
		bool createActive = true;
		// Water and Cave get 30% of the scenery. Well deactivates all layers, so the loop below
		// runs but places nothing.
		switch (_wallType)
		{
			//水中
			case (Wall.TypeEnum.Water):
			case (Wall.TypeEnum.Cave):
				_objNumScale = 0.3f;
				break;
			case (Wall.TypeEnum.Well):
				createActive = false;
				break;
		}
		//管理背景のアクティブ設定
		for (int i = 0; i < m_FarNull.Length; i++)
		{
			m_FarNull[i].gameObject.SetActive(createActive);
		}

		//オブジェクト読み込み開始
		for (int layer = 0; layer < m_FarNull.Length; layer++)
		{
			// Deeper layers get more objects. For a width of 40, layers 0 to 3 get 10, 50, 90 and
			// 130, or 39 on layer 3 at Cave's 0.3.
			int _num = Mathf.RoundToInt(_distance * (0.5f + (layer * 2)) / 2f * _objNumScale);
			for (int i = 0; i < _num; i++)
			{
				_time = Time.realtimeSinceStartup;
				// The coroutine yields a frame once more than 0.1 s of real time has passed since
				// the last yield, which spreads large loads across frames.
				if (_time - _timeOld > 0.1f)
				{
					_timeOld = _time;
					yield return null;
				}

				//生成オブジェクト決定
				TypeEnum type = ObjType(layer, _wallType);

				//Y座標位置の大まかな調整
				if (type == TypeEnum.CaveRock3)
				{
					// CaveRock3 sits high, 400 / m_moveScale plus up to 50 (800 at a scale of
					// 0.5); everything else sits 0 to 50 below.
					_ypos = UnityEngine.Random.Range(0f, 50f) + (400 / m_FarNull[layer].m_moveScale);
				}
				else
				{
					_ypos = UnityEngine.Random.Range(0f, -50f);
				}

				// Nothing is spawned for a Null pick or for an inactive layer.
				if (type != TypeEnum.Null && m_FarNull[layer].gameObject.activeSelf)
				{
					// The depth is local to the layer's 20-unit slot. The x position spans from
					// m_minx * 60 to m_maxx * 30; for example, 0 to 600 when the stage runs from 0
					// to 20.
					float zpos = UnityEngine.Random.Range(0, FARNULL_OFFSET);
					float xpos = UnityEngine.Random.Range(m_minx * 60, m_maxx / 2 * 60);
					m_FarNull[layer].SetFarObj(new Vector3(xpos, _ypos, zpos), type, _wallType);
				}
			}
		}
	}

	/// <summary>
	/// オブジェクト中、何を生成するか確率を元に生成
	/// </summary>
	/// <param name="_layer"></param>
	/// <returns></returns>
	private TypeEnum ObjType(int _layer, Wall.TypeEnum _wallType)
	{
		// Relative weights are indexed by TypeEnum value, and the 50 slots cover every enum
		// member. Walls or layers without a case leave the table all zero. For example, the base
		// wall's layer 2 has Tree0 10, Mountain1 5 and Mountain0 1, out of 16.
		int[] propObj = new int[50];
		switch (_wallType)
		{
			case Wall.TypeEnum.BaseNight:
			case Wall.TypeEnum.BaseSunset:
			case Wall.TypeEnum.BaseRain:
				switch (_layer)
				{
					case 0:
						propObj[(int)TypeEnum.Tree0] = 20;
						break;
					case 1:
						propObj[(int)TypeEnum.Tree0] = 20;
						break;
					case 2:
						propObj[(int)TypeEnum.Tree0] = 10;
						propObj[(int)TypeEnum.Mountain0] = 1;
						propObj[(int)TypeEnum.Mountain1] = 5;
						break;
					case 3:
						propObj[(int)TypeEnum.Tree0] = 2;
						propObj[(int)TypeEnum.Mountain0] = 1;
						propObj[(int)TypeEnum.Mountain1] = 5;
						break;
				}
				break;
			case Wall.TypeEnum.CastleNight:
			case Wall.TypeEnum.CastleSunset:
			case Wall.TypeEnum.CastleRain:
				switch (_layer)
				{
					case 0:
						propObj[(int)TypeEnum.Tree0] = 40;
						propObj[(int)TypeEnum.Mountain1] = 1;
						break;
					case 1:
						propObj[(int)TypeEnum.Tree0] = 40;
						propObj[(int)TypeEnum.Mountain0] = 2;
						propObj[(int)TypeEnum.Mountain1] = 4;
						propObj[(int)TypeEnum.SignalFire] = 1;
						break;
					case 2:
						propObj[(int)TypeEnum.Tree0] = 10;
						propObj[(int)TypeEnum.Mountain0] = 4;
						propObj[(int)TypeEnum.Mountain1] = 8;
						propObj[(int)TypeEnum.SignalFire] = 1;
						break;
					case 3:
						propObj[(int)TypeEnum.Tree0] = 4;
						propObj[(int)TypeEnum.Mountain0] = 8;
						propObj[(int)TypeEnum.Mountain1] = 16;
						propObj[(int)TypeEnum.SignalFire] = 1;
						break;
				}
				break;
			case Wall.TypeEnum.BaseSnow:
				switch (_layer)
				{
					case 0:
						propObj[(int)TypeEnum.TreeSnow0] = 20;
						break;
					case 1:
						propObj[(int)TypeEnum.TreeSnow0] = 20;
						break;
					case 2:
						propObj[(int)TypeEnum.TreeSnow0] = 10;
						propObj[(int)TypeEnum.Mountain0] = 1;
						propObj[(int)TypeEnum.Mountain1] = 5;
						break;
					case 3:
						propObj[(int)TypeEnum.TreeSnow0] = 2;
						propObj[(int)TypeEnum.Mountain0] = 1;
						propObj[(int)TypeEnum.Mountain1] = 5;
						break;
				}
				break;
			case Wall.TypeEnum.Cave:
			case Wall.TypeEnum.Well:
			case Wall.TypeEnum.Water:
				switch (_layer)
				{
					case 0:
						propObj[(int)TypeEnum.CaveRock0] = 1;
						propObj[(int)TypeEnum.CaveRock1] = 2;
						propObj[(int)TypeEnum.CaveRock2] = 1;
						break;
					case 1:
						propObj[(int)TypeEnum.CaveRock0] = 1;
						propObj[(int)TypeEnum.CaveRock1] = 2;
						propObj[(int)TypeEnum.CaveRock2] = 1;
						break;
					case 2:
						propObj[(int)TypeEnum.CaveRock0] = 2;
						propObj[(int)TypeEnum.CaveRock1] = 6;
						propObj[(int)TypeEnum.CaveRock2] = 2;
						propObj[(int)TypeEnum.CavePost] = 2;
						propObj[(int)TypeEnum.CaveRock3] = 6;
						break;
					case 3:
						propObj[(int)TypeEnum.CaveRock0] = 2;
						propObj[(int)TypeEnum.CaveRock1] = 4;
						propObj[(int)TypeEnum.CaveRock2] = 2;
						propObj[(int)TypeEnum.CavePost] = 2;
						propObj[(int)TypeEnum.CaveRock3] = 4;
						break;
				}
				break;
			case Wall.TypeEnum.Wind:
				switch (_layer)
				{
					case 0:
						propObj[(int)TypeEnum.WindTree] = 20;
						break;
					case 1:
						propObj[(int)TypeEnum.WindTree] = 20;
						break;
					case 2:
						propObj[(int)TypeEnum.WindTree] = 10;
						propObj[(int)TypeEnum.RockMountain0] = 1;
						propObj[(int)TypeEnum.RockMountain1] = 1;
						break;
					case 3:
						propObj[(int)TypeEnum.WindTree] = 2;
						propObj[(int)TypeEnum.RockMountain0] = 1;
						propObj[(int)TypeEnum.RockMountain1] = 1;
						break;
				}
				break;
			case Wall.TypeEnum.Mist:
				switch (_layer)
				{
					case 0:
						propObj[(int)TypeEnum.Tree0] = 2;
						propObj[(int)TypeEnum.Mole0] = 10;
						propObj[(int)TypeEnum.Mole1] = 10;
						break;
					case 1:
						propObj[(int)TypeEnum.Tree0] = 2;
						propObj[(int)TypeEnum.Mole0] = 10;
						propObj[(int)TypeEnum.Mole1] = 10;
						break;
					case 2:
						propObj[(int)TypeEnum.Mole0] = 10;
						propObj[(int)TypeEnum.Mole1] = 10;
						break;
					case 3:
						propObj[(int)TypeEnum.Mole0] = 10;
						propObj[(int)TypeEnum.Mole1] = 10;
						break;
				}
				break;
		}

		//propObjのいずれかが0以外か
		bool checkNotNull = false;
		for (int i = 0; i < propObj.Length; i++)
		{
			if (propObj[i] != 0)
			{
				checkNotNull = true;
				break;
			}
		}
		// An all-zero table returns Null without asking GameManager for an index; otherwise the
		// returned index is cast back to TypeEnum.
		if (checkNotNull)
		{
			return (TypeEnum)GameManager.I.GetRandomIndex(propObj);
		}
		else
		{
			return TypeEnum.Null;
		}
	}

	/// <summary>
	/// 現在残っているオブジェクトを全て消滅させる
	/// </summary>
	public void EraceAllObj()
	{
		for (int i = 0; i < m_FarNull.Length; i++)
		{
			m_FarNull[i].EraceAllObj();
		}
		// The far wall is cleared along with the layers.
		m_farWallNull.EraceAllObj();
	}

	private IEnumerator GenerateActiveObj(Wall.TypeEnum _wallType)
	{

		// The coroutine waits two frames before placing the first two birds.
		yield return null;
		yield return null;
		//小鳥初期設置
		for (int i = 0; i < 2; i++)
		{
			// The world z falls inside the chosen layer's slot, INIT_FARNULL_ZPOS + 20 * layer
			// plus 0 to 20. It is passed as a global position because spawn points follow the
			// camera.
			int layer = UnityEngine.Random.Range(0, m_FarNull.Length);
			float zpos = UnityEngine.Random.Range(0, FARNULL_OFFSET) + INIT_FARNULL_ZPOS + (FARNULL_OFFSET * layer);
			m_FarNull[layer].SetFarObj(new Vector3(Camera.main.transform.position.x + UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-150f, 150f) + Camera.main.transform.position.y, zpos), TypeEnum.Bird, _wallType, true);
		}

		//小鳥生成管理
		while (true)
		{
			// The per-frame chance is deltaTime * 60 / 200. At 60 fps that is 1 in 200 frames,
			// about one bird every 3.3 seconds, roughly independent of frame rate.
			if (UnityEngine.Random.Range(0, 200f) < Time.deltaTime * 60)
			{
				int layer = UnityEngine.Random.Range(0, m_FarNull.Length);
				float zpos = UnityEngine.Random.Range(0, FARNULL_OFFSET) + INIT_FARNULL_ZPOS + (FARNULL_OFFSET * layer);
				//1/2で横位置に変更
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					// Half the birds start 250 units left or right of the camera and within 200
					// units vertically; the rest start 150 units above or below it and within 200
					// units horizontally. FarObj.Init then turns each one to fly toward the
					// camera's side.
					float xpos = Camera.main.transform.position.x + ((UnityEngine.Random.Range(0, 2) * 2 - 1) * 250);
					m_FarNull[layer].SetFarObj(new Vector3(xpos, UnityEngine.Random.Range(-200f, 200f) + Camera.main.transform.position.y, zpos), TypeEnum.Bird, _wallType, true);
				}
				else
				{
					float ypos = Camera.main.transform.position.y + ((UnityEngine.Random.Range(0, 2) * 2 - 1) * 150);
					m_FarNull[layer].SetFarObj(new Vector3(Camera.main.transform.position.x + UnityEngine.Random.Range(-200, 200), ypos, zpos), TypeEnum.Bird, _wallType, true);
				}
			}
			yield return null;
		}
	}

}
