using OneP.InfinityScrollView;

/// <summary>
/// The robot list at the bottom of the play screen: one csBottomRobotList row per owned robot.
/// </summary>
public class csInGameUIRobotScrollList : InfinityScrollView
{
	void OnEnable()
	{
		RefreshList();
	}

	/// <summary>
	/// Sizes the list to the owned robots and redraws every row (after a robot is added, removed or
	/// changes state).
	/// </summary>
	public void RefreshList()
	{
		Setup(csGameInfoController.GetGameInfoController().GetRobotCount());
		InternalReload();
	}
}
