/// <summary>
/// The two currencies (GEM is shown as "Soline") and named counters, kept in the save
/// (csPlayerSecure) as number text under the type's name or the counter's key.
/// </summary>
public class csCashItemInfoManager
{
	public enum CashStateType
	{
		CashStateType_GOLD,
		CashStateType_GEM
	}

	static csCashItemInfoManager _instance = null;

	public static csCashItemInfoManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csCashItemInfoManager();
		}
		return _instance;
	}

	public int GetItemCountCash(CashStateType _type)
	{
		string _value = csPlayerSecure.GetInstance().GetString(_type.ToString());
		return _value == string.Empty ? 0 : int.Parse(_value);
	}

	public void AddItemCountCash(CashStateType _type, int _amount)
	{
		SetCash(_type, GetItemCountCash(_type) + _amount);
	}

	/// <summary>
	/// Spending more than the balance is refused and nothing is taken.
	/// </summary>
	public void SubItemCountCash(CashStateType _type, int _amount)
	{
		int _have = GetItemCountCash(_type);
		if (_amount <= _have)
		{
			SetCash(_type, _have - _amount);
		}
	}

	public void SetItemCount(string _key, int _value)
	{
		csPlayerSecure.GetInstance().SetString(_key, _value.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
	}

	/// <summary>
	/// Saves the balance and updates the play screen's cash labels when that screen is up.
	/// </summary>
	void SetCash(CashStateType _type, int _value)
	{
		SetItemCount(_type.ToString(), _value);
		csPlayGameController _play = csPlayGameController.GetPlayGameController();
		if (_play != null)
		{
			if (_type == CashStateType.CashStateType_GOLD) _play.RefreshGold();
			else _play.RefreshSoline();
		}
	}
}
