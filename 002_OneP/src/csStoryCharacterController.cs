/*
 * Walks a story character's local position toward a target point, one frame at a time, and tells a
 * registered listener when it arrives. MoveTargetSetting stores the target, speed and listener,
 * sets the facing and starts the walk animation. Update then drives MoveObject until the distance
 * falls to 0.1 or less, when it switches to idle, can flip the facing and sends "MoveEnd".
 * AttackSetting swaps in a listener that receives the "AttackTiming" and "AttackEnd" tags
 * forwarded by Listener. The last setting call decides which listener gets every later event.
 */
using UnityEngine;
using System.Collections.Generic;

public class csStoryCharacterController : csEventListener 
{
	public Animator mAnim;
	public GameObject mHeightPivot;
	public csEventListener mListener;
	Vector3 mTargetPos = Vector3.zero;
	bool mIsMove = false;
	float mSpeed = 0.0f;
	bool mEndDir = false;

	void Update () 
	{
		if (mIsMove)
			MoveObject ();
	}

	public void MoveTargetSetting(Vector3 _pos, bool _dir, csEventListener _listener, float _speed = 2.0f, bool _endDir = false)
	{
		mListener = _listener;
		mTargetPos = _pos;

		mSpeed = _speed;

		// The y scale serves as the unsigned size, so the facing can be set whatever the sign of x
		// is now; _dir true gives positive x.
		float x = transform.localScale.y;

		if (_dir == true)
			gameObject.transform.localScale = new Vector3 (x, x, x);
		else
			gameObject.transform.localScale = new Vector3 (-x, x, x);

		mIsMove = true;
		mAnim.SetTrigger ("walk");
		mEndDir = _endDir;
	}

	void MoveObject()
	{
		Vector2 mv = Vector2.MoveTowards(transform.localPosition, mTargetPos, Time.deltaTime * mSpeed);
		// The new z is set equal to the new y.
		transform.localPosition = new Vector3(mv.x, mv.y, mv.y);

		float dis = Vector2.Distance(transform.localPosition, mTargetPos);
		// MoveTowards never overshoots, so the position reaches the target and this check always
		// ends the move.
		if (dis <= 0.1f)
		{
			mIsMove = false;
			mAnim.SetTrigger ("idle");

			if (mEndDir == true) 
			{
				// Negates the current x scale to turn the character around after it arrives, when
				// _endDir was requested.
				float x = gameObject.transform.localScale.x * -1;
				gameObject.transform.localScale = new Vector3 (x, transform.localScale.y, 1.0f);
			}

			if(mListener != null)
				mListener.Listener("MoveEnd");
		}
	}

	public void AttackSetting(csEventListener _listener)
	{
		mListener = _listener;
		mAnim.SetTrigger ("attack");
	}


	// Listener
	public override void Listener(string _tag, Dictionary<string, string> _info = null)
	{
		if (_tag == "AttackTiming") 
		{
			if (mListener != null)
				mListener.Listener ("AttackTiming");
		}
		else if (_tag == "AttackEnd") 
		{
			if (mListener != null)
				mListener.Listener ("AttackEnd");
		}
	}
}
