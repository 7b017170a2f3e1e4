/*
 * Spawns decorative background props and breakable props around wall pieces, drawing from two
 * fixed pools of instances that ReserveObj clones from inspector templates and that are reused by
 * toggling their active state. SetObj picks a prop type from a weight table chosen by wall type,
 * surface side and, for water, depth. It then takes a free pool slot and sets its animation state,
 * scale, position, depth, tint, rotation and material. SetBreakObj does the same for barrels and
 * boxes with a smaller table, and both methods share one search cursor, read wind and stage data
 * from Maingame, and tint through OffsetColor. EraceAllObj returns every instance to its pool, and
 * ReserveObj must run before any other call, since the others dereference pool slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGObjManager : MonoBehaviour {
	/// <summary>
	/// Template that ReserveObj clones into each of the 3000 m_obj slots; every background prop,
	/// whatever its TypeEnum value, is one of these clones playing a different animation state.
	/// </summary>
	[SerializeField] BGObj m_ObjOriginal = null;
    /// <summary>
    /// Template cloned into each of the 300 m_breakObj slots; barrels and boxes differ only by the
    /// animation state index played on the clone.
    /// </summary>
    [SerializeField] BreakObj m_breakObjOriginal = null;

	//オブジェクトの種類
    public enum TypeEnum{
		/// <summary>
		/// Each value does double duty: SetObj uses it as the slot in the weight array and passes
		/// it as the state index to SimpleAnimation, so renumbering or inserting a value changes
		/// which animation a given name plays. Values run from 0 to 100 with no gaps, well inside
		/// the 200-slot weight array.
		/// </summary>
		Grass0=0,
		Grass1=1,
		Arrow0=2,
		Arrow1=3,
		Mole0=4,
		Mole1=5,
		Fire0=6,
		Fire1=7,
		Vine0=8,
		Wood0=9,
		Wood1=10,
		Fence0=11,
		Flag0=12,
		Pole0=13,
		Rock0=14,
		Stone0=15,

        Knife0=16,
        Bamboo0 = 17,
        Bamboo1 = 18,
        Susuki0 = 19,
        Stone1 = 20,
        Cherry0 = 21,
        Flag1 = 22,
        Light0 = 23,
        Bamboo2 = 24,
        StoneSunset0 = 25,
        StoneSunset1 = 26,
        LightSunset0 = 27,
        RockSunset0 = 28,
        FireNo0 = 29,
        FireNo1 = 30,
        StoneRain0 = 31,
        StoneRain1 = 32,
        LightRain0 = 33,
        RockRain0 = 34,
        Tree0 = 35,
        Fish = 36,
        WatchTower = 37,
        Shield = 38,
        Smoke = 39,
        Drum = 40,
        Flag2 = 41,
        Spear0 = 42,
        Spear1 = 43,
        BrokeWall0 = 44,
        StoneRoad0 = 45,
        StoneRoad1 = 46,
        Flame = 47,
        FlameSide = 48,
        StoneRoadSunset0 = 49,
        StoneRoadSunset1 = 50,
        BrokeWallSunset0 = 51,
        SnowTree0 = 52,
        SnowFence0 = 53,
        PoleSnow0 = 54,
        RockSnow0 = 55,
        StoneSnow0 = 56,
        Icicle0 = 57,
        Icicle1 = 58,
        Icicle2 = 59,
        IceCube0 = 60,
        IcicleWall0 = 61,
        IcicleWall1 = 62,
        SnowMountain0 = 63,
        SnowMan = 64,
        StoneCave0 = 65,
        RockCave0 = 66,
        limeStoneCave0 = 67,
        limeStoneCave1 = 68,
        Puddle = 69,
        WindTree = 70,

        Mushroom0 = 71,
        Mushroom1 = 72,
        GreenMoss0 = 73,
        GreenMoss1 = 74,
        GreenMoss2 = 75,
        Vine1 = 76,
        Moss0 = 77,
        Moss1 = 78,
        Moss2 = 79,
        Moss3 = 80,
        Moss4 = 81,
        Moss5 = 82,
        Moss6 = 83,
        Moss7 = 84,
        Moss8 = 85,
        Moss9 = 86,
        Moss10 = 87,
        MossTree=88,

        SeaWeedS0 = 89,
        SeaWeedS1 = 90,
        SeaWeedL = 91,
        SeaWeedFront0 = 92,
        SeaWeedFront1 = 93,
        Coral0 = 94,
        Coral1 = 95,
        Coral2 = 96,
        WaterRock0 = 97,
        WaterRock1 = 98,
        WaterRock2 = 99,
        Tree1=100
    }
    //壊れるものオブジェクトの種類
    public enum BreakTypeEnum {
		/// <summary>
		/// As with TypeEnum, the value is both a weight-array slot and the animation state index on
		/// a BreakObj clone; SetBreakObj's checks against Box treat every value up to 1 as a barrel
		/// or box.
		/// </summary>
		Barrel=0,
		Box=1
	}

    /// <summary>
    /// Fixed-size pools: an entry whose GameObject is inactive counts as free and an active one
    /// counts as in use. Nothing grows them, so at most 3000 background props and 300 breakable
    /// props exist at once; when all slots are active the spawn methods return null.
    /// </summary>
    BGObj[] m_obj = new BGObj[3000];
    BreakObj[] m_breakObj = new BreakObj[300];
    /// <summary>
    /// Search cursor shared by both pools. After a slot is taken it points one past that slot, and
    /// each search starts there modulo the pool length, so a value left by the 3000-slot pool still
    /// works for the 300-slot pool (2501 % 300 = 101).
    /// </summary>
    private int m_count=0;

    static BGObjManager m_I;
    public static BGObjManager I {
        get {
            // Lazy lookup. If Awake has not stored an instance, or the stored one was destroyed
            // (Unity's bool check treats that as false), it finds the scene object named
            // BGObjManager and takes its component. GameObject.Find only sees active objects, so
            // such an object must exist and be active when this first runs.
            if (!m_I) {
                m_I = GameObject.Find("BGObjManager").GetComponent<BGObjManager>();
            }
            return m_I;
        }
    }

    private void Awake() {
        if (!m_I) {
            m_I = this;
        }
    }


    //中にあるBGobjを生成して格納
    public void ReserveObj() {
        // Guard against filling twice: once slot 0 holds a clone the pools count as filled, so
        // repeat calls return at once without creating more instances.
        if (m_obj[0] != null) { return; }
        // Clones are made in index order. Each is parented to this manager and deactivated
        // straight away, so it starts as a free slot for SetObj's search, the same state
        // EraceAllObj returns slots to.
        for (int i = 0; i < m_obj.Length; i++ ) {
            m_obj[i] = Instantiate(m_ObjOriginal);
            m_obj[i].transform.parent = this.transform;
			m_obj[i].gameObject.SetActive(false);
        }
        // The breakable pool is filled the same way from its own template.
        for (int i = 0; i < m_breakObj.Length; i++ ) {
            m_breakObj[i] = Instantiate(m_breakObjOriginal);
            m_breakObj[i].transform.parent = this.transform;
			m_breakObj[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns one background prop next to a wall piece and returns its pool entry, or null when
    /// every slot is in use. _pos is the anchor, _surface picks the side (0 to 3, per the comments
    /// further down), _scale is the largest size, _wallType selects the weight table and tint,
    /// _isNextOk adds weight to extra types in some tables, and _waterDepth switches the water
    /// tables. The steps run in order: choose a type, take a slot, animate, size, place, tint,
    /// rotate, pick a material; later steps read values set by earlier ones.
    /// </summary>
    public BGObj SetObj(Vector2 _pos, int _surface, float _scale, Wall.TypeEnum _wallType,bool _isNextOk,int _waterDepth) {
		TypeEnum		objNum =(TypeEnum)Random.Range(0,5);

        // Weight table indexed by TypeEnum value. Each case below writes weights for the types
        // allowed on that wall and surface, and every other slot stays 0; a wall type or surface
        // not handled below leaves all 200 slots at 0.
        int[] m_weightedLotteryArray = new int[200];
        // The outer switch selects the scenery set by wall type and the inner switch selects by
        // surface, where surfaces 1 and 3 share one table in every wall type.
        switch (_wallType) {
            case Wall.TypeEnum.BaseNight:
                switch (_surface) {
                    // Surface 0 has the widest mix, including Mole0, trees, flags and a light; its
                    // weights sum to 110, or 115 when Wood0 is added.
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Rock0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Stone0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Stone1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Light0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo2] = 05;
                        // Wood0 only gets a weight when the caller passes _isNextOk; otherwise its
                        // slot stays 0.
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Stone0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                    // Surface 2 cuts both grass types to weight 1 and makes Vine0 and Stone0 the
                    // heaviest entries at 10 each.
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Stone0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                }
                break;
            // Same weights as BaseNight, with the Stone, Rock and Light entries swapped for their
            // Sunset variants.
            case Wall.TypeEnum.BaseSunset:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockSunset0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSunset0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSunset1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.LightSunset0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo2] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSunset0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSunset0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                }
                break;
            // Same layout again, using the Rain variants of the stone, rock and light types.
            case Wall.TypeEnum.BaseRain:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockRain0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.LightRain0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo2] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        if (_isNextOk) m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                        break;
                }
                break;

            // Castle tables drop grass and plain stones in favour of military props; on surface 0,
            // _isNextOk adds both WatchTower and StoneRoad1.
            case Wall.TypeEnum.CastleNight:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Fire0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Cherry0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fish] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Shield] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Smoke] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Drum] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag2] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Spear0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Spear1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWall0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRoad0] = 05;
                        if (_isNextOk) {
                            m_weightedLotteryArray[(int)TypeEnum.WatchTower] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.StoneRoad1] = 05;
                        }
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Fire1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWall0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRoad0] = 05;
                        if (_isNextOk) {
                            m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.StoneRoad1] = 05;
                        }
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWall0] = 02;
                        if (_isNextOk) break;
                        break;
                }
                break;
            // As CastleNight but with Sunset stone-road and broken-wall variants, no Fire0, and a
            // Flame weight of 20 that outweighs every other entry; surface 0 weights total 89, or
            // 99 with _isNextOk. Surfaces 1 and 3 use FlameSide at 20 instead of Fire1.
            case Wall.TypeEnum.CastleSunset:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Cherry0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fish] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Shield] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Smoke] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Drum] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag2] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Spear0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Spear1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWallSunset0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRoadSunset0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Flame] = 20;
                        if (_isNextOk) {
                            m_weightedLotteryArray[(int)TypeEnum.WatchTower] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.StoneRoadSunset1] = 05;
                        }
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWallSunset0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRoadSunset0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.FlameSide] = 20;
                        if (_isNextOk) {
                            m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.StoneRoadSunset1] = 05;
                        }
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWallSunset0] = 02;
                        if (_isNextOk) break;
                        break;
                }
                break;
            // CastleRain follows CastleNight, using FireNo0 and FireNo1 where that table uses
            // Fire0 and Fire1, and adding Tree0 and Tree1 on surface 0.
            case Wall.TypeEnum.CastleRain:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.FireNo0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Cherry0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Tree0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Tree1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fish] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Shield] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Smoke] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Drum] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag2] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Spear0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Spear1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWall0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRoad0] = 05;
                        if (_isNextOk) {
                            m_weightedLotteryArray[(int)TypeEnum.WatchTower] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.StoneRoad1] = 05;
                        }
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.FireNo1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWall0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRoad0] = 05;
                        if (_isNextOk) {
                            m_weightedLotteryArray[(int)TypeEnum.Wood0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.StoneRoad1] = 05;
                        }
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Mole1] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Wood1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.BrokeWall0] = 02;
                        if (_isNextOk) break;
                        break;
                }
                break;            
            // Snow tables have no entries that depend on _isNextOk. Surface 2 is led by the three
            // Icicle types and the two IcicleWall types at weight 10 each, and the IcicleWall
            // types are placed freely later rather than against the surface.
            case Wall.TypeEnum.BaseSnow:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.SnowFence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.PoleSnow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockSnow0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSnow0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.SnowTree0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Light0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Fire0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.IceCube0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.IcicleWall0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.IcicleWall1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.SnowMountain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.SnowMan] = 01;
                        if (_isNextOk) break;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSnow0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fire1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.IceCube0] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.IcicleWall0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.IcicleWall1] = 02;
                        if (_isNextOk) break;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.StoneSnow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Icicle0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Icicle1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Icicle2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.IceCube0] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.IcicleWall0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.IcicleWall1] = 10;
                        if (_isNextOk) break;
                        break;
                }
                break;

            // Cave surfaces 0 and 2 add limestone types; on surface 2, limeStoneCave0 and
            // limeStoneCave1 have weight 10 each, against 2 or 3 for the rest.
            case Wall.TypeEnum.Cave:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockCave0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.StoneCave0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.limeStoneCave1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Puddle] = 03;
                        if (_isNextOk) break;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockCave0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.StoneCave0] = 05;
                        if (_isNextOk) break;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.RockCave0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneCave0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.limeStoneCave0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.limeStoneCave1] = 10;
                        if (_isNextOk) break;
                        break;
                }
                break;
            // Well reuses the Cave types without limestone, so its three tables hold only the
            // arrows, the knife, cave rock and cave stone, plus Puddle on surface 0.
            case Wall.TypeEnum.Well:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockCave0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.StoneCave0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Puddle] = 03;
                        if (_isNextOk) break;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockCave0] = 03;
                        m_weightedLotteryArray[(int)TypeEnum.StoneCave0] = 05;
                        if (_isNextOk) break;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.RockCave0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneCave0] = 03;
                        if (_isNextOk) break;
                        break;
                }
                break;
            // Wind uses the Rain stone, rock and light variants plus WindTree on surface 0, and
            // never reads _isNextOk, so Wood0 gets no weight here.
            case Wall.TypeEnum.Wind:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Pole0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.RockRain0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Flag1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.LightRain0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo2] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.WindTree] = 05;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.Bamboo1] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Susuki0] = 05;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Grass0] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Grass1] = 01;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Fence0] = 02;
                        m_weightedLotteryArray[(int)TypeEnum.StoneRain0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        break;
                }
                break;
            // Mist tables are almost the same on every surface: only surface 0 adds Moss8 and
            // MossTree, and only surface 2 adds Vine0.
            case Wall.TypeEnum.Mist:
                switch (_surface) {
                    case 0:
                        m_weightedLotteryArray[(int)TypeEnum.Mushroom0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Mushroom1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss3] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss4] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss5] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss6] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss7] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss8] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss9] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss10] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Vine1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.MossTree] = 05;
                        break;
                    case 1:
                    case 3:
                        m_weightedLotteryArray[(int)TypeEnum.Mushroom0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Mushroom1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss3] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss4] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss5] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss6] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss7] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss9] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss10] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Vine1] = 10;
                        break;
                    case 2:
                        m_weightedLotteryArray[(int)TypeEnum.Mushroom0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Mushroom1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss0] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.GreenMoss2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss2] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss3] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss4] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss5] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss6] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss7] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.Moss9] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Moss10] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Vine1] = 10;
                        m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        break;
                }
                break;
            case Wall.TypeEnum.Water:
                switch (_surface) {
                    case 0:
                        // Water swaps between an underwater set and a dry set by _waterDepth. On
                        // surface 0 the seaweed and coral set needs depth 2 or more, depth 3 or
                        // more also adds SeaWeedL, and the WaterRock entries apply at any depth:
                        // depth 1 gives the grass set plus three WaterRocks, while depth 3 gives
                        // seaweed, coral, SeaWeedL and WaterRocks.
                        if (_waterDepth > 1) {
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedS0] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedS1] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedFront0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedFront1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Coral0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Coral1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Coral2] = 05;
                        } else {
                            m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Tree1] = 05;
                        }
                        if (_waterDepth >= 3) {
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedL] = 05;
                        }
                        m_weightedLotteryArray[(int)TypeEnum.WaterRock0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.WaterRock1] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.WaterRock2] = 05;
                        break;
                    case 1:
                    case 3:
                        // The side surfaces switch to seaweed from depth 1, one less than surface
                        // 0 needs, and add WaterRock0 at any depth.
                        if (_waterDepth > 0) {
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedS0] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedS1] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedFront0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedFront1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Coral0] = 05;
                        } else {
                            m_weightedLotteryArray[(int)TypeEnum.Grass0] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.Grass1] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                        }
                        m_weightedLotteryArray[(int)TypeEnum.WaterRock0] = 05;
                        break;
                    case 2:
                        // Surface 2 uses the same depth rule as the sides; its dry set includes
                        // Vine0, and WaterRock0 and WaterRock2 apply at any depth.
                        if (_waterDepth > 0) {
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedS0] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedS1] = 10;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedFront0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.SeaWeedFront1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Coral0] = 05;
                        } else {
                            m_weightedLotteryArray[(int)TypeEnum.Grass0] = 02;
                            m_weightedLotteryArray[(int)TypeEnum.Grass1] = 02;
                            m_weightedLotteryArray[(int)TypeEnum.Arrow0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Arrow1] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Knife0] = 05;
                            m_weightedLotteryArray[(int)TypeEnum.Vine0] = 10;
                        }
                        m_weightedLotteryArray[(int)TypeEnum.WaterRock0] = 05;
                        m_weightedLotteryArray[(int)TypeEnum.WaterRock2] = 05;
                        break;
                }
                break;
        }
        // The filled table goes to GameManager.I.GetRandomIndex and the result is cast straight to
        // TypeEnum. An index outside 0 to 100 would match none of the cases below and would still
        // be passed on as an animation state index.
        objNum = (TypeEnum)GameManager.I.GetRandomIndex(m_weightedLotteryArray);

        // Per-type placement settings, with defaults for any type not listed below. kakudo is the
        // largest random tilt in degrees, sa scales the sideways scatter (an offset of up to 60 *
        // sa units), and scalePar is the smallest fraction of _scale a prop can get.
        float kakudo = 30.0f;
        float sa = 0.4f;
        float scalePar = 0.5f;
        // isFlip makes the rotation ignore the surface and sets the mirror direction by side,
        // isPar turns the prop to match its surface, and isWall places it against its surface side
        // rather than scattering it around the anchor.
        bool isFlip = false;

        bool isPar = true;
        bool isWall = true;

        // Overrides by type; unlisted types keep 30 degrees, 0.4 and 0.5. Flat types such as Mole0
        // and the icicles get no tilt, and the 2-degree group also narrows scatter to 0.1 and
        // raises the minimum size fraction to 0.9.
        switch (objNum) {
            case TypeEnum.Arrow0:
            case TypeEnum.Arrow1:
            case TypeEnum.Knife0:
                kakudo = 60.0f;
                break;
            case TypeEnum.Mole0:
            case TypeEnum.Icicle0:
            case TypeEnum.Icicle1:
            case TypeEnum.Icicle2:
            case TypeEnum.IcicleWall0:
            case TypeEnum.IcicleWall1:
            case TypeEnum.limeStoneCave0:
            case TypeEnum.limeStoneCave1:
            case TypeEnum.SeaWeedFront0:
            case TypeEnum.SeaWeedFront1:
                kakudo = 0.0f;
                sa = 0.3f;
                scalePar = 0.6f;
                break;
            case TypeEnum.Mole1:
                kakudo = 0.0f;
                sa = 0.1f;
                scalePar = 0.8f;
                break;
            case TypeEnum.Vine0:
                kakudo = 20.0f;
                break;
            case TypeEnum.Fire0:
            case TypeEnum.Fence0:
            case TypeEnum.Stone1:
            case TypeEnum.Bamboo2:
            case TypeEnum.StoneSunset1:
            case TypeEnum.FireNo0:
            case TypeEnum.StoneRain1:
            case TypeEnum.Fish:
                kakudo = 15.0f;
                sa = 0.2f;
                scalePar = 0.8f;
                break;
            case TypeEnum.Fire1:
            case TypeEnum.FireNo1:
                kakudo = 10.0f;
                sa = 0.3f;
                scalePar = 0.8f;
                isFlip = true;
                break;
            case TypeEnum.Bamboo0:
            case TypeEnum.Bamboo1:
                kakudo = 50.0f;
                scalePar = 0.8f;
                isFlip = true;
                break;
            case TypeEnum.Wood0:
            case TypeEnum.Wood1:
            case TypeEnum.Light0:
            case TypeEnum.LightSunset0:
            case TypeEnum.LightRain0:
            case TypeEnum.WatchTower:
            case TypeEnum.Shield:
            case TypeEnum.Smoke:
            case TypeEnum.Drum:
            case TypeEnum.StoneRoad0:
            case TypeEnum.StoneRoad1:
            case TypeEnum.StoneRoadSunset0:
            case TypeEnum.StoneRoadSunset1:
            case TypeEnum.GreenMoss0:
            case TypeEnum.Vine1:
            case TypeEnum.Moss9:
            case TypeEnum.Moss10:
            case TypeEnum.Coral2:
            case TypeEnum.WaterRock1:
            case TypeEnum.WaterRock2:
                kakudo = 2.0f;
                sa = 0.1f;
                scalePar = 0.9f;
                break;
            case TypeEnum.Cherry0:
            case TypeEnum.Flag1:
            case TypeEnum.Tree0:
            case TypeEnum.Flag2:
            case TypeEnum.Spear0:
            case TypeEnum.Spear1:
            case TypeEnum.WindTree:
            case TypeEnum.MossTree:
            case TypeEnum.Tree1:
                scalePar = 0.8f;
                break;
            case TypeEnum.FlameSide:
                isFlip = true;
                break;
            case TypeEnum.Puddle:
                kakudo = 0.0f;
                sa = 0.1f;
                scalePar = 0.5f;
                break;
        }
        // The IcicleWall types alone are neither turned to the surface nor pushed out to it; they
        // use the free placement and the tilt-only rotation below.
        switch (objNum) {
            case TypeEnum.IcicleWall0:
            case TypeEnum.IcicleWall1:
                isPar = false;
                isWall = false;
                break;
        }

        // Wrapping search that starts at m_count. It does not stop at the first hit: every free
        // slot it meets overwrites targetNum and moves m_count, which also shifts the indices the
        // rest of the loop visits. With only slot 5 free and m_count 0, slot 5 is found at i = 5
        // and again at i = 2999 ((2999 + 6) % 3000), so targetNum ends as 5 and m_count as 6.
        int targetNum = -1;
        for (int i = 0; i < m_obj.Length; i++) {
            if(! m_obj[(i+m_count )% m_obj.Length].gameObject.activeSelf) {
                targetNum = (i + m_count) % m_obj.Length;
                m_count = targetNum + 1;
            }
        }
        // No free slot: returns null without touching any prop, and m_count keeps its old value.
        if (targetNum < 0) {
            return null;
        }
        // Activating the object marks the slot as taken, so later searches skip it until it is
        // deactivated again, as EraceAllObj does.
        m_obj[targetNum].gameObject.SetActive(true);

        // Random size between scalePar and 1 times _scale: _scale 10 with the default 0.5 gives 5
        // to 10 before any later resize. Random.Range(0, 2) on ints returns 0 or 1, so the x
        // factor is -1 or 1 and the prop is mirrored or not.
        float scale =_scale* Random.Range(scalePar,1);
        m_obj[targetNum].transform.localScale = new Vector3(scale * (Random.Range(0, 2) * 2 - 1), scale, scale);
        m_obj[targetNum].transform.position = _pos;
        // Speed is a random 0.8 to 1.2 raised by wind strength: a wind magnitude of 50 doubles it,
        // giving 1.6 to 2.4. The TypeEnum value picks which state of the clone's SimpleAnimation
        // is tuned and played.
        m_obj[targetNum].GetComponent<SimpleAnimation>().GetStateIndex((int)objNum).speed = Random.Range(0.8f,1.2f)* (Maingame.I.wind.magnitude/ 50 +1);
        // Starting at a random normalized time puts props of the same type at different points in
        // their cycle.
        m_obj[targetNum].GetComponent<SimpleAnimation>().GetStateIndex((int)objNum).normalizedTime = Random.Range(0.0f, 1.0f);
        m_obj[targetNum].GetComponent<SimpleAnimation>().PlayIndex((int)objNum);
        // The prop animates even off-screen for its first frame. DelayCullingObj then sets the
        // cull mode to CullCompletely.
        m_obj[targetNum].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.AlwaysAnimate;

        StartCoroutine(DelayCullingObj(targetNum));

        // Depth spread. Each prop gets a random offset in [0, 20) that is added to its z position
        // below and also drives its tint and size, so a larger offset means a larger z and a
        // colour closer to OffsetColor.
        float randPos = 20;

        float sortingNumDef = Random.Range(0,randPos);

        // The light mask child is shown only while Maingame reports darkness, checked once at
        // spawn.
        m_obj[targetNum].lightMask.gameObject.SetActive(Maingame.I.CheckDark());

        // Tint for the wall type passed in; it is blended into both sprite colours below.
        Color offset = OffsetColor(_wallType);

        // Base z offset by layer. The default -10 centres the random offset, so z lands in [-10,
        // 10). Flat ground types drop to -121, giving [-121, -101); wood and stone roads drop to
        // -122, giving [-122, -102); upright props rise to 2, giving [2, 22). Only the two groups
        // below -100 take the second colour branch further down.
        float sortingPos = -randPos/2;
        switch (objNum) {
            case TypeEnum.Mole0:
            case TypeEnum.Mole1:
            case TypeEnum.IcicleWall0:
            case TypeEnum.IcicleWall1:
            case TypeEnum.Puddle:
            case TypeEnum.GreenMoss0:
            case TypeEnum.Vine1:
            case TypeEnum.Moss9:
            case TypeEnum.Moss10:
            case TypeEnum.SeaWeedFront0:
            case TypeEnum.SeaWeedFront1:
                sortingPos = -randPos + -100-1;
                break;
            case TypeEnum.Wood0:
            case TypeEnum.Wood1:
            case TypeEnum.StoneRoad0:
            case TypeEnum.StoneRoad1:
            case TypeEnum.StoneRoadSunset0:
            case TypeEnum.StoneRoadSunset1:
                sortingPos = -randPos + -100 -2;
                break;
            case TypeEnum.Rock0:
            case TypeEnum.Bamboo0:
            case TypeEnum.Bamboo1:
            case TypeEnum.Stone1:
            case TypeEnum.Cherry0:
            case TypeEnum.Flag1:
            case TypeEnum.Light0:
            case TypeEnum.StoneSunset1:
            case TypeEnum.LightSunset0:
            case TypeEnum.RockSunset0:
            case TypeEnum.StoneRain1:
            case TypeEnum.LightRain0:
            case TypeEnum.RockRain0:
            case TypeEnum.Tree0:
            case TypeEnum.Fish:
            case TypeEnum.WatchTower:
            case TypeEnum.Shield:
            case TypeEnum.Smoke:
            case TypeEnum.Drum:
            case TypeEnum.Flag2:
            case TypeEnum.Spear0:
            case TypeEnum.Spear1:
            case TypeEnum.Flame:
            case TypeEnum.FlameSide:
            case TypeEnum.IceCube0:
            case TypeEnum.SnowMountain0:
            case TypeEnum.SnowMan:
            case TypeEnum.RockCave0:
            case TypeEnum.limeStoneCave0:
            case TypeEnum.limeStoneCave1:
            case TypeEnum.WindTree:
            case TypeEnum.Moss8:
            case TypeEnum.MossTree:
            case TypeEnum.SeaWeedL:
            case TypeEnum.Coral1:
            case TypeEnum.Coral2:
            case TypeEnum.WaterRock1:
            case TypeEnum.WaterRock2:
            case TypeEnum.Tree1:
                sortingPos = 2;
                break;
        }

        // Grey level before tinting: 0.5 on surface 0 or when isWall is false, 0.4 on surfaces 1
        // and 3, and 0.3 on surface 2.
        float colorPar = 0.5f;

        // Wall props are pushed 27 units from the anchor toward their surface and scattered along
        // it, up to 24 units either way with sa 0.4 or up to 6 with sa 0.1. A surface number
        // outside 0 to 3 adds no offset at all.
        if (isWall) {
            switch (_surface) {
                case 0:// 上後ろ
                    m_obj[targetNum].transform.position += new Vector3(Random.Range(-1f, 1f) * 60 * sa, 27, sortingNumDef + sortingPos);
                    break;
                case 1:// 右手前
                    m_obj[targetNum].transform.position += new Vector3(27, Random.Range(-1f, 1f) * 60 * sa, sortingNumDef + sortingPos);
                    colorPar = 0.4f;
                    break;
                case 2:// 下奥
                    m_obj[targetNum].transform.position += new Vector3(Random.Range(-1f, 1f) * 60 * sa, -27, sortingNumDef + sortingPos);
                    // Surface 2 props tilt a fifth as much, so 30 degrees becomes 6; this must
                    // happen before the rotation step, which reads kakudo.
                    kakudo /= 5;
                    colorPar = 0.3f;
                    break;
                case 3:// 左手前
                    m_obj[targetNum].transform.position += new Vector3(-27, Random.Range(-1f, 1f) * 60 * sa, sortingNumDef + sortingPos);
                    colorPar = 0.4f;
                    break;
            }
        } else {
            // Free placement scatters on both axes by the same sa-scaled range and adds the z
            // offset, with no 27-unit push.
            m_obj[targetNum].transform.position += new Vector3(Random.Range(-1f, 1f) * 60 * sa, Random.Range(-1f, 1f) * 60 * sa, sortingNumDef + sortingPos);
        }

        // This darkening follows the current stage's wall type from Maingame, not the _wallType
        // argument; on rain, snow and mist stages a side prop's 0.4 becomes 0.28.
        switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum)) {
            case Wall.TypeEnum.BaseRain:
            case Wall.TypeEnum.CastleRain:
            case Wall.TypeEnum.BaseSnow:
            case Wall.TypeEnum.Mist:
                colorPar *= 0.7f;
                break;
        }

        // Every type except the three light types and limeStoneCave0 has its second sprite
        // darkened further below.
        bool isSizuEffect = true;
        switch (objNum) {
            case TypeEnum.Light0:
            case TypeEnum.LightSunset0:
            case TypeEnum.LightRain0:
            case TypeEnum.limeStoneCave0:
                isSizuEffect = false;
                break;
        }

        // Props above the -100 layer blend from grey toward the wall tint by t = sortingNumDef /
        // 20 and are resized, while the two flat ground groups blend only up to a third and keep
        // their size. For example, colorPar 0.5, the BaseNight tint (0, 0.2, 0.5) and
        // sortingNumDef 10 give t = 0.5 and a colour of (0.25, 0.35, 0.5).
        if (sortingPos > -100) {
            
            m_obj[targetNum].spriteRenderer[0].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos);
            m_obj[targetNum].spriteRenderer[1].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos);
            // The scale is rebuilt with a fresh random mirror sign and multiplied by 1.3 minus
            // t/3, so t = 0 gives 1.3 times and t near 1 gives about 0.97 times; this replaces the
            // scale set right after activation.
            m_obj[targetNum].transform.localScale = new Vector3(scale * (Random.Range(0, 2) * 2 - 1), scale, scale)* (1.3f-sortingNumDef/randPos/3);
        } else {
            // Same blend with t kept below 1/3, so flat ground props stay closer to grey;
            // sortingNumDef 10 gives t of about 0.167.
            m_obj[targetNum].spriteRenderer[0].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos / 3);
            m_obj[targetNum].spriteRenderer[1].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos / 3);
        }

        if (isSizuEffect) {
            // Moves the second renderer's colour 20 percent of the way toward opaque black, so a
            // channel at 0.5 becomes 0.4.
            m_obj[targetNum].spriteRenderer[1].color = Color.Lerp(m_obj[targetNum].spriteRenderer[1].color, new Color(0, 0, 0,1), 0.2f);
        }



        // isFlip types only tilt, and their mirror is set by surface: positive x scale on surface
        // 1 and negative on every other surface, overriding the random sign.
        if (isFlip) {
            m_obj[targetNum].transform.rotation = Quaternion.Euler(0, 0, 0);
            m_obj[targetNum].transform.rotation = Quaternion.Euler(0, 0, Random.Range(-1f, 1f) * kakudo);
            if (_surface == 1) {
                m_obj[targetNum].transform.localScale = new Vector3(Mathf.Abs(m_obj[targetNum].transform.localScale.x), m_obj[targetNum].transform.localScale.y, m_obj[targetNum].transform.localScale.z);
            } else {
                m_obj[targetNum].transform.localScale = new Vector3(-Mathf.Abs(m_obj[targetNum].transform.localScale.x), m_obj[targetNum].transform.localScale.y, m_obj[targetNum].transform.localScale.z);
            }
        } else if (!isPar) {
            // Types with isPar cleared (the IcicleWalls) get only the random tilt, whatever their
            // surface.
            m_obj[targetNum].transform.rotation = Quaternion.Euler(0, 0, Random.Range(-1f, 1f)  * kakudo);
        } else {
            // All other types turn by -90 degrees per surface number plus the tilt, so surface 3
            // with kakudo 30 gives -270 plus or minus 30.
            m_obj[targetNum].transform.rotation = Quaternion.Euler(0, 0, -_surface * 90 + Random.Range(-1f, 1f) * kakudo);
        }

        // The types listed below, which are the low-layer types from the sorting switch except
        // IcicleWall0, IcicleWall1 and Puddle, take the clone's second material; the rest keep the
        // first.
        Material targetMat = m_obj[targetNum].material[0];
        switch (objNum) {
            case TypeEnum.Mole0:
            case TypeEnum.Mole1:
            case TypeEnum.Wood0:
            case TypeEnum.Wood1:
            case TypeEnum.StoneRoad0:
            case TypeEnum.StoneRoad1:
            case TypeEnum.StoneRoadSunset0:
            case TypeEnum.StoneRoadSunset1:
            case TypeEnum.GreenMoss0:
            case TypeEnum.Vine1:
            case TypeEnum.Moss9:
            case TypeEnum.Moss10:
            case TypeEnum.SeaWeedFront0:
            case TypeEnum.SeaWeedFront1:
                targetMat = m_obj[targetNum].material[1];
                break;
        }
        // The chosen material is assigned to every renderer in the clone's array, so a reused slot
        // does not keep the material from its previous type.
        for(int i=0;i< m_obj[targetNum].spriteRenderer.Length; i++) {
            m_obj[targetNum].spriteRenderer[i].material = targetMat;
        }


        // Returns the pooled instance itself; it stays in m_obj and is reused once deactivated.
        return m_obj[targetNum];
    }


	/// <summary>
	/// Breakable counterpart of SetObj: the same steps with a two-type table and its own pool,
	/// returning null on a negative pick or a full pool. The placement, tint and rotation formulas
	/// match SetObj, but with a depth spread of 1 and fixed settings for barrels and boxes.
	/// </summary>
	public BreakObj SetBreakObj(Vector2 _pos,int _surface,float _scale,Wall.TypeEnum _wallType, bool _isNextOk, int _waterDepth){

        Debug.Log("start");
		BreakTypeEnum		objNum =BreakTypeEnum.Barrel;

        // Only surface 0 gets weights (Barrel 10, Box 10); for surfaces 1 to 3, or any other
        // number, every slot stays 0.
        int[] m_weightedLotteryArray = new int[200];
        switch (_surface) {
            case 0:
                m_weightedLotteryArray[(int)BreakTypeEnum.Barrel] = 10;
                m_weightedLotteryArray[(int)BreakTypeEnum.Box] = 10;
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
        }
        objNum = (BreakTypeEnum)GameManager.I.GetRandomIndex(m_weightedLotteryArray);



        // A negative index from GetRandomIndex ends the call here with null, before any slot is
        // taken.
        if((int)objNum < 0) {
            return null;
        }

        float kakudo = 30.0f;
        float sa = 0.4f;
        float scalePar = 0.5f;
        bool isFlip = false;
        bool isPar = true;
        bool isWall = true;

        // Both break types pass these two checks, so barrels and boxes keep full size
        // (Random.Range(1, 1) is 1, giving exactly _scale), tilt at most 5 degrees and are not
        // turned to the surface.
        if ((int)objNum <= (int)BreakTypeEnum.Box) {
            scalePar = 1.0f;
            kakudo = 5.0f;
        }

        if ((int)objNum <= (int)BreakTypeEnum.Box) {
            isPar = false;
        }


        // Same search as in SetObj over the 300-slot pool, reading and advancing the cursor it
        // shares with SetObj.
        int targetNum = -1;
        for (int i = 0; i < m_breakObj.Length; i++) {
            if(! m_breakObj[(i+m_count)% m_breakObj.Length].gameObject.activeSelf) {
                targetNum = (i + m_count) % m_breakObj.Length;
                m_count = targetNum + 1;
            }
        }
        if (targetNum < 0) {
            return null;
        }
        m_breakObj[targetNum].gameObject.SetActive(true);

        float scale =_scale* Random.Range(scalePar,1);
        m_breakObj[targetNum].transform.localScale = new Vector3(scale * (Random.Range(0, 2) * 2 - 1), scale, scale);
        m_breakObj[targetNum].transform.position = _pos;
        m_breakObj[targetNum].GetComponent<SimpleAnimation>().GetStateIndex((int)objNum).speed = Random.Range(0.8f,1.2f)* (Maingame.I.wind.magnitude/ 50 +1);
        m_breakObj[targetNum].GetComponent<SimpleAnimation>().GetStateIndex((int)objNum).normalizedTime = Random.Range(0.0f, 1.0f);
        m_breakObj[targetNum].GetComponent<SimpleAnimation>().PlayIndex((int)objNum);
        // The animator runs even while unseen until DelayCullingAnimation switches it to full
        // culling a frame later.
        m_breakObj[targetNum].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.AlwaysAnimate;

        StartCoroutine(DelayCullingAnimation(targetNum));

        // The depth spread here is only 1 unit, so sortingNumDef falls in [0, 1).
        float randPos = 1;

        float sortingNumDef = Random.Range(0,randPos);


        Color offset = OffsetColor(_wallType);

        float sortingPos = -randPos/2;

        // Barrels and boxes take -100, giving z in [-100, -99); since -100 is not greater than
        // -100 they take the second colour branch and keep their size.
        if ((int)objNum <= (int)BreakTypeEnum.Box) {
            sortingPos = -100;
        }

        float colorPar = 0.5f;

        // isWall is never cleared in this method, so placement takes the surface push, with the
        // same offsets and grey levels as SetObj.
        if (isWall) {
            switch (_surface) {
                case 0:// 上後ろ
                    m_breakObj[targetNum].transform.position += new Vector3(Random.Range(-1f, 1f) * 60 * sa, 27, sortingNumDef + sortingPos);
                    break;
                case 1:// 右手前
                    m_breakObj[targetNum].transform.position += new Vector3(27, Random.Range(-1f, 1f) * 60 * sa, sortingNumDef + sortingPos);
                    colorPar = 0.4f;
                    break;
                case 2:// 下奥
                    m_breakObj[targetNum].transform.position += new Vector3(Random.Range(-1f, 1f) * 60 * sa, -27, sortingNumDef + sortingPos);
                    kakudo /= 5;
                    colorPar = 0.3f;
                    break;
                case 3:// 左手前
                    m_breakObj[targetNum].transform.position += new Vector3(-27, Random.Range(-1f, 1f) * 60 * sa, sortingNumDef + sortingPos);
                    colorPar = 0.4f;
                    break;
            }
        } else {
            m_breakObj[targetNum].transform.position += new Vector3(Random.Range(-1f, 1f) * 60 * sa, Random.Range(-1f, 1f) * 60 * sa, sortingNumDef + sortingPos);
        }

        // Stage-wide darkening, read from Maingame's current stage as in SetObj.
        switch (GameManager.I.StageNumToWallType(Maingame.I.stageNum)) {
            case Wall.TypeEnum.BaseRain:
            case Wall.TypeEnum.CastleRain:
            case Wall.TypeEnum.BaseSnow:
            case Wall.TypeEnum.Mist:
                colorPar *= 0.7f;
                break;
        }

        bool isSizuEffect = true;

        // Both branches blend by sortingNumDef / 3 here because randPos is 1, so t stays below
        // 1/3.
        if (sortingPos > -100) {
            
            m_breakObj[targetNum].spriteRenderer[0].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos / 3);
            m_breakObj[targetNum].spriteRenderer[1].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos / 3);
            m_breakObj[targetNum].transform.localScale = new Vector3(scale * (Random.Range(0, 2) * 2 - 1), scale, scale)* (1.3f-sortingNumDef/randPos/3);
        } else {
            m_breakObj[targetNum].spriteRenderer[0].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos / 3);
            m_breakObj[targetNum].spriteRenderer[1].color = Color.Lerp(new Color(colorPar, colorPar, colorPar, 1.0f), offset, sortingNumDef / randPos / 3);
        }

        // isSizuEffect is never cleared in this method, so the second sprite is darkened by 20
        // percent on every spawn.
        if (isSizuEffect) {
            m_breakObj[targetNum].spriteRenderer[1].color = Color.Lerp(m_breakObj[targetNum].spriteRenderer[1].color, new Color(0, 0, 0,1), 0.2f);
        }



        // isFlip stays false and isPar is false for Barrel and Box, so these take the tilt-only
        // rotation: within 5 degrees, or 1 degree on surface 2.
        if (isFlip) {
            m_breakObj[targetNum].transform.rotation = Quaternion.Euler(0, 0, 0);
            m_breakObj[targetNum].transform.rotation = Quaternion.Euler(0, 0, Random.Range(-1f, 1f) * kakudo);
            if (_surface == 1) {
                m_breakObj[targetNum].transform.localScale = new Vector3(Mathf.Abs(m_breakObj[targetNum].transform.localScale.x), m_breakObj[targetNum].transform.localScale.y, m_breakObj[targetNum].transform.localScale.z);
            } else {
                m_breakObj[targetNum].transform.localScale = new Vector3(-Mathf.Abs(m_breakObj[targetNum].transform.localScale.x), m_breakObj[targetNum].transform.localScale.y, m_breakObj[targetNum].transform.localScale.z);
            }
        } else if (!isPar) {
            m_breakObj[targetNum].transform.rotation = Quaternion.Euler(0, 0, Random.Range(-1f, 1f)  * kakudo);
        } else {
            m_breakObj[targetNum].transform.rotation = Quaternion.Euler(0, 0, -_surface * 90 + Random.Range(-1f, 1f) * kakudo);
        }


        // Returns the pooled breakable itself; it stays in m_breakObj and is reused once
        // deactivated.
        return m_breakObj[targetNum];
	}




	

	//liveをすべてfalseに
	public void EraceAllObj(){
		// Deactivates every instance in both pools, freeing all slots. m_count is not reset, so
		// the next search starts where the last one stopped, and ReserveObj must have filled the
		// pools first because each slot is dereferenced.
		for(int i=0;i<m_obj.Length;i++){
			m_obj[i].gameObject.SetActive(false);
		}
		for(int i=0;i<m_breakObj.Length;i++){
			m_breakObj[i].gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Coroutine started by SetBreakObj: after yielding one frame it sets full culling on the
	/// entries at index _num in both pools, background and breakable.
	/// </summary>
	IEnumerator DelayCullingAnimation(int _num) {
		yield return null;
        m_obj[_num].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullCompletely;
        m_breakObj[_num].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullCompletely;
    }

	/// <summary>
	/// Waits one frame, then lets the prop's animator cull when unseen.
	/// </summary>
	private IEnumerator DelayCullingObj(int _num) {
		yield return null;
        m_obj[_num].GetComponent<SimpleAnimation>().cullingMode = AnimatorCullingMode.CullCompletely;
    }

	//背景の色再現に使う
	public Color OffsetColor(Wall.TypeEnum _wallType){
		// Grey (0.2, 0.2, 0.2) covers any wall type without a case, Rain and Wind included.
		// BaseNight, Cave, Well and Water share (0, 0.2, 0.5), and SetObj and SetBreakObj blend
		// toward this colour by depth.
		Color returnVal = new Color(0.2f,0.2f,0.2f,1.0f);
		switch (_wallType) {
			case Wall.TypeEnum.BaseNight:
				returnVal = new Color(0.0f,0.2f,0.5f,1.0f);
				break;
			case Wall.TypeEnum.BaseSunset:
			case Wall.TypeEnum.CastleSunset:
				returnVal = new Color(0.5f,0.2f,0.0f,1.0f);
				break;
			case Wall.TypeEnum.BaseRain:
			case Wall.TypeEnum.CastleRain:
				returnVal = new Color(0.2f,0.2f,0.2f,1.0f);
				break;
			case Wall.TypeEnum.CastleNight:
				returnVal = new Color(0.2f,0.0f,0.5f,1.0f);
				break;
			case Wall.TypeEnum.BaseSnow:
				returnVal = new Color(0.3f,0.3f,0.3f,1.0f);
				break;
			case Wall.TypeEnum.Cave:
				returnVal = new Color(0f, 0.2f, 0.5f, 1.0f);
				break;
			case Wall.TypeEnum.Well:
				returnVal = new Color(0f, 0.2f, 0.5f, 1.0f);
				break;
			case Wall.TypeEnum.Wind:
				returnVal = new Color(0.2f, 0.2f, 0.2f, 1.0f);
				break;
			case Wall.TypeEnum.Mist:
				returnVal = new Color(0.4f, 0.4f, 0.4f, 1.0f);
				break;
			case Wall.TypeEnum.Water:
				returnVal = new Color(0f, 0.2f, 0.5f, 1.0f);
				break;
		}
		return returnVal;
	}
}
