/*
 * Drives the registration scene through its buttons, key presses and engine frames, and checks
 * screens, texts and stored PlayerPrefs after each step. The constructor points the app at a local
 * server through an environment variable, and Dispose restores that variable. Each test loads
 * scene 0 and takes the one Registration component it finds.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The licence gate of scene 0 against the stand-in licence server, which always refuses.
public class LicenceTests : Fresh
{
	readonly StandInServer server;
	/// <summary>
	/// Field initializers run before the constructor body, so this holds the value from before the
	/// test, ready for Dispose to put back.
	/// </summary>
	readonly string oldSetting = Environment.GetEnvironmentVariable("EXAMPLE_SERVER_URL");

	public LicenceTests()
	{
		server = new StandInServer(Path.Combine(Dir, "site"), 0);
		Environment.SetEnvironmentVariable("EXAMPLE_SERVER_URL", server.URL);
	}

	/// <summary>
	/// The server is shut before the setting is restored, and base cleanup runs last.
	/// </summary>
	public override void Dispose()
	{
		server.Dispose();
		Environment.SetEnvironmentVariable("EXAMPLE_SERVER_URL", oldSetting);
		base.Dispose();
	}

	/// <summary>
	/// Find returns null for a missing child, so a wrong button name fails here with an exception
	/// rather than an assertion.
	/// </summary>
	static void Click(Component parent, string button) { parent.transform.Find(button).GetComponent<Button>().onClick.Invoke(); }

	/// <summary>
	/// Joins the progress line and the error line with " | " so one equality checks both texts of a
	/// refused key.
	/// </summary>
	static string Refusal(Registration reg, string key)
	{
		reg.input.text = key;
		Click(reg.RegistrationScreen.transform, "Register");
		Assert.True(EngineHost.RunUntil(() => reg.ProgressText.text.StartsWith("Verification Error")));
		return reg.ProgressText.text + " | " + reg.RegistrationErrorText.text;
	}

	[Fact]
	public void WithNoStoredKeyEachRegistrationIsRefusedWithItsText()
	{
		Load(0);
		Registration reg = UnityEngine.Object.FindObjectOfType<Registration>();
		Assert.True(reg.RegistrationScreen.activeInHierarchy);
		Assert.False(reg.LoadingScreen.activeInHierarchy);
		PlayerPrefs.SetInt("RegistrationParserMax", 60);
		PlayerPrefs.SetInt("DemoMode", 1);

		Assert.Equal("Verification Error: bad | Sorry, there was a problem with that registration key. Please verify that it is correct, and try again.", Refusal(reg, "ABCD-1234"));
		Assert.True(reg.RegistrationErrorField.activeInHierarchy);
		// The prefs were set to 60 and 1 above; a refusal must put back the parse limit of 10,
		// demo off and no stored key. These are the same values a missing key would give.
		Assert.Equal((10, 0, ""), (PlayerPrefs.GetInt("RegistrationParserMax", 10), PlayerPrefs.GetInt("DemoMode", 0), PlayerPrefs.GetString("RegistrationKey", "")));
		Assert.Equal("Verification Error: missing key | Sorry, that license key is blank. Please enter a valid license key.", Refusal(reg, ""));

		Click(reg.RegistrationScreen.transform, "Demo");
		// The demo path fails on host lookup, and the main menu stays hidden.
		Assert.True(EngineHost.RunUntil(() => reg.ProgressText.text.StartsWith("WWW Error")));
		Assert.Equal("WWW Error: Cannot resolve destination host", reg.ProgressText.text);
		Assert.False(reg.MainMenu.activeInHierarchy);
	}

	[Fact]
	public void ARefusedStoredKeyLeavesTheLoadingScreenWhoseButtonOpensRegistration()
	{
		// The key is stored before loading, so the scene checks it at start and stays on the
		// loading screen.
		PlayerPrefs.SetString("RegistrationKey", "ABCD-1234");
		Load(0);
		Registration reg = UnityEngine.Object.FindObjectOfType<Registration>();
		Assert.True(EngineHost.RunUntil(() => reg.ProgressText.text == "Verification Error: bad"));
		Assert.True(reg.LoadingScreen.activeInHierarchy);
		Click(reg.LoadingScreen.transform, "Register");
		Assert.True(reg.RegistrationScreen.activeInHierarchy);
		Assert.False(reg.LoadingScreen.activeInHierarchy || reg.MainMenu.activeInHierarchy);
	}

	[Fact]
	public void UpdateLicenceReopensRegistrationAndFiveRsResetEverything()
	{
		Load(0);
		Registration reg = UnityEngine.Object.FindObjectOfType<Registration>();
		reg.UpdateLicense();
		Assert.True(reg.RegistrationScreen.activeInHierarchy);
		Assert.False(reg.LoadingScreen.activeInHierarchy || reg.MainMenu.activeInHierarchy);
		Assert.Equal("", reg.input.text);

		PlayerPrefs.SetString("LastPath", "/somewhere");
		// Each press spans a frame down and a frame up, so it counts as five separate presses.
		for (int i = 0; i < 5; i++)
		{
			EngineHost.KeyDown(KeyCode.R);
			EngineHost.RunFrame();
			EngineHost.KeyUp(KeyCode.R);
			EngineHost.RunFrame();
		}
		Assert.Equal("", PlayerPrefs.GetString("LastPath", ""));
		Registration again = UnityEngine.Object.FindObjectOfType<Registration>();
		// A new instance shows that the scene was reloaded.
		Assert.NotSame(reg, again);
		EngineHost.RunFrame();
		Assert.True(again.RegistrationScreen.activeInHierarchy);
		Assert.Equal("No Key Found...", again.ProgressText.text);
	}

	[Fact]
	public void TheShellShowsBuildParseLimitAndTheValidationReply()
	{
		PlayerPrefs.SetInt("RegistrationParserMax", 60);
		Load(0);
		Registration reg = UnityEngine.Object.FindObjectOfType<Registration>();
		Assert.Equal("Current File Parse Limit: 60", reg.RegistrationScreen.transform.Find("ParseLimit").GetComponent<Text>().text);
		Assert.EndsWith(" Build# " + Application.version, reg.transform.Find("Version").GetComponent<Text>().text);
		// The refusal reaches the engine log, and the app does not ask to quit.
		Assert.True(EngineHost.RunUntil(() => EngineHost.Log.Contains("Server says: bad")));
		Assert.False(EngineHost.QuitRequested);
	}
}
