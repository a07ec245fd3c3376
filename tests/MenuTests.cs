/*
 * Tests the Menu scene: panel switching, settings saved to PlayerPrefs and applied again on the
 * next launch, unlocks earned by distance, loading the game, resetting saves, the rating prompt
 * and ads. The PlayerPrefs file is chosen once per test instance, so several Launch calls in one
 * test act as relaunches by the same player. Output captured in printed lets tests check ad, share
 * and URL calls by their log lines.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Launched {
	/// <summary>
	/// Index i is the panel that ChangeStatus i should show.
	/// </summary>
	static readonly string[] panels = { "MainPanel", "SettingsPanel", "SelectCarPanel", "SelectMapPanel", "LoadingPanel" };

	/// <summary>
	/// Trimming each line lets whole-line matches ignore the indentation of the shown tree.
	/// </summary>
	static string[] Shown(string show) => show.Split('\n').Select(l => l.Trim()).ToArray();

	[Fact]
	public void ChangeStatusShowsOnePanelAndEscapeAndExitWork() {
		Launch();
		for (int status = 0; status < 5; status++)
			Assert.Equal(new[] { panels[status] }, panels.Intersect(Shown(Act("MenuManager.ChangeStatus " + status))));
		Assert.DoesNotContain("ExitPanel", Shown(Act("MenuManager.ChangeStatus 0")));
		// Escape on the main panel opens the exit panel. Escape from car selection goes back to
		// the main panel instead.
		Assert.Contains("ExitPanel", Shown(Act("key Escape")));
		string[] shown = Shown(Act("MenuManager.ChangeStatus 2", "key Escape"));
		Assert.Contains("MainPanel", shown);
		Assert.DoesNotContain("ExitPanel", shown);
		bool quit = false;
		Application.quitting += () => quit = true;
		Act("MenuManager.ExitGame");
		Assert.True(quit);
	}

	[Fact]
	public void SettingsAreSavedAppliedAndShownAgain() {
		Launch();
		// QualityToggle 2 saves 3 but applies level 2, so the saved value is one above the applied
		// level.
		Act("MenuManager.ChangeStatus 1", "MenuManager.QualityToggle 2", "MenuManager.SelectControl2", "MenuManager.AutoGas true", "MenuManager.Sound false");
		Assert.Equal(3, PlayerPrefs.GetInt("Quality"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal((2, 1, 0), (PlayerPrefs.GetInt("Control"), PlayerPrefs.GetInt("AutoGas"), PlayerPrefs.GetInt("Sound")));
		Launch();
		string[] shown = Shown(Act("MenuManager.ChangeStatus 1"));
		Assert.Contains("volume 0, time scale 1, quality 2", shown[0]);
		Assert.Equal(new[] { "Sound [ ]", "QualityVeryLow [ ]", "QualityLow [ ]", "QualityNormal [x]", "QualityHigh [ ]", "Arrows [ ]", "Tilt [x]", "AutoGas [x]" }, shown.Skip(4).Take(8));
	}

	[Fact]
	public void DistanceUnlocksCarsAndMapAtTheirThresholds() {
		// At 50000, Car2 is open and Car3 is still locked at 80000. Choosing car 2 opens map
		// selection with Map1 open, and the choice is saved.
		PlayerPrefs.SetInt("Distance", 50000);
		Launch();
		string shown = Act("MenuManager.ChangeStatus 2");
		Assert.Contains("Car2 (button)\n      Car2LockText: \"Open\"", shown);
		Assert.Contains("Car3 (locked)\n      Car3Lock\n      Car3LockText: \"50000 /  80000\"", shown);
		Assert.Contains("Map1 (button)\n      Map1LockText: \"Open\"", Act("MenuManager.SelectCar 2"));
		Assert.Equal(2, PlayerPrefs.GetInt("Car"));
	}

	[Fact]
	public void TestModeOpensEverything() {
		Launch();
		SceneManager.LoadScene("Menu");
		// The pending load is finished by hand so that testMode can be set on the new MenuManager
		// before its next frame.
		SceneManager.LoadPending();
		Find<MenuManager>().testMode = true;
		Engine.Frame();
		Assert.DoesNotContain("(locked)", Act("MenuManager.ChangeStatus 2"));
		Assert.DoesNotContain("(locked)", Act("MenuManager.ChangeStatus 3"));
	}

	[Fact]
	public void SelectMapSavesMutesShowsAdAndLoadsGame() {
		Launch();
		Act("MenuManager.SelectCar 0");
		MenuManager menu = Find<MenuManager>();
		menu.SelectMap(0);
		// The default of -1 tells "not saved" apart from map 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Map", -1));
		Assert.True(menu.loadingPanel.activeSelf);
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("[ad] interstitial shown", printed.ToString());
		// One frame finishes loading the Game scene with car 0 spawned.
		Engine.Frame();
		Assert.Contains("[Game]", Program.Show());
		Assert.Equal("Car0(Clone)", Find<RCC_Camera>().playerCar.name);
	}

	[Fact]
	public void ResetGameWipesSavesAndReloadsMenu() {
		PlayerPrefs.SetInt("Distance", 40000);
		Launch();
		Act("MenuManager.ChangeStatus 1", "MenuManager.Sound false", "MenuManager.QualityToggle 3", "MenuManager.ResetGame");
		// The default of -1 proves the Distance key was removed, not merely zeroed. Sound and
		// quality then show their defaults, and Car1 is back at 0.
		Assert.Equal(-1, PlayerPrefs.GetInt("Distance", -1));
		string shown = Act("MenuManager.ChangeStatus 1");
		Assert.Contains("Sound [x]", shown);
		Assert.Contains("QualityVeryLow [x]", shown);
		Assert.Contains("Car1LockText: \"0 /  30000\"", Act("MenuManager.ChangeStatus 2"));
	}

	[Fact]
	public void PrivacyPolicyOpensItsUrl() {
		Launch();
		Act("MenuManager.OpenPrivacyPolicy");
		Assert.Contains("[open URL] https://privacy-policy.example/", printed.ToString());
	}

	static bool RatePanelShown() => Find<RateDialog>().RatePanel.activeSelf;

	[Fact]
	public void RatingPromptFromSecondLaunchUntilYes() {
		Launch();
		Assert.False(RatePanelShown());
		Launch();
		Assert.True(RatePanelShown());
		Act("RateDialog.ClickYes", "RateDialog.Share", "RateDialog.MoreGames");
		Assert.Contains("[open URL] market://details?id=com.example.driving", printed.ToString());
		Assert.Contains("[share] Download this FREE game: \nhttps://play.google.com/store/apps/details?id=com.example.driving", printed.ToString());
		Assert.Contains("[open URL] market://search?q=pub:Example Studio", printed.ToString());
		// Launches 3 to 12 must not show the prompt again after Yes.
		for (int launch = 3; launch < 13; launch++) {
			Launch();
			Assert.False(RatePanelShown());
		}
	}

	[Theory]
	[InlineData("RateDialog.ClickNo", 10)]
	[InlineData("RateDialog.ClickRemindMeLater", 4)]
	public void RatingPromptReturnsAtItsCount(string answer, int returnsAt) {
		Launch();
		Launch();
		Act(answer);
		Assert.False(RatePanelShown());
		int launch = 2;
		// The count starts at 2. Trace: the third launch, then ++launch gives 3; the fourth launch
		// shows the prompt, so the loop ends with launch at 3 and 3 + 1 = 4. The cap of 20 ends
		// the loop if the prompt never returns.
		do
			Launch();
		while (!RatePanelShown() && ++launch < 20);
		Assert.Equal(returnsAt, launch + 1);
	}

	[Fact]
	public void BannerLoadsOnTopAndMovesOrHides() {
		Launch();
		// The banner is shown at the top on launch.
		Assert.Contains("[ad] banner shown at Top", printed.ToString());
		printed.GetStringBuilder().Clear();
		Act("Ads.ChangeBannerPosition 0", "Ads.ChangeBannerPosition 2", "Ads.HideBanner");
		// Position 0 moves the banner to the bottom and 2 moves it back to the top, each time
		// destroying the old banner first. Hiding keeps it. Removing "\r" makes the check ignore
		// line-ending style.
		Assert.Equal("[ad] banner at Top destroyed\n[ad] banner shown at Bottom\n[ad] banner at Bottom destroyed\n[ad] banner shown at Top\n[ad] banner at Top hidden\n", printed.ToString().Replace("\r", ""));
	}

	[Theory]
	[InlineData("Ads.ShowInterstitialFirst", true, true, "interstitial")]
	[InlineData("Ads.ShowInterstitialFirst", false, true, "video video")]
	[InlineData("Ads.ShowVideoFirst", true, true, "video video")]
	[InlineData("Ads.ShowVideoFirst", true, false, "interstitial")]
	public void AdsShowTheirFirstChoiceElseTheOther(string show, bool interstitialLoaded, bool videoReady, string shown) {
		Launch();
		// Interstitial availability is set before the banner change and the close handler are
		// called, so any load they start sees it.
		AdRequest.fill = interstitialLoaded;
		Act("Ads.ChangeBannerPosition 1");
		Ads.GetInstance().HandleInterstitialClosed(null, null);
		Advertisement.fill = videoReady;
		printed.GetStringBuilder().Clear();
		Act(show);
		// Only the start of the output is checked: the chosen ad if available, otherwise the other
		// kind.
		Assert.StartsWith("[ad] " + shown, printed.ToString());
	}

	[Fact]
	public void AdsSurviveSceneLoadsAndCopiesReloadThenGo() {
		Launch();
		Ads ads = Ads.GetInstance();
		Act("MenuManager.SelectCar 0", "MenuManager.SelectMap 0");
		// The same Ads instance remains after loading the game, and scene 0 holds exactly one root
		// object with Ads.
		Assert.Same(ads, Ads.GetInstance());
		Assert.Single(SceneManager.GetSceneAt(0).GetRootGameObjects(), o => o.GetComponent<Ads>());
		// The menu is reached while interstitials cannot load. Fill is turned back on before the
		// frame that loads the menu, and after that an interstitial shows first.
		AdRequest.fill = false;
		Find<GameManager>().BackToMenu();
		AdRequest.fill = true;
		Engine.Frame();
		printed.GetStringBuilder().Clear();
		Act("Ads.ShowInterstitialFirst");
		Assert.StartsWith("[ad] interstitial shown", printed.ToString());
	}
}
