using UnityEngine;
using Valvivel.JSON;

/// <summary>
/// The prologue's nickname popup (csStorySceneController.mNickNamePopup). The name typed in its input
/// field is sent to the server (/public/user/setNick); once accepted it is kept, the popup closes and
/// the monologue goes on. A refused name leaves the popup open.
/// </summary>
public class csNickNamePopup : MonoBehaviour
{
	public csMonologueMode mMonologueMode;

	string mNick = string.Empty;

	/// <summary>
	/// The input field's end-of-edit event.
	/// </summary>
	public void InputNickName(string _nick)
	{
		mNick = _nick;
	}

	public void ButtonActionOk()
	{
		csSolrofenHttpManager.GetInstance().NickNameCreate(NickNameResult, mNick);
	}

	void NickNameResult(JSONObject _result, bool _success)
	{
		if (_success)
		{
			csStringUtill.SetPlayerNickName(mNick);
			this.gameObject.SetActive(false);
			mMonologueMode.Listener("CreateNickName");
		}
	}
}
