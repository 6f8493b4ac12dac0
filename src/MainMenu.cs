/*
 * Drives the main menu by toggling which UI panel is active in response to button callbacks. Start
 * hides the exit, settings and rate panels, so only the main panel shows at first. Each handler
 * then swaps one panel in and another out, and most play the click clip at this object's position.
 * Exiting goes through the rate panel first: Later opens the exit confirmation, and Yes quits.
 * Steering choices are saved in PlayerPrefs under "optSteering".
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {


	public GameObject exitPanel;
	    public GameObject settings;
		public GameObject mainPanel;
		private int curLevel;
	public Button volumeBtn;
		AudioSource audio;
		public AudioClip click;

		public GameObject ratePanel;

		// Use this for initialization
		void Start()
		{
		    exitPanel.SetActive(false);
		    settings.SetActive(false);
			ratePanel.SetActive (false);
			audio = GetComponent<AudioSource>();
			// Puts time back to normal speed in case an earlier scene left it changed, for example
			// paused at 0.
			Time.timeScale=1;
		}

		// Update is called once per frame
		void Update () {
			// Reads the saved level count again every frame; it is 0 when the key has never been
			// set.
			curLevel = PlayerPrefs.GetInt("Levels");
		}

	public void Play(){
		Application.LoadLevel("LevelSelection");
	}

	public void Exit(){
		mainPanel.SetActive (false);
		ratePanel.SetActive (true);
		AudioSource.PlayClipAtPoint(click, transform.position);
	}
	public void RateUs(){
		mainPanel.SetActive (false);
		ratePanel.SetActive (true);

	}
	public void Now(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.cargogame");
		ratePanel.SetActive (false);
		mainPanel.SetActive (true);
	}
	public void CloseRatePanel(){
		mainPanel.SetActive (true);
		ratePanel.SetActive (false);
	}
	/// <summary>
	/// This is the second step of the exit flow, leading from the rate prompt to the quit
	/// confirmation.
	/// </summary>
	public void Later(){
		AudioSource.PlayClipAtPoint(click, transform.position);
		ratePanel.SetActive (false);
		exitPanel.SetActive (true);
		mainPanel.SetActive (false);

	}
	public void Yes(){
		AudioSource.PlayClipAtPoint(click, transform.position);
		Application.Quit ();
	}
	public void No(){
		AudioSource.PlayClipAtPoint(click, transform.position);
		exitPanel.SetActive (false);
		mainPanel.SetActive (true);
	}

	public void moregames(){
		Application.OpenURL ("https://play.google.com/store/search?q=lorletor");
	}

	public void ClosePlayPanel()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
	    mainPanel.SetActive (true);
	}

	public void Settings()
    {
		AudioSource.PlayClipAtPoint(click, transform.position);
	    settings.SetActive(true);
	    mainPanel.SetActive (false);
	}

	public void CloseSettingPanel(){
		AudioSource.PlayClipAtPoint(click, transform.position);
		settings.SetActive(false);
		mainPanel.SetActive (true);
	}

	public void optTouch()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
		// The saved values are exactly "Touch", "Steer" or "Tilt", and each choice also closes
		// settings.
		PlayerPrefs.SetString ("optSteering", "Touch");
		mainPanel.SetActive (true);
		settings.SetActive(false);
	}
	public void optSteer()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
		PlayerPrefs.SetString ("optSteering", "Steer");
		mainPanel.SetActive (true);
		settings.SetActive(false);
	}
	public void optTilt()
	{
		AudioSource.PlayClipAtPoint(click, transform.position);
		PlayerPrefs.SetString ("optSteering", "Tilt");
		mainPanel.SetActive (true);
		settings.SetActive(false);
	}

	public void triggerAudio()
	{
		// Works as a global mute: any volume above 0, such as 0.5, drops to 0. Unmuting always
		// sets 1, not the earlier level.
		if(AudioListener.volume>0)
		{
			AudioListener.volume = 0;
			volumeBtn.GetComponent<Image>().sprite=Resources.Load<Sprite>("off");
		}
		else
		{
			AudioListener.volume = 1;
			volumeBtn.GetComponent<Image>().sprite=Resources.Load<Sprite>("on");
		}
	}

}
