/*
 * Test driver that switches an Animator between the "work" and "idle" triggers every two seconds.
 */
using UnityEngine;

public class csTestNguiAnimation : MonoBehaviour {
	public Animator mAnimator = null;

	bool mSwitch = false;
	bool mSwitch2 = false;

	// Use this for initialization
	void Start () {

		InvokeRepeating ("TESTChange", 2f, 2.0f);
		InvokeRepeating ("TESTChangeState", 1f, 2.0f);
	}

	public void TESTChange(){
		mSwitch = !mSwitch;

		if (mSwitch) {
		}
	}

	/// <summary>
	/// The first call, after one second, sets the flag true and fires "work"; the next call, at
	/// three seconds, fires "idle".
	/// </summary>
	public void TESTChangeState(){
		mSwitch2 = !mSwitch2;
		
		if (mSwitch2) {
			mAnimator.SetTrigger("work");
		} else {
			mAnimator.SetTrigger("idle");
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
