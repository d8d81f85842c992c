/*
 * Cycles through a list of sample strings of varying length, picking the next one once per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTestLabelSize : MonoBehaviour {

	public List<string> mItemContainer = new List<string>();

	int mIndex = 0;

	// Use this for initialization
	void Start () {
		mItemContainer.Add ("테스트 문구");
		mItemContainer.Add ("테스트 문구테스트 문구테스트 문구테스트 문구");
		mItemContainer.Add ("테스트 문구테스트 문구테스트 문구테스트 문구문구테스트 문구테스트 문구");
		mItemContainer.Add ("테스트 문구테스트 문구테스트 문구테스트");
		mItemContainer.Add ("테스트 문구테스트 문구테스트 문테스트 문구테스트 문구테스트 테스트 문구테스트 테스트 구테스트 문구");
		mItemContainer.Add ("테스트 문구테스트 문구테스트 문구테스트 문구");

		// The first call comes after one second, then one follows every second; the method is
		// looked up by name, so renaming it breaks the call.
		InvokeRepeating ("TestRepeating", 1f, 1f);
	}

	public void TestRepeating ()
	{
		// The modulo wraps the index: with six entries, mIndex 6 picks entry 0.
		int pValue = mIndex % mItemContainer.Count;

		string tText = mItemContainer [pValue];

		mIndex++;
	}


	
	// Update is called once per frame
	void Update () {
	
	}
}
