/*
 * Holds upgrade data per vehicle category and part. categories maps a category key, then a part
 * name, to the list of part variants, each with per-level stats, tier and costs. Lookups fall back
 * from the category to a "common" entry. The static helpers map ScenarioType to the keys f1,
 * offroad and boat by enum value, and list the part names for cars or boats.
 */
using System.Collections.Generic;

public class VehicleSpecs
{
	public class Cost
	{
		public int prize1;
		public int prize2;
		public int skip;
		public int delay;
	}

	public class PartSpec
	{
		public class Level
		{
			public int tier;
			public float speed;
			public float acceleration;
			public float handling;
			public Cost cost = new Cost();
		}

		public string name = "";
		public List<Level> levels = new List<Level>();

		public Level GetLevel(int _level)
		{
			// Levels are 1-based, so GetLevel(1) returns levels[0], and 0 or a negative number
			// also gives the first level; a level past the count throws.
			return levels[System.Math.Max(_level, 1) - 1];
		}
	}

	public Dictionary<string, Dictionary<string, List<PartSpec>>> categories = new Dictionary<string, Dictionary<string, List<PartSpec>>>();

	static string[] commonAttributes = { "decal", "decalColor", "skinColor", "spoilerColor", "skid", "neon" };
	static string[] carAttributes = { "chassis", "engine", "skin", "wheel", "spoiler" };
	static string[] boatAttributes = { "chassis", "engine", "blade", "spoiler" };
	static string[] categoryNames = { "f1", "offroad", "boat" };

	public static string[] GetCommonAttributes()
	{
		// The array is cloned, so callers cannot change the shared list.
		return (string[])commonAttributes.Clone();
	}

	public static List<string> GetAttributes(Blackboard.ScenarioType _category, bool _includeCommon)
	{
		// WATER gets the boat parts and every other category gets the car parts.
		List<string> attributes = new List<string>(_category == Blackboard.ScenarioType.WATER ? boatAttributes : carAttributes);
		if (_includeCommon)
		{
			attributes.AddRange(commonAttributes);
		}
		return attributes;
	}

	public static string CategoryToStr(Blackboard.ScenarioType _category)
	{
		// This relies on ScenarioType values 0 to 2 lining up with categoryNames; any other value
		// throws.
		return categoryNames[(int)_category];
	}

	public static Blackboard.ScenarioType StrToCategory(string _category)
	{
		// An unknown name gives -1 cast to ScenarioType.
		return (Blackboard.ScenarioType)System.Array.IndexOf(categoryNames, _category);
	}

	List<PartSpec> GetParts(string _category, string _part)
	{
		Dictionary<string, List<PartSpec>> parts;
		List<PartSpec> list;
		if (categories.TryGetValue(_category, out parts) && parts.TryGetValue(_part, out list))
		{
			return list;
		}
		// A part missing from the category is looked up under "common" before the method gives up
		// with null.
		if (categories.TryGetValue("common", out parts) && parts.TryGetValue(_part, out list))
		{
			return list;
		}
		return null;
	}

	public int GetSize(string _category, string _part)
	{
		List<PartSpec> list = GetParts(_category, _part);
		return list == null ? 0 : list.Count;
	}

	public int GetSize(Blackboard.ScenarioType _category, string _part)
	{
		return GetSize(CategoryToStr(_category), _part);
	}

	public PartSpec GetPartSpec(string _category, string _part, int _idx)
	{
		List<PartSpec> list = GetParts(_category, _part);
		// A missing part or an out-of-range index gives null rather than throwing.
		if (list == null || _idx < 0 || _idx >= list.Count)
		{
			return null;
		}
		return list[_idx];
	}

	public PartSpec GetPartSpec(Blackboard.ScenarioType _category, string _part, int _idx)
	{
		return GetPartSpec(CategoryToStr(_category), _part, _idx);
	}
}
