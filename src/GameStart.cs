/*
 * Main menu: shows the saved total score and plays a touch sound on each button. It opens store
 * pages, loads the purchase scene, asks for confirmation before quitting and toggles the sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{

    public GameObject RateWind, ExitWind, VolumeButton;
    public Sprite VolumeOff, VolumeOnB;
    public AudioClip Sound_Touch;
    private bool VolumeTrig;
    public Text Scoretxt;
    void Start()
    {
        // Restores normal speed, since GameController's pause and end screens leave the time scale
        // near zero.
        Time.timeScale = 1;
        VolumeTrig = true;
       
        ExitWind.SetActive(false);
        int score = PlayerPrefs.GetInt("TotalScore");
        Scoretxt.text = score.ToString();
    }
    public void PlaySound()
    {
        // PlayClipAtPoint plays through a temporary audio source at this object's position, so
        // this object needs no AudioSource of its own.
        AudioSource.PlayClipAtPoint(Sound_Touch, transform.position);
    }

    void Update()
    {
        // GetKeyDown is true only in the frame Escape goes down, so holding it runs Exit once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
    }
    public void PlayLevel()
    {
        PlaySound();
        // Loads the scene by name, so a scene with that name must be in the build settings.
        Application.LoadLevel("InAppPurchase");
    }
    public void Rate()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lorletor.creepy.clown");
    }
    public void More()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/search?q=lorletor");
    }
    public void Exit()
    {
        PlaySound();
        // Escape and the exit button only open the confirmation window; ExitNow is what quits.
        ExitWind.SetActive(true);
    }
    public void RateLater()
    {
        PlaySound();
        RateWind.SetActive(false);
        ExitWind.SetActive(true);
    }
    public void RateNow()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lorletor.creepy.clown");
        RateWind.SetActive(false);
    }
    public void ExitNow()
    {
        PlaySound();
        Application.Quit();
    }
    public void ExitLater()
    {
        PlaySound();
        ExitWind.SetActive(false);
    }
    public void Volume_Button()
    {
        PlaySound();
        // VolumeTrig starts true in Start, so the first press mutes; AudioListener.volume sets the
        // global listener volume.
        VolumeTrig = !VolumeTrig;
        if (VolumeTrig == true)
        {
            AudioListener.volume = 1;
            VolumeButton.GetComponent<Image>().sprite = VolumeOnB;
        }
        else
        {
            AudioListener.volume = 0;
            VolumeButton.GetComponent<Image>().sprite = VolumeOff;
        }
    }
}
