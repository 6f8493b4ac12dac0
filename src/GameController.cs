/*
 * Runs the level's rules and UI. Start reads the saved level number, shows only that level's
 * objects, types its hint text and loads the time limit from mytime. Each frame Update counts the
 * timer down through convertToHHMMSS and starts the fail sequence when it runs out. It also starts
 * the success sequence once the bus reports reaching the drop, and shows another seated civilian
 * whenever a civilian sets ChrecterSit. Scores are kept in PlayerPrefs under TotalScore, and a win
 * adds the fixed 780 level score.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    public GameObject[] _sitCivillians;
    public GameObject[] _Levels;
    public GameObject[] _Civillians;
    public GameObject[] _Child_Celebrating;
    door _doorController;
    BsController _Bus;
    public bool ChrecterSit;
    /// <summary>
    /// Next seated civilian to show; each RandomSitCivillians call advances it, so more calls than
    /// _sitCivillians entries run past the array.
    /// </summary>
    int sitCivillianIndex;
    public Text[] AlignText;
    string Message;
    public Canvas LevelUpCanvas;
    public Canvas LevelFailCanvas;
    /// <summary>
    /// Time limit in seconds for each level, indexed by level number minus one.
    /// </summary>
    public int[] mytime;
    public Text timeText;
    public float interval;
    public float sec;
    public Camera cam;
    public Canvas Rcc_canvas;
    public int indexLevel;
    public int counter;
    public int DropBikes_Counter;
    public int lavelScore;
    public int totalScore;
    public Text scoreMenu, lavelUpScore, levelFailScore;
    public GameObject HintWindow;
    public GameObject TimeHint;
    void Awake()
    {
        

    }
    void Start()
    {

        _doorController = FindObjectOfType(typeof(door)) as door;
        _Bus = FindObjectOfType(typeof(BsController)) as BsController;
        indexLevel = PlayerPrefs.GetInt("CurrentLevelNumber");
        print("Index Level: " + indexLevel);
        for (int i = 0; i < _sitCivillians.Length; i++)
        {
            _sitCivillians[i].SetActive(false);
        }
        for (int i = 0; i < _Levels.Length; i++)
        {

            _Levels[i].SetActive(false);
        }
        
        for (int i = 0; i < AlignText.Length; i++)
        {

            AlignText[i].enabled = false;
        }

        for (int i = 0; i < _Levels.Length; i++)
        {

            _Levels[indexLevel - 1].SetActive(true);
        }

        for (int i = 0; i < _Child_Celebrating.Length; i++)
        {
            
            _Child_Celebrating[indexLevel - 1].SetActive(true);
           
        }
        
        interval = mytime[indexLevel - 1];
        LevelUpCanvas.gameObject.SetActive(false);
        LevelFailCanvas.gameObject.SetActive(false);
        HintWindow.SetActive(true);
        // The hint is read from and typed into AlignText[indexLevel], so AlignText needs
        // indexLevel + 1 entries.
        AlignText[indexLevel].enabled = true;
        Message = AlignText[indexLevel].text;
        AlignText[indexLevel].text = string.Empty;
        StartCoroutine(Wait_Hint());
        StartCoroutine(Wait_Hint_Remove());
        totalScore = PlayerPrefs.GetInt("TotalScore");
        scoreMenu.text = totalScore.ToString();
        lavelScore = 780;

        TimeHint.SetActive(false);
        // The time hint is scheduled only on odd-numbered levels.
        if (indexLevel%2!=0)
        {
            StartCoroutine(Wait_TimeHint_Remove());
        }
    }

    void Update()
    {
        if (_Bus.isReached)
        {

            StartCoroutine(LavelUpCorForZoo());
        }
        
        // When the countdown drops below zero it is pinned to exactly 0, which fails both checks
        // on later frames, so the fail coroutine starts once and the clock stops.
        if (interval < 0)
        {
            interval = 0;
            StartCoroutine(LavelFaildCor());
        }
        
        if (interval >0)
        {
            timeText.text = convertToHHMMSS(interval);
        }
        if (ChrecterSit)
        {
            RandomSitCivillians();
            ChrecterSit = false;

        }
    }

    /// <summary>
    /// Whatever collider enters, the door closes only if the third entry of _Civillians is tagged
    /// "InTarget".
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (_Civillians[2].tag == "InTarget")
        {
            _doorController.closeDoor = true;

        }
    }

    public void RandomSitCivillians()
    {

        int r = Random.Range(0, _sitCivillians.Length);
        _sitCivillians[sitCivillianIndex++].SetActive(true);
      
    }
    /// <summary>
    /// Formats the passed seconds as [HH:]MM:SS and also subtracts this frame's deltaTime from
    /// interval, so the countdown only advances while Update calls this. For 125.4 seconds: 125.4 %
    /// 60 = 5.4, truncated to 05; floor(125.4 / 60) = 2, giving 02; hours are 0, so there is no
    /// prefix and the result is 02:05.
    /// </summary>
    public string convertToHHMMSS(float seconds)
    {

        
        interval -= Time.deltaTime;
        sec = Mathf.FloorToInt(interval);
        float fseconds = seconds % 60;   
        float fminutes = Mathf.Floor((seconds % 3600f) / 60f); 
        float fhours = Mathf.Floor(seconds / 3600f);     

        string zeros = (fhours == 0) ? string.Empty :  doubleDigitFormat((uint)fhours) + ":";
        string ms = (fminutes > 0) ? doubleDigitFormat((uint)fminutes) : "00";
        string ss = (fseconds > 0) ? ":" + doubleDigitFormat((uint)fseconds) : ":00";
     
        return zeros + ms + ss;
    }
    private string doubleDigitFormat(uint value)
    {
        // Pads values 0 to 9 with a single leading zero.
        return (value > 9) ? value.ToString() : "0" + value.ToString();
    }
    /// <summary>
    /// Seven seconds after the drop the front camera starts rotating; seven more show the level-up
    /// canvas and save the new total, so 1560 becomes 2340. Half a second later time nearly stops.
    /// </summary>
    IEnumerator LavelUpCorForZoo()
    {

        yield return new WaitForSeconds(7);
        _Bus.frontCam.GetComponent<CameraRotate>().enabled = true;
        yield return new WaitForSeconds(7);
        LevelUpCanvas.gameObject.SetActive(true);
        lavelUpScore.text = (totalScore + lavelScore).ToString();
        PlayerPrefs.SetInt("TotalScore", totalScore + lavelScore);
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 0.0001f;
    
    }
    /// <summary>
    /// Same finish without the camera step, after a single 7-second wait.
    /// </summary>
    IEnumerator LavelUpCorForCity()
    {
        yield return new WaitForSeconds(7);
        LevelUpCanvas.gameObject.SetActive(true);
        lavelUpScore.text = (totalScore + lavelScore).ToString();
        PlayerPrefs.SetInt("TotalScore", totalScore + lavelScore);
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 0.0001f;
    }
    IEnumerator LavelFaildCor()
    {
        yield return new WaitForSeconds(1);
        LevelFailCanvas.gameObject.SetActive(true);
        // A failed level shows the stored total without adding the level score.
        levelFailScore.text = totalScore.ToString();
        yield return new WaitForSeconds(1.5f);
    }
    IEnumerator Wait_Hint()
    {

        foreach (char letter in Message.ToCharArray())
        {
            AlignText[indexLevel].text += letter;
            // Yields a frame and then a short wait, so roughly one letter appears every frame or
            // two.
            yield return 0;
            yield return new WaitForSeconds(0.001f);
        }

    }

    IEnumerator Wait_Hint_Remove()
    {
        yield return new WaitForSeconds(7);
        // Hides the hint 7 seconds after Start, whether or not the typing has finished.
        HintWindow.SetActive(false);
    }
    public void Pause()
    {
        HintWindow.SetActive(false);
        Time.timeScale = 0.0001f;
    }

    IEnumerator Wait_TimeHint_Remove()
    {
        // The time hint appears 10 seconds after Start and hides 3 seconds later.
        yield return new WaitForSeconds(10);
        TimeHint.SetActive(true);
        yield return new WaitForSeconds(3);
        TimeHint.SetActive(false);
    }
}
