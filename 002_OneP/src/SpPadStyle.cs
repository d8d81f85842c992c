/// @file SpPadStyle.cs
/// @brief 광선 포장.
/// 광선 포장에 대한 코드입니다.
///
/// @version v1.0 / 2013-06-14

/** @brief 광선 포장.
	 광선 포장을 나타냅니다. */
public enum SpPadStyle
{
	/// <summary>
	/// Transparent is value zero and the default for an unset field.
	/// </summary>
	Transparent,	///< @brief 투명
	Clamp,			///< @brief 클램프
	Repeat,			///< @brief 반복
}
