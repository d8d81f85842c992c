/*
 * Runs a fixed ten-step tutorial that moves one clickable button over a highlighted region and
 * repositions a message panel for each step. Start builds the step list from hardcoded rectangles
 * and the inspector-assigned message strings, then shows the first step. Each InvokeNextStep call
 * applies the step at mIndexTester and then advances the index, so ButtonActionNext, whether
 * called from outside or scheduled by a timed Invoke, drives the flow forward. TutorialFlowData
 * packs each step's mask into a Vector4, which ButtonSettingSizePos unpacks into the button's
 * position and collider size.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//  Solrofen Game Tutorial 진행을 담당해줍니다.

public class csSolrofenTutorialController : MonoBehaviour {

	public bool mIsWait = false;

	/// <summary>
	/// Filled in Start with one entry per step, in display order, and read by position through
	/// mIndexTester.
	/// </summary>
	public List<TutorialFlowData> mInfoContainer = new List<TutorialFlowData>();

	/// <summary>
	/// Must hold at least nine strings, because Start reads indices 0 through 8, with steps 6 and 7
	/// sharing index 6. Fewer entries make Start throw before any step is shown.
	/// </summary>
	public List<string> mMessageContainer = new List<string>();

	/// <summary>
	/// Points at the next step to show, not the current one, because InvokeNextStep increments it
	/// after loading a step.
	/// </summary>
	public int mIndexTester = 0;

	public Vector2 mMoveToPos = Vector2.zero;
	public Vector2 mMoveToScale = Vector2.zero;

	public float mSpeed = 5.0f;

	/// <summary>
	/// Must carry a BoxCollider, which ButtonSettingSizePos resizes to each step's mask while
	/// moving this object.
	/// </summary>
	public GameObject mButtonObject;
	
	public enum TutorialType{
		TutorialType_Default_Nothing = 0x0,
		TutorialType_Index_1, // 1. 환영인사
		TutorialType_Index_2, // 유물전시실 소개
		TutorialType_Index_3, // 커뮤니티 소개
		TutorialType_Index_4, // 로그인 소개
		TutorialType_Index_5, // 유물선택
		TutorialType_Index_6, // 유물정보
		TutorialType_Index_7, // 코인
		TutorialType_Index_8, // null
		TutorialType_Index_9, // 스킵
		TutorialType_Index_10 // 마무리
	}

	public TutorialFlowData mCurrentData;

	public GameObject mTutoMessageBase;

	void Start () {
		// 0
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_1,
				-267.0f, -569.0f, 130.0f, 130.0f,
				mMessageContainer[0],
				Vector2.zero, true
			)
		);
		// 1
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_2,
				213.0f, 294.0f, 164.0f, 98.0f,
				mMessageContainer[1],
				new Vector2(0.0f, -220.0f), true
			)
		);
		// 2
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_3,
				213.0f, 164.0f, 164.0f, 98.0f,
				mMessageContainer[2],
				new Vector2(0.0f, -220.0f), true
			)
		);
		// 3
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_4,
				213.0f, 34.0f, 164.0f, 98.0f,
				mMessageContainer[3],
				new Vector2(0.0f, -220.0f), true
			)
		);
		// 4
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_5,
				-233.0f, 155.0f, 140.0f, 160.0f,
				mMessageContainer[4],
				new Vector2(0.0f, -220.0f), false
			)
		);
		// 5
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_6,
				0.0f, -13.0f, 688.0f, 170.0f,
				mMessageContainer[5],
				new Vector2(0.0f, -280.0f), false
			)
		);
		// 6
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_7,
				0.0f, -340.0f, 120.0f, 120.0f,
				mMessageContainer[6],
				Vector2.zero, true
			)
		);
		// 7
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_8,
				0.0f, -340.0f, 120.0f, 120.0f,
				mMessageContainer[6],
				Vector2.zero, false
			)
		);
		// 8
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_9,
				203.0f, -346.0f, 120.0f, 120.0f,
				mMessageContainer[7],
				Vector2.zero, true
			)
		);
		// 9
		mInfoContainer.Add(
			TutorialFlowData.CreateFlowData(
				TutorialType.TutorialType_Index_10,
				0.0f, 0.0f, 1.0f, 1.0f,
				mMessageContainer[8],
				new Vector2(0.0f, 280.0f), true
			)
		);

		//1. 튜토리얼 프로시져 시작. 
		InvokeNextStep();
	}

	/// <summary>
	/// Loads the step at mIndexTester, places the button and message panel from it, then advances
	/// the index. Past the last step it only sets mCurrentData to null, so repeated calls stay in
	/// that end state.
	/// </summary>
	public void InvokeNextStep(){
		//1. 인덱스가 리스트카운트 이상이면
		if(mIndexTester >= mInfoContainer.Count){
			//1-1. 현재 데이터를 null로 만듭니다 
			mCurrentData = null;
			return;
		}

		mCurrentData = mInfoContainer[mIndexTester];
		
		mMoveToPos = new Vector2(mCurrentData.mMaskInfo.x, mCurrentData.mMaskInfo.y);
		mMoveToScale = new Vector2(mCurrentData.mMaskInfo.z, mCurrentData.mMaskInfo.w);

		// For example, step 1's mask (213, 294, 164, 98) puts the button at local (213, 294) with
		// a 164 by 98 collider, or hides it when the step disables the button.
		ButtonSettingSizePos(mCurrentData.mMaskInfo , mCurrentData.mIsEnableBtn);
		mTutoMessageBase.transform.localPosition = mCurrentData.mMessagePos;

		//[ 튜토리얼 말풍선 줄바꿈 문제 해결 코드 ]
		string TempStr = mCurrentData.mMessageString;
		if(TempStr == string.Empty){
			
		}else{
			TempStr = TempStr.Replace("|", "\n");
		}

		mIndexTester++;
		mIsWait = false;

		// This step's button is disabled, so it advances itself after five seconds through Unity's
		// name-based Invoke.
		if (mCurrentData.mCurrentTutoType == TutorialType.TutorialType_Index_6) {
			Invoke("ButtonActionNext",5.0f);
		} else if (mCurrentData.mCurrentTutoType == TutorialType.TutorialType_Index_7) {
			
		} else if (mCurrentData.mCurrentTutoType == TutorialType.TutorialType_Index_10) {
			// The final step keeps its mask position but enlarges the collider to 2560 by 2560 and
			// enables it, giving a far larger tap area than its 1 by 1 mask.
			ButtonSettingSizePos(new Vector4(mMoveToPos.x,mMoveToPos.y, 2560.0f, 2560.0f ), true );
		}

	}

	/// <summary>
	/// Reports the step being finished before moving on. After the last step mCurrentData is null,
	/// so only InvokeNextStep runs.
	/// </summary>
	public void ButtonActionNext(){
		if(mCurrentData != null){
			TutorialActionListener(mCurrentData.mCurrentTutoType);
		}
		InvokeNextStep();
	}

	public void ButtonSettingSizePos(Vector4 _colliderInfo, bool _isBtnEnable){
		BoxCollider TempCollider = mButtonObject.GetComponent<BoxCollider>();
		TempCollider.enabled = _isBtnEnable;
		
		if(_isBtnEnable){
			TempCollider.size = new Vector2(_colliderInfo.z, _colliderInfo.w);
			mButtonObject.SetActive(true);
		}
		else{
			TempCollider.size = Vector2.zero;
			mButtonObject.SetActive(false);
		}
		
		mButtonObject.transform.localPosition = new Vector2(_colliderInfo.x, _colliderInfo.y); 
		TempCollider.enabled = true;
	}
	
	void Update(){
		if(!mIsWait)
			return;
	}

	public void TutorialActionListener(TutorialType _tutoData){
		//위치 변경은 상단 : 이후엔 각 타입별 처리
		if (_tutoData != TutorialType.TutorialType_Index_1)
			return;
	}
}

public class TutorialFlowData{
	
	/// <summary>
	/// mMask x y width height ok
	/// </summary>
	public csSolrofenTutorialController.TutorialType mCurrentTutoType;
	/// <summary>
	/// x and y become the button's local position, and z and w become its collider width and
	/// height.
	/// </summary>
	public Vector4 mMaskInfo = Vector4.zero;
	public string mMessageString = string.Empty;
	public Vector2 mMessagePos = Vector2.zero;
	public bool mIsEnableBtn = true;

	public static TutorialFlowData CreateFlowData(csSolrofenTutorialController.TutorialType _tutoType, float _x, float _y, float _sizeX, float _sizeY ,string _message, Vector2 _messagePos, bool _isEnableBtn){
		TutorialFlowData TempData = new TutorialFlowData();

		TempData.mCurrentTutoType = _tutoType;
		TempData.mMaskInfo = new Vector4(_x, _y, _sizeX, _sizeY);

		TempData.mMessageString = _message;
		TempData.mMessagePos = _messagePos;
		TempData.mIsEnableBtn = _isEnableBtn;

		return TempData;
	}
}
