/// @file AudioPickSubItemMode.cs
/// @brief 오디오 아이템의 플레이 모드.
/// 오디오 아이템의 플레이 모드에 대한 코드입니다.
///
/// @version v1.0 / 2013-06-14

/** @brief 오디오 아이템의 플레이 모드.
	 오디오 아이템의 플레이 모드를 나타냅니다. */
public enum AudioPickSubItemMode
{
	/// <summary>
	/// Unity stores enum fields in scenes and prefabs as integers, so add new modes only at the
	/// end; reordering changes saved settings.
	/// </summary>
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens,
};
