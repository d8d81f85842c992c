/// @file AudioSubItemType.cs
/// @brief 오디오 서브 아이템 종류.
/// 오디오 서브 아이템 종류에 대한 코드입니다.
///
/// @version v1.0 / 2013-06-14

/** @brief 오디오 서브 아이템 종류.
	 오디오 서브 아이템 종류를 나타냅니다. */
public enum AudioSubItemType
{
	/// <summary>
	/// Saved as an integer in serialized data, so keep the order of these values.
	/// </summary>
	Clip,
	Item,
};
