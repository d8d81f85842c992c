/*
 * Test helpers: a coroutine that logs a WWW response once it finishes, and a method that logs a
 * decimal string converted by csStringNumberConverter.
 */
using UnityEngine;
using System.Collections;

public class csTestHttpConnection : MonoBehaviour {
	// Use this for initialization
	void Start () {
    }

    IEnumerator Response(WWW _www)
    {
        while (!_www.isDone)
        {
            // Yielding the WWW itself resumes the coroutine when the request is done.
            yield return _www;
        }

        Debug.Log("RESULT:" + _www.text);

    }

	// Update is called once per frame
	void Update () {
	
	}

    public void PrintData(string _data)
    {
        string tResult = csStringNumberConverter.ConvertStringToAlphabet(new BigInteger(_data, 10), 2);
        Debug.Log("result:" + tResult);
    }
}
