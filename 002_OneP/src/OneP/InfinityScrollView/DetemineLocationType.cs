/*
 * Two options: place items by object creation, or by an overriding location.
 */
namespace OneP.InfinityScrollView
{
	public enum DetemineLocationType
	{
		BaseOnObjectCreate,
		OverrideLocation
	}
}
