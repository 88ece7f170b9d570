/*
 * Represents a count of one unit kind, together with its Unit_StatisticsInfo definition from
 * ConfigManager's unit table and a derived class name. A unit can add its count to, or remove it
 * from, the player's city troop totals. It also computes how much it can gather from the
 * definition's base capacity, adjusted through Property.EffectiveValue.
 */
using System;

public class Unit
{
	private string _class;

	private int _count;

	private Unit_StatisticsInfo _definition;

	public string Class
	{
		get
		{
			return _class;
		}
	}

	public Unit_StatisticsInfo Definition
	{
		get
		{
			return _definition;
		}
	}

	public int Count
	{
		get
		{
			return _count;
		}
		set
		{
			_count = value;
		}
	}

	public Unit(string className, int level, int count)
	{
		_class = className;
		_count = count;
		// The class is stored exactly as given, and the definition is looked up by class and
		// level.
		_definition = ConfigManager.inst.DB_Unit_Statistics.GetData(_class, level);
	}

	/// <summary>
	/// Looks up the definition by id; the chained constructor then derives the class from that id.
	/// </summary>
	public Unit(string id, int count)
		: this(ConfigManager.inst.DB_Unit_Statistics.GetData(id), count)
	{
	}

	public Unit(Unit_StatisticsInfo unitDef, int count)
	{
		// The checks run in order, and the defense ids come first because they also contain a
		// plain type word; "defense_vsranged" would otherwise become "ranged". If no word matches,
		// Class stays null.
		if (unitDef.ID.Contains("defense_vsinfantry"))
		{
			_class = "defense_vsinfantry";
		}
		else if (unitDef.ID.Contains("defense_vscavalry"))
		{
			_class = "defense_vscavalry";
		}
		else if (unitDef.ID.Contains("defense_vsranged"))
		{
			_class = "defense_vsranged";
		}
		else if (unitDef.ID.Contains("defense_vsartilleryclose"))
		{
			_class = "defense_vsartilleryclose";
		}
		else if (unitDef.ID.Contains("infantry"))
		{
			_class = "infantry";
		}
		else if (unitDef.ID.Contains("cavalry"))
		{
			_class = "cavalry";
		}
		else if (unitDef.ID.Contains("ranged"))
		{
			_class = "ranged";
		}
		else if (unitDef.ID.Contains("mage"))
		{
			_class = "mage";
		}
		else if (unitDef.ID.Contains("siege"))
		{
			_class = "siege";
		}
		else if (unitDef.ID.Contains("hero"))
		{
			_class = "hero";
		}
		else if (unitDef.ID.Contains("boss"))
		{
			_class = "boss";
		}
		_count = count;
		_definition = unitDef;
	}

	public void EnterCity()
	{
		UpdateGarrison(_count);
	}

	public void LeaveCity()
	{
		UpdateGarrison(-_count);
	}

	public void UpdateGarrison(int amount)
	{
		// Only basic units change city counts, and every tier is booked under the tier-1 key; for
		// example, EnterCity on 5 units of a basic infantry id adds 5 to "infantry_t1", and
		// LeaveCity subtracts 5.
		if (_definition.Type.Equals("basic"))
		{
			if (_definition.ID.Contains("infantry"))
			{
				GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("infantry_t1", amount);
			}
			else if (_definition.ID.Contains("cavalry"))
			{
				GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("cavalry_t1", amount);
			}
			else if (_definition.ID.Contains("ranged"))
			{
				GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("ranged_t1", amount);
			}
			else if (_definition.ID.Contains("mage"))
			{
				GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("mage_t1", amount);
			}
			else if (_definition.ID.Contains("siege"))
			{
				GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("siege_t1", amount);
			}
		}
	}

	public int GatherCapacity(int heroID = 0)
	{
		return GatherCapacity(_definition, _count, heroID);
	}

	public static int GatherCapacity(Unit_StatisticsInfo unitDef, int unitCount, int heroID)
	{
		// The result is the count times the effective load from the matching property, truncated
		// to int; mage uses ARTYCLOSE_LOAD and siege uses ARTYFAR_LOAD. For example, 100 units
		// with an effective value of 2.5 give 250. A null or non-basic definition gives 0.
		if (unitDef != null && unitDef.Type.Equals("basic"))
		{
			if (unitDef.ID.Contains("infantry"))
			{
				return (int)(unitCount * Property.EffectiveValue(unitDef.GatherCapacity, Property.INFANTRY_LOAD, heroID, Effect.ConditionType.all));
			}
			if (unitDef.ID.Contains("cavalry"))
			{
				return (int)(unitCount * Property.EffectiveValue(unitDef.GatherCapacity, Property.CAVALRY_LOAD, heroID, Effect.ConditionType.all));
			}
			if (unitDef.ID.Contains("ranged"))
			{
				return (int)(unitCount * Property.EffectiveValue(unitDef.GatherCapacity, Property.RANGED_LOAD, heroID, Effect.ConditionType.all));
			}
			if (unitDef.ID.Contains("mage"))
			{
				return (int)(unitCount * Property.EffectiveValue(unitDef.GatherCapacity, Property.ARTYCLOSE_LOAD, heroID, Effect.ConditionType.all));
			}
			if (unitDef.ID.Contains("siege"))
			{
				return (int)(unitCount * Property.EffectiveValue(unitDef.GatherCapacity, Property.ARTYFAR_LOAD, heroID, Effect.ConditionType.all));
			}
		}
		return 0;
	}
}
