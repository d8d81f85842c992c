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

	public void SetLogValue(string _logKey, int _value)
	{
		string tMap = csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map0", string.Empty);
		string tKey = "Achieve_" + tMap + "_" + _logKey + "_Value";
		string tValue = csPlayerSecure.GetInstance().GetString(tKey);
		int tCount = (tValue == string.Empty ? 0 : int.Parse(tValue)) + _value;
		csPlayerSecure.GetInstance().SetString(tKey, tCount.ToString());
	}
}
