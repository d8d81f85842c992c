using UnityEngine;using System.Collections;

namespace OneP.Samples
{
	/// <summary>
	/// Type of sample to load when the link is clicked.
	/// </summary>
	public enum SampleScene
	{
		/// <summary>
		/// Each _Invert entry follows the three base samples, so its value is the base value plus
		/// three.
		/// </summary>
		Sample1,
		Sample2,
		Sample3,
		Sample1_Invert,
		Sample2_Invert,
		Sample3_Invert,
	}
}
