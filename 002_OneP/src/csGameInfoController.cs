using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// The player's robots, gears, blueprints, materials and map progress. Nothing is held here: every
/// list lives in the save (csPlayerSecure) as JSON text and is read on each call (callers get fresh
/// records), so it survives a restart. Counts are kept as text, the form callers int.Parse.
/// </summary>
public class csGameInfoController
{
	const string ROBOT = "GameInfo_Robot";
	const string GEAR = "GameInfo_Gear";
	const string BLUEPRINT = "GameInfo_BluePrint";
	const string MATERIAL = "GameInfo_Material";
	const string CORE = "GameInfo_CoreMaterial";
	const string ETC = "GameInfo_EtcMaterial";
	const string PID_COUNTER = "CURRENT_PLAYER_ROBOT_PID_AUTOINCREMENT";

	// Slot-list order of the battle states: ready, recharged, recharging, under repair, deployed.
	const string STATE_ORDER = "NTRBY";
	// Map n+1 opens when map n reaches this ounce (the numbers the map popup names).
	static readonly int[] MAP_OPEN_OUNCE = { 10, 30, 50, 80, 80 };

	public static csGameInfoController _instance = null;

	public static csGameInfoController GetGameInfoController()
	{
		if (_instance == null)
		{
			_instance = new csGameInfoController();
		}
		return _instance;
	}

	/// <summary>
	/// Robots stand on the field only while the game runs, so at start a robot saved as deployed
	/// ("Y") is back in its slot, ready ("N").
	/// </summary>
	csGameInfoController()
	{
		List<Dictionary<string, string>> _list = Load(ROBOT);
		List<Dictionary<string, string>> _deployed = _list.Where(r => Field(r, "BattleState") == "Y").ToList();
		foreach (Dictionary<string, string> _record in _deployed)
		{
			_record["BattleState"] = "N";
		}
		if (_deployed.Count > 0)
		{
			Save(ROBOT, SortByState(_list));
		}
	}

	#region Save

	List<Dictionary<string, string>> Load(string _saveKey)
	{
		// Read as JsonData: mapping straight to Dictionary would take the field "Count" for its property.
		List<Dictionary<string, string>> _list = new List<Dictionary<string, string>>();
		string _json = csPlayerSecure.GetInstance().GetString(_saveKey);
		if (_json != string.Empty)
		{
			foreach (JsonData _item in JsonMapper.ToObject(_json))
			{
				_list.Add(_item.Keys.ToDictionary(k => k, k => (string)_item[k]));
			}
		}
		return _list;
	}

	void Save(string _saveKey, List<Dictionary<string, string>> _list, bool _flush = true)
	{
		if (_flush)
		{
			csPlayerSecure.GetInstance().SetString(_saveKey, JsonMapper.ToJson(_list), csDataReadWriteManager.FlushState.FlushState_Default);
		}
		else
		{
			csPlayerSecure.GetInstance().SetString(_saveKey, JsonMapper.ToJson(_list));
		}
	}

	static Dictionary<string, string> Find(List<Dictionary<string, string>> _list, string _field, string _key)
	{
		return _list.FirstOrDefault(r => r[_field] == _key);
	}

	static string Field(Dictionary<string, string> _record, string _field)
	{
		string _value;
		if (_record != null && _record.TryGetValue(_field, out _value))
		{
			return _value;
		}
		return string.Empty;
	}

	/// <summary>
	/// Lights a "new" badge (RobotNewIconState, GearNewIconState, StorageNewIconState,
	/// MapNewIconState): on the play screen through its badge controller, elsewhere in the save.
	/// </summary>
	void NewIcon(string _kind)
	{
		csNewIconController _icon = csNewIconController.GetNewIconController();
		if (_icon == null)
		{
			csPlayerSecure.GetInstance().SetString(_kind + "NewIconState", "Y");
		}
		else if (_kind == "Robot") _icon.RobotNewIconState(true);
		else if (_kind == "Gear") _icon.GearNewIconState(true);
		else if (_kind == "Storage") _icon.StorageNewIconState(true);
		else _icon.MapNewIconState(true);
	}

	/// <summary>
	/// The play screen's bottom list shows one row per owned robot; it is redrawn when one is added,
	/// removed or re-sorted.
	/// </summary>
	static void RefreshRobotList()
	{
		csPlayGameController _play = csPlayGameController.GetPlayGameController();
		if (_play != null)
		{
			_play.mBottomRobotListController.RefreshList();
		}
	}

