/*
 * Shows the emoticon object at the given list index and hides all others, remembering the trigger
 * name "E_<index>". When the listener receives the "StartAnim" tag, it fires that trigger on
 * mEmoAnim, so ShowEmoticon must run first.
 */
using System.Runtime;
using System.Collections.Generic;

using UnityEngine;

public class csEmoticonController : csEventListener
{
    public Animator mEmoAnim;

    public List<GameObject> mEmoticonList = new List<GameObject>();

    private string mAnimKey = string.Empty;

    public void ShowEmoticon(int _index)
    {
        // An index outside the list hides every emoticon and keeps the previous trigger name.
        for (int j = 0; j < mEmoticonList.Count; j++)
        {
            if (_index == j)
            {
                mEmoticonList[j].SetActive(true);

                mAnimKey = "E_" + j;
            }
            else
            {
                mEmoticonList[j].SetActive(false);
            }
        }
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if (_tag == "StartAnim")
        {
            mEmoAnim.SetTrigger(mAnimKey);
        }
    }
}
