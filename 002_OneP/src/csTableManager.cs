using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables. Each table is a tab-separated text file Resources/Table/<Name>.txt: a header line
/// "Key<TAB>Column...", then one row per line. Every table is loaded once, by the first GetInstance.
/// </summary>
public class csTableManager
{
	public enum TableKey_DicType
	{
		TableKey_DicType_Box,
		TableKey_DicType_Device,
		TableKey_DicType_Dungeon,
		TableKey_DicType_Gear,
		TableKey_DicType_Junk,
		TableKey_DicType_Log,
		TableKey_DicType_Map,
		TableKey_DicType_Material,
		TableKey_DicType_Ounce,
		TableKey_DicType_Product,
		TableKey_DicType_Robot,
		TableKey_DicType_SetEff,
		TableKey_DicType_Skill,
		TableKey_DicType_Soline,
		TableKey_DicType_StoryBgm,
		TableKey_DicType_Tongs,
		TableKey_DicType_Turret,
		TableKey_DicType_Tutorial,
		TableKey_DicType_Upgrade
	}

	public static csTableManager _instance;
	private Dictionary<TableKey_DicType, Dictionary<string, Dictionary<string, string>>> mTables = new Dictionary<TableKey_DicType, Dictionary<string, Dictionary<string, string>>>();

	public static csTableManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csTableManager();
			foreach (TableKey_DicType type in System.Enum.GetValues(typeof(TableKey_DicType)))
			{
				_instance.mTables[type] = LoadTable(type.ToString().Replace("TableKey_DicType_", string.Empty));
			}
		}
		return _instance;
	}

	private static Dictionary<string, Dictionary<string, string>> LoadTable(string _name)
	{
		Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();
		string[] lines = Resources.Load<TextAsset>("Table/" + _name).text.Replace("\r", string.Empty).Split('\n');
		string[] columns = lines[0].Split('\t');
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i] == string.Empty)
			{
				continue;
			}
			string[] cells = lines[i].Split('\t');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < columns.Length; c++)
			{
				row[columns[c]] = cells[c];
			}
			table[cells[0]] = row;
		}
		return table;
	}

	/// <summary>
	/// One cell as text; string.Empty when the row or the column does not exist.
	/// </summary>
	public string GetDataFromTable(TableKey_DicType _type, string _key, string _column)
	{
		Dictionary<string, string> row = GetTableDictionary(_type, _key);
		string value;
		if (row != null && row.TryGetValue(_column, out value))
		{
			return value;
		}
		return string.Empty;
	}

	/// <summary>
	/// One row as column -> value, "Key" included; null when the row does not exist.
	/// </summary>
	public Dictionary<string, string> GetTableDictionary(TableKey_DicType _type, string _key)
	{
		Dictionary<string, string> row;
		mTables[_type].TryGetValue(_key, out row);
		return row;
	}

	/// <summary>
	/// The whole table as row key -> row.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> GetTableInfo(TableKey_DicType _type)
	{
		return mTables[_type];
	}
}
