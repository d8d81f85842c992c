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
	/// Rebuilds one row per owned robot (after a robot is added, removed or changes state): fresh
	/// rows, so no row keeps a countdown of the robot it showed before the slot order changed.
	/// </summary>
	public void RefreshList()
	{
		ResetList();
		Setup(csGameInfoController.GetGameInfoController().GetRobotCount());
		InternalReload();
	}
}
