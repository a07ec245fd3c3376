/*
 * Drives the main menu by showing one panel at a time through numbered states, keeping settings
 * and progress in PlayerPrefs. Start applies the saved sound setting, shows the main panel and
 * caches the saved distance. ToSelectCar and ToMapSelect compare that distance against fixed
 * thresholds to lock or unlock cars and the map. Choosing a car moves to map selection, and
 * choosing a map shows the loading panel, mutes audio, shows an interstitial ad and loads the Game
 * scene. Settings toggles save their choice at once, and SettingWarmUp syncs the toggles from the
 * saved values whenever the settings panel opens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// When enabled in the inspector, Start overwrites the saved distance with 100000, which meets
	/// every car and map threshold below.
	/// </summary>
	[Header("Test")]
	public bool testMode;


	/// <summary>
	/// Serializable so these grouped references appear in the inspector and can be assigned there;
	/// each panel class below follows the same pattern.
	/// </summary>
	[System.Serializable]
	public class MainPanel
	{
		public GameObject mainPanelprefab;
	}
	public MainPanel mainPanel;


	public GameObject exitPanel;


	[System.Serializable]
	public class SettingsPanel
	{
		public GameObject settingPanelPrefab;

		[Header("Sound")]
		public Toggle soundToggle;
		public Toggle musicToggle;

		[Header("Graphics")]
		public Text qualityText;
		public Slider qualitySlider;
		/// <summary>
		/// Indexed 0 to 3 by QualityToggle, so it needs at least four entries.
		/// </summary>
		public Toggle[] qualityToggles;

		[Header("Difficulty")]
		public Text diffText;
		public Slider diffSlider;
		public Toggle[] diffToggles;

		[Header("Controller")]
		public Toggle control1;
		public Toggle control2;
		public Toggle autoGas;
	}
	public SettingsPanel settingsPanel;


	[System.Serializable]
	public class ResultsPanel
	{
		public GameObject resultsPanelprefab;
	}
	public ResultsPanel resultsPanel;


	[System.Serializable]
	public class SelectCarPanel
	{
		public GameObject selectCarPanelprefab;

		[Header("Car 1")]
		public GameObject car1;
		public GameObject car1Lock;
		public Text car1LockText;

		[Header("Car 2")]
		public GameObject car2;
		public GameObject car2Lock;
		public Text car2LockText;

		[Header("Car 3")]
		public GameObject car3;
		public GameObject car3Lock;
		public Text car3LockText;
	}
	public SelectCarPanel selectCarPanel;


	[System.Serializable]
	public class SelectMapPanel
	{
		public GameObject selectMapPanelprefab;

		[Header("Map 1")]
		public GameObject map1;
		public GameObject map1Lock;
		public Text map1LockText;
	}
	public SelectMapPanel selectMapPanel;


	public GameObject loadingPanel;

	int prevStatus;
	/// <summary>
	/// Saved total distance, read only in Start, so a later change to the pref is not seen until
	/// the scene loads again.
	/// </summary>
	int distance;

	/// <summary>
	/// Distance needed to unlock each car; a car is open when distance is at least its threshold.
	/// </summary>
	int lock1Car = 30000;
	int lock2Car = 50000;
	int lock3Car = 80000;

	int lock1Map = 50000;

	void Start()
	{
		//Sound
		if (PlayerPrefs.GetInt("Sound", 1) == 1)
		{
			// The Sound pref defaults to 1, so audio is on for a fresh install; the value saved by
			// Sound takes effect here on the next Start.
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}

		//Time Scale w Start
		Time.timeScale = 1;

		//Status Screen
		ChangeStatus(0);

		// Must run before distance is read below so that the cached value is the test value.
		if (testMode)
		{
			PlayerPrefs.SetInt("Distance", 100000);
		}

		distance = PlayerPrefs.GetInt("Distance", 0);



	}
	void Update()
	{
		// Both checks run in the same frame, but the second needs the main panel hidden, so Escape
		// on the main panel only opens the exit dialog.
		if (mainPanel.mainPanelprefab.activeSelf && Input.GetKeyDown(KeyCode.Escape))
		{
			exitPanel.SetActive(true);
		}

		// Escape from any other panel hides all of them, the exit dialog included, and returns to
		// the main panel without going through ChangeStatus.
		if (!mainPanel.mainPanelprefab.activeSelf && Input.GetKeyDown(KeyCode.Escape))
		{
			settingsPanel.settingPanelPrefab.SetActive(false);
			selectCarPanel.selectCarPanelprefab.SetActive(false);
			selectMapPanel.selectMapPanelprefab.SetActive(false);

			loadingPanel.SetActive(false);

			exitPanel.SetActive(false);

			mainPanel.mainPanelprefab.SetActive(true);
		}
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	public void ResetGame()
	{
		// Clears every saved value, including distance, the selected car and map and all settings,
		// then reloads the first scene so Start reads the defaults again.
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(0);
	}


	//Unlock Items Display
	void ToSelectCar()
	{
		// Example: with distance 42000, car 1 is unlocked, while car 2 shows "42000 /  50000" and
		// its button is disabled.
		if (distance < lock1Car)
		{
			selectCarPanel.car1Lock.SetActive(true);
			selectCarPanel.car1LockText.text = distance + " /  " + lock1Car;
			selectCarPanel.car1.GetComponent<Button>().interactable = false;
		}
		else
		{
			selectCarPanel.car1Lock.SetActive(false);
			selectCarPanel.car1LockText.text = "Open";
			selectCarPanel.car1.GetComponent<Button>().interactable = true;
		}



		if (distance < lock2Car)
		{
			selectCarPanel.car2Lock.SetActive(true);
			selectCarPanel.car2LockText.text = distance + " /  " + lock2Car;
			selectCarPanel.car2.GetComponent<Button>().interactable = false;
		}
		else
		{
			selectCarPanel.car2Lock.SetActive(false);
			selectCarPanel.car2LockText.text = "Open";
			selectCarPanel.car2.GetComponent<Button>().interactable = true;
		}



		if (distance < lock3Car)
		{
			selectCarPanel.car3Lock.SetActive(true);
			selectCarPanel.car3LockText.text = distance + " /  " + lock3Car;
			selectCarPanel.car3.GetComponent<Button>().interactable = false;
		}
		else
		{
			selectCarPanel.car3Lock.SetActive(false);
			selectCarPanel.car3LockText.text = "Open";
			selectCarPanel.car3.GetComponent<Button>().interactable = true;
		}






	}
	void ToMapSelect()
	{
		if (distance < lock1Map)
		{
			selectMapPanel.map1Lock.SetActive(true);
			selectMapPanel.map1LockText.text = distance + " / " + lock1Map;
			selectMapPanel.map1.GetComponent<Button>().interactable = false;
		}
		else
		{
			selectMapPanel.map1Lock.SetActive(false);
			selectMapPanel.map1LockText.text = "Open";
			selectMapPanel.map1.GetComponent<Button>().interactable = true;
		}



	}

	//Status Car
	public void SelectCar(int num)
	{
		// Values 0 to 3 are stored under Car; any other value stores nothing and keeps the
		// previous choice, yet still moves on to map selection.
		switch (num)
		{
			case 0:
				PlayerPrefs.SetInt("Car", 0);
				Debug.Log("Car : 0 Selected");
				break;
			case 1:
				PlayerPrefs.SetInt("Car", 1);
				Debug.Log("Car : 1 Selected");
				break;
			case 2:
				PlayerPrefs.SetInt("Car", 2);
				Debug.Log("Car : 2 Selected");
				break;
			case 3:
				PlayerPrefs.SetInt("Car", 3);
				Debug.Log("Car : 3 Selected");
				break;



			default:
				break;
		}
		ChangeStatus(3);

	}

	//Status Map
	public void SelectMap(int num)
	{
		switch (num)
		{
			case 0: //Map 1
				PlayerPrefs.SetInt("Map", 0);
				Debug.Log("Map : 0 Selected");
				break;
			case 1: //Map 2
				PlayerPrefs.SetInt("Map", 1);
				Debug.Log("Map : 1 Selected");
				break;

			// Any other value leaves the saved map unchanged but still loads the game.
			default:
				break;
		}
		ChangeStatus(4);

		// Muted before the interstitial and the scene change; the menu's Start restores it from
		// the Sound pref.
		AudioListener.volume = 0; //Volume Music in Game OFF
		Ads.GetInstance().ShowInterstitialFirst(); //Interstitial Ads First
		SceneManager.LoadScene("Game");
	}

	public void ChangeStatus(int num)
	{

		// States: 0 main, 1 settings, 2 car select, 3 map select, 4 loading. Each case shows only
		// its own panel and hides the other four, and any other number changes nothing.
		switch (num)
		{
			//Main
			case 0:
				prevStatus = num;
				mainPanel.mainPanelprefab.SetActive(true);
				settingsPanel.settingPanelPrefab.SetActive(false);
				selectCarPanel.selectCarPanelprefab.SetActive(false);
				selectMapPanel.selectMapPanelprefab.SetActive(false);
				loadingPanel.SetActive(false);
				break;
			//Settings
			case 1:
				prevStatus = num;
				mainPanel.mainPanelprefab.SetActive(false);
				settingsPanel.settingPanelPrefab.SetActive(true);
				selectCarPanel.selectCarPanelprefab.SetActive(false);
				selectMapPanel.selectMapPanelprefab.SetActive(false);
				loadingPanel.SetActive(false);

				// Runs after the panel is activated so the toggles reflect the saved values each
				// time settings open.
				SettingWarmUp();
				break;
			//Select Car
			case 2:
				prevStatus = num;
				mainPanel.mainPanelprefab.SetActive(false);
				settingsPanel.settingPanelPrefab.SetActive(false);
				selectCarPanel.selectCarPanelprefab.SetActive(true);
				selectMapPanel.selectMapPanelprefab.SetActive(false);
				loadingPanel.SetActive(false);

				// Lock states are refreshed from the cached distance every time this panel opens.
				ToSelectCar();
				break;
			//Select Map
			case 3:
				mainPanel.mainPanelprefab.SetActive(false);
				settingsPanel.settingPanelPrefab.SetActive(false);
				selectCarPanel.selectCarPanelprefab.SetActive(false);
				selectMapPanel.selectMapPanelprefab.SetActive(true);
				loadingPanel.SetActive(false);

				ToMapSelect();
				break;
			//Loading
			case 4:
				mainPanel.mainPanelprefab.SetActive(false);
				settingsPanel.settingPanelPrefab.SetActive(false);
				selectCarPanel.selectCarPanelprefab.SetActive(false);
				selectMapPanel.selectMapPanelprefab.SetActive(false);
				loadingPanel.SetActive(true);
				break;
			default:
				break;
		}
	}

	//Status Start and Past state
	void SettingWarmUp()
	{
		//Status Quality
		if (PlayerPrefs.GetInt("Quality", 1) == 1)
		{
			// Saved quality is one higher than the toggle index and quality level, so saved 1 maps
			// to toggle 0; a saved value outside 1 to 4 leaves the toggles as they are.
			QualityToggle(0);
		}
		else if (PlayerPrefs.GetInt("Quality", 1) == 2)
		{
			QualityToggle(1);
		}
		else if (PlayerPrefs.GetInt("Quality", 1) == 3)
		{
			QualityToggle(2);
		}
		else if (PlayerPrefs.GetInt("Quality", 1) == 4)
		{
			QualityToggle(3);
		}

		//Status Control
		if (PlayerPrefs.GetInt("Control", (int)Control.Arrow) == (int)Control.Arrow)
		{
			// With no saved Control value, Arrow is assumed, so the first toggle is on.
			settingsPanel.control1.isOn = true;
			settingsPanel.control2.isOn = false;
		}
		else
		{
			settingsPanel.control1.isOn = false;
			settingsPanel.control2.isOn = true;
		}

		//Status Auto Gas
		if (PlayerPrefs.GetInt("AutoGas", 0) == 0)
		{
			settingsPanel.autoGas.isOn = false;
		}
		else
		{
			settingsPanel.autoGas.isOn = true;
		}

		//Status Sound
		if (PlayerPrefs.GetInt("Sound", 1) == 1)
		{
			settingsPanel.soundToggle.isOn = true;
		}
		else
		{
			settingsPanel.soundToggle.isOn = false;
		}

	}

	//Toggle Quality
	public void QualityToggle(int num) //0=very low  1=low 2=normal  3=high
	{
		// Each case turns on one toggle and turns off the other three, saves the index plus one
		// under Quality and applies the index as the quality level; for example, 2 saves 3 and
		// sets level 2.
		switch (num)
		{
			case 0:
				settingsPanel.qualityToggles[0].isOn = true;
				settingsPanel.qualityToggles[1].isOn = false;
				settingsPanel.qualityToggles[2].isOn = false;
				settingsPanel.qualityToggles[3].isOn = false;

				PlayerPrefs.SetInt("Quality", 1);
				QualitySettings.SetQualityLevel(0);
				Debug.Log("Quality : 0");
				break;
			case 1:
				settingsPanel.qualityToggles[0].isOn = false;
				settingsPanel.qualityToggles[1].isOn = true;
				settingsPanel.qualityToggles[2].isOn = false;
				settingsPanel.qualityToggles[3].isOn = false;

				PlayerPrefs.SetInt("Quality", 2);
				QualitySettings.SetQualityLevel(1);
				Debug.Log("Quality : 1");
				break;
			case 2:
				settingsPanel.qualityToggles[0].isOn = false;
				settingsPanel.qualityToggles[1].isOn = false;
				settingsPanel.qualityToggles[2].isOn = true;
				settingsPanel.qualityToggles[3].isOn = false;

				PlayerPrefs.SetInt("Quality", 3);
				QualitySettings.SetQualityLevel(2);
				Debug.Log("Quality : 2");
				break;
			case 3:
				settingsPanel.qualityToggles[0].isOn = false;
				settingsPanel.qualityToggles[1].isOn = false;
				settingsPanel.qualityToggles[2].isOn = false;
				settingsPanel.qualityToggles[3].isOn = true;

				PlayerPrefs.SetInt("Quality", 4);
				QualitySettings.SetQualityLevel(3);
				Debug.Log("Quality : 3");
				break;
			default:
				break;
		}
	}

	//Status Control
	public void SelectControl1()
	{
		settingsPanel.control1.isOn = true;
		settingsPanel.control2.isOn = false;
		// Stored as the Control enum's integer value, which SettingWarmUp compares against Arrow.
		PlayerPrefs.SetInt("Control", (int)Control.Arrow);
		Debug.Log("Control : 1");
	}

	public void SelectControl2()
	{
		settingsPanel.control1.isOn = false;
		settingsPanel.control2.isOn = true;
		PlayerPrefs.SetInt("Control", (int)Control.Tilt);
		Debug.Log("Control : 2");
	}

	//Status Auto Gas
	public void AutoGas(bool toggle)
	{
		// Saved as 1 or 0; SettingWarmUp treats any nonzero value as on.
		if (toggle)
		{
			PlayerPrefs.SetInt("AutoGas", 1);
			Debug.Log("AutoGas : On");
		}
		else
		{
			PlayerPrefs.SetInt("AutoGas", 0);
			Debug.Log("AutoGas : Off");
		}
	}

	//Status Sound and Music
	public void Sound(bool toggle)
	{
		// Only the pref is saved here; the listener volume follows it in Start.
		if (toggle)
		{
			PlayerPrefs.SetInt("Sound", 1);
		}
		else
		{
			PlayerPrefs.SetInt("Sound", 0);
		}
	}




	//Online
	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("https://privacy-policy.example/");
	}




}
