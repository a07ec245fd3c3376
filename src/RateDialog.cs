using UnityEngine;

/// <summary>
/// Decides on Awake whether to show the rating prompt, using a launch counter and the last answer
/// stored in "RateDialog".
/// </summary>
public class RateDialog : MonoBehaviour
{
	public string packageName;
	public string developerName;

	public GameObject RatePanel;

	private void Awake()
	{

		/*Require*/
		int RateNumber = PlayerPrefs.GetInt("RateNumber", 0);
		RatePanel.SetActive(false);




		// With no answer yet, the prompt shows on every launch after the first.
		if (PlayerPrefs.GetInt("RateNumber", 0) >= 1 && PlayerPrefs.GetInt("RateDialog", 0) == 0)
		{
			/*Rate*/
			RatePanel.SetActive(true);
		}
		RateNumber += 1;
		PlayerPrefs.SetInt("RateNumber", RateNumber);

		// Saves the names so other scripts can read them.
		if (packageName != null)
		{
			PlayerPrefs.SetString("packagename", packageName);
		}
		else
		{
			PlayerPrefs.SetString("packagename", " ");
		}

		if (developerName != null)
		{
			PlayerPrefs.SetString("developername", developerName);
		}
		else
		{
			PlayerPrefs.SetString("developername", " ");
		}
		/*1 = HIDE PERMENANT , 2 = SHOW AFTER 10 TIMES , 3 = SHOW AFTER 4 TIMES*/

		if (PlayerPrefs.GetInt("RateDialog", 0) == 1)
		{
			RatePanel.SetActive(false);
		}

		// Runs after the counter has been raised, so with answer 2 the prompt returns when the
		// counter reaches 10, or at once if it is past 10; resetting it to 1 and the answer to 0
		// makes it show again from the next launch.
		if (PlayerPrefs.GetInt("RateNumber", 0) >= 10 && PlayerPrefs.GetInt("RateDialog", 0) != 1 && PlayerPrefs.GetInt("RateDialog", 0) == 2)
		{
			/*Rate Each 10 Time*/
			RatePanel.SetActive(true);
			PlayerPrefs.SetInt("RateNumber", 1);
			PlayerPrefs.SetInt("RateDialog", 0);
		}

		if (PlayerPrefs.GetInt("RateNumber", 0) >= 4 && PlayerPrefs.GetInt("RateDialog", 0) != 1 && PlayerPrefs.GetInt("RateDialog", 0) == 3)
		{
			/*Rate Each 4 Time*/
			RatePanel.SetActive(true);
			PlayerPrefs.SetInt("RateNumber", 1);
			PlayerPrefs.SetInt("RateDialog", 0);
		}

	}
	public void ClickYes()
	{
		RateUs();
		RatePanel.SetActive(false);
		PlayerPrefs.SetInt("RateDialog", 1);

	}

	public void ClickNo()
	{
		RatePanel.SetActive(false);
		PlayerPrefs.SetInt("RateDialog", 2);
	}

	public void ClickRemindMeLater()
	{
		RatePanel.SetActive(false);
		PlayerPrefs.SetInt("RateDialog", 3);
	}

	//Share
	public void Share()
	{
		MobileNative.ShareMessage("Download this FREE game: \nhttps://play.google.com/store/apps/details?id=" + packageName);
	}
	//More Games
	public void MoreGames()
	{
		Application.OpenURL("market://search?q=pub:" + developerName);
	}
	//Rate Us
	public void RateUs()
	{
		Application.OpenURL("market://details?id=" + packageName);
	}
}
