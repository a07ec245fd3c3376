/*
 * Runs one driving session: Awake spawns the chosen car on the chosen map, and Start freezes time
 * behind a tap-to-start panel and picks the control scheme. Update then tracks distance, speed,
 * gear and a fuel countdown. PauseGame, Resume, Refuel and the out-of-fuel branch of Update switch
 * panels, time scale and audio volume together, and distance is saved to PlayerPrefs whenever play
 * stops. Refuel and BackToMenu go through the persistent Ads instance, so that instance must exist
 * before they are called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class GameManager : MonoBehaviour {

	string packageName;
	string developerName;

	[System.Serializable]
	public class ControlPanel {
		public GameObject controlPanelPrefab;
		public GameObject arrowControl;
		public GameObject arrowControlAG;
		public GameObject tiltControl;
		public GameObject tiltControlAG;
		public Text distanceText;
		public Text speedText;
		public Text gearText;
		public Slider fuelSlider;
		public Text countDownText;
		public GameObject movePanel;
	}

	[System.Serializable]
	public class PausePanel {
		public GameObject pausePanelPrefab;
		public GameObject refuelButton;
		public GameObject menuButton;
		public GameObject resumeButton;
		public Text titleText;
	}

	[System.Serializable]
	public class OutOfFuelPanel {
		public GameObject outOfFuelPanelPrefab;
		public GameObject refuelButton;
		public GameObject menuButton;
		public Text titleText;
	}

	[System.Serializable]
	public class SuccessedTankPanel {
		public GameObject tankPanelPrefab;
		public Text titleText;
	}

	[System.Serializable]
	public class FirstMap {
		public GameObject firstMapPrefab;
		public Transform[] spawnPoints;
	}

	[System.Serializable]
	public class SecondMap {
		public GameObject secondMapPrefab;
		public Transform[] spawnPoints;
	}

	public ControlPanel controlPanel;
	public PausePanel pausePanel;
	public OutOfFuelPanel outOfFuelPanel;
	public SuccessedTankPanel tankPanel;
	public FirstMap firstMap;
	public SecondMap secondMap;

	public GameObject loadingPanel;

	public GameObject[] carPrefabs;
	public GameObject tapToStartPanel;

	public GameObject pauseButton;
	public GameObject ABSToggle;
	public RCC_Camera cameraScript;

	/// <summary>
	/// Set while the out-of-fuel panel is up, so Update does not reopen it and re-save every frame.
	/// Refuel and a finished rewarded video clear it.
	/// </summary>
	bool popUpOpen;

	GameObject player;
	Vector3 lastVector;
	float distance;
	int mapNumber;

	bool canReset = true;
	/// <summary>
	/// Fuel, measured as seconds of driving time. Refuel adds 150 and a finished rewarded video
	/// adds 250.
	/// </summary>
	float timeToReFuel = 150;

	RCC_CarControllerV3 playerScript;

	void Awake(){

		loadingPanel.SetActive (false);
		pausePanel.pausePanelPrefab.SetActive (false);
		controlPanel.controlPanelPrefab.SetActive (true);
		outOfFuelPanel.outOfFuelPanelPrefab.SetActive (false);
		tankPanel.tankPanelPrefab.SetActive (false);

		mapNumber = PlayerPrefs.GetInt ("Map", 0);
		// Random.Range with int arguments excludes the upper bound, so this gives 0 to 3 and each
		// map needs at least four spawn points.
		int randomPos = Random.Range (0, 4);

		// Any saved map value other than 0 selects the second map.
		if (mapNumber == 0) {
			firstMap.firstMapPrefab.SetActive (true);
			secondMap.secondMapPrefab.SetActive (false);
			GameObject car0 = Instantiate (carPrefabs [PlayerPrefs.GetInt ("Car", 0)], firstMap.spawnPoints [randomPos].transform.position, firstMap.spawnPoints [randomPos].transform.rotation) as GameObject;
			Camera.main.GetComponentInParent<RCC_Camera> ().SetPlayerCar (car0);
			player = car0;
		} else {
			firstMap.firstMapPrefab.SetActive (false);
			secondMap.secondMapPrefab.SetActive (true);
			GameObject car1 = Instantiate (carPrefabs [PlayerPrefs.GetInt ("Car", 0)], secondMap.spawnPoints [randomPos].transform.position, secondMap.spawnPoints [randomPos].transform.rotation) as GameObject;
			Camera.main.GetComponentInParent<RCC_Camera> ().SetPlayerCar (car1);
			player = car1;
		}

		playerScript = player.GetComponent<RCC_CarControllerV3> ();
		lastVector = player.transform.position;

		// Store identifiers are read from PlayerPrefs with built-in defaults and are used only by
		// Share, MoreGames and RateUs.
		packageName = PlayerPrefs.GetString ("packagename", "com.fast.motorcycle.driver");
		developerName = PlayerPrefs.GetString ("developername", "Misavel Games");
	}

	// Use this for initialization
	void Start () {
		tapToStartPanel.SetActive (true);
		// Time stays frozen until Resume, which also hides the tap-to-start panel. Update still
		// runs meanwhile, but scaled deltaTime is zero, so fuel and physics wait.
		Time.timeScale = 0;

		// Distance carries over from the last saved session instead of starting at zero.
		distance = PlayerPrefs.GetInt ("Distance", 0);
		if (PlayerPrefs.GetInt ("Control", (int)Control.Arrow) == (int)Control.Tilt) {
			RCC_Settings.Instance.useAccelerometerForSteering = true;
		} else {
			RCC_Settings.Instance.useAccelerometerForSteering = false;
		}
		SelectControl ();
	}

	void ShowGear(){
		if (!playerScript.changingGear) {
			// When direction is 1 the display shows currentGear + 1, so gear 0 reads as 1. Any
			// other direction reads R, and a gear change in progress reads N.
			controlPanel.gearText.text = "Gear No : " + (playerScript.direction == 1 ? (playerScript.currentGear + 1).ToString () : "R") ;
		} else {
			controlPanel.gearText.text = "Gear No : N";
		}
	}

	// Update is called once per frame
	void Update () {
		CalculateDistance (player.transform.position);
		controlPanel.distanceText.text = distance.ToString("N0") + " M";
		controlPanel.speedText.text = player.GetComponent<RCC_CarControllerV3>().speed.ToString("N0") + " km/h";
		ShowGear ();

		timeToReFuel -= Time.deltaTime;
		// Running out of fuel fires once: it swaps to the out-of-fuel panel, saves distance
		// truncated to a whole number, mutes audio and freezes time.
		if (timeToReFuel <= 0 && !popUpOpen) {
			controlPanel.controlPanelPrefab.SetActive (false);
			outOfFuelPanel.outOfFuelPanelPrefab.SetActive (true);
			popUpOpen = true;
			PlayerPrefs.SetInt ("Distance", (int)distance);
			AudioListener.volume = 0;
			Time.timeScale = 0;
		} else {
			// The slider gets whole seconds, so 42.7 shows as 42. The numeric countdown appears
			// only in the last three seconds, so 2.46 shows as 2.5.
			controlPanel.fuelSlider.value = (int)timeToReFuel;
			if (timeToReFuel <= 3) {
				controlPanel.countDownText.text = timeToReFuel.ToString ("N1");
			}
		}
	}

	public void CalculateDistance(Vector3 current){
		// Adds the straight-line step since the last frame; moving from (0,0,0) to (3,0,4) adds 5.
		// Curves are therefore summed as short chords.
		distance += Vector3.Distance (current, lastVector);
		lastVector = current;
	}

	public void PauseGame(){
		controlPanel.controlPanelPrefab.SetActive (false);
		pausePanel.pausePanelPrefab.SetActive (true);
		AudioListener.volume = 0;
		Time.timeScale = 0;
		PlayerPrefs.SetInt ("Distance", (int)distance);
	}

	public void Resume(){
		tapToStartPanel.SetActive (false);
		pausePanel.pausePanelPrefab.SetActive (false);
		controlPanel.controlPanelPrefab.SetActive (true);
		tankPanel.tankPanelPrefab.SetActive (false);

		if (PlayerPrefs.GetInt ("Sound", (int)Sound.On) == (int)Sound.On) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}

		Time.timeScale = 1;
	}

	public void BackToMenu(){
		loadingPanel.SetActive (true);
		AudioListener.volume = 0;
		Ads.GetInstance ().ShowInterstitialFirst ();
		Application.LoadLevel ("Menu");
	}

	public void Refuel(){
		// Adds to whatever is left, so a timer at -0.2 becomes 149.8. Time stays frozen until
		// Resume, which also hides the tank panel shown here.
		timeToReFuel += 150;
		Ads.GetInstance ().ShowInterstitialFirst ();
		popUpOpen = false;
		outOfFuelPanel.outOfFuelPanelPrefab.SetActive (false);
		tankPanel.tankPanelPrefab.SetActive (true);
		controlPanel.countDownText.text = string.Empty;
	}

	public void DoubleFuel(){
		// A finished rewarded video gives the larger 250-second refill. A skipped or failed video,
		// or no ready video, falls back to Refuel and its interstitial.
		if (Advertisement.IsReady ()) {
			Advertisement.Show ("rewardedVideo", new ShowOptions () {
				resultCallback = result => {
					if (result == ShowResult.Finished) {
						timeToReFuel += 250;
						popUpOpen = false;
						outOfFuelPanel.outOfFuelPanelPrefab.SetActive (false);
						tankPanel.tankPanelPrefab.SetActive (true);
						controlPanel.countDownText.text = string.Empty;
					} else {
						Refuel ();
					}
				}
			});
		} else {
			Refuel ();
		}
	}

	public void Share(){
		MobileNative.ShareMessage ("Download this FREE game: \n" +
		"https://play.google.com/store/apps/details?id=" + packageName);
	}

	public void MoreGames(){
		Application.OpenURL ("market://search?q=pub:" + developerName);
	}

	public void RateUs(){
		Application.OpenURL ("market://details?id=" + packageName);
	}

	public void ABS(){
		player.GetComponent<RCC_CarControllerV3> ().ABS = !player.GetComponent<RCC_CarControllerV3> ().ABS;
	}

	public void ESP(){
		player.GetComponent<RCC_CarControllerV3> ().ESP = !player.GetComponent<RCC_CarControllerV3> ().ESP;
	}

	public void TC(){
		player.GetComponent<RCC_CarControllerV3> ().TCS = !player.GetComponent<RCC_CarControllerV3> ().TCS;
	}

	public void ChangeCamera(){
		cameraScript.ChangeCamera ();
	}

	public void Repair(){
		if (canReset) {
			player.GetComponent<RCC_CarControllerV3> ().repairNow = true;

			Vector3 lastEuler = player.transform.localEulerAngles;
			Vector3 lastPos = player.transform.position;
			// Keeps only the heading: pitch and roll are zeroed, the car is lifted 1.6 units, and
			// all linear and angular motion is stopped.
			player.GetComponent<Rigidbody> ().MoveRotation (Quaternion.Euler (0, lastEuler.y, 0));
			player.GetComponent<Rigidbody> ().MovePosition (lastPos + Vector3.up * 1.6f);
			player.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			player.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
			canReset = false;
			// Blocks further repairs for two seconds, until ResetReset clears the flag.
			Invoke ("ResetReset", 2f);
		}
	}

	void ResetReset(){
		canReset = true;
	}

	void SelectControl(){
		// Exactly one of the four control objects is enabled, chosen by control mode and by
		// whether AutoGas is nonzero. A control value that matches neither mode leaves them as
		// they are.
		if (PlayerPrefs.GetInt ("Control", (int)Control.Arrow) == (int)Control.Arrow) {
			if (PlayerPrefs.GetInt ("AutoGas", 0) == 0) {
				controlPanel.arrowControl.SetActive (true);
				controlPanel.arrowControlAG.SetActive (false);
				controlPanel.tiltControl.SetActive (false);
				controlPanel.tiltControlAG.SetActive (false);
			} else {
				controlPanel.arrowControl.SetActive (false);
				controlPanel.arrowControlAG.SetActive (true);
				controlPanel.tiltControl.SetActive (false);
				controlPanel.tiltControlAG.SetActive (false);
			}
		} else if (PlayerPrefs.GetInt ("Control", (int)Control.Arrow) == (int)Control.Tilt) {
			if (PlayerPrefs.GetInt ("AutoGas", 0) == 0) {
				controlPanel.arrowControl.SetActive (false);
				controlPanel.arrowControlAG.SetActive (false);
				controlPanel.tiltControl.SetActive (true);
				controlPanel.tiltControlAG.SetActive (false);
			} else {
				controlPanel.arrowControl.SetActive (false);
				controlPanel.arrowControlAG.SetActive (false);
				controlPanel.tiltControl.SetActive (false);
				controlPanel.tiltControlAG.SetActive (true);
			}
		}
	}
}
