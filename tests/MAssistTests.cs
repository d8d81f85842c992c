/*
 * Exercises the MAssist inspector and log views by drawing them inside PlayerLoop frames. Tests
 * queue clicks, typed text and mouse events, step frames, then read the controls drawn in the last
 * pass by kind, text, rect, color and state. Inspected has one member of each kind the editor
 * handles or rejects. MAssistGuiHost lets a bare edit item or log row draw without a window, and
 * Dispose fails any test whose frames raised an exception.
 */
using System;
using System.IO;
using System.Linq;
using MAssist;
using UnityEngine;
using Xunit;

public class InspectedBase
{
	public int inherited;
}

/// <summary>
/// Holds public int, float, bool and string fields, an unsupported double, a property, a private
/// field and an inherited one, so the window toggles and value parsing each have a member to act
/// on.
/// </summary>
public class Inspected : InspectedBase
{
	public int count = 3;
	public float ratio = 0.5f;
	public bool flag;
	public string label = "a";
	public double unsupported;
	public int Level { get; set; }
	private int secret = 9;
}

public class InspectedBehaviour : MonoBehaviour
{
	public int hp;
}

/// <summary>Draws whatever a test gives it, from the loop's OnGUI passes.</summary>
public class MAssistGuiHost : MonoBehaviour
{
	public Action draw;

	/// <summary>
	/// draw is called on every GUI pass, so Host sets it right after adding the component, before
	/// any frame runs.
	/// </summary>
	void OnGUI()
	{
		draw();
	}
}