	#endregion

	#region Robot

	/// <summary>
	/// The owned robot's record ("Robo_NN"), or null when it is not owned.
	/// </summary>
	public Dictionary<string, string> GetRobotInfo(string _robotKey)
	{
		return Find(Load(ROBOT), "Key", _robotKey);
	}

	public string GetRobotInfo(string _robotKey, string _field)
	{
		return Field(Find(Load(ROBOT), "Key", _robotKey), _field);
	}

	public void SetRobotInfo(string _robotKey, string _field, string _value, bool _flush = false, bool _sort = false)
	{
		List<Dictionary<string, string>> _list = Load(ROBOT);
		Dictionary<string, string> _record = Find(_list, "Key", _robotKey);
		if (_record == null)
		{
			return;
		}
		_record[_field] = _value;
		Save(ROBOT, _sort ? SortByState(_list) : _list, _flush);
		if (_sort)
		{
			RefreshRobotList();
		}
	}

	public void SetRobotInfo(string _robotKey, Dictionary<string, string> _info, bool _flush = true)
	{
		List<Dictionary<string, string>> _list = Load(ROBOT);
		int _index = _list.FindIndex(r => r["Key"] == _robotKey);
		if (_index < 0)
		{
			return;
		}
		_list[_index] = _info;
		Save(ROBOT, _list, _flush);
	}

	/// <summary>
	/// Adds a newly owned robot; a record with the same key is replaced, so keys stay unique.
	/// </summary>
	public void SaveCreateRobotInfo(Dictionary<string, string> _info, bool _flush)
	{
		SaveCreateRobotInfo(new List<Dictionary<string, string>>() { _info }, _flush);
	}

	public void SaveCreateRobotInfo(List<Dictionary<string, string>> _infos, bool _flush)
	{
		List<Dictionary<string, string>> _list = Load(ROBOT);
		foreach (Dictionary<string, string> _info in _infos)
		{
			_list.RemoveAll(r => r["Key"] == _info["Key"]);
			_list.Add(_info);
		}
		Save(ROBOT, SortByState(_list), _flush);
		NewIcon("Robot");
		RefreshRobotList();
	}

	public void RemoveRobotInfo(string _robotKey)
	{
		List<Dictionary<string, string>> _list = Load(ROBOT);
		_list.RemoveAll(r => r["Key"] == _robotKey);
		Save(ROBOT, _list);
		RefreshRobotList();
	}

	/// <summary>
	/// Orders the slot list by battle state (STATE_ORDER), keeping the earlier order within a state.
	/// </summary>
	public void RobotInfoSort(bool _flush)
	{
		Save(ROBOT, SortByState(Load(ROBOT)), _flush);
		RefreshRobotList();
	}

	static List<Dictionary<string, string>> SortByState(List<Dictionary<string, string>> _list)
	{
		return _list.OrderBy(r => STATE_ORDER.IndexOf(Field(r, "BattleState"))).ToList();
	}

	public int GetRobotCount()
	{
		return Load(ROBOT).Count;
	}

	/// <summary>
	/// Robot key at a slot-list position.
	/// </summary>
	public string GetRobotKey(int _index)
	{
		return Load(ROBOT)[_index]["Key"];
	}

	/// <summary>
	/// Every owned robot key in shuffled order, a fresh list each call.
	/// </summary>
	public List<string> GetRobotKey()
	{
		List<string> _keys = Load(ROBOT).Select(r => r["Key"]).ToList();
		for (int i = _keys.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			string _temp = _keys[i];
			_keys[i] = _keys[j];
			_keys[j] = _temp;
		}
		return _keys;
	}

	/// <summary>
	/// The robot records in manager-screen order: by robot number ("Robo_NN").
	/// </summary>
	public List<Dictionary<string, string>> GetRobotPopupInfo()
	{
		return Load(ROBOT).OrderBy(r => int.Parse(r["Key"].Replace("Robo_", string.Empty))).ToList();
	}

	public string GetRobotPopupKey(int _index)
	{
		return GetRobotPopupInfo()[_index]["Key"];
	}

	/// <summary>
	/// Robot-table keys of one grade ("Robo_C_NN"), in table order.
	/// </summary>
	public List<string> RobotGradeInfo(string _grade)
	{
		return RobotTable().Keys.Where(k => k.StartsWith("Robo_" + _grade + "_")).ToList();
	}

