/// @file ButtonTypes.cs
/// @brief 버튼 종류.
/// 버튼 종류에 대한 코드입니다.
///
/// @version v1.0 / 2013-06-14

/** @brief 버튼 종류.
	 버튼 종류를 나타냅니다. */
public enum ButtonTypes
{
	/// <summary>
	/// NotDefined is first so that a new, unset field defaults to it.
	/// </summary>
	NotDefined, ///< @brief 버튼이 정의되지 않은 상태
	Previous,	///< @brief 이전 버튼
	Next,		///< @brief 다음 버튼
};
