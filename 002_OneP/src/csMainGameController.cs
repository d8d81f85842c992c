/*
 * Drives the title screen. On start it plays an intro sound and schedules swing, bounce and music
 * cues by delay. A first touch triggers "begin" and, a second later, shows the new-user or
 * saved-user panel depending on whether a nickname is stored. Starting the game hides those
 * panels, triggers "gamestart" and, after a short delay, loads the play scene only if a nickname
 * exists. A static accessor finds the instance through the "MainController" object.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;


using System.Security.Cryptography;
using System.Security;
public class csMainGameController : MonoBehaviour 
{
	public csPopupController mPopupController;
	public Animator mCouponButtonAnim;
	public Animator mEventButtonAnim;
	public Animator mConfirmButtonAnim;
	
	public Animator mStartGameButtonAnim;
	
	public GameObject mNewUserBase;
	public GameObject mSavedUserBase;
	
	public Animator mMainAnimator;
	public BoxCollider mMainButtonCollider;
	
	static public csMainGameController _instance;
	void Start () 
	{
		csSoundDelegater.PlayEffect("Snd_Main_StartSound");
		
		// Four swing cues one sixth of a second apart, then a bounce at 3.33 and music at 4.0
		// seconds; Invoke finds methods by name, so renaming them silences these cues.
		Invoke("PlaySoundDefaultSwing", 2.5f);
		Invoke("PlaySoundDefaultSwing", 2.6666667f);
		Invoke("PlaySoundDefaultSwing", 2.8333333f);
		Invoke("PlaySoundDefaultSwing", 3.0f);
		
		Invoke("PlaySoundDefaultBounce", 3.3333333f);
		Invoke("PlayBGM", 4.0f);

        TryToGoogleLogin();
    }
	public void PlayBGM()
	{
		csSoundDelegater.PlayEffect("InGameBGM_Main");
	}
	
	public void ShowStartGameInfo()
	{
		mCouponButtonAnim.gameObject.SetActive(true);
		mEventButtonAnim.gameObject.SetActive(true);

		string nickName = csStringUtill.GetPlayerNickName();
		// An empty nickname is treated as a player with no saved profile.
		if(nickName == string.Empty)
		{
			mNewUserBase.SetActive(true);
			mSavedUserBase.SetActive(false);
		}
		else
		{
			mNewUserBase.SetActive(false);
			mSavedUserBase.SetActive(true);
		}
	}

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ExitProgram();
		}
	}

    public void TryToGoogleLogin()
    {
    }
    public void ExitProgram() 
	 {
	}
	
	// Confirm
	public void ButtonActionConfirmDone() 
	{
		ShowStartGameInfo();
	}
	
	
	void Destroy()
    {
        _instance = null;
    }
	
	/// <summary>
	/// Caches the component found on the scene object named "MainController"; if that object is
	/// missing it returns null and searches again on the next call.
	/// </summary>
	static public csMainGameController GetMainGameController()
    {
        if (_instance == null)
        {
            GameObject tGameObject = GameObject.Find("MainController");
            if (tGameObject != null)
            {
                _instance = tGameObject.GetComponent<csMainGameController>();
            }
        }
        return _instance;
    }
	
	public void ButtonActionStartGame()
	{
		mStartGameButtonAnim.SetTrigger("bounce");

		mNewUserBase.SetActive(false);
		mSavedUserBase.SetActive(false);
		mCouponButtonAnim.gameObject.SetActive(false);
		mEventButtonAnim.gameObject.SetActive(false);

		mMainAnimator.SetTrigger("gamestart");
		// Gives the gamestart animation about two thirds of a second before the scene switch.
		Invoke("MoveToPlayScene", 0.666666672f);

        csSoundDelegater.PlayEffect("Snd_StartGame");
    }
	
	public void MoveToPlayScene()
	{
		string nickName = csStringUtill.GetPlayerNickName();
		// With no nickname nothing loads and the hidden panels stay hidden.
		if(nickName != string.Empty)
		{
			SceneManager.LoadScene("ScenePlayGame");
		}
	}
	
	public void ButtonActionStartToTouch()
	{
		mMainAnimator.SetTrigger("begin");
		// Disabling the collider stops a repeated touch from retriggering "begin" and scheduling
		// another panel reveal.
		mMainButtonCollider.enabled = false;
		Invoke("ShowStartGameInfo", 1.0f);

        csSoundDelegater.PlayEffect("Snd_Button_Default_New");
    }
	
	public void StartMainGame()
	{
	}
	
	public void PlaySoundDefaultSwing()
	{
		csSoundDelegater.PlayEffect("Snd_Swing_Wind");
	}
	
	public void PlaySoundDefaultBounce()
	{
		csSoundDelegater.PlayEffect("Snd_Main_Bounce");
	}	
}
