// The two scenes that the scripts load, made in code: each object that an inspector field points to,
// and only the fields that the scripts use.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program {
	/// <summary>
	/// With no parent the object is a root, which the scene's GetRootGameObjects and Show's object
	/// list pick up.
	/// </summary>
	static GameObject Make(string name, GameObject parent) {
		GameObject made = new GameObject(name);
		made.transform.parent = parent ? parent.transform : null;
		return made;
	}

	/// <summary>
	/// Each component gets its own new object, so every widget and manager is shown under its own
	/// name.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

	/// <summary>
	/// Act matches the recorded call against the typed line whole ("MenuManager.SelectCar 2") or
	/// against its first word ("MenuManager.Sound"); a locked button there stops the tap, and a
	/// toggle is first set from the argument.
	/// </summary>
	static T Wire<T>(string name, GameObject parent, string call) where T : Component, new() {
		T ui = Add<T>(name, parent);
		wired.Add((ui, call));
		return ui;
	}

	/// <summary>
	/// The lock object and lock text are children of the button, so Show prints them nested under
	/// it; the tuple order fits the car1, car1Lock, car1LockText fields.
	/// </summary>
	static (GameObject, GameObject, Text) Locked(string name, GameObject panel, string call) {
		GameObject button = Wire<Button>(name, panel, call).gameObject;
		return (button, Make(name + "Lock", button), Add<Text>(name + "LockText", button));
	}

	/// <summary>
	/// Runs inside Engine.Build on each load, so every field below is set before any Awake; wired
	/// is cleared because the last load's widgets went with their scene, and canvas is replaced
	/// because Show walks its children as the panels.
	/// </summary>
	static void Menu() {
		wired.Clear();
		canvas = new GameObject("Canvas");
		MenuManager menu = Add<MenuManager>("MenuManager", null);
		RateDialog rate = Add<RateDialog>("RateDialog", null);
		rate.packageName = "com.example.driving";
		rate.developerName = "Example Studio";
		rate.RatePanel = Make("RatePanel", canvas);
		Add<Ads>("Ads", null);

		menu.mainPanel = new MenuManager.MainPanel { mainPanelprefab = Make("MainPanel", canvas) };
		menu.exitPanel = Make("ExitPanel", canvas);
		// Inactive at load, so Show leaves it out until something activates it.
		menu.exitPanel.SetActive(false);
		GameObject settings = Make("SettingsPanel", canvas);
		// The quality toggles are wired with their index, so "MenuManager.QualityToggle 0" is
		// VeryLow and 3 is High.
		menu.settingsPanel = new MenuManager.SettingsPanel {
			settingPanelPrefab = settings,
			soundToggle = Wire<Toggle>("Sound", settings, "MenuManager.Sound"),
			qualityToggles = new[] { "VeryLow", "Low", "Normal", "High" }.Select((q, i) => Wire<Toggle>("Quality" + q, settings, "MenuManager.QualityToggle " + i)).ToArray(),
			control1 = Wire<Toggle>("Arrows", settings, "MenuManager.SelectControl1"),
			control2 = Wire<Toggle>("Tilt", settings, "MenuManager.SelectControl2"),
			autoGas = Wire<Toggle>("AutoGas", settings, "MenuManager.AutoGas")
		};
		MenuManager.SelectCarPanel cars = menu.selectCarPanel = new MenuManager.SelectCarPanel { selectCarPanelprefab = Make("SelectCarPanel", canvas) };
		(cars.car1, cars.car1Lock, cars.car1LockText) = Locked("Car1", cars.selectCarPanelprefab, "MenuManager.SelectCar 1");
		(cars.car2, cars.car2Lock, cars.car2LockText) = Locked("Car2", cars.selectCarPanelprefab, "MenuManager.SelectCar 2");
		(cars.car3, cars.car3Lock, cars.car3LockText) = Locked("Car3", cars.selectCarPanelprefab, "MenuManager.SelectCar 3");
		MenuManager.SelectMapPanel maps = menu.selectMapPanel = new MenuManager.SelectMapPanel { selectMapPanelprefab = Make("SelectMapPanel", canvas) };
		(maps.map1, maps.map1Lock, maps.map1LockText) = Locked("Map1", maps.selectMapPanelprefab, "MenuManager.SelectMap 1");
		menu.loadingPanel = Make("LoadingPanel", canvas);
	}

	/// <summary>
	/// Spawn0 to Spawn3 lie along x, 100 apart: from (0, 0, 0) up to (300, 0, 0).
	/// </summary>
	static Transform[] SpawnPoints(GameObject map) => Enumerable.Range(0, 4).Select(i => {
		Transform point = Make("Spawn" + i, map).transform;
		point.position = new Vector3(i * 100, 0, 0);
		return point;
	}).ToArray();

	/// <summary>
	/// Nothing here is added to wired, so taps in this scene go to GameManager or CanvasController
	/// methods with no lock or toggle step.
	/// </summary>
	static void Game() {
		canvas = new GameObject("Canvas");
		GameManager game = Add<GameManager>("GameManager", null);
		Add<CanvasController>("CanvasController", null);
		Add<Ads>("Ads", null);

		GameObject control = Make("ControlPanel", canvas);
		game.controlPanel = new GameManager.ControlPanel {
			controlPanelPrefab = control,
			distanceText = Add<Text>("Distance", control),
			speedText = Add<Text>("Speed", control),
			gearText = Add<Text>("Gear", control),
			countDownText = Add<Text>("CountDown", control),
			fuelSlider = Add<Slider>("Fuel", control),
			arrowControl = Make("ArrowControl", control),
			arrowControlAG = Make("ArrowControlAutoGas", control),
			tiltControl = Make("TiltControl", control),
			tiltControlAG = Make("TiltControlAutoGas", control)
		};
		game.pausePanel = new GameManager.PausePanel { pausePanelPrefab = Make("PausePanel", canvas) };
		game.outOfFuelPanel = new GameManager.OutOfFuelPanel { outOfFuelPanelPrefab = Make("OutOfFuelPanel", canvas) };
		game.tankPanel = new GameManager.SuccessedTankPanel { tankPanelPrefab = Make("TankPanel", canvas) };
		game.loadingPanel = Make("LoadingPanel", canvas);
		game.tapToStartPanel = Make("TapToStartPanel", canvas);

		GameObject map1 = Make("Map1", null), map2 = Make("Map2", null);
		game.firstMap = new GameManager.FirstMap { firstMapPrefab = map1, spawnPoints = SpawnPoints(map1) };
		game.secondMap = new GameManager.SecondMap { secondMapPrefab = map2, spawnPoints = SpawnPoints(map2) };
		// Prefabs are kept under an inactive object, so that only their copies run.
		GameObject prefabs = Make("Prefabs", null);
		prefabs.SetActive(false);
		// Each car is tagged Player and has the Rigidbody and controller; the inactive parent
		// keeps them out of Live, so Update and FindObjectOfType skip them, while copies made by
		// Instantiate are active roots.
		game.carPrefabs = Enumerable.Range(0, 4).Select(i => {
			GameObject car = Make("Car" + i, prefabs);
			car.tag = "Player";
			car.AddComponent<Rigidbody>();
			car.AddComponent<RCC_CarControllerV3>();
			return car;
		}).ToArray();
		// Camera.main here finds a camera only by the MainCamera tag; Show reads the rig's
		// playerCar.
		GameObject rig = Make("CameraRig", null);
		game.cameraScript = rig.AddComponent<RCC_Camera>();
		GameObject camera = Make("MainCamera", rig);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}
}
