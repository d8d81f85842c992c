/*
 * Declares two static classes of string constants. GooglePlaySettingData holds five IDs from a
 * separate OTHER series. AndroidGooglePlay holds thirty-one IDs that repeat the
 * SolrofenGoogleService literals from _00 to _30, in matching suffix order. Being const, each use
 * is replaced by its literal at compile time, so no instance or static initialization is involved.
 */
using UnityEngine;

//-----------------------------------------------------
public static class GooglePlaySettingData
{
	/// <summary>
	/// These five take _00 to _04 of the OTHER series, so their strings differ from the
	/// equal-suffixed IDs in AndroidGooglePlay and SolrofenGoogleService.
	/// </summary>
	public const string achievement_1 = "YOUR_OTHER_PLAY_GAMES_ID_00";
	public const string achievement_2 = "YOUR_OTHER_PLAY_GAMES_ID_01";
	public const string achievement_3 = "YOUR_OTHER_PLAY_GAMES_ID_02";
	public const string achievement_4 = "YOUR_OTHER_PLAY_GAMES_ID_03";
	public const string achievement_5 = "YOUR_OTHER_PLAY_GAMES_ID_04";
}

//-----------------------------------------------------
public static class AndroidGooglePlay
{
	/// <summary>
	/// These strings are the same as the ones in SolrofenGoogleService, so both classes point to the
	/// same online entries; changing one ID here changes only this class.
	/// </summary>
	public const string achievement_100_ = "YOUR_PLAY_GAMES_ID_00";
	/// <summary>
	/// With achievement_100_ above, this and the next eight constants cover _00 to _09, pairing
	/// with touch_2 to touch_10.
	/// </summary>
	public const string achievement_1000_ = "YOUR_PLAY_GAMES_ID_01";
	public const string achievement_3000_ = "YOUR_PLAY_GAMES_ID_02";
	public const string achievement_5000_ = "YOUR_PLAY_GAMES_ID_03";
	public const string achievement_10000_ = "YOUR_PLAY_GAMES_ID_04";
	public const string achievement_30000_ = "YOUR_PLAY_GAMES_ID_05";
	public const string achievement_60000_ = "YOUR_PLAY_GAMES_ID_06";
	public const string achievement_300000_ = "YOUR_PLAY_GAMES_ID_07";
	public const string achievement_1000000_ = "YOUR_PLAY_GAMES_ID_08";
	public const string achievement_3000000_ = "YOUR_PLAY_GAMES_ID_09";
	/// <summary>
	/// This run of ten takes _10 to _19, the same strings as level_1 to level_10.
	/// </summary>
	public const string achievement__10 = "YOUR_PLAY_GAMES_ID_10";
	public const string achievement__20 = "YOUR_PLAY_GAMES_ID_11";
	public const string achievement__30 = "YOUR_PLAY_GAMES_ID_12";
	public const string achievement__40 = "YOUR_PLAY_GAMES_ID_13";
	public const string achievement__50 = "YOUR_PLAY_GAMES_ID_14";
	public const string achievement__60 = "YOUR_PLAY_GAMES_ID_15";
	public const string achievement__70 = "YOUR_PLAY_GAMES_ID_16";
	public const string achievement__80 = "YOUR_PLAY_GAMES_ID_17";
	public const string achievement__90 = "YOUR_PLAY_GAMES_ID_18";
	public const string achievement__99 = "YOUR_PLAY_GAMES_ID_19";
	/// <summary>
	/// The trailing underscore is what keeps achievement__20_ and achievement__40_ distinct from
	/// achievement__20 and achievement__40 above; this run takes _20 to _29, matching stage_1 to
	/// stage_10.
	/// </summary>
	public const string achievement__20_ = "YOUR_PLAY_GAMES_ID_20";
	public const string achievement__40_ = "YOUR_PLAY_GAMES_ID_21";
	public const string achievement__60_ = "YOUR_PLAY_GAMES_ID_22";
	public const string achievement__80_ = "YOUR_PLAY_GAMES_ID_23";
	public const string achievement__100_ = "YOUR_PLAY_GAMES_ID_24";
	public const string achievement__150_ = "YOUR_PLAY_GAMES_ID_25";
	public const string achievement__200_ = "YOUR_PLAY_GAMES_ID_26";
	public const string achievement__250_ = "YOUR_PLAY_GAMES_ID_27";
	public const string achievement__300_ = "YOUR_PLAY_GAMES_ID_28";
	public const string achievement__500_ = "YOUR_PLAY_GAMES_ID_29";
	/// <summary>
	/// Equals leader_touch; the list stops here, one suffix below leader_lev and leader_stage.
	/// </summary>
	public const string leaderboard_ = "YOUR_PLAY_GAMES_ID_30";
}