	Dictionary<string, Dictionary<string, string>> RobotTable()
	{
		return csTableManager.GetInstance().GetTableInfo(csTableManager.TableKey_DicType.TableKey_DicType_Robot);
	}

	#endregion

	#region Gear

	public Dictionary<string, string> GetGearInfo(string _gearPid)
	{
		return Find(Load(GEAR), "PidKey", _gearPid);
	}

	public string GetGearInfo(string _gearPid, string _field)
	{
		return Field(Find(Load(GEAR), "PidKey", _gearPid), _field);
	}

	/// <summary>
	/// Pid of the n-th owned gear, string.Empty past the end.
	/// </summary>
	public string GetGearPid(int _index)
	{
		List<Dictionary<string, string>> _list = Load(GEAR);
		return _index < _list.Count ? _list[_index]["PidKey"] : string.Empty;
	}

	public int GetGearCount()
	{
		return Load(GEAR).Count;
	}

	/// <summary>
	/// Owned gears (pid → record) of one gear type: "Nor" grade C, "Rare" B, "Uni" A and S, "All" every grade.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> GetGearTypeInfo(string _sort, string _gearType)
	{
		string _grades = _sort == "Nor" ? "C" : _sort == "Rare" ? "B" : _sort == "Uni" ? "AS" : "CBAS";
		return Load(GEAR).Where(r => r["GearType"] == _gearType && _grades.Contains(r["Grade"]))
			.ToDictionary(r => r["PidKey"]);
	}

	public string CreateGearPrivateKey()
	{
		string _last = csPlayerSecure.GetInstance().GetString(PID_COUNTER);
		int _pid = (_last == string.Empty ? 0 : int.Parse(_last)) + 1;
		csCashItemInfoManager.GetInstance().SetItemCount(PID_COUNTER, _pid);
		return _pid.ToString();
	}

	public void AddGearInfo(Dictionary<string, string> _gear)
	{
		List<Dictionary<string, string>> _list = Load(GEAR);
		_list.Add(_gear);
		Save(GEAR, _list);
		NewIcon("Gear");
	}

	public void SetGearInfo(Dictionary<string, string> _gear)
	{
		List<Dictionary<string, string>> _list = Load(GEAR);
		int _index = _list.FindIndex(r => r["PidKey"] == _gear["PidKey"]);
		if (_index >= 0)
		{
			_list[_index] = _gear;
			Save(GEAR, _list);
		}
	}

	#endregion

	#region Material

	// Normal, core (grade S) and etc (chips, Mat_SS_01) materials are three lists of {Key, Count}.

	int Count(string _saveKey, string _key, string _keyField = "Key")
	{
		string _count = Field(Find(Load(_saveKey), _keyField, _key), "Count");
		return _count == string.Empty ? 0 : int.Parse(_count);
	}

	void Add(string _saveKey, string _key, int _count)
	{
		List<Dictionary<string, string>> _list = Load(_saveKey);
		Dictionary<string, string> _record = Find(_list, "Key", _key);
		if (_record == null)
		{
			_list.Add(new Dictionary<string, string>() { { "Key", _key }, { "Count", _count.ToString() } });
		}
		else
		{
			_record["Count"] = (int.Parse(_record["Count"]) + _count).ToString();
		}
		Save(_saveKey, _list);
	}

	/// <summary>
	/// Spending more than is owned is refused and nothing changes; a count that reaches 0 drops the row.
	/// </summary>
	void Sub(string _saveKey, string _key, int _count, string _keyField = "Key")
	{
		List<Dictionary<string, string>> _list = Load(_saveKey);
		Dictionary<string, string> _record = Find(_list, _keyField, _key);
		int _have = _record == null ? 0 : int.Parse(_record["Count"]);
		if (_count > _have)
		{
			return;
		}
		if (_have == _count)
		{
			_list.Remove(_record);
		}
		else
		{
			_record["Count"] = (_have - _count).ToString();
		}
		Save(_saveKey, _list);
	}

	string KeyAt(string _saveKey, int _index)
	{
		return Load(_saveKey)[_index]["Key"];
	}

	public int GetMaterialCount(string _matKey) { return Count(MATERIAL, _matKey); }
	public int GetCoreMaterialCount(string _matKey) { return Count(CORE, _matKey); }
	public int GetEtcMaterialCount(string _matKey) { return Count(ETC, _matKey); }

	/// <summary>
	/// _newIcon lights the storage badge.
	/// </summary>
	public void AddMaterialInfo(string _matKey, int _count, bool _newIcon = true)
	{
		Add(MATERIAL, _matKey, _count);
		if (_newIcon)
		{
			NewIcon("Storage");
		}
	}

