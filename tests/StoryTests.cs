/*
 * Drives the game's scenes through Run commands (load a scene, wait game seconds, press a button
 * or send a listener tag) and then asserts on the public fields of the controllers it finds. The
 * story tests save an episode under StoryType and StoryIndex before loading SceneStorymode.
 * Episode, Begin and Choose build on each other to set up that scene. Many tests jump into the
 * middle of an episode with ShowDialogue, ShowMonolog, ShowInGameStory or ShowItemPopup and a row
 * number, then tap or wait once to check which step is active next. One test reads the story
 * tables without playing them, following each row's NextType. The other classes cover the main
 * menu and the utilities shared by every scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The story scene: episodes set up from the save, the dialogue, monologue, in-field and
/// art-caption steps, the scene changes, the end of an episode and the ending credits.</summary>
public class StoryTests : GameTest
{
	/// <summary>
	/// Looked up fresh on every read, because a scene reload replaces the controller. This is why
	/// the prologue-end test reads Story again after the reload rather than using its old local.
	/// </summary>
	static csStorySceneController Story { get { return (csStorySceneController)Start.Find("csStorySceneController"); } }

	/// <summary>Opens the story scene on a saved episode, as the loading scene or the story chooser does.</summary>
	static csStorySceneController Episode(string type, string index)
	{
		// Both keys are written before the scene command, so the controller that loads sets up
		// this episode. The type is a name such as "Scene0" and the index a number as text.
		csPlayerSecure.GetInstance().SetString("StoryType", type);
		csPlayerSecure.GetInstance().SetString("StoryIndex", index);
		// The short wait lets the new scene run its setup before the caller reads any field.
		Run("scene SceneStorymode", "wait 0.1");
		return Story;
	}

	/// <summary>Opens the episode and lets its start animation end ("Start").</summary>
	static csStorySceneController Begin(string type, string index)
	{
		Episode(type, index);
		// Sends the tag the start animation ends with instead of waiting for it to play. After
		// this, mStartObj is off and the episode's first step is showing.
		Run("press csStorySceneController.Listener Start");
		return Story;
	}

	/// <summary>Enters an episode from the story chooser of the play scene, as a player does.</summary>
	static csStorySceneController Choose(string map, string episode)
	{
		// The chooser path runs with the prologue marked done, as a returning player would have
		// it.
		csPlayerSecure.GetInstance().SetString("PrologueState", "Y");
		Run("scene ScenePlay", "wait 0.5", "press csPlayGameController.ButtonActionStoryPopup");
		csStoryPopup chooser = (csStoryPopup)Start.Find("csStoryPopup");
		// The first call picks the map and the second picks the episode within it, each passed as
		// INFO. Choose("3", "4") gives the title "Episode 3-4".
		chooser.Listener("ButtonAction", new Dictionary<string, string> { { "INFO", map } });
		chooser.Listener("Enter", new Dictionary<string, string> { { "INFO", episode } });
		Run("wait 0.1");
		return Story;
	}

	/// <summary>
	/// Returns null when no csStoryTextBox exists, which tests use to assert that no in-field line
	/// is on screen.
	/// </summary>
	static string TextBox()
	{
		csStoryTextBox box = Object.FindObjectOfType<csStoryTextBox>();
		return box == null ? null : box.mText.text;
	}

	[Fact]
	public void FirstRunGoesFromTheLogoThroughTheIntroAndLoadingToThePrologue()
	{
		// The guest login leads to the loading scene. On a first run, 3.1 more seconds bring up
		// the prologue rather than the play scene.
		Run("press csLanguageController.Listener Logo", "wait 0.1", "press csLoginController.ButtonActoinLoginGuest", "wait 1");
		Assert.Equal("SceneLoading", PlayerLoop.SceneName);
		Run("wait 3.1");

		csStorySceneController story = Story;
		Assert.Equal("SceneStorymode", PlayerLoop.SceneName);
		Assert.Equal("Prologue", story.mTitleText.text);
		Assert.True(story.mStory_0_Bg.activeSelf);
		// The prologue opening places a single robot, S_Huez.
		Assert.Equal(new[] { "S_Huez" }, story.mRobotContainer.Keys);
		// No nickname yet: the prologue cannot be skipped.
		Assert.False(story.mSkipButtonObj.activeSelf);
		// Exceptions raised by scripted steps don't always show in field state, so the run's
		// exception list is checked to be empty.
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void EnterInTheStoryChooserSetsUpThatEpisode()
	{
		csStorySceneController story = Choose("3", "4");
		Assert.Equal("SceneStorymode", PlayerLoop.SceneName);
		// Entering through the chooser records the Manual move state. The 6-10 theory below shows
		// that this state decides whether the credits roll.
		Assert.Equal("Manual", PlayerPrefs.GetString("StoryModeMoveState"));
		Assert.Equal("Episode 3-4", story.mTitleText.text);
		Assert.Equal("Story_BGM_3", csSoundDelegater.mCurrentBGM);
		// There are six backgrounds, and map 3 turns on only the third one (index 2).
		Assert.Equal(new[] { false, false, true, false, false, false }, story.mBgList.Select(b => b.activeSelf));
		Assert.Equal(new[] { "S_Huez", "S_Hui", "S_Jullu" }, story.mRobotContainer.Keys);
		// S_Jullu's animator has received exactly one trigger, "off", during setup. The triggers
		// list keeps the order they were set.
		Assert.Equal(new[] { "off" }, story.mRobotContainer["S_Jullu"].GetComponent<csStoryCharacterController>().mAnim.triggers);
		// S_Huez faces the other way (mirrored), S_Hui keeps the prefab's facing.
		Assert.Equal(-1f, story.mRobotContainer["S_Huez"].transform.localScale.x);
		Assert.Equal(1f, story.mRobotContainer["S_Hui"].transform.localScale.x);
	}

	/// <summary>
	/// Scene0 opens with the dialogue, Scene2 with an in-field text box, and Scene7 with the ending
	/// credits. Each case checks that the other two stay off.
	/// </summary>
	[Theory]
	[InlineData("Scene0", "1", true, null, false)]
	[InlineData("Scene2", "1", false, "Here we go.", false)]
	[InlineData("Scene7", "1", false, null, true)]
	public void BeginStartsTheDialogueTheInFieldStoryOrTheCredits(string type, string index, bool dialogue, string textBox, bool credits)
	{
		csStorySceneController story = Begin(type, index);

		Assert.False(story.mStartObj.activeSelf);
		Assert.Equal(dialogue, story.mDialogueMode.mDialogueObj.activeSelf);
		Assert.Equal(textBox, TextBox());
		Assert.Equal(credits, story.mEndingCredit.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TappingTheDialogueShowsTheNextLine()
	{
		csStorySceneController story = Begin("Scene0", "1");
		// Starts at row 10 of episode 0-1, whose speaker is shown on the right.
		story.mDialogueMode.ShowDialogue("0", "1", "10");
		Assert.Equal("Hey! Can you hear me?", story.mDialogueMode.mText.text);
		Assert.True(story.mDialogueMode.mRightImage.gameObject.activeSelf);

		// One tap moves to row 11. Its speaker is Huez, so the left portrait turns on with his
		// sprite and the right one turns off.
		Run("press csDialogueMode.ButtonActionTextBox");

		Assert.Equal("Huez", story.mDialogueMode.mName.text);
		Assert.Equal("Who is there?", story.mDialogueMode.mText.text);
		Assert.Equal("Story_Huez", story.mDialogueMode.mLeftImage.sprite.name);
		Assert.True(story.mDialogueMode.mLeftImage.gameObject.activeSelf);
		Assert.False(story.mDialogueMode.mRightImage.gameObject.activeSelf);
	}

	/// <summary>The row's NextType picks the next step: in-field, monologue, art caption or the end.</summary>
	[Theory]
	[InlineData("45", "house emoticon")]
	[InlineData("24", "monologue")]
	[InlineData("13", "art caption")]
	[InlineData("53", "end")]
	public void NextTypeOfTheLinePicksTheNextStep(string number, string next)
	{
		// Rows 45, 24, 13 and 53 each have a different NextType. After one tap the dialogue closes
		// and only the matching step's object is active.
		csStorySceneController story = Begin("Scene0", "1");
		story.mDialogueMode.ShowDialogue("0", "1", number);

		Run("press csDialogueMode.ButtonActionTextBox");

		Assert.False(story.mDialogueMode.mDialogueObj.activeSelf);
		// The old line, in quotes, must also be gone from the scene dump. A dialogue that was
		// merely covered by the next step would still show up there.
		Assert.DoesNotContain("\"" + story.mDialogueMode.mText.text + "\"", Run("show"));
		Assert.Equal(next == "house emoticon", story.mHouseEmo_2.activeSelf);
		Assert.Equal(next == "monologue", story.mMonologeMode.mMonologObj.activeSelf);
		Assert.Equal(next == "art caption", story.mItemPopupMode.mItemPopup.activeSelf);
		Assert.Equal(next == "end", story.mEndObj.activeSelf);
	}

	[Fact]
	public void TheMonologueAsksForANameAndTheServerTakesIt()
	{
		// The nickname goes to the server, so the test signs in first.
		SignIn();
		csStorySceneController story = Episode("Scene0", "1");
		// Episode alone, without Begin, is enough here: the monologue row is shown directly.
		story.mMonologeMode.ShowMonolog("0", "1", "25");
		Assert.Equal("Enter a name.", story.mMonologeMode.mText.text);

		Run("press csMonologueMode.ButtonActionTextBox");
		Assert.True(story.mNickNamePopup.activeSelf);

		// The name is typed and confirmed. Once it is accepted it is stored under PlayerNickName,
		// the popup closes, and the story goes on in the dialogue.
		Run("press csNickNamePopup.InputNickName Robo", "press csNickNamePopup.ButtonActionOk");

		Assert.Equal("Robo", PlayerPrefs.GetString("PlayerNickName"));
		Assert.False(story.mNickNamePopup.activeSelf);
		Assert.DoesNotContain("Enter a name.", Run("show"));
		Assert.Equal("Nice to meet you. Come, let us go home.", story.mDialogueMode.mText.text);
		Assert.True(story.mDialogueMode.mDialogueObj.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ANameTheServerRefusesKeepsThePopupOpen()
	{
		SignIn();
		csStorySceneController story = Episode("Scene0", "1");
		// With no nickname saved, row 26 opens the name popup without a tap.
		story.mMonologeMode.ShowMonolog("0", "1", "26");

		// Pressing OK without typing a name logs "NickName Error". Nothing is stored, and the
		// story does not move on.
		Run("press csNickNamePopup.ButtonActionOk");

		Assert.Contains("NickName Error", PlayerLoop.Log);
		Assert.Equal("", PlayerPrefs.GetString("PlayerNickName"));
		Assert.True(story.mNickNamePopup.activeSelf);
		Assert.False(story.mDialogueMode.mDialogueObj.activeSelf);
	}

	[Fact]
	public void WithANicknameThePrologueCanBeSkippedAndTheNameStepPasses()
	{
		// Saved before the scene loads, so setup already sees the nickname: the skip button shows,
		// and row 26 goes straight on to the dialogue.
		PlayerPrefs.SetString("PlayerNickName", "Robo");
		csStorySceneController story = Episode("Scene0", "1");
		Assert.True(story.mSkipButtonObj.activeSelf);

		story.mMonologeMode.ShowMonolog("0", "1", "26");

		Assert.False(story.mNickNamePopup.activeSelf);
		Assert.Equal("Nice to meet you. Come, let us go home.", story.mDialogueMode.mText.text);
	}

	[Fact]
	public void TheSilentMonologueStepGoesOnAfterThreeSecondsOrATap()
	{
		// The tap on row 7 brings up the silent step. At 2.8 s it still shows, and by 3.1 s its
		// three-second timer has moved the story on.
		csStorySceneController story = Begin("Scene0", "1");
		story.mMonologeMode.ShowMonolog("0", "1", "7");
		Run("press csMonologueMode.ButtonActionTextBox", "wait 2.8");
		Assert.Equal("Power low. Systems shutting down.", story.mMonologeMode.mText.text);

		Run("wait 0.3");
		Assert.Equal("Reboot sequence started.", story.mMonologeMode.mText.text);

		// A tap on the silent step cancels its timer: the story moves once.
		story.mMonologeMode.ShowMonolog("0", "1", "8");
		Run("press csMonologueMode.ButtonActionTextBox", "wait 3.5");
		Assert.Equal("Reboot sequence started.", story.mMonologeMode.mText.text);
		Assert.True(story.mMonologeMode.mMonologObj.activeSelf);
	}

	[Fact]
	public void TheInFieldStoryRunsOnTimeAndTaps()
	{
		csStorySceneController story = Begin("Scene0", "1");
		// The first tap leads into the in-field story. At 2.9 s the Fx_Boom effect exists but no
		// text box does; the line appears by 3.1 s.
		Run("press csDialogueMode.ButtonActionTextBox", "wait 2.9");
		Assert.NotNull(GameObject.Find("Fx_Boom"));
		Assert.Null(TextBox());

		Run("wait 0.2");
		Assert.Equal("What was that sound?", TextBox());

		// Touching the text box removes it and starts the noise overlay, with one "noise" trigger
		// on the overlay and one "wake" trigger on the camera.
		Run("press csStoryTextBox.ButtonActionTouch");

		Assert.Null(TextBox());
		Assert.True(story.mMiniTextMode.mNoiseObj.activeSelf);
		Assert.Equal(new[] { "noise" }, story.mMiniTextMode.mNoiseObj.GetComponent<Animator>().triggers);
		Assert.Equal(new[] { "wake" }, story.mCamAnim.triggers);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AnAttackStepGoesOnAfterItsHit()
	{
		// Episode 2-2 opens with Huez's attack. AttackTiming is the hit event of that animation.
		csStorySceneController story = Begin("Scene2", "2");
		csStoryCharacterController huez = story.mRobotContainer["S_Huez"].GetComponent<csStoryCharacterController>();
		Assert.Equal(new[] { "attack" }, huez.mAnim.triggers);

		// The hit removes S_Mon from the container and spawns FX_atk_Crash. The next line follows
		// about a second later: not yet at 0.9 s, shown by 1.1 s.
		huez.Listener("AttackTiming");
		Assert.False(story.mRobotContainer.ContainsKey("S_Mon"));
		Assert.NotNull(GameObject.Find("FX_atk_Crash"));
		Run("wait 0.9");
		Assert.False(story.mEndObj.activeSelf);

		Run("wait 0.2");
		Assert.Equal("Got it.", TextBox());
	}

	[Fact]
	public void AMoveStepGoesOnWhenTheWalkEnds()
	{
		// Row 1-2-9 is a walk step. The episode end waits for the walk to finish, which happens
		// between 2 and 4 seconds.
		csStorySceneController story = Begin("Scene1", "2");
		GameObject hui = story.mRobotContainer["S_Hui"];
		story.mMiniTextMode.ShowInGameStory("1", "2", "9");

		Run("wait 2");
		Assert.False(story.mEndObj.activeSelf);

		Run("wait 2");
		// Hui walks and then idles, ending at an x position between 6.9 and 7.
		Assert.Equal(new[] { "walk", "idle" }, hui.GetComponent<csStoryCharacterController>().mAnim.triggers);
		Assert.InRange(hui.transform.localPosition.x, 6.9f, 7f);
		Assert.True(story.mEndObj.activeSelf);
	}

	/// <summary>Episode 6-1 from the chooser: the attack, two lines and Light's walk lead to the emoticon step (6_1_5).</summary>
	[Fact]
	public void EmoticonsShowOverTheCharactersForTwoSeconds()
	{
		// The attack events are sent by hand. The 1.1 s wait covers the pause after the hit, and
		// the 0.1 s waits let each tapped line appear.
		csStorySceneController story = Choose("6", "1");
		Run("press csStorySceneController.Listener Start");
		csStoryCharacterController huez = story.mRobotContainer["S_Huez"].GetComponent<csStoryCharacterController>();
		huez.Listener("AttackTiming");
		huez.Listener("AttackEnd");
		Run("wait 1.1", "press csStoryTextBox.ButtonActionTouch", "wait 0.1");
		Assert.Equal("Who is there?", TextBox());
		Run("press csStoryTextBox.ButtonActionTouch", "wait 2.6");
		// Single picks the one emoticon placed under the in-field UI canvas. It fails if none or
		// several are there.
		csEmoticonController emoticon = Object.FindObjectsOfType<csEmoticonController>().Single(e => e.transform.parent == story.mMiniTextMode.mUiCanvas);

		// The second emoticon in the list (index 1) is the one shown, and S_Light receives a
		// "disable" trigger during the step.
		Assert.Equal(1, emoticon.mEmoticonList.FindIndex(e => e.activeSelf));
		Assert.Contains("disable", story.mRobotContainer["S_Light"].GetComponent<csStoryCharacterController>().mAnim.triggers);
		Run("wait 2.1");

		// Compared with == rather than Assert.Null. Unity's overloaded equality makes a destroyed
		// object equal null, so this shows the emoticon was destroyed after about two seconds.
		Assert.True(emoticon == null);
		Assert.Equal("Hello?", TextBox());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>The rows the code scripts by key: the steps of csMiniTextMode and csMonologueMode, and the rows
	/// csStorySceneController resumes at after a scene change.</summary>
	const string Scripted = "0_1_2 0_1_4 0_1_6 0_1_8 0_1_26 0_1_28 0_1_29 0_1_32 0_1_46 0_1_52 1_1_4 1_2_9 1_3_1 1_4_1 1_4_3 1_4_5 " +
		"1_4_11 1_4_19 1_4_21 2_1_12 2_2_1 2_2_9 2_2_21 2_3_5 2_4_1 3_1_1 3_2_1 3_3_6 3_4_7 3_4_9 3_4_27 4_1_1 4_3_27 4_3_32 4_4_1 " +
		"4_4_4 4_4_5 4_4_8 4_4_14 5_1_1 5_1_5 5_1_8 5_1_11 5_1_14 5_1_15 5_1_20 5_1_21 5_2_1 5_2_3 5_2_8 5_2_11 5_2_12 5_2_14 5_3_8 " +
		"5_3_14 5_4_9 6_1_1 6_1_4 6_1_5 6_1_7 6_1_10 6_1_22 6_1_24 6_2_1 6_2_4 6_4_1 6_4_3 6_4_5 6_4_12 6_5_1 6_5_4 6_5_15 6_5_18 " +
		"6_6_4 6_6_9 6_6_16 6_7_3 6_8_3 6_8_8 6_9_4 6_9_5 6_10_9 6_10_14 6_10_20 6_10_25 6_10_27 6_10_30";

	/// <summary>Each episode followed from its first row by NextType (and across its scene change) reaches every
	/// scripted row, meets no unscripted silent in-field row (it would stall) and ends.</summary>
	[Fact]
	public void EveryScriptedRowIsReachedFromItsEpisodesFirstRow()
	{
		// The episode is loaded only to get a controller whose GetDataFromTable reads the rows.
		// Nothing is played during the walk.
		csStorySceneController story = Episode("Scene0", "1");
		// Maps each NextType value to its table. Art-caption rows are stored in the item table.
		var tables = new Dictionary<string, csStorySceneController.TableKey_DicType> { { "Dialog", csStorySceneController.TableKey_DicType.TableKey_Dialog },
			{ "Monolog", csStorySceneController.TableKey_DicType.TableKey_Monolog }, { "Ingame", csStorySceneController.TableKey_DicType.TableKey_Ingame },
			{ "ArtCaption", csStorySceneController.TableKey_DicType.TableKey_Item } };
		// Rows whose scene change resumes somewhere else, always in the in-field table. 0_1_28
		// goes on at 0_1_29, 1_4_19 skips row 20 to 1_4_21, and 6_4_12 crosses into episode 6-5.
		var sceneChange = new Dictionary<string, string> { { "0_1_28", "0_1_29" }, { "1_4_19", "1_4_21" }, { "6_4_12", "6_5_1" } };
		var reached = new HashSet<string>();
		// The first rows of all 31 episodes, from the prologue 0-1 to 6-10.
		string[] firstRows = { "0_1", "1_1", "1_2", "1_3", "1_4", "2_1", "2_2", "2_3", "2_4", "3_1", "3_2", "3_3", "3_4", "4_1", "4_2", "4_3", "4_4",
			"5_1", "5_2", "5_3", "5_4", "6_1", "6_2", "6_3", "6_4", "6_5", "6_6", "6_7", "6_8", "6_9", "6_10" };
		foreach (string episode in firstRows)
		{
			// Listener("Start") opens these episodes with the dialogue, the others with the in-field story.
			string table = new[] { "0_1", "1_1", "1_2", "3_3", "6_7", "6_8", "6_9" }.Contains(episode) ? "Dialog" : "Ingame";
			// Each pass either follows a scene change, stops at End, or moves to the next row
			// number in the table named by NextType. A row that can't be found fails with its key
			// and table.
			for (string key = episode + "_1"; key != null; )
			{
				Dictionary<string, string> row = story.GetDataFromTable(tables[table], key);
				Assert.True(row != null, key + " is missing in " + table);
				// An in-field row whose Dialog is "None" has no line to tap. Unless the code
				// scripts that key, nothing would move the story on, so the walk fails it.
				Assert.False(table == "Ingame" && row["Dialog"] == "None" && !Scripted.Split(' ').Contains(key), key + " stalls");
				reached.Add(key);
				// The number is split off at the last underscore and incremented as an integer:
				// "1_4_19" cuts at index 3 into "1_4_" and 19, giving "1_4_20". Likewise "0_1_9"
				// becomes "0_1_10".
				int cut = key.LastIndexOf('_');
				// The scene-change check comes before the End check, so a scene-change row's own
				// NextType is never followed.
				if (sceneChange.ContainsKey(key)) { table = "Ingame"; key = sceneChange[key]; }
				else if (row["NextType"] == "End") key = null;
				else { table = row["NextType"]; key = key.Substring(0, cut + 1) + (int.Parse(key.Substring(cut + 1)) + 1); }
			}
		}
		// Except leaves the scripted keys the walk never reached, so a failure lists exactly those
		// keys.
		Assert.Empty(Scripted.Split(' ').Except(reached));
	}

	[Fact]
	public void TheArtCaptionShowsTheFindAndNextGoesOn()
	{
		csStorySceneController story = Begin("Scene0", "1");
		// Row 13 leads to an art caption. The caption shows the item's name, text, owner and
		// image, and Next returns to the dialogue.
		story.mDialogueMode.ShowDialogue("0", "1", "13");
		Run("press csDialogueMode.ButtonActionTextBox");

		csStoryItemPopupMode caption = story.mItemPopupMode;
		Assert.Equal("Old Core", caption.mItemName.text);
		Assert.Equal("This core was in your chest.", caption.mText.text);
		Assert.Equal("Hui", caption.mCharName.text);
		Assert.Equal("Art_Core", caption.mItemImage.sprite.name);

		Run("press csStoryItemPopupMode.ButtonActionNext");
		Assert.False(caption.mItemPopup.activeSelf);
		Assert.DoesNotContain("Old Core", Run("show"));
		Assert.Equal("It still works. So do you.", story.mDialogueMode.mText.text);

		// The last caption of episode 1-1 ends the episode.
		caption.ShowItemPopup("1", "1", "7");
		Run("press csStoryItemPopupMode.ButtonActionNext");
		Assert.True(story.mEndObj.activeSelf);
	}

	[Fact]
	public void ThePrologueChangesToTheHouseMidway()
	{
		csStorySceneController story = Begin("Scene0", "1");
		// Tapping row 27 starts the scene change. SceneNext is the overlay's midpoint, where the
		// backgrounds swap to the house with Hui in it.
		story.mDialogueMode.ShowDialogue("0", "1", "27");
		Run("press csDialogueMode.ButtonActionTextBox");
		Assert.True(story.mSceneChangeObj.activeSelf);

		Run("press csStorySceneController.Listener SceneNext");
		Assert.False(story.mStory_0_Bg.activeSelf);
		Assert.True(story.mHuezHouseObj.activeSelf);
		Assert.True(story.mHuiObj.activeSelf);

		// SceneEnd closes the overlay, shows the first house emoticon with its second icon, and
		// switches the music.
		Run("press csStorySceneController.Listener SceneEnd");
		Assert.False(story.mSceneChangeObj.activeSelf);
		Assert.True(story.mHouseEmo_1.activeSelf);
		Assert.True(story.mHouseEmo_1.GetComponent<csEmoticonController>().mEmoticonList[1].activeSelf);
		Assert.Equal("Intro&End", csSoundDelegater.mCurrentBGM);

		// About a second later the emoticon hides and the in-field line begins.
		Run("wait 1.1");
		Assert.False(story.mHouseEmo_1.activeSelf);
		Assert.Equal("So this is home.", TextBox());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void Episode6_4ChangesInto6_5AndSavesIt()
	{
		// The same EndAnim call acts twice over here. In 6-4 it starts the scene change rather
		// than the end; once in 6-5 it shows the end.
		csStorySceneController story = Episode("Scene6", "4");
		Assert.True(story.mFactoryObj.activeSelf && story.m6_4_Obj.activeSelf);
		story.EndAnim();
		Assert.True(story.mSceneChangeObj.activeSelf);
		Assert.False(story.mEndObj.activeSelf);

		// SceneNext saves StoryIndex "5", so the save already points at 6-5, and it puts Huez at
		// (-2.5, -2.5, 0).
		Run("press csStorySceneController.Listener SceneNext");
		Assert.Equal("5", PlayerPrefs.GetString("StoryIndex"));
		Assert.False(story.m6_4_Obj.activeSelf);
		Assert.Equal(new Vector3(-2.5f, -2.5f, 0f), story.mRobotContainer["S_Huez"].transform.position);

		Run("press csStorySceneController.Listener SceneEnd");
		Assert.Equal("...", TextBox());
		story.EndAnim();
		Assert.True(story.mEndObj.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TheFirstPrologueEndSavesItAndPlaysEpisode1_1()
	{
		// Here PrologueState has not yet been saved, so End treats this as the first prologue.
		csStorySceneController story = Begin("Scene0", "1");
		story.mDialogueMode.ShowDialogue("0", "1", "53");
		Run("press csDialogueMode.ButtonActionTextBox");
		Assert.True(story.mEndObj.activeSelf);

		// End marks the prologue done and saves episode 1-1 as the next story.
		Run("press csStorySceneController.Listener End");
		Assert.Equal("Y", PlayerPrefs.GetString("PrologueState"));
		Assert.Equal("Scene1", PlayerPrefs.GetString("StoryType"));
		Assert.Equal("1", PlayerPrefs.GetString("StoryIndex"));

		// After about a second the story scene reloads on 1-1. The Story property finds the new
		// controller; the old local belongs to the scene that was replaced.
		Run("wait 1.1");
		Assert.Equal("SceneStorymode", PlayerLoop.SceneName);
		Assert.Equal("Episode 1-1", Story.mTitleText.text);
		Assert.Equal(new[] { "S_Hui", "S_Huez", "S_Mon" }, Story.mRobotContainer.Keys);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>A replayed prologue and any other episode go back through the loading scene to the play scene.</summary>
	[Theory]
	[InlineData("Scene0", "1")]
	[InlineData("Scene2", "3")]
	public void OtherEndsGoBackThroughLoadingToThePlayScene(string type, string index)
	{
		// With the prologue already marked done, even the prologue's End goes through loading to
		// the play scene, and StoryType is kept.
		csPlayerSecure.GetInstance().SetString("PrologueState", "Y");
		Episode(type, index);

		Run("press csStorySceneController.Listener End");
		Assert.Equal("SceneLoading", PlayerLoop.SceneName);
		Assert.Equal(type, PlayerPrefs.GetString("StoryType"));

		Run("wait 3.1");
		Assert.Equal("ScenePlay", PlayerLoop.SceneName);
	}

	[Fact]
	public void TheEndingCreditsCanBeSkippedWhileTimeStands()
	{
		// Opening the skip popup stops time. The answer is passed as text: "false" restarts time
		// and keeps the credits, while "true" restarts time, drops the credits and shows the end.
		csStorySceneController story = Begin("Scene7", "1");
		Run("press csStorySceneController.ButtonActionEndingSkipPopup");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(story.mEndingSkipPopup.activeSelf);

		Run("press csStorySceneController.ButtonActionEndingSkip false");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(story.mEndingSkipPopup.activeSelf);
		Assert.True(story.mEndingCredit.activeSelf);

		Run("press csStorySceneController.ButtonActionEndingSkipPopup", "press csStorySceneController.ButtonActionEndingSkip true");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(story.mEndingCredit.activeSelf);
		Assert.True(story.mEndObj.activeSelf);
	}

	[Fact]
	public void CreditsRunToTheirEndIntoTheEpisodeEnd()
	{
		// EndingEnd is the tag sent when the credits animation finishes. It leads to the same end
		// as the skip.
		csStorySceneController story = Begin("Scene7", "1");

		Run("press csStorySceneController.Listener EndingEnd");

		Assert.True(story.mEndObj.activeSelf);
	}

	/// <summary>At the last walk of episode 6-10 the credits roll only when the story was entered in Auto mode.</summary>
	[Theory]
	[InlineData("Auto", true)]
	[InlineData("Manual", false)]
	public void TheLastWalkOf6_10RollsTheCreditsOnlyInAutoMode(string moveState, bool credits)
	{
		// Row 6-10-30 is the last walk. Four seconds let it finish. The credits show only for
		// Auto, and the end object stays off in both cases.
		csPlayerSecure.GetInstance().SetString("StoryModeMoveState", moveState);
		csStorySceneController story = Episode("Scene6", "10");
		story.mMiniTextMode.ShowInGameStory("6", "10", "30");

		Run("wait 4");

		Assert.Equal(credits, story.mEndingCredit.activeSelf);
		Assert.False(story.mEndObj.activeSelf);
	}
}

/// <summary>The main-menu scene: nothing in the game loads it; the start builds it as "SceneMain".</summary>
public class MainMenuTests : GameTest
{
	/// <summary>
	/// Read on each use through the controller's static accessor.
	/// </summary>
	static csMainGameController Menu { get { return csMainGameController.GetMainGameController(); } }

	[Fact]
	public void TheTitlePlaysItsSoundsAndTheMusicAtFourSeconds()
	{
		// The sounds are stopped first, so IsPlaying reflects what this load starts. The music is
		// off at 3.8 s and on by 4.1 s.
		foreach (string sound in new[] { "Snd_Main_StartSound", "Snd_Swing_Wind", "Snd_Main_Bounce", "InGameBGM_Main" }) AudioController.Stop(sound);
		Run("scene SceneMain", "wait 3.8");
		Assert.True(AudioController.IsPlaying("Snd_Main_StartSound"));
		Assert.True(AudioController.IsPlaying("Snd_Swing_Wind"));
		Assert.True(AudioController.IsPlaying("Snd_Main_Bounce"));
		Assert.False(AudioController.IsPlaying("InGameBGM_Main"));

		Run("wait 0.3");
		Assert.True(AudioController.IsPlaying("InGameBGM_Main"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>A player without a nickname gets the new-user panel, one with a nickname the saved-user panel.</summary>
	[Theory]
	[InlineData("", true)]
	[InlineData("Robo", false)]
	public void TapToStartShowsTheNewOrSavedUserPanel(string nickName, bool newUser)
	{
		// An empty nickname counts as a new user.
		PlayerPrefs.SetString("PlayerNickName", nickName);
		Run("scene SceneMain", "wait 0.1", "press csMainGameController.ButtonActionStartToTouch", "wait 0.8");
		csMainGameController menu = Menu;
		// After the tap the start button's collider is off, so that button takes no further taps.
		// At 0.8 s neither panel shows yet; by 1.1 s the right panel and the coupon and event
		// buttons are up.
		Assert.Equal(new[] { "begin" }, menu.mMainAnimator.triggers);
		Assert.False(menu.mMainButtonCollider.enabled);
		Assert.False(menu.mNewUserBase.activeSelf || menu.mSavedUserBase.activeSelf);

		Run("wait 0.3");
		Assert.Equal(newUser, menu.mNewUserBase.activeSelf);
		Assert.Equal(!newUser, menu.mSavedUserBase.activeSelf);
		Assert.True(menu.mCouponButtonAnim.gameObject.activeSelf && menu.mEventButtonAnim.gameObject.activeSelf);
	}

	[Fact]
	public void StartGameOpensThePlayGameScene()
	{
		PlayerPrefs.SetString("PlayerNickName", "Robo");
		// By 1.1 s the saved-user panel is up. StartGame bounces its button, adds the "gamestart"
		// trigger, and hides the panel and the coupon button.
		Run("scene SceneMain", "wait 0.1", "press csMainGameController.ButtonActionStartToTouch", "wait 1.1", "press csMainGameController.ButtonActionStartGame");
		csMainGameController menu = Menu;
		Assert.Equal(new[] { "begin", "gamestart" }, menu.mMainAnimator.triggers);
		Assert.Equal(new[] { "bounce" }, menu.mStartGameButtonAnim.triggers);
		Assert.False(menu.mSavedUserBase.activeSelf || menu.mCouponButtonAnim.gameObject.activeSelf);

		Run("wait 0.7");
		Assert.Equal("ScenePlayGame", PlayerLoop.SceneName);
		// The play scene runs under that name: its first start seeds the player.
		Assert.NotNull(Start.Find("csPlayGameController"));
		// The energy value is seeded as "Energy_200" on the first start of that scene.
		Assert.Equal("Energy_200", PlayerPrefs.GetString("CurrentEnergy"));
	}

	[Fact]
	public void WithoutANicknameTheMenuStaysAndTheBackKeyDoesNothing()
	{
		// Without a nickname, StartGame leaves the menu where it is. The back key does not ask to
		// quit.
		Run("scene SceneMain", "wait 0.1", "press csMainGameController.ButtonActionStartGame", "wait 1", "key Escape");

		Assert.Equal("SceneMain", PlayerLoop.SceneName);
		Assert.False(PlayerLoop.QuitRequested);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}

/// <summary>Records what an animation event relay passes on.</summary>
public class RelayRecorder : csEventListener
{
	/// <summary>
	/// Each entry is either the bare tag or the tag followed by the info's keys. The values are not
	/// recorded.
	/// </summary>
	public List<string> mTags = new List<string>();

	public override void Listener(string _tag, Dictionary<string, string> _info = null)
	{
		// The keys are joined with commas after a space. A tag with INFO gives "Hit INFO", and an
		// empty dictionary would give "Hit " with a trailing space.
		mTags.Add(_info == null ? _tag : _tag + " " + string.Join(",", _info.Keys));
	}
}

/// <summary>The utilities placed in any scene, in the scenes of the start's table.</summary>
public class SceneUtilityTests : GameTest
{
	/// <summary>In every scene a canvas matches the height on screens 16:9 or wider, the width on taller ones;
	/// the camera's view height follows the aspect from 3.6 at 16:9.</summary>
	[Theory]
	[InlineData(1280, 720, 1f, 3.6f)]
	[InlineData(1280, 960, 0f, 4.8f)]
	public void CanvasAndCameraFitTheScreen(int width, int height, float match, float viewSize)
	{
		// 1280×720 is 16:9, so the canvas matches height (1) with a view size of 3.6. For 1280×960
		// (4:3) it matches width (0), and 3.6 × (16/9) / (4/3) = 4.8.
		Screen.width = width;
		Screen.height = height;
		try
		{
			// Every scene in the start's table is loaded in turn, each with its own canvas and
			// camera.
			foreach (string scene in Start.Scenes.Keys)
			{
				Run("scene " + scene, "wait 0.1");
				csCanvasResolution canvas = Object.FindObjectOfType<csCanvasResolution>();
				// The scaler field must be the canvas's own CanvasScaler component.
				Assert.Same(canvas.GetComponent<UnityEngine.UI.CanvasScaler>(), canvas.mCanvasScaler);
				Assert.Equal(match, canvas.mCanvasScaler.matchWidthOrHeight);
				// Compared to three decimal places.
				Assert.Equal(viewSize, Object.FindObjectOfType<csCameraResolution>().GetComponent<Camera>().orthographicSize, 3);
			}
		}
		finally
		{
			// Restored in finally, so later tests see the default 16:9 screen even when an
			// assertion fails.
			Screen.width = 1280;
			Screen.height = 720;
		}
	}

	/// <summary>Only a battery level below 4 % ends the game, and this machine has none to read (the level's
	/// path is fixed in the code), so the check finds nothing and the game goes on; the exit it would take
	/// saves first.</summary>
	[Fact]
	public void TheBatteryIsCheckedEveryTenSecondsAndTheExitSavesFirst()
	{
		// 10.5 s passes the first ten-second check. The check is still scheduled afterwards, and
		// no quit was requested.
		Run("scene SceneStorymode", "wait 10.5");
		csBatteryCheckController battery = Object.FindObjectOfType<csBatteryCheckController>();
		Assert.True(battery.IsInvoking("InvokeBatteryCheck"));
		Assert.False(PlayerLoop.QuitRequested);

		PlayerPrefs.SetString("StoryType", "Scene1");
		// The exit writes PlayerPrefs.json under DataPath before it asks to quit, so the StoryType
		// set just before it is found in the file.
		battery.ReadyForExit();

		Assert.True(PlayerLoop.QuitRequested);
		Assert.Contains("Scene1", System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "PlayerPrefs.json")));
	}

	/// <summary>The map popup stops time; the marker effect on the current map plays on.</summary>
	[Fact]
	public void ParticlesGoOnWhileTimeStands()
	{
		// With the tutorial and first-map event marked done, the map button opens the popup.
		csPlayerSecure.GetInstance().SetString("TutorialState", "Y");
		csPlayerSecure.GetInstance().SetString("FirstMapEventState", "Y");
		Run("scene ScenePlay", "wait 0.2", "press csPlayGameController.ButtonActionMap", "wait 1");

		Assert.Equal(0f, Time.timeScale);
		// Time stands at zero, yet the marker effect's particle time is about one second
		// (0.95–1.05), so its clock followed the real second that passed.
		Assert.InRange(Object.FindObjectOfType<csMapPopup>().mPostionEff[0].GetComponent<ParticleSystem>().time, 0.95f, 1.05f);
	}

	[Fact]
	public void TheNoiseOverlayTellsTheStoryItsAnimationEnded()
	{
		csPlayerSecure.GetInstance().SetString("StoryType", "Scene0");
		csPlayerSecure.GetInstance().SetString("StoryIndex", "1");
		Run("scene SceneStorymode", "wait 0.1");
		csStorySceneController story = (csStorySceneController)Start.Find("csStorySceneController");
		// Row 0-1-4 starts the noise overlay. Pressing the receiver's AnimationEventType acts as
		// that overlay's animation event.
		story.mMiniTextMode.ShowInGameStory("0", "1", "4");
		Assert.True(story.mMiniTextMode.mNoiseObj.activeSelf);

		Run("press csAnimationReceiver.AnimationEventType");

		// The overlay turns off and the story goes on to the next dialogue line.
		Assert.False(story.mMiniTextMode.mNoiseObj.activeSelf);
		Assert.Equal("Everything is flickering.", story.mDialogueMode.mText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TheFirstTagGoesOnceThenTheTagWithItsInfo()
	{
		// PlayerLoop.Create sets fields from "name = value" text. The receiver sends mFirstTag on
		// its first event and mTag after that, adding mInfo once it holds a key.
		RelayRecorder listener = PlayerLoop.Create("Listener", "RelayRecorder").GetComponent<RelayRecorder>();
		csAnimationReceiver receiver = PlayerLoop.Create("Fx", "csAnimationReceiver", "mFirstTag = Open", "mTag = Hit").GetComponent<csAnimationReceiver>();
		receiver.mListener = listener;

		receiver.AnimationEventType();
		receiver.AnimationEventType();
		receiver.mInfo["INFO"] = "1";
		receiver.AnimationEventType();
		receiver.MonsterDisable();

		// MonsterDisable passes its own tag, whatever mTag holds.
		Assert.Equal(new[] { "Open", "Hit", "Hit INFO", "MonsterDisable" }, listener.mTags);
	}

	/// <summary>Off and Destroy act on the base object when one is set, otherwise on the receiver's own.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OffAndDestroyActOnTheBaseObjectOrTheOwnOne(bool withBase)
	{
		// The base object is cleared first, so only the withBase case sets one.
		GameObject own = PlayerLoop.Create("Fx", "csAnimationReceiver", "mBaseObj = @none");
		GameObject baseObj = new GameObject("Effect");
		csAnimationReceiver receiver = own.GetComponent<csAnimationReceiver>();
		if (withBase) receiver.mBaseObj = baseObj;
		GameObject target = withBase ? baseObj : own;

		// Off deactivates the target. The receiver's own object stays active only when a base
		// object took the call.
		receiver.AnimationOff();
		Assert.False(target.activeSelf);
		Assert.Equal(withBase, own.activeSelf);

		target.SetActive(true);
		receiver.AnimationDestroy();
		// Unity destroys objects at the end of the frame, so the test waits before checking. The
		// == null check is again Unity's destroyed-object equality.
		Run("wait 0.1");
		Assert.True(target == null);
		Assert.Equal(withBase, own != null);
	}
}
