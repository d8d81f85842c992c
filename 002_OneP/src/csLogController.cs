/// <summary>
/// Play statistics for the log popup: statistic n of the current map is the save key
/// Achieve_<map>_<n>_Value (map "Map03" gives 3), which csLogPopup compares with the Log table.
/// </summary>
public class csLogController
{
	static csLogController _instance = null;

	public static csLogController GetLogController()
	{
		if (_instance == null)
		{
			_instance = new csLogController();
		}
		return _instance;
	}

	/// <summary>
	/// Adds to statistic _logKey of the current map. Reaching the goal of its row in the Log table
	/// (Achieve<n>_<level>, below the final level 10, as csLogPopup reads it) lights the log badge.
	/// </summary>
	public void SetLogValue(string _logKey, int _value)
	{
		string tMap = csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map0", string.Empty);
		string tKey = "Achieve_" + tMap + "_" + _logKey;
		string tValue = csPlayerSecure.GetInstance().GetString(tKey + "_Value");
		int tOld = tValue == string.Empty ? 0 : int.Parse(tValue);
		int tCount = tOld + _value;
		csPlayerSecure.GetInstance().SetString(tKey + "_Value", tCount.ToString());

		string tLevel = csPlayerSecure.GetInstance().GetString(tKey + "_Level");
		if (tLevel == string.Empty)
		{
			tLevel = "1";
		}
		if (int.Parse(tLevel) < 10)
		{
			int tGoal = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log, "Achieve" + _logKey + "_" + tLevel, "TermsValue"));
			if (tOld < tGoal && tCount >= tGoal)
			{
				csNewIconController.GetNewIconController().LogNewIconState(true);
			}
		}
	}
}
