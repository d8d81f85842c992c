/*
 * Selects whether an infinity scroll view runs vertically or horizontally.
 */
namespace OneP.InfinityScrollView
{
	public enum InfinityType
	{
		Vertical,
		Horizontal
	}
}
