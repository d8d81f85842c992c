/*
 * A scroll-list item whose Reload only forwards to the base implementation.
 */
using OneP.InfinityScrollView;

public class csItemListAddedMaterial : InfinityBaseItem {

	public override void Reload(InfinityScrollView infinity, int _index)
	{
		base.Reload (infinity, _index);
	}

}
