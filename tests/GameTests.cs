/*
 * Drives the Game scene through Program's text commands, as a player would. Play saves a starting
 * distance, launches, picks a car and a map (car 0 and map 0 unless told otherwise), then caches
 * the GameManager. Act lines are either "Class.Method arg" calls or "wait seconds", and the
 * returned text is the shown state, which tests search for panel names and label values. Console
 * output captured in printed records ad, share and URL calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameTests : Launched {
	/// <summary>
	/// Null until Play runs.
	/// </summary>
	GameManager game;

	/// <summary>
	/// The distance is saved before Launch so the menu reads it at startup. Passing any choices
	/// replaces both default selections, so callers must include their own SelectCar and SelectMap.
	/// </summary>
	void Play(int distance = 0, params string[] choices) {
		PlayerPrefs.SetInt("Distance", distance);
		Launch();
		Act(choices.Length > 0 ? choices : new[] { "MenuManager.SelectCar 0", "MenuManager.SelectMap 0" });
		game = Find<GameManager>();
	}

	/// <summary>
	/// 150 seconds of driving forward goes past the point where the fuel test sees the tank empty,
	/// between 147.5 and 150.5 seconds.
	/// </summary>
	string RunOutOfFuel() {
		Play();
		return Act("GameManager.Resume", "CanvasController.MoveForwardOn", "wait 150");
	}

	[Fact]
	public void StartShowsSelectCarPanelWithCar1Locked() {
		Launch();
		// Status 2 is the car selection panel. With no saved distance, Car1 shows as locked at 0
		// of 30000.
		string shown = Act("MenuManager.ChangeStatus 2");
		Assert.Contains("SelectCarPanel", shown);
		Assert.Contains("Car1 (locked)", shown);
		Assert.Contains("Car1LockText: \"0 /  30000\"", shown);
	}

	[Fact]
	public void SetUpSpawnsSavedCarOnSavedMapFrozenBehindTapToStart() {
		// 90000 distance is enough for car 2 and map 1. Map index 1 is shown as Map2 and stored as
		// secondMap. SelectControl2 turns on tilt steering.
		Play(90000, "MenuManager.SelectControl2", "MenuManager.AutoGas true", "MenuManager.SelectCar 2", "MenuManager.SelectMap 1");
		string shown = Program.Show();
		Assert.Contains("Map2", shown);
		Assert.DoesNotContain("Map1", shown);
		GameObject car = Find<RCC_Camera>().playerCar;
		Assert.Equal("Car2(Clone)", car.name);
		// Only x is compared, so the car matches a spawn point even after it has settled
		// vertically.
		Assert.Contains(game.secondMap.spawnPoints, p => p.position.x == car.transform.position.x);
		Assert.True(RCC_Settings.Instance.useAccelerometerForSteering);
		// Of the four control layouts, exactly the tilt-with-auto-gas one is active.
		Assert.Equal(new[] { "TiltControlAutoGas" }, new[] { game.controlPanel.arrowControl, game.controlPanel.arrowControlAG, game.controlPanel.tiltControl, game.controlPanel.tiltControlAG }.Where(c => c.activeSelf).Select(c => c.name));
		Assert.True(game.tapToStartPanel.activeSelf);
		// The game waits frozen at time scale 0 until Resume hides the tap-to-start panel.
		Assert.Equal(0, Time.timeScale);
		Act("GameManager.Resume");
		Assert.False(game.tapToStartPanel.activeSelf);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void DrivingShowsDistanceSpeedAndGear() {
		Play(1000);
		string shown = Act("GameManager.Resume", "CanvasController.MoveForwardOn", "wait 2");
		// The distance label starts from the saved 1000 and adds the 10 metres driven.
		Assert.Contains("Distance: \"1,010 M\"", shown);
		Assert.Contains("Speed: \"36 km/h\"", shown);
		Assert.Contains("Gear: \"Gear No : 1\"", shown);
		Assert.Contains("Gear: \"Gear No : R\"", Act("CanvasController.MoveForwardOff", "CanvasController.MoveBackOn", "wait 5"));
	}

	[Fact]
	public void FuelRunsOutAfter150SecondsWithCountdown() {
		Play();
		// The regex accepts a 2 followed by any one digit. At 147.5 s the countdown is under three
		// seconds, and three seconds later the fuel is out.
		Assert.Matches("CountDown: \"2\\.\\d\"", Act("GameManager.Resume", "CanvasController.MoveForwardOn", "wait 147.5"));
		string shown = Act("wait 3");
		Assert.Contains("OutOfFuelPanel", shown);
		Assert.DoesNotContain("ControlPanel", shown);
		Assert.Contains("volume 0, time scale 0", shown);
		// The distance driven is saved when the fuel runs out.
		Assert.True(PlayerPrefs.GetInt("Distance") > 5000);
	}

	[Theory]
	[InlineData("GameManager.Refuel", true, ShowResult.Finished, 149, true)]
	[InlineData("GameManager.DoubleFuel", true, ShowResult.Finished, 249, false)]
	[InlineData("GameManager.DoubleFuel", true, ShowResult.Skipped, 149, true)]
	[InlineData("GameManager.DoubleFuel", false, ShowResult.Finished, 149, true)]
	public void RefuelAddsFuelAndOpensTankPanel(string refuel, bool videoReady, ShowResult videoEnd, int fuel, bool interstitial) {
		RunOutOfFuel();
		Advertisement.fill = videoReady;
		Advertisement.result = videoEnd;
		// Clearing the captured output leaves only what the refuel call prints.
		printed.GetStringBuilder().Clear();
		string shown = Act(refuel);
		Assert.Equal(interstitial, printed.ToString().Contains("[ad] interstitial shown"));
		Assert.Contains("TankPanel", shown);
		Assert.DoesNotContain("OutOfFuelPanel", shown);
		shown = Act("GameManager.Resume");
		Assert.Contains("Fuel = " + fuel, shown);
		Assert.Contains("time scale 1", shown);
	}

	[Fact]
	public void PauseResumeAndBackToMenuCountTheDistance() {
		Play();
		// Pausing mutes audio, stops time and saves the 10 metres driven so far.
		string shown = Act("GameManager.Resume", "CanvasController.MoveForwardOn", "wait 2", "GameManager.PauseGame");
		Assert.Contains("PausePanel", shown);
		Assert.Contains("volume 0, time scale 0", shown);
		Assert.Equal(10, PlayerPrefs.GetInt("Distance"));
		// With Sound saved as 0, Resume restores time but keeps the volume at 0.
		PlayerPrefs.SetInt("Sound", 0);
		Assert.Contains("volume 0, time scale 1", Act("GameManager.Resume"));
		// Called directly rather than through Act. The loading panel and the interstitial come at
		// once, and the menu appears only after the next frame.
		game.BackToMenu();
		Assert.True(game.loadingPanel.activeSelf);
		Assert.Contains("[ad] interstitial shown", printed.ToString());
		Engine.Frame();
		// The lock text shows the 10 metres, so the distance was kept across the scene change.
		Assert.Contains("Car1LockText: \"10 /  30000\"", Act("MenuManager.ChangeStatus 2"));
	}

	[Fact]
	public void AssistsSwitchAndCameraChangesView() {
		Play();
		RCC_CarControllerV3 car = Find<RCC_CarControllerV3>();
		// Each call toggles its assist, and all three were on before. A second ABS call turns it
		// back on.
		Act("GameManager.ABS", "GameManager.ESP", "GameManager.TC");
		Assert.False(car.ABS || car.ESP || car.TCS);
		Act("GameManager.ABS");
		Assert.True(car.ABS);
		Assert.Contains("camera Cockpit", Act("GameManager.ChangeCamera"));
	}

	[Fact]
	public void RepairSetsCarUprightLiftedAndStoppedOnceIn2Seconds() {
		Play();
		Act("GameManager.Resume");
		Transform car = Find<RCC_CarControllerV3>().transform;
		car.position = new Vector3(5, 0, 5);
		car.rotation = Quaternion.Euler(30, 90, 10);
		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
		Act("GameManager.Repair");
		// Repair puts the car 1.6 up, zeroes pitch and roll, keeps its heading of 90 and stops it.
		Assert.Equal(1.6f, car.position.y, 3);
		Assert.Equal(0, car.eulerAngles.x, 3);
		Assert.Equal(90, car.eulerAngles.y, 3);
		Assert.Equal(0, car.eulerAngles.z, 3);
		Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);
		// A second repair within 1.9 seconds is ignored.
		Act("GameManager.Repair", "wait 1.9");
		Assert.Equal(1.6f, car.position.y, 3);
		Act("wait 0.1", "GameManager.Repair");
		// After 2 seconds in total a repair works again. It lifts 1.6 from the current height,
		// giving 3.2.
		Assert.Equal(3.2f, car.position.y, 3);
	}

	[Fact]
	public void LinksUseNamesSavedByRateDialog() {
		Play();
		Act("GameManager.Share", "GameManager.MoreGames", "GameManager.RateUs");
		Assert.Contains("[share] Download this FREE game: \nhttps://play.google.com/store/apps/details?id=com.example.driving", printed.ToString());
		Assert.Contains("[open URL] market://search?q=pub:Example Studio", printed.ToString());
		Assert.Contains("[open URL] market://details?id=com.example.driving", printed.ToString());
	}

	[Fact]
	public void TouchButtonsSetAndClearTheirFlags() {
		Play();
		CanvasController buttons = Find<CanvasController>();
		foreach (string pair in new[] { "MoveLeft", "MoveRight", "HandBrake", "MoveForward", "MoveBack", "CanRotate" }) {
			// The field name is the button name with a lowercase first letter, e.g. MoveLeft →
			// moveLeft. Only public fields are found.
			var flag = typeof(CanvasController).GetField(char.ToLower(pair[0]) + pair.Substring(1));
			Act("CanvasController." + pair + "On");
			Assert.True((bool)flag.GetValue(buttons));
			Act("CanvasController." + pair + "Off");
			Assert.False((bool)flag.GetValue(buttons));
		}
		// Releasing the handbrake also clears its lock.
		buttons.m_handbrakeLock = true;
		Act("CanvasController.HandBrakeOff");
		Assert.False(buttons.m_handbrakeLock);
		Act("CanvasController.MoveLeftOn", "CanvasController.MoveRightOn", "CanvasController.HandBrakeOn", "CanvasController.MoveForwardOn", "CanvasController.MoveBackOn", "CanvasController.CanRotateOn");
		buttons.m_handbrakeLock = buttons.autoGas = buttons.tilt = buttons.ignitionKeyPressed = true;
		Act("CanvasController.ResetToDefault");
		// ResetToDefault clears only the five movement flags. The lock, autoGas, tilt, ignition
		// and canRotate are left as they were.
		Assert.False(buttons.moveLeft || buttons.moveRight || buttons.handBrake || buttons.moveForward || buttons.moveBack);
		Assert.True(buttons.m_handbrakeLock && buttons.autoGas && buttons.tilt && buttons.ignitionKeyPressed && buttons.canRotate);
	}
}
