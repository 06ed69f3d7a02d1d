/*
 * One test changes screens through ScreenManager and uses empty marker GameObjects to tell whether
 * the scene was replaced: a marker that is destroyed means a new scene was loaded.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Moving between screens through ScreenManager's bridge table.
/// </summary>
public class ScreenFlowTests : EngineTest
{
	[Fact]
	public void AllowedChangeLoadsTheTargetSceneAndOneWithoutBridgeIsIgnored()
	{
		GameObject main = Boot();
		Frames(1);
		GameObject menuPanel = new GameObject("MenuPanel");

		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Options);

		Assert.Equal("Options", Application.loadedLevelName);
		// Unity's == null is true once the object has been destroyed; Main's object survives the
		// scene load, and LastScreen records MainMenu.
		Assert.True(menuPanel == null);
		Assert.False(main == null);
		Assert.Equal(ScreenManager.Screens.MainMenu, Main.ScreenManager.LastScreen);

		// Options has no bridge to Game: the scene and its objects stay.
		GameObject optionsPanel = new GameObject("OptionsPanel");
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		Frames(1);
		Assert.Equal("Options", Application.loadedLevelName);
		Assert.False(optionsPanel == null);

		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Credits);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.True(optionsPanel == null);

		GameObject creditsPanel = new GameObject("CreditsPanel");
		// Reloading loads Credits again, which destroys the marker made after it.
		Main.ScreenManager.ReloadScreen();
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.True(creditsPanel == null);
		Assert.DoesNotContain("Exception", Log);
	}
}
