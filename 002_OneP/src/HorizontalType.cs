using UnityEngine;using System.Collections;namespace OneP.InfinityScrollView
{
	/// <summary>
	/// Horizontal type.
	/// </summary>
	public enum HorizontalType
	{
		/// <summary>
		/// Values are stored as integers, so the member names can stay as written without affecting
		/// saved data.
		/// </summary>
		LeftToRight,
		RigthToLeft
	}
}
