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
		SetItemCount(_type.ToString(), GetItemCountCash(_type) + _amount);
	}

	/// <summary>
	/// Spending more than the balance is refused and nothing is taken.
	/// </summary>
	public void SubItemCountCash(CashStateType _type, int _amount)
	{
		int _have = GetItemCountCash(_type);
		if (_amount <= _have)
		{
			SetItemCount(_type.ToString(), _have - _amount);
		}
	}

	public void SetItemCount(string _key, int _value)
	{
		csPlayerSecure.GetInstance().SetString(_key, _value.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
	}
}
