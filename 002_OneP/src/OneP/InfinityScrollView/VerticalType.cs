namespace OneP.InfinityScrollView
{
	/// <summary>
	/// Vertical type.
	/// </summary>
	public enum VerticalType
	{
		/// <summary>
		/// TopToBottom is value zero and the default for an unset field.
		/// </summary>
		TopToBottom,
		BottomToTop
	}
}
