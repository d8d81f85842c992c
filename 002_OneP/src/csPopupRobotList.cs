/*
 * Shows a popup listing robot entries in an infinity scroll view, and closes it on Escape. Each
 * refresh, on show and on the ClosePopup button, raises a test item count and turns it into groups
 * of four before reloading the view.
 */
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

public class csPopupRobotList : csPopupBase
{
	public InfinityScrollView mInfinityScrollView;
    public int mTestItemCount = 1;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonActionClose(false);
        }
    }

    public void ShowPopup(csPopupController _controller)
    {
        SetPopup(_controller);

        RefreshRobotList();
    }

    public override void ButtonListener(string _tag, GameObject _buttonObject)
    {
        base.ButtonListener(_tag, _buttonObject);
        if ( _tag == "ClosePopup")
        {
            RefreshRobotList();
        }
        else if (_tag == "AddAction")
        {
            Debug.Log("AddAction");
        }
    }

    public void RefreshRobotList()
    {
        // Raised on every refresh, so each show or close adds one item to the list.
        mTestItemCount++;
        int itemGenerate = GetCellItemCount(mTestItemCount);

        mInfinityScrollView.itemGenerate = itemGenerate;
        mInfinityScrollView.Setup(itemGenerate);
        mInfinityScrollView.InternalReload();
    }

    public int GetCellItemCount(int _totalCount, int _subItemCount = 4)
    {
        // Ceiling division: 9 items at 4 per cell gives 2 remainder 1, so 3 cells, while 8 gives
        // exactly 2.
        int count = _totalCount / _subItemCount;
        if (_totalCount % _subItemCount > 0)
            count += 1;
        return count;
    }

    public int GetTotalItemCount()
    {
        return mTestItemCount;
    }
}
