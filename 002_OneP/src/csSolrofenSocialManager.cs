/*
 * Persistent singleton wrapping the Android Twitter manager. On the first call, GetInstance
 * creates a host object, and CustomInit subscribes to the manager's init, posting, user data and
 * auth callbacks before initializing it. Authentication is tracked in a static flag. The flag is
 * set when init finds an existing session or when a login succeeds. LoginTwitter uses it to choose
 * between authenticating and logging out.
 */
using UnityEngine;
using SA.Common.Pattern;

public class csSolrofenSocialManager : MonoBehaviour {
	public static csSolrofenSocialManager _instance;
	public bool IsUserInfoLoaded = false;
	private static bool IsAuthenticated = false;

	void Awake(){
		// Awake runs during AddComponent in GetInstance, so the created host survives scene loads.
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csSolrofenSocialManager GetInstance()
	{
		if (_instance == null) {
			GameObject gObj = new GameObject("SolrofenSocialManager");
			gObj.AddComponent<csSolrofenSocialManager> ();
			_instance = gObj.GetComponent<csSolrofenSocialManager> ();

			_instance.CustomInit();
		}
		 
		return _instance;
	}

	public void CustomInit()
	{
		// The handlers are attached before Init, so callbacks raised from Init reach them.
		Singleton<AndroidTwitterManager>.Instance.OnTwitterInitedAction += OnTwitterInitedAction;
		Singleton<AndroidTwitterManager>.Instance.OnPostingCompleteAction += OnPostingCompleteAction;
		Singleton<AndroidTwitterManager>.Instance.OnUserDataRequestCompleteAction += OnUserDataRequestCompleteAction;
		Singleton<AndroidTwitterManager>.Instance.OnAuthCompleteAction += OnAuthCompleteAction;

		Singleton<AndroidTwitterManager>.Instance.Init();
	}

	public void LoginTwitter(){
		// A call made while authenticated logs out instead of authenticating again.
		if (!IsAuthenticated) {
			Singleton<AndroidTwitterManager>.Instance.AuthenticateUser();
		} else {
			LogOut();
		}
	}

	public void SendTwitter(){
	}

	void OnUserDataRequestCompleteAction (TWResult result)
	{
		Debug.Log ("OnUserDataRequestCompleteAction");
		if(result.IsSucceeded) {
			IsUserInfoLoaded = true;
			// Profile and background images are requested only after the user data has loaded
			// successfully.
			Singleton<AndroidTwitterManager>.Instance.userInfo.LoadProfileImage();
			Singleton<AndroidTwitterManager>.Instance.userInfo.LoadBackgroundImage();
		} else {
			Debug.Log("Opps, user data load failed, something was wrong");
		}
	}

	void OnPostingCompleteAction (TWResult result) {
		Debug.Log ("OnPostingCompleteAction");
		if(result.IsSucceeded) {
			Debug.Log("Congrats. You just posted something to Twitter!");
		} else {
			Debug.Log("Oops! Posting failed. Something went wrong.");
		}
	}

	void OnAuthCompleteAction (TWResult result) {
		Debug.Log ("OnAuthCompleteAction " + result.data);

		if(result.IsSucceeded) {
			OnAuth();
		} 
	}

	void OnTwitterInitedAction (TWResult result) {
		// An existing session found at init counts as authenticated without a new login.
		if(Singleton<AndroidTwitterManager>.Instance.IsAuthed) {
			Debug.Log ("OnTwitterInitedAction authed");
			OnAuth();
		} else {
			Debug.Log ("OnTwitterInitedAction Failed(" + result.data + ")(" + result.ToString() +")");
		}
	}

	private void OnAuth() {
		IsAuthenticated = true;
		Debug.Log ("OnAuth");
	}
	
	void LogOut() {
		IsUserInfoLoaded = false;
		IsAuthenticated = false;
		Singleton<AndroidTwitterManager>.Instance.LogOut();
		Debug.Log ("LogOut");
	}
}
