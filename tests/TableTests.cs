/*
 * Checks that the intro scene builds the table manager, that unknown rows or columns give empty
 * text or null, and that labels follow the system language with an English fallback.
 */
using UnityEngine;
using Xunit;
using Table = csTableManager.TableKey_DicType;

public class TableTests : GameTest
{
	// SceneIntro's csIntroTableController.Start loads every table.
	[Fact]
	public void IntroLoadsTheTables()
	{
		// Clearing the singleton first makes the NotNull check prove the scene created it.
		csTableManager._instance = null;
		Run("scene SceneIntro", "wait 0.1");
		Assert.NotNull(csTableManager._instance);
		Assert.Equal(53, csTableManager._instance.GetTableInfo(Table.TableKey_DicType_Robot).Count);
		Assert.Equal("Mat_01-Mat_02-Mat_03", csTableManager._instance.GetDataFromTable(Table.TableKey_DicType_Robot, "Robo_C_01", "GetMaterialType"));
	}

	[Fact]
	public void MissingRowOrColumnGivesEmptyTextAndNoRow()
	{
		csTableManager tables = csTableManager.GetInstance();
		Assert.Equal(string.Empty, tables.GetDataFromTable(Table.TableKey_DicType_Robot, "Robo_05", "Name"));
		Assert.Equal(string.Empty, tables.GetDataFromTable(Table.TableKey_DicType_Robot, "Robo_C_05", "Price"));
		Assert.Null(tables.GetTableDictionary(Table.TableKey_DicType_Gear, "Gear_X_1"));
	}

	[Fact]
	public void LabelsFollowTheLanguageFallBackToEnglishAndPassOtherTextThrough()
	{
		Application.systemLanguage = SystemLanguage.Korean;
		LO.SetStaticInfo(null);
		Assert.Equal("골드가 부족합니다.", LO.UILabelString("Text1265"));
		Application.systemLanguage = SystemLanguage.Japanese;
		LO.SetStaticInfo(null);
		// Japanese yields the English text; the next line shows that text not used as a key is
		// returned unchanged.
		Assert.Equal("Not enough gold.", LO.UILabelString("Text1265"));
		Assert.Equal("Huez", LO.UILabelString("Huez"));
		// Restores English so later tests don't inherit the Japanese setting.
		Application.systemLanguage = SystemLanguage.English;
		LO.SetStaticInfo(null);
	}
}
