using UnityEngine;

public class LevelTest : MonoBehaviour
{
    public int LevelNo = 1;
    /// <summary>
    /// Awake stores the level before any Start method in the scene runs.
    /// </summary>
    void Awake()
    {
        PlayerPrefs.SetInt("CurrentLevel", LevelNo);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
