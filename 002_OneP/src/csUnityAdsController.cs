using UnityEngine;
using UnityEngine.Advertisements;

public class csUnityAdsController : MonoBehaviour 
{
	public static csUnityAdsController _instance;
	public csEventListener mListener = null;
	string mCurrentType = string.Empty;
	/*
	video			A video ad.
	rewardedVideo	A rewarded video ad.
	*/
	string mRewardZone = "rewardedVideo";
	
	public static csUnityAdsController GetUnityAdsController()
	{
		// Returns null when no PlayGameController object exists or it lacks this component.
		GameObject _go = GameObject.Find("PlayGameController");
		if(_go != null)
		{
			csUnityAdsController _ui = _go.GetComponent<csUnityAdsController>();
			return _ui;
		}else
			return null;
	}
	
	private void Start () 
	{
		InitData();
	}
	
	public void InitData()
	{
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
	}
	
	public bool IsReady()
	{
		return Advertisement.IsReady(mRewardZone);
	}
	
	public void ShowAD( string _type = "Default", csEventListener _listener = null)
	{
		mListener = _listener;
		mCurrentType = _type;
		
		// When no ad is ready nothing is shown, yet the listener and type stay stored.
		if(IsReady())
		{
			ShowOptions _opt =  new ShowOptions();
			_opt.resultCallback = OnShowResult;
			Advertisement.Show(mRewardZone,_opt);
		}
	}
	
	void OnShowResult(ShowResult ret)
	{
		switch(ret)
		{
		case ShowResult.Failed	:		// The ad did not finish due to an error
			break;
		case ShowResult.Skipped	:		// The ad was skipped before reaching the end
			break;
		case ShowResult.Finished:		// The ad was finished
			// An empty type means no reward is pending, so a second Finished result cannot grant
			// the reward twice.
			if(mCurrentType != string.Empty)
			{
				csMovieAdController.GetInstance().ADMovieDoneState(mCurrentType);	
				mCurrentType = string.Empty;
			
				if(mListener != null)
				{
					mListener.Listener("UnityAdsEnd",null);
				}
			}
			break;
		
		}
	}
}
