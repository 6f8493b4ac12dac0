using UnityEngine;

/// <summary>
/// Level progress for the selection screen: which levels are open, their stars and the current
/// level, loaded from PlayerPrefs in Awake and saved back by LevelCompleted.
/// </summary>
public class LevelManger : MonoBehaviour
{
	public static LevelManger ins;
	// Which layout the level buttons use.
	public bool zigzag;
	public bool icons;
	public Sprite[] icon;
	public bool[] Levels;
	public int[] Stars;
	public int currentLevel;
	void Awake()
	{
		ins = this;
		// "Levels" holds the highest open level, 1 when nothing is saved.
		currentLevel = PlayerPrefs.GetInt("Levels", 1);
		for (int i = 0; i < Levels.Length; i++)
		{
			Levels[i] = i + 1 <= currentLevel;
			Stars[i] = PlayerPrefs.GetInt("Stars" + (i + 1));
		}
	}
	/// <summary>
	/// Records a win of the level that Levels.Play saved under "Complete": keeps its better star
	/// count and, when it is the current level and not the last, opens the next one.
	/// </summary>
	public void LevelCompleted(int stars)
	{
		int level = PlayerPrefs.GetInt("Complete");
		if (stars > Stars[level - 1])
		{
			Stars[level - 1] = stars;
			PlayerPrefs.SetInt("Stars" + level, stars);
		}
		if (level == currentLevel && level < Levels.Length)
		{
			currentLevel = level + 1;
			Levels[level] = true;
			PlayerPrefs.SetInt("Levels", currentLevel);
		}
	}
}
