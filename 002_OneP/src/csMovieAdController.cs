using UnityEngine;

/// <summary>
/// Rewarded-video wrapper kept across scenes: it shows ads through its own csUnityAdsController and,
/// when an ad finishes, calls the listener with the tag it was shown with.
/// </summary>
public class csMovieAdController : MonoBehaviour
{
	public static csMovieAdController _instance = null;
	csUnityAdsController mAds;
	csEventListener mListener = null;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	public static csMovieAdController GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("MovieAdController");
			_instance = obj.AddComponent<csMovieAdController>();
			// Its Start initialises the ads, so an ad is ready from the next frame on.
			_instance.mAds = obj.AddComponent<csUnityAdsController>();
		}
		return _instance;
	}

	public bool IsReady()
	{
		return mAds.IsReady();
	}

	public void ShowAD(string _tag, csEventListener _listener)
	{
		mListener = _listener;
		mAds.ShowAD(_tag, null);
	}

	/// <summary>
	/// Called by csUnityAdsController when the ad of that type finished; the listener grants the reward.
	/// </summary>
	public void ADMovieDoneState(string _type)
	{
		csEventListener listener = mListener;
		mListener = null;
		if (listener != null)
		{
			listener.Listener(_type);
		}
	}
}
