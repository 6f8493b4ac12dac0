/*
 * Drives one level-select button whose GameObject name is its level number. On Start,
 * LevelManger.ins flags pick a setup: zigzag runs InitializeLevel and icons runs InitializeIcons,
 * and both may run. Each setup fills the label, lock, current-level marker and stars from
 * LevelManger arrays indexed by number minus one. Play stores that number and loads the Loading
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class Levels : MonoBehaviour 
{
	public bool Unlock;
	public Button btn;
	public Text LevelNo;
	public GameObject[] Stars;
	public GameObject CurrentLevel;
	public GameObject LockIcon;
	void Start () 
	{
		Time.timeScale = 1;
		if (LevelManger.ins.zigzag) 
		{
			InitializeLevel();
		}
		if (LevelManger.ins.icons) 
		{
			InitializeIcons();
		}

	}
	public void InitializeIcons()
    {
		LevelNo.text = gameObject.name;
		// The name must parse as an integer or int.Parse throws; a button named "3" reads index 2
		// of each array.
		int levelNumber = int.Parse(gameObject.name);
		btn.image.sprite = LevelManger.ins.icon[levelNumber - 1];
		int starCount = LevelManger.ins.Stars[levelNumber - 1];
		Unlock = LevelManger.ins.Levels[levelNumber - 1];
		if (Unlock)
		{
			LockIcon.SetActive(false);
			btn.interactable = true;
			LevelNo.gameObject.SetActive(true);
		}
		if (LevelManger.ins.currentLevel == levelNumber)
		{
			CurrentLevel.SetActive(true);
		}
		// The current level shows its marker instead of stars, and starCount must not exceed
		// Stars.Length.
		if (LevelManger.ins.currentLevel != levelNumber)
		{
			for (int i = 0; i < starCount; i++)
			{
				Stars[i].SetActive(true);
			}
		}
	}
	public void Play()
	{
		int LoadLevelNo = int.Parse(gameObject.name);
		// All three keys get the chosen level number before the loading scene opens: the bus mode
		// reads CurrentLevelNumber, the truck mode CurrentLevel and LevelManger Complete.
		PlayerPrefs.SetInt("CurrentLevelNumber", LoadLevelNo);
		PlayerPrefs.SetInt("CurrentLevel", LoadLevelNo);
		PlayerPrefs.SetInt("Complete", LoadLevelNo);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
	}
	/// <summary>
	/// Same setup as InitializeIcons, but the button sprite is left unchanged.
	/// </summary>
	public void InitializeLevel()
    {
		LevelNo.text = gameObject.name;
		int levelNumber = int.Parse(gameObject.name);
		int starCount = LevelManger.ins.Stars[levelNumber - 1];
		Unlock = LevelManger.ins.Levels[levelNumber - 1];
		if (Unlock)
		{
			LockIcon.SetActive(false);
			btn.interactable = true;
			LevelNo.gameObject.SetActive(true);
		}
		if (LevelManger.ins.currentLevel == levelNumber)
		{
			CurrentLevel.SetActive(true);
		}
		if (LevelManger.ins.currentLevel != levelNumber)
		{
			for (int i = 0; i < starCount; i++)
			{
				Stars[i].SetActive(true);
			}
		}
	}
}