/// <summary>MAssist on the engine stand-in's GUI, driven through PlayerLoop frames.</summary>
public class MAssistTests : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "massist-test-" + Guid.NewGuid().ToString("N"));

	public MAssistTests()
	{
		// Each test restarts the loop on its own folder with no log category; the log-row test
		// sets one.
		PlayerLoop.Reset(dataPath);
		MAssist.Debug.logCategory = null;
	}

	public void Dispose()
	{
		Assert.Empty(PlayerLoop.Exceptions);
		MAssist.Debug.logCategory = null;
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	static GUI.Control Find(string kind, string text)
	{
		return GUI.Drawn.FirstOrDefault(c => c.kind == kind && c.text == text);
	}

	static string[] Buttons()
	{
		return GUI.Drawn.Where(c => c.kind == "Button").Select(c => c.text).ToArray();
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) PlayerLoop.Frame();
	}

	static void Host(Action draw)
	{
		new GameObject("host").AddComponent<MAssistGuiHost>().draw = draw;
	}

	static Vector2 Center(Rect r)
	{
		return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
	}

	/// <summary>Opens a window on the target and clicks one member's button, which opens its editor.</summary>
	static void OpenEditor(object target, string member)
	{
		// The click is taken in the following frames; two are stepped so that the editor replacing
		// the list gets drawn.
		MInstanceWindow.ShowWindow(MInstanceItem.CreateWithInstance(target));
		PlayerLoop.Frame();
		GUI.QueueClick(member);
		Frames(2);
	}

	[Fact]
	public void WindowTitleNamesTheObjectAndItsTypeAndXClosesIt()
	{
		InspectedBehaviour target = new GameObject("Target").AddComponent<InspectedBehaviour>();
		MInstanceWindow window = MInstanceWindow.ShowWindow(MInstanceItem.CreateWithInstance(target));
		PlayerLoop.Frame();
		// The title puts the game object's name in orange before the component's type.
		Assert.NotNull(Find("Box", "<color=orange>[ Target ]</color> InspectedBehaviour"));

		GUI.QueueClick("X");
		PlayerLoop.Frame();
		// The window is gone after the frame in which X is clicked, and one frame later its button
		// is no longer drawn.
		Assert.True(window == null);
		PlayerLoop.Frame();
		Assert.Null(Find("Button", "X"));
	}

	[Fact]
	public void WindowListsPublicMembersAndDragPansThem()
	{
		MInstanceWindow window = MInstanceWindow.ShowWindow(MInstanceItem.CreateWithInstance(new Inspected()));
		PlayerLoop.Frame();
		// In ordinal order capitals come first, so Level and the X close button lead the fields;
		// the private secret is not listed by default.
		Assert.Equal(new[] { "Level", "X", "count", "flag", "inherited", "label", "ratio", "unsupported" }, Buttons().OrderBy(b => b, StringComparer.Ordinal));

		Rect before = Find("Button", "count").rect;
		Vector2 p = Center(before);
		GUI.QueueEvent(new Event { type = EventType.MouseDown, mousePosition = p });
		GUI.QueueEvent(new Event { type = EventType.MouseDrag, mousePosition = p, delta = new Vector2(0, 6) });
		GUI.QueueEvent(new Event { type = EventType.MouseDrag, mousePosition = p, delta = new Vector2(0, 6) });
		PlayerLoop.Frame();
		Assert.True(window.isDrag);
		// Two drags of 6 px move the list up by 12 px, and dragging stays on until MouseUp.
		Assert.Equal(before.y - 12, Find("Button", "count").rect.y);

		GUI.QueueEvent(new Event { type = EventType.MouseUp, mousePosition = p });
		PlayerLoop.Frame();
		Assert.False(window.isDrag);
	}

	[Fact]
	public void TogglesShowPrivateHideInheritedAndHidePublicMembers()
	{
		MInstanceWindow.ShowWindow(MInstanceItem.CreateWithInstance(new Inspected()));
		PlayerLoop.Frame();
		Assert.DoesNotContain("secret", Buttons());

		// The list follows the style from the next frame's Update.
		GUI.QueueClick(MAssistSkinManager.privateFieldIcon.name);
		Frames(2);
		Assert.Contains("secret", Buttons());
		Assert.Contains("inherited", Buttons());

		GUI.QueueClick("D");
		Frames(2);
		Assert.DoesNotContain("inherited", Buttons());
		Assert.Contains("count", Buttons());

		// D then hides inherited members, and turning public off leaves only private ones such as
		// secret.
		GUI.QueueClick(MAssistSkinManager.publicFieldIcon.name);
		Frames(2);
		Assert.False(Find("Toggle", MAssistSkinManager.publicFieldIcon.name).on);
		Assert.DoesNotContain("count", Buttons());
		Assert.Contains("secret", Buttons());
	}

	[Fact]
	public void ChangeWritesTheTypedValueAndClosesTheEditor()
	{
		Inspected target = new Inspected();
		OpenEditor(target, "count");
		Assert.NotNull(Find("Label", "Current Value : 3"));

		GUI.QueueText("42");
		GUI.QueueClick("Change");
		PlayerLoop.Frame();
		// The value is written in the frame of the Change click, and the list returns in the next
		// frame.
		Assert.Equal(42, target.count);
		PlayerLoop.Frame();
		Assert.NotNull(Find("Button", "count"));
		Assert.Null(Find("Button", "Change"));
	}

	[Theory]
	[InlineData("count", "7", true, 7)]
	[InlineData("count", "x", false, null)]
	[InlineData("ratio", "1.5", true, 1.5f)]
	[InlineData("flag", "yes", false, null)]
	[InlineData("label", "hi", true, "hi")]
	[InlineData("Level", "5", true, 5)]
	[InlineData("unsupported", "1", false, null)]
	public void ConvertValueParsesStringIntFloatAndBoolOnly(string member, string text, bool ok, object expected)
	{
		// Builds the edit item straight from reflection so convertValue can be called alone; it
		// returns whether the text parsed and gives the value out. "7", "1.5", "hi" and 5 for the
		// property pass, while "x" for an int, "yes" for a bool and any text for the double fail.
		MInstanceMemberInfoEditItem item = new MInstanceMemberInfoEditItem(typeof(Inspected).GetMember(member)[0]);
		object value;
		Assert.Equal(ok, item.convertValue(text, out value));
		if (ok) Assert.Equal(expected, value);
	}

	[Fact]
	public void TextThatDoesNotParseKeepsChangeDisabledAndCancelChangesNothing()
	{
		Inspected target = new Inspected();
		OpenEditor(target, "count");

		GUI.QueueText("abc");
		GUI.QueueClick("Change");
		PlayerLoop.Frame();
		// Unparsable text leaves Change disabled, so the click writes nothing, and Cancel goes
		// back to the list with 3 still in place.
		Assert.False(Find("Button", "Change").enabled);
		Assert.Equal(3, target.count);

		GUI.QueueClick("Cancel");
		Frames(2);
		Assert.Equal(3, target.count);
		Assert.NotNull(Find("Button", "count"));
	}

	[Fact]
	public void DelegateEditorSetsThroughTheSetterAndCloses()
	{
		int value = 1;
		bool closed = false;
		// This editor reads and writes through the two delegates, here over a local, and calls
		// CloseAction after a change.
		MInstanceMemberRefEditItem<int> item = new MInstanceMemberRefEditItem<int>(() => value, v => value = v, "value");
		item.CloseAction = () => closed = true;
		Host(item.OnGUI);
		PlayerLoop.Frame();
		Assert.NotNull(Find("Label", "Current Value : 1"));

		GUI.QueueText("5");
		GUI.QueueClick("Change");
		PlayerLoop.Frame();
		Assert.Equal(5, value);
		Assert.True(closed);
	}

	[Fact]
	public void ThrowingGetterTurnsThePanelIntoMissingObject()
	{
		MInstanceMemberRefEditItem<string> item = new MInstanceMemberRefEditItem<string>(() => throw new InvalidOperationException(), v => { }, "gone");
		// A getter that throws gives a null Value, and the panel then draws only the Missing
		// Object box.
		Assert.Null(item.Value);
		Host(item.OnGUI);
		PlayerLoop.Frame();
		Assert.Equal(new[] { "Box \"<color=orange>Missing Object</color>\"" }, GUI.Drawn.Select(c => c.ToString()));
	}

	[Fact]
	public void LogRowShowsItsPartsReportsAClickAndOpensAWindowOnItsObject()
	{
		MAssist.Debug.logCategory = new MLogCategory();
		MAssist.Debug.logCategory.colors["Net"] = Color.red;
		MLogData data = new MLogData { level = MLogLevel.WARNING, category = "Net", message = "timeout", instance = new Inspected(), dateStr = "09:30" };
		data.stackDataList.Add(new MLogStackData { shortMethodName = "Send" });
		data.stackDataList.Add(new MLogStackData { shortMethodName = "Retry" });
		MLogDataScrollViewItem row = new MLogDataScrollViewItem(data);
		MLogData selected = null;
		row.OnSelectItem = d => selected = d;
		Host(() => row.OnGUI(true, true));
		PlayerLoop.Frame();
		string texture = MAssistSkinManager.windowOnTex.name;
		// The row draws, in order, a box, the short level name, each stack method name, the
		// message, the open-window button and the date.
		Assert.Equal(new[] { "Box \"\"", "Label \"Warn\"", "Label \"Send\"", "Label \"Retry\"", "Label \"timeout\"", "Button \"" + texture + "\"", "Label \"09:30\"" },
			GUI.Drawn.Select(c => c.ToString()));
		// The box takes the category's color, and the first stack entry takes the selected green.
		Assert.Equal(Color.red, GUI.Drawn[0].color);
		Assert.Equal(MAssistSkinManager.SelectedGreenColor, Find("Label", "Send").color);

		Vector2 p = Center(Find("Label", "timeout").rect);
		GUI.QueueEvent(new Event { type = EventType.MouseDown, mousePosition = p });
		GUI.QueueEvent(new Event { type = EventType.MouseUp, mousePosition = p });
		PlayerLoop.Frame();
		// A press and release on the message reports the row's own data through OnSelectItem.
		Assert.Same(data, selected);

		GUI.QueueClick(texture);
		Frames(2);
		// The window button opens a window on the logged instance, titled with its type.
		Assert.NotNull(Find("Box", "Inspected"));
	}
}
