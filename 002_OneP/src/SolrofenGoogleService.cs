/*
 * Gathers the ID strings for the touch, level and stage series and three leader entries as
 * compile-time constants, so callers name an entry instead of repeating its literal.
 */
using UnityEngine;

public static class SolrofenGoogleService
{
	/// <summary>
	/// touch_1 to touch_10 take suffixes _00 to _09 in order, the same literals as achievement_100_
	/// to achievement_3000000_ in AndroidGooglePlay.
	/// </summary>
	public const string touch_1 = "YOUR_PLAY_GAMES_ID_00";
	public const string touch_2 = "YOUR_PLAY_GAMES_ID_01";
	public const string touch_3 = "YOUR_PLAY_GAMES_ID_02";
	public const string touch_4 = "YOUR_PLAY_GAMES_ID_03";
	public const string touch_5 = "YOUR_PLAY_GAMES_ID_04";
	public const string touch_6 = "YOUR_PLAY_GAMES_ID_05";
	public const string touch_7 = "YOUR_PLAY_GAMES_ID_06";
	public const string touch_8 = "YOUR_PLAY_GAMES_ID_07";
	public const string touch_9 = "YOUR_PLAY_GAMES_ID_08";
	public const string touch_10 = "YOUR_PLAY_GAMES_ID_09";
	/// <summary>
	/// level_1 to level_10 take _10 to _19, equal to achievement__10 to achievement__99.
	/// </summary>
	public const string level_1 = "YOUR_PLAY_GAMES_ID_10";
	public const string level_2 = "YOUR_PLAY_GAMES_ID_11";
	public const string level_3 = "YOUR_PLAY_GAMES_ID_12";
	public const string level_4 = "YOUR_PLAY_GAMES_ID_13";
	public const string level_5 = "YOUR_PLAY_GAMES_ID_14";
	public const string level_6 = "YOUR_PLAY_GAMES_ID_15";
	public const string level_7 = "YOUR_PLAY_GAMES_ID_16";
	public const string level_8 = "YOUR_PLAY_GAMES_ID_17";
	public const string level_9 = "YOUR_PLAY_GAMES_ID_18";
	public const string level_10 = "YOUR_PLAY_GAMES_ID_19";
	/// <summary>
	/// Listed first but given _32, the highest suffix here; stage_1 to stage_10 then take _20 to
	/// _29, equal to achievement__20_ to achievement__500_.
	/// </summary>
	public const string leader_stage = "YOUR_PLAY_GAMES_ID_32";
	public const string stage_1 = "YOUR_PLAY_GAMES_ID_20";
	public const string stage_2 = "YOUR_PLAY_GAMES_ID_21";
	public const string stage_3 = "YOUR_PLAY_GAMES_ID_22";
	public const string stage_4 = "YOUR_PLAY_GAMES_ID_23";
	public const string stage_5 = "YOUR_PLAY_GAMES_ID_24";
	public const string stage_6 = "YOUR_PLAY_GAMES_ID_25";
	public const string stage_7 = "YOUR_PLAY_GAMES_ID_26";
	public const string stage_8 = "YOUR_PLAY_GAMES_ID_27";
	public const string stage_9 = "YOUR_PLAY_GAMES_ID_28";
	public const string stage_10 = "YOUR_PLAY_GAMES_ID_29";
	/// <summary>
	/// Shares _30 with AndroidGooglePlay.leaderboard_.
	/// </summary>
	public const string leader_touch = "YOUR_PLAY_GAMES_ID_30";
	/// <summary>
	/// Neither this _31 nor leader_stage's _32 has a counterpart in AndroidGooglePlay.
	/// </summary>
	public const string leader_lev = "YOUR_PLAY_GAMES_ID_31";
}