	public void AddCoreMaterialInfo(string _matKey, int _count) { Add(CORE, _matKey, _count); }
	public void AddEtcMaterialInfo(string _matKey, int _count) { Add(ETC, _matKey, _count); }

	public void SubMaterialInfo(string _matKey, int _count) { Sub(MATERIAL, _matKey, _count); }
	public void SubCoreInfo(string _matKey, int _count) { Sub(CORE, _matKey, _count); }
	public void SubEtcInfo(string _matKey, int _count) { Sub(ETC, _matKey, _count); }

	/// <summary>
	/// Everything in storage (materials, cores, etc items and blueprint pieces), held against the cap.
	/// </summary>
	public int AllMaterialCount()
	{
		int _all = 0;
		foreach (string _saveKey in new string[] { MATERIAL, CORE, ETC, BLUEPRINT })
		{
			_all += Load(_saveKey).Sum(r => int.Parse(r["Count"]));
		}
		return _all;
	}

	public int GetMaterialTypeCount() { return Load(MATERIAL).Count; }
	public int GetCoreMaterialTypeCount() { return Load(CORE).Count; }
	public int GetEtcMaterialTypeCount() { return Load(ETC).Count; }

	public string GetMaterialKey(int _index) { return KeyAt(MATERIAL, _index); }
	public string GetCoreMaterialKey(int _index) { return KeyAt(CORE, _index); }
	public string GetEtcMaterialKey(int _index) { return KeyAt(ETC, _index); }

	public Dictionary<string, string> GetMaterialInfo(string _matKey) { return Find(Load(MATERIAL), "Key", _matKey); }
	public Dictionary<string, string> GetCoreMaterialInfo(string _matKey) { return Find(Load(CORE), "Key", _matKey); }
	public Dictionary<string, string> GetEtcMaterialInfo(string _matKey) { return Find(Load(ETC), "Key", _matKey); }

	#endregion

	#region BluePrint

	// Blueprints are records {Key ("Robot_C", "Gear_A" …), Type, ItemKey, Count}, looked up by
	// ItemKey ("Robo_NN" or a Gear-table key).

	public int GetBluePrintCount()
	{
		return Load(BLUEPRINT).Count;
	}

	public string GetBluePrintKey(int _index)
	{
		return Load(BLUEPRINT)[_index]["ItemKey"];
	}

	public Dictionary<string, string> GetBluePrintInfo(string _key)
	{
		return Find(Load(BLUEPRINT), "ItemKey", _key);
	}

	public string GetBluePrintItemCount(string _key)
	{
		return Count(BLUEPRINT, _key, "ItemKey").ToString();
	}

	public bool CheckBluePrintKey(string _key)
	{
		return Find(Load(BLUEPRINT), "ItemKey", _key) != null;
	}

	public void AddBluePrint(Dictionary<string, string> _info)
	{
		List<Dictionary<string, string>> _list = Load(BLUEPRINT);
		Dictionary<string, string> _record = Find(_list, "ItemKey", _info["ItemKey"]);
		if (_record == null)
		{
			_list.Add(_info);
		}
		else
		{
			_record["Count"] = (int.Parse(_record["Count"]) + int.Parse(_info["Count"])).ToString();
		}
		Save(BLUEPRINT, _list);
	}

	public void SubBluePrint(string _key, int _count)
	{
		Sub(BLUEPRINT, _key, _count, "ItemKey");
	}

	/// <summary>
	/// The robot blueprint list is robots 01, 02 … each at its lowest grade in the Robot table:
	/// index 0 gives "Robo_C_01" when that row exists, else "Robo_B_01", else "Robo_A_01".
	/// </summary>
	public string GetBluePrintRobotKey(int _index)
	{
		string _number = (_index + 1).ToString("00");
		Dictionary<string, Dictionary<string, string>> _table = RobotTable();
		foreach (string _grade in new string[] { "C", "B" })
		{
			if (_table.ContainsKey("Robo_" + _grade + "_" + _number))
			{
				return "Robo_" + _grade + "_" + _number;
			}
		}
		return "Robo_A_" + _number;
	}

	/// <summary>
	/// Grade letter of the robot blueprint "Robo_NN".
	/// </summary>
	public string BluePrintGrade(string _key)
	{
		int _number = int.Parse(_key.Replace("Robo_", string.Empty));
		return GetBluePrintRobotKey(_number - 1).Substring(5, 1);
	}

