/// @file Position.cs
/// @brief 위치 종류.
/// 위치 종류에 대한 코드입니다.
///
/// @version v1.0 / 2013-06-14

/** @brief 위치 종류.
	 위치 종류를 나타냅니다. */
public enum Position
{
	/// <summary>
	/// Middle is value zero and the default for an unset field.
	/// </summary>
	Middle, ///< @brief 중간 위치.
	Bottom, ///< @brief 하단 위치.
	Bottom02, ///< @brief 하단 위치.
}
