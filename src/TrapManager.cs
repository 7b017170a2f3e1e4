/*
 * Keeps a fixed pool of 2000 trap objects under this object and decides, cell by cell, whether and
 * which trap to show. ReserveTrap fills the pool once by cloning m_trapOriginal. Each Check method
 * builds stage-dependent chances and per-type entries, picks a Type through
 * GameManager.I.GetRandomIndex, and hands it to SetTrap, which reuses the next inactive pooled
 * object. SetTrap plays the SimpleAnimation state whose index equals the Type ordinal, offsets and
 * orients the object from the angle, and defers Trap.Init by one frame in a coroutine. Map cells
 * are 60 world units apart, and a surface number 0–3 becomes the angle -surface*90.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrapManager : MonoBehaviour
{
	/// <summary>
	/// Ordinals are used directly as SimpleAnimation state indices in SetTrap and as slots of the
	/// 50-entry selection arrays. The Check methods rely on each S, M, L trio being consecutive
	/// (Sow0S+2 is Sow0L), so inserting or reordering members changes which animation plays and
	/// which trap is picked.
	/// </summary>
	public enum Type {
		Needle0, 
		Needle1, 
		NeedleDinamic0,
		NeedleDinamic1,
		Sow0S,  
		Sow0M,  
		Sow0L,  
		Sow1S,  
		Sow1M,  
		Sow1L,  
		Pendulum0S,
		Pendulum0M,
		Pendulum0L,
		Pendulum1S,
		Pendulum1M,
		Pendulum1L,
		Terrace,
		FlameThrower,
		FallingFloor,
		Sow0,
		Sow1,
		IceFloor0,
		IceFloor1,
		KnifeTrap,
		KnifeTrapAttack,
		vanishStone,
		vanishStoneVanish,
		vanishStoneVisible,
		CreateLight,
		CreateLightSide,
		Mist,
		PoisonMist,
		Water0,
		Water1,
		Water2,
		//追加
		Air,
		Null,
	}

	static TrapManager m_I;
	/// <summary>
	/// Returns the instance cached by the first manager to run Awake; if it is read before that, it
	/// looks up the scene object named TrapManager and caches its component.
	/// </summary>
	public static TrapManager I {
		get
		{
			if (m_I == null)
				m_I = GameObject.Find("TrapManager").GetComponent<TrapManager>();

			return m_I;
		}
	}
	[SerializeField]
	Trap m_trapOriginal;

	/// <summary>
	/// Slots stay null until ReserveTrap runs, and SetTrap and EraceAllTrap dereference them, so
	/// ReserveTrap must be called first.
	/// </summary>
	public Trap[] m_trap;
	/// <summary>
	/// Slot after the last one handed out; SetTrap starts its search for a free slot here instead
	/// of rescanning from 0.
	/// </summary>
	int m_trapCount;


	void Awake()
	{
		// The pool size is fixed; once all 2000 objects are active, SetTrap places nothing.
		m_trap = new Trap[2000];

		if (m_I == null)
		{
			m_I = this;
		}
	}
	/// <summary>
	/// Only slot 0 is tested, so after one complete fill any further call returns at once and the
	/// same pool is kept.
	/// </summary>
	public void ReserveTrap()
	{
		//一度読み込んだら二度と読み込まない
		if (m_trap[0] != null)
			return;

		for (int i = 0; i < m_trap.Length; ++i)
		{
			// Each clone is parented under this manager and deactivated, and inactive objects are
			// what SetTrap treats as free.
			m_trap[i] = Instantiate(m_trapOriginal);
			m_trap[i].transform.parent = transform;
			//非表示にする
			m_trap[i].gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// _angle is expected to be 0, -90, -180 or -270, which is what the Check methods pass as
	/// -surface*90; other values skip the position nudge but still rotate. _isCheckErace is only
	/// passed through to Trap.Init.
	/// </summary>
	public void SetTrap(Type _type, Vector2 _pos, float _scale = 1, int _angle = 0, bool _isCheckErace = false)
	{
		// Lower bound of the random animation speed: at 1 the range collapses to exactly 1, and at
		// 0.5 pendulums, mist and ice floors run between half and full speed.
		float ratio = 1;
		bool isScaleRot = false;
		// Added to the base depth of -100, so mist and poison mist end up 30 and 31 units lower
		// than most traps and ice floors 2 lower.
		float posZ = 0;


		switch (_type)
		{
			case Type.Pendulum0S:
			case Type.Pendulum0M:
			case Type.Pendulum0L:
			case Type.Pendulum1S:
			case Type.Pendulum1M:
			case Type.Pendulum1L:
				ratio = 0.5f;
				break;

		}

		//そのままだとズレるので調整
		switch (_type)
		{
			// These types move 30 units, half a cell, toward the side they are mounted on: angle 0
			// adds +30 y, -90 adds +30 x, -180 adds -30 y and -270 adds -30 x.
			case Type.Needle0:
			case Type.Needle1:
			case Type.NeedleDinamic0:
			case Type.NeedleDinamic1:
			case Type.FlameThrower:
			case Type.IceFloor0:
			case Type.IceFloor1:
			case Type.KnifeTrap:
			case Type.CreateLight:
			case Type.CreateLightSide:
			case Type.Air:
				switch(_angle)
            {
					case -270:
						_pos += new Vector2(-30, 0);
						break;
					case -180:
						_pos += new Vector2(0, -30);
						break;
					case -90:
						_pos += new Vector2(30, 0);
						break;
					case 0:
						_pos += new Vector2(0, 30);
						break;
				}
				break;
			// Terrace gets only the sideways nudge; at 0 or -180 it stays on the cell position.
			case Type.Terrace:
				switch(_angle)
            {
					case -270:
						_pos += new Vector2(-30, 0);
						break;
					case -90:
						_pos += new Vector2(30, 0);
						break;
				}
				break;
		}


		//壁にあるので回転させておく
		if (_type == Type.Terrace || _type == Type.CreateLightSide)
			isScaleRot = true;


		switch (_type)
		{
			case Type.Mist:
				ratio = 0.5f;
				posZ = -30;
            break;
			case Type.PoisonMist:
				ratio = 0.5f;
				posZ = -31;
				break;
			case Type.Water0:
			case Type.Water1:
			case Type.Water2:
				ratio = 1;
				posZ = 0;
				break;
			// IceFloor0 falls through to IceFloor1, so either request becomes one of the two at 50
			// percent each; the integer Random.Range excludes the upper bound 2.
			case Type.IceFloor0:

			case Type.IceFloor1:
				ratio = 0.5f;
				posZ = -2;
				//ランダムで選ばれるようにする
				if (Random.Range(0,2)==0)
					_type = TrapManager.Type.IceFloor0;
				else
					_type = TrapManager.Type.IceFloor1;
				break;
			default:
				break;
        }

		//使われてないtrapを取得
		//Last(インデックス)に記録させてそこからチェックをする
		for (int i = 0; i < m_trap.Length; i++)
		{
			// The search wraps around from m_trapCount: with m_trapCount 1999 it checks 1999, then
			// 0, 1 and so on.
			int j = (i + m_trapCount) % m_trap.Length;
			if (!m_trap[j].gameObject.activeSelf)
			{
				SimpleAnimation anim = m_trap[j].GetComponent<SimpleAnimation>();

				// The state index is the Type ordinal, so the clone's SimpleAnimation states must
				// be ordered exactly like the enum.
				anim.PlayIndex((int)_type);

				anim.GetStateIndex((int)_type).speed = Random.Range(ratio, 1);

				// A random start phase means identical traps placed together begin at different
				// points of their cycle.
				anim.GetStateIndex((int)_type).normalizedTime = Random.Range(0f, 1f);

				// Started on this manager, which is active, before the trap is activated; the part
				// before the first yield runs immediately, and Init follows one frame later.
				StartCoroutine(DelayCullingAnimation(j, _type, _isCheckErace));


				// Depth is -100 plus posZ plus a random fraction between 0 and 1, for example
				// between -131 and -130 for PoisonMist, so overlapping traps do not share one
				// exact z.
				m_trap[j].transform.position = new Vector3(_pos.x, _pos.y, -100 + posZ + Random.Range(0f, 1f));
				// Wall-mounted types keep zero rotation and are mirrored on x only at -270; every
				// other type is rotated by the angle around z.
				if (isScaleRot)
				{


					if (_angle == -270)
						m_trap[j].transform.localScale = new Vector3(-1, 1, 1) * _scale;
					else
						m_trap[j].transform.localScale = Vector3.one * _scale;

					m_trap[j].transform.rotation = Quaternion.Euler(0, 0, 0);
				}
				else
				{
					m_trap[j].transform.localScale = Vector3.one * _scale;
					m_trap[j].transform.rotation = Quaternion.Euler(0, 0, _angle);
				}
				m_trap[j].gameObject.SetActive(true);

				// j+1 can reach 2000, which the modulo in the search wraps back to 0.
				m_trapCount = j + 1;

                break;
			}
		}
    }
	/// <summary>
	/// Sets AlwaysAnimate, waits one frame, calls Trap.Init, then switches to CullCompletely so the
	/// animation stops updating while its renderers are not visible.
	/// </summary>
	IEnumerator DelayCullingAnimation(int _num, Type _type, bool _isCheckErace)
	{
		//表示されるのと同じタイミングでアニメーションが再開させる
		m_trap[_num].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
		yield return null;
		//なんか順番がまずくて鳴らないからここに
		m_trap[_num].Init(_type, _isCheckErace);
		m_trap[_num].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullCompletely;
        yield break;
	}

	//消す
	public void EraceAllTrap()
	{
		// Deactivating is enough to free a slot, since SetTrap resets position, scale, rotation
		// and animation when it reuses it.
		for (int i = 0; i < m_trap.Length; i++)
			m_trap[i].gameObject.SetActive(false);
	}

	public void CheckWallTrap(int _surface, int _x, int _y, Vector2 _exitPos, Vector2 _playerPos, int[][] _mapData, bool _isRise, int _waterDepth = 0)
    {
		// Exit and player positions are compared with the cell indices directly, so they are in
		// cell units. A limit of 1.5 also covers diagonal neighbours, which are about 1.41 away,
		// so no trap appears next to either.
		if (Vector2.Distance(_exitPos, new Vector2Int(_x, _y)) < 1.5f
						|| Vector2.Distance(_playerPos, new Vector2Int(_x, _y)) < 1.5f)
			return;

		// Maingame chooses the wall type; Null means nothing is placed.
		Type type = Maingame.I.CheckWallTrapStageSettings(_surface, _x, _y, _mapData, _isRise);

		if (type == TrapManager.Type.Air)
		{
			// Air is placed only when the water depth is at least 1.
			if (_waterDepth < 1)
                return;
        }

		if (type != Type.Null)
			if (Random.Range(0.0f, 100.0f) < Maingame.I.CheckWallTrapRndStageSettings(_surface))
			{
				// Sixty units per cell with y negated: cell (2,3) on surface 1 becomes position
				// (120,-180) at angle -90.
				Vector2 pos = new Vector2(_x * 60, -_y * 60);
				I.SetTrap(type, pos, 1, -_surface * 90, false);
			}

    }
    public void CheckFloorTrap(int _surface, int _x, int _y)
    {
		// Only snow stages get floor traps, at 90 percent; SetTrap then turns IceFloor0 into
		// either ice floor.
		if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.BaseSnow)
        {
			if (Random.Range(0.0f, 100.0f) < 90)
            {
				Vector2 pos = new Vector2(_x * 60, -_y * 60);
				I.SetTrap(Type.IceFloor0, pos, 1, -_surface * 90, false);
			}
		}
	}
	/// <summary>
	/// _pos is in cell units and already signed by the caller, since y is not negated here as in
	/// the other Check methods.
	/// </summary>
	public void CheckWallTrapInfinity(int _surface, Vector2 _pos)
	{
		float probability = 10;
		float scale = 1;
		Type type = Type.Needle0;
		int[] virsionTrapSettings = new int[50];
		bool isScaleRot = false;

        // Chance in percent per surface: 0 gives 18, 3 gives 12, 2 gives 6, and surface 1 keeps
        // the default 10.
        switch (_surface)
        {
			case 0:
				probability = 18;
				break;
			case 3:
				isScaleRot = true;
				probability = 12;
				break;
			case 2:
				probability = 6;
				break;
        }

		scale = 1;
		// Entries are indexed by Type ordinal: Needle0 and NeedleDinamic0 get 10, Needle1 and
		// NeedleDinamic1 get 1, and every other type stays 0.
		virsionTrapSettings[0] = 10;
		virsionTrapSettings[1] = 1;
		virsionTrapSettings[2] = 10;
		virsionTrapSettings[3] = 1;

        if (_surface == 0)
        {
			// Cave and Well stages add CreateLight, ordinal 28, on surface 0.
			if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Cave || GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Well)
            {
				virsionTrapSettings[28] = 10;
			}
        }

        if (_surface == 1||_surface == 3)
        {
			// They add CreateLightSide, ordinal 29, on the side surfaces 1 and 3, which SetTrap
			// mirrors instead of rotating.
			if (GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Cave || GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Well)
            {
				virsionTrapSettings[29] = 10;
			}
		}

		// GetRandomIndex returns an index into the array, which is cast back to Type; the pick
		// happens before the chance roll.
		type = (Type)GameManager.I.GetRandomIndex(virsionTrapSettings);
		if (UnityEngine.Random.Range(0.0f, 100.0f) < probability)
        {
			_pos = new Vector2(_pos.x * 60, _pos.y * 60);
			I.SetTrap(type, _pos, scale, -_surface * 90, false);
        }


	}
	/// <summary>
	/// _mapData is indexed [x][y], and the checks below treat 0 cells as wall. Cells up to four
	/// steps away may be read, so the cell must lie at least that far inside the map.
	/// </summary>
	public void CheckAirTrap(int _x, int _y, Vector2 _exitPos, Vector2 _playerPos, int[][] _mapData)
	{
		if (Vector2.Distance(_exitPos, new Vector2Int(_x, _y)) < 1.5f
						|| Vector2.Distance(_playerPos, new Vector2Int(_x, _y)) < 1.5f)
			return;

		float probability = 100;
		float scale = 1;
		int surface = 0;
		Type type = Type.Sow0S;
		int[] virsionTrapSettings = new int[50];


		// Stage numbers below 1000 choose by wall type; higher numbers use the explicit cases
		// below.
		if (Maingame.I.stageNum < 1000)
		{
			switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum))
			{
				case Wall.TypeEnum.BaseNight:
					// The chance grows with the floor: floor 4 gives 1.5*4 = 6 percent.
					probability = 1.5f * Maingame.I.floorNum;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 300;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 30;
					break;
				case Wall.TypeEnum.CastleNight:
					probability = 1.5f * Maingame.I.floorNum;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 300;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					break;
				case Wall.TypeEnum.CastleSunset:
					probability = 1.5f * Maingame.I.floorNum;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 300;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 5;
					break;
				case Wall.TypeEnum.Mist:
					// Mist stages add a flat 30, so floor 4 gives 36 percent, and they offer only
					// the two mist types.
					probability = 1.5f * Maingame.I.floorNum + 30;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Mist] = 100;
					virsionTrapSettings[(int)TrapManager.Type.PoisonMist] = 10;
					break;
				default:
					probability = 1.5f * Maingame.I.floorNum;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 300;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 5;
					break;
			}
		}
		else
		{

			switch (Maingame.I.stageNum)
			{
				case 99996:
				case 99998:
				case 99999:
					// These stage numbers use a fixed 3 percent on every floor.
					probability = 1.5f * 2;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 300;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 1;
					break;
				default:
					probability = 1.5f * Maingame.I.floorNum;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 300;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 5;
					break;
			}
		}
		type = (Type)GameManager.I.GetRandomIndex(virsionTrapSettings);

		bool isInfinityTrap = false;
		if ((int)type == (int)TrapManager.Type.Sow0S ||
			(int)type == (int)TrapManager.Type.Sow0M ||
			(int)type == (int)TrapManager.Type.Sow0L ||
			(int)type == (int)TrapManager.Type.Sow1S ||
			(int)type == (int)TrapManager.Type.Sow1M ||
			(int)type == (int)TrapManager.Type.Sow1L
			)
			isInfinityTrap = true;

		// Saws of any size need all eight neighbours to be non-zero, so they never sit next to a
		// wall.
		if (isInfinityTrap)
		{
			//壁に罠を設置しない
			if (_mapData[_x - 1][_y - 1] == 0 || _mapData[_x][_y - 1] == 0 || _mapData[_x + 1][_y - 1] == 0 ||
				_mapData[_x - 1][_y] == 0 || _mapData[_x + 1][_y] == 0 ||
				_mapData[_x - 1][_y + 1] == 0 || _mapData[_x][_y + 1] == 0 || _mapData[_x + 1][_y + 1] == 0)
				return;
		}

		// For S saws, the first zero cell found at distance 2, then 3, then 4 (checked up, right,
		// down, left at each distance) sets the surface and the size: 2 keeps S, 3 adds 1 and 4
		// adds 2. For example, with nothing at distance 2 and a zero three cells to the right,
		// Sow0S becomes Sow0M on surface 1 at angle -90.
		if (type == TrapManager.Type.Sow0S || type == TrapManager.Type.Sow1S)
		{
			int length = 0;
			//上
			if (_mapData[_x][_y - 2] == 0)
			{
				surface = 0;
			}
			//右
			else if (_mapData[_x + 2][_y] == 0)
			{
				surface = 1;
			}
			//下
			else if (_mapData[_x][_y + 2] == 0)
			{
				surface = 2;
			}
			//左
			else if (_mapData[_x - 2][_y] == 0)
			{
				surface = 3;
			}
			//L
			//上
			else if (_mapData[_x][_y - 3] == 0)
			{
				length = 1;
				surface = 0;
			}
			//右
			else if (_mapData[_x + 3][_y] == 0)
			{
				length = 1;
				surface = 1;
			}
			//下
			else if (_mapData[_x][_y + 3] == 0)
			{
				length = 1;
				surface = 2;
			}
			//左
			else if (_mapData[_x - 3][_y] == 0)
			{
				length = 1;
				surface = 3;
			}
			//LL
			//上
			else if (_mapData[_x][_y - 4] == 0)
			{
				length = 2;
				surface = 0;
			}
			//右
			else if (_mapData[_x + 4][_y] == 0)
			{
				length = 2;
				surface = 1;
			}
			//下
			else if (_mapData[_x][_y + 4] == 0)
			{
				length = 2;
				surface = 2;
			}
			//左
			else if (_mapData[_x - 4][_y] == 0)
			{
				length = 2;
				surface = 3;
			}
			//隙間がない場合罠を設置しない
			else
			{
				return;
			}

			type = type + length;
		}




		// Types other than S saws reach here with surface 0 and so are placed at angle 0.
		if (Random.Range(0.0f, 100.0f) < probability)
		{
			Vector2 pos = new Vector2(_x * 60, -_y * 60);
			I.SetTrap(type, pos, scale, -surface * 90, false);
		}


	}
	//壁登り罠
	public bool CheckAirTrapRise(int _x, int _y, int[][] _mapData, int _offset, bool _isRise)
	{

		// Returns true only when a trap is placed. With _isRise the map is read as [_y][_x] and
		// only left and right walls are searched, otherwise as [_x][_y] with only up and down; a
		// zero at the cell itself returns false at once.
		if (_isRise)
		{
			if (_mapData[_y][_x] == 0) return false;
		}
		else
		{
			if (_mapData[_x][_y] == 0) return false;
		}

		float probability = 100;
		float scale = 1;
		int surface = 0;
		Type type = Type.Sow0S;
		int[] virsionTrapSettings = new int[50];

		if (Maingame.I.stageNum < 1000)
		{
			switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum))
			{
				case Wall.TypeEnum.BaseNight:
					// The chance counts floors from 1: floor 1 gives 5*2 = 10 before the later
					// boost.
					probability = 5 * (Maingame.I.floorNum + 1);
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					break;
				case Wall.TypeEnum.CastleNight:
					probability = 5 * (Maingame.I.floorNum + 1);
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 3;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 1;
					break;
				case Wall.TypeEnum.CastleSunset:

					probability = 5 * (Maingame.I.floorNum + 1);
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 3;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 1;
					break;
				case Wall.TypeEnum.Mist:

					// Mist stages use 1.5 per floor, and their mist entries of 5000 are far larger
					// than those of the saws and pendulums.
					probability = 1.5f * (Maingame.I.floorNum + 1);
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 15;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 5;
					virsionTrapSettings[(int)TrapManager.Type.Mist] = 5000;
					virsionTrapSettings[(int)TrapManager.Type.PoisonMist] = 5000;
					break;
				default:
					probability = 5 * (Maingame.I.floorNum + 1);
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;

					break;
			}
		}
		else
		{

			switch (Maingame.I.stageNum)
			{
				case 99996:
				case 99998:
				case 99999:
					// These stage numbers use a flat 10 on every floor.
					probability = 10;
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Sow1S] = 3;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1S] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1M] = 1;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum1L] = 1;
					break;
				default:
					probability = 5 * (Maingame.I.floorNum + 1);
					scale = 1;
					virsionTrapSettings[(int)TrapManager.Type.Sow0S] = 30;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0S] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0M] = 10;
					virsionTrapSettings[(int)TrapManager.Type.Pendulum0L] = 10;
					break;
			}
		}

		type = (Type)GameManager.I.GetRandomIndex(virsionTrapSettings);

		bool isInfinityTrap = false;
		if ((int)type == (int)TrapManager.Type.Sow0S ||
			(int)type == (int)TrapManager.Type.Sow0M ||
			(int)type == (int)TrapManager.Type.Sow0L ||
			(int)type == (int)TrapManager.Type.Sow1S ||
			(int)type == (int)TrapManager.Type.Sow1M ||
			(int)type == (int)TrapManager.Type.Sow1L
			)
			isInfinityTrap = true;

		if (_isRise)
		{
			if (isInfinityTrap)
			{
				//壁に罠を設置しない
				if (_mapData[_y - 1][_x - 1] == 0 || _mapData[_y][_x - 1] == 0 || _mapData[_y + 1][_x - 1] == 0 ||
					_mapData[_y - 1][_x] == 0 || _mapData[_y + 1][_x] == 0 ||
					_mapData[_y - 1][_x + 1] == 0 || _mapData[_y][_x + 1] == 0 || _mapData[_y + 1][_x + 1] == 0)
					return false;
			}
		}
		else
		{
			if (isInfinityTrap)
			{
				//壁に罠を設置しない
				if (_mapData[_x - 1][_y - 1] == 0 || _mapData[_x][_y - 1] == 0 || _mapData[_x + 1][_y - 1] == 0 ||
					_mapData[_x - 1][_y] == 0 || _mapData[_x + 1][_y] == 0 ||
					_mapData[_x - 1][_y + 1] == 0 || _mapData[_x][_y + 1] == 0 || _mapData[_x + 1][_y + 1] == 0)
					return false;
			}
		}

		if (type == TrapManager.Type.Sow0S || type == TrapManager.Type.Sow1S)
		{
			int length = 0;


			#region Rise

			// Rise mode looks only sideways, left before right at each distance, so a zero both
			// two to the left and two to the right mounts the saw on surface 3.
			if (_isRise)
			{
				//左
				if (_mapData[_y][_x - 2] == 0)
				{
					surface = 3;
				}
				//右
				else if (_mapData[_y][_x + 2] == 0)
				{
					surface = 1;
				}
				//L
				//左
				else if (_mapData[_y][_x - 3] == 0)
				{
					length = 1;
					surface = 3;
				}
				//右
				else if (_mapData[_y][_x + 3] == 0)
				{
					length = 1;
					surface = 1;
				}
				//LL
				//左
				else if (_mapData[_y][_x - 4] == 0)
				{
					length = 2;
					surface = 3;
				}
				//右
				else if (_mapData[_y][_x + 4] == 0)
				{
					length = 2;
					surface = 1;
				}
				//隙間がない場合罠を設置しない
				else
				{
					return false;
				}
			}
			else
			{
				//上
				if (_mapData[_x][_y - 2] == 0)
				{
					surface = 0;
				}
				//下
				else if (_mapData[_x][_y + 2] == 0)
				{
					surface = 2;
				}
				//L
				//上
				else if (_mapData[_x][_y - 3] == 0)
				{
					length = 1;
					surface = 0;
				}
				//下
				else if (_mapData[_x][_y + 3] == 0)
				{
					length = 1;
					surface = 2;
				}
				//LL
				//上
				else if (_mapData[_x][_y - 4] == 0)
				{
					length = 2;
					surface = 0;
				}
				//下
				else if (_mapData[_x][_y + 4] == 0)
				{
					length = 2;
					surface = 2;
				}
				//隙間がない場合罠を設置しない
				else
				{
					return false;
				}
			}
			#endregion
			type = type + length;
		}

		//罠の設置確率が凄く低いからとりあえず9倍
		probability *= 9;

		// With the ninefold boost, floor 1 at 10 becomes 90 percent, and floor 2 at 15 becomes
		// 135, which always passes because the roll never exceeds 100.
		if (Random.Range(0.0f, 100.0f) < probability)
		{
			Vector2 pos = Vector2.zero;
			// _offset gives the other coordinate: rise mode places at (x, offset), otherwise at
			// (offset, y), both times 60 and without negating y.
			if (_isRise)
			{
				pos = new Vector2(_x * 60, _offset * 60);
			}
			else
			{
				pos = new Vector2(_offset * 60, _y * 60);
			}
			I.SetTrap(type, pos, scale, -surface * 90, false);
			return true;
		}
		return false;
	}
}
