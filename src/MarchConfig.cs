/*
 * Holds preset formation and unit display settings for marches, one shared static instance per
 * troop kind. MarchInfo carries the fields plus a text dump and a deep copy. Each preset's
 * constructor runs after the BaseInfo constructor, so a preset keeps every BaseInfo value it does
 * not overwrite. Constants and two dictionaries keyed by troop view type hold missile timings, and
 * some constants also feed preset fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarchConfig 
{
	/// <summary>
	/// Fields start at zero or null; the preset constructors below fill them.
	/// </summary>
	public class MarchInfo
	{
		public enum InfoType
		{
			Global,

			Infantry,
			Cavalry,
			Ranged,
			ArtyFar
		}

		public float formationLineWidth = 0;
		public float formationLineStep = 0;
		public float formationHeadStep = 0;
		public float formationTailStep = 0;

		/// <summary>
		/// Every preset here sets three entries; Show and HardCopy handle any length.
		/// </summary>
		public Vector2[] formation_move;
		/// <summary>
		/// Every preset here sets four entries; ranged and artillery presets use only the first.
		/// </summary>
		public Vector3[] formation_action;

		public float unitScale_move;
		public float unitScale_action;

		/// <summary>
		/// No preset constructor sets this, so it stays 0 in all of them.
		/// </summary>
		public float unitSpeed;
		/// <summary>
		/// BaseInfo sets {10000, 50000}; only DarkKnightInfo replaces it, with {1, 1}.
		/// </summary>
		public int[] unitStepCount;
		
		/// <summary>
		/// Builds multi-line debug text by concatenation; a null array prints "null" with no line
		/// break, and each element goes on its own tab-indented line.
		/// </summary>
		public string Show()
		{
			string result = string.Empty;
			
			
			result += "Formation Data \n";
			result += "Line Width : " + formationLineWidth + "\n";
			result += "Line Step : " + formationLineStep + "\n";
			result += "Head Step : " + formationHeadStep + "\n";
			result += "Line Tail : " + formationTailStep + "\n";
			
			result += "Foramtion (move) : \n";
			if( formation_move == null )
			{
				result += "null";
			}else{
				for( int i = 0; i < formation_move.Length; ++i )
				{
					result = result + "\t" + formation_move[ i ].ToString() + "\n";
				}
			}
			
			result += "Formation (Action) : \n";
			if( formation_action == null )
			{
				result += "null";
			}else{
				for( int i = 0; i < formation_action.Length; ++i )
				{
					result = result + "\t" + formation_action[ i ].ToString() + "\n";
				}
			}
			
			result += "\n";
			result += "Unit Data \n";
			result += "Scale (move) : " + unitScale_move + "\n";
			result += "Scale (action) : " + unitScale_action + "\n";
			result += "Speed : " + unitSpeed + "\n";
			
			result += "Step (Action) : \n";
			if( unitStepCount == null )
			{
				result += "null";
			}else{
				for( int i = 0; i < unitStepCount.Length; ++i )
				{
					result = result + "\t" + unitStepCount[ i ].ToString() + "\n";
				}
			}
			
			return result;
		}

		/// <summary>
		/// Gives this object new arrays, so later element changes on either object do not reach the
		/// other. orgData and all three of its arrays must be non-null or a NullReferenceException
		/// is thrown partway through, leaving earlier fields already copied.
		/// </summary>
		public void HardCopy( MarchInfo orgData )
		{
			this.formationLineWidth = orgData.formationLineWidth;
			this.formationLineStep = orgData.formationLineStep;
			this.formationHeadStep = orgData.formationHeadStep;
			this.formationTailStep = orgData.formationTailStep;
			
			this.formation_move = new Vector2[ orgData.formation_move.Length ];
			for( int i = 0; i < orgData.formation_move.Length; ++i )
			{
				this.formation_move[i] = orgData.formation_move[i];				
			}
			this.formation_action = new Vector3[ orgData.formation_action.Length ];
			for( int i = 0; i < orgData.formation_action.Length; ++i )
			{
				this.formation_action[i] = orgData.formation_action[i];				
			}

			this.unitScale_move = orgData.unitScale_move;
			this.unitScale_action = orgData.unitScale_action;

			this.unitSpeed = orgData.unitSpeed;

			this.unitStepCount = new int[ orgData.unitStepCount.Length ];
			for( int i = 0; i < orgData.unitStepCount.Length; ++i )
			{
				this.unitStepCount[i] = orgData.unitStepCount[i];
			}			
		}
	}


    //当前所有行军配置
	public static BaseInfo baseInfo = new BaseInfo();
	/// <summary>
	/// These and baseInfo are single static instances; changing a field on one changes it for every
	/// reader of that preset.
	/// </summary>
	public static InfantryInfo infantryInfo = new InfantryInfo();
	public static CavalryInfo cavalryInfo = new CavalryInfo();
	public static RangeInfo rangeInfo = new RangeInfo();
	public static ArtyFarInfo artyFarInfo = new ArtyFarInfo();
	public static DragonInfo dragonInfo = new DragonInfo();
	public static DarkKnightInfo darkKnightInfo = new DarkKnightInfo();

    /// <summary>
    /// Example of inheritance: InfantryInfo ends with tail step 0.26 and every other value taken
    /// from here.
    /// </summary>
    public class BaseInfo : MarchInfo
    {
        public BaseInfo()
        {
            formationLineWidth = 0.45f;
            formationLineStep = 0.26f;
            formationHeadStep = 0f;
            formationTailStep = 0.15f;

            formation_move = new Vector2[3]{ new Vector2(1, 4), new Vector2(2, 5), new Vector2(3,6)};
            formation_action = new Vector3[4]{ new Vector3(0.6f, 0, 0), new Vector3(0, 0.48f, 0), new Vector3(-0.6f, 0f, 0), new Vector3(0, -0.33f, 0) };
            unitScale_move = 0.12155f;
            unitScale_action = 0.09f;
            unitStepCount = new int[2] { 10000, 50000 };
        }
    }

	public class InfantryInfo : BaseInfo
	{
		public InfantryInfo()
		{
            formationTailStep = 0.26f;
		}
	}

	public class CavalryInfo : BaseInfo
	{
		public CavalryInfo()
		{
			// Overrides all four step values and both formation arrays but keeps the BaseInfo unit
			// scales and step counts.
			formationLineWidth = 0.6f;
			formationLineStep = 0.6f;
			formationHeadStep = 0.4f;
			formationTailStep = 0f;

            formation_move = new Vector2[3] { new Vector2(1, 3), new Vector2(2, 3), new Vector2(2, 4) };
            formation_action = new Vector3[4] { new Vector3(0.9f, 0, 0), new Vector3(0, 0.54f, 0), new Vector3(-0.9f, 0f, 0), new Vector3(0, -0.44f, 0) };
		}
	}


	public class RangeInfo : BaseInfo
	{		
		public RangeInfo()
		{
            // Keeps the BaseInfo step sizes; only the first action entry is non-zero.
            formation_move = new Vector2[3] { new Vector2(1, 2), new Vector2(2, 5), new Vector2(3, 6) };
            formation_action = new Vector3[4] { new Vector3(0.25f, 0.25f, 1.2f), new Vector3(0, 0, 0), new Vector3(0f, 0, 0f), new Vector3(0, 0, 0) };
		}
	}
	public class ArtyFarInfo : BaseInfo
	{		
		public ArtyFarInfo()
		{
			// Sets the same 0.26 as BaseInfo; the head step takes SHOOT_RANGE, 0.2.
			formationLineStep = 0.26f;
			formationHeadStep = SHOOT_RANGE;
            formation_move = new Vector2[3] { new Vector2(1, 1), new Vector2(1, 2), new Vector2(1, 3) };
            formation_action = new Vector3[4] { new Vector3(0.55f, 0.55f, 1.7f), new Vector3(0, 0, 0), new Vector3(0f, 0, 0f), new Vector3(0, 0, 0) };
		}
	}

	/// <summary>
	/// 龙的行军配置
	/// </summary>
	public class DragonInfo : BaseInfo
	{
		/// <summary>
		/// 龙的行军配置
		/// </summary>
		public DragonInfo()
		{
			// Unit scales of 1 replace the BaseInfo 0.12155 and 0.09.
			this.formation_move = new Vector2[ 3 ]{ new Vector2( 1, 1 ), new Vector2( 1, 1 ), new Vector2( 1,1 ) };
			this.unitScale_move = 1f;
			this.unitScale_action = 1f;
		}
	}
	
	/// <summary>
	/// 黑暗骑士的行军配置
	/// </summary>
	public class DarkKnightInfo : BaseInfo
	{
		/// <summary>
		/// 黑暗骑士的行军配置
		/// </summary>
		public DarkKnightInfo()
		{
			// These constants are compile-time values, so the order of static setup does not
			// matter here; changing UNIT_LOCAL_MOVE_SPEED or MISSLE_LAST_STEP_TIME also changes
			// this preset (width 0.7, both scales 0.8).
			this.formationLineWidth = UNIT_LOCAL_MOVE_SPEED;
			this.formation_move = new Vector2[3]{ new Vector2(1, 3), new Vector2(1, 3), new Vector2(1, 3) };
			this.unitScale_move = MISSLE_LAST_STEP_TIME;
			this.unitScale_action = MISSLE_LAST_STEP_TIME;
			this.unitStepCount = new int[ 2 ]{ 1, 1 };
		}
	}

    public const float FORMATION_DEFAULT_LENGTH = 1.32f;
	/// <summary>
	/// Only ranged and artillery have entries; indexing with any other type throws
	/// KeyNotFoundException, so use TryGetValue for other types.
	/// </summary>
	public static readonly Dictionary<MarchViewControler.TroopViewType, float> MissileLastTimeMap 
	= new Dictionary<MarchViewControler.TroopViewType, float>()
	{
		{MarchViewControler.TroopViewType.class_ranged,1.05f},
		{MarchViewControler.TroopViewType.class_artyfar,1.71f},
	};
	/// <summary>
	/// Same two keys as the map above, both 0.5.
	/// </summary>
	public static readonly Dictionary<MarchViewControler.TroopViewType, float> MissileDelayTimeMap 
	= new Dictionary<MarchViewControler.TroopViewType, float>()
	{
		{MarchViewControler.TroopViewType.class_ranged,0.5f},
		{MarchViewControler.TroopViewType.class_artyfar,0.5f},
	};

	/// <summary>
	/// 单兵整体移动速度
	/// </summary>
	public const float UNIT_LOCAL_MOVE_SPEED = 0.7f;
	/// <summary>
	/// Also used for both DarkKnightInfo unit scales.
	/// </summary>
	public const float MISSLE_LAST_STEP_TIME = 0.8f;
	/// <summary>
	/// Also used as the ArtyFarInfo head step.
	/// </summary>
	public const float SHOOT_RANGE = 0.2f;

    public const float Aspect = 2.0f;

}