	#endregion

	#region Map

	// The current map and ounce are the save keys CURRENT_PLAYER_MAP ("Map0<n>") and
	// CURRENT_PLAYER_OUNCE; the best ounce per map is MAX_PLAYER_OUNCE_Map0<n>.

	string GetSave(string _key, string _default)
	{
		string _value = csPlayerSecure.GetInstance().GetString(_key);
		return _value == string.Empty ? _default : _value;
	}

	public string GetCurrentMapKey()
	{
		return GetSave("CURRENT_PLAYER_MAP", "Map01");
	}

	/// <summary>
	/// Switches the current map; an empty _ounce keeps the current ounce.
	/// </summary>
	public void SetCurrentMapKey(int _mapIndex, string _ounce = "")
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_MAP", "Map0" + _mapIndex.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
		if (_ounce != string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_OUNCE", _ounce, csDataReadWriteManager.FlushState.FlushState_Default);
		}
	}

	public string GetMaxMapKey()
	{
		return GetSave("MAX_PLAYER_PLAY_MAP", "Map01");
	}

	public string GetCurrentOunce()
	{
		return GetSave("CURRENT_PLAYER_OUNCE", "1");
	}

	/// <summary>
	/// Stores the ounce. A new best for the current map is kept, and reaching MAP_OPEN_OUNCE opens
	/// the next map (with its toast, badge, the first map event and the area reward when that pack
	/// was bought).
	/// </summary>
	public void SetCurrentOunce(int _ounce, bool _flush = false)
	{
		csPlayerSecure _save = csPlayerSecure.GetInstance();
		if (_flush)
		{
			_save.SetString("CURRENT_PLAYER_OUNCE", _ounce.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
		}
		else
		{
			_save.SetString("CURRENT_PLAYER_OUNCE", _ounce.ToString());
		}
		string _mapKey = GetCurrentMapKey();
		if (_ounce <= GetMaxOunce(_mapKey))
		{
			return;
		}
		_save.SetString("MAX_PLAYER_OUNCE_" + _mapKey, _ounce.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

		int _map = int.Parse(_mapKey.Replace("Map", string.Empty));
		string _next = "0" + (_map + 1).ToString();
		if (_map > MAP_OPEN_OUNCE.Length || _ounce < MAP_OPEN_OUNCE[_map - 1] || _save.GetString("MapOpenState_" + _next) == "Y")
		{
			return;
		}
		_save.SetString("MapOpenState_" + _next, "Y", csDataReadWriteManager.FlushState.FlushState_Default);
		if (int.Parse(GetMaxMapKey().Replace("Map", string.Empty)) < _map + 1)
		{
			_save.SetString("MAX_PLAYER_PLAY_MAP", "Map" + _next, csDataReadWriteManager.FlushState.FlushState_Default);
		}
		_save.SetString("MapOpenNameKey", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, "Map" + _next, "Name"));
		_save.SetString("MapOpenMsgState", "Y");
		// The first map that opens is the first map event: the map and reset buttons are uncovered.
		_save.SetString("FirstMapEventState", "Y");
		if (csPlayGameController.GetPlayGameController())
		{
			csPlayGameController.GetPlayGameController().FirstMapEventRefresh();
		}
		if (_save.GetString("AreaRewardPack") == "Y")
		{
			_save.SetString("AreaRewardState", "Y");
		}
		NewIcon("Map");
	}

	public int GetMaxOunce()
	{
		return GetMaxOunce(GetCurrentMapKey());
	}

	public int GetMaxOunce(string _mapKey)
	{
		return int.Parse(GetSave("MAX_PLAYER_OUNCE_" + _mapKey, "1"));
	}

	/// <summary>
	/// Sum of the best ounces of the opened maps.
	/// </summary>
	public int GetTotalOunce()
	{
		int _total = 0;
		for (int i = 1; i <= 6; i++)
		{
			if (csPlayerSecure.GetInstance().GetString("MapOpenState_0" + i.ToString()) == "Y")
			{
				_total += GetMaxOunce("Map0" + i.ToString());
			}
		}
		return _total;
	}

	/// <summary>
	/// What a new junk needs to set itself up: the current map and ounce.
	/// </summary>
	public Dictionary<string, string> GetJunkTypeInfo()
	{
		return new Dictionary<string, string>() { { "MapKey", GetCurrentMapKey() }, { "Ounce", GetCurrentOunce() } };
	}

	#endregion
}
