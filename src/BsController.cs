/*
 * Drives the bus through one level: Start places it at the spawn point for the saved level number,
 * and trigger hits then switch it between driving and stopped. Entering a "parking" trigger
 * freezes the bus, swaps to the front camera, opens the door and sets the pickup civilians
 * walking. Entering a "Drop" trigger does the same for drop-off and raises isReached, which
 * GameController polls to start the level-up sequence. Wall hits are counted and checked on the
 * frame CivilianSit is set.
 */
using UnityEngine;
using System.Collections;

public class BsController : MonoBehaviour
{
    public Camera rccCam;
    public Camera frontCam;
    door _doorcontroller;
    CevillionControl _civilControll;
    targetReached _target;
    DropChrecterController _dropChrecters;
    GameController _controller;
    /// <summary>
    /// _pickAstar, _dropAstar and _busPos are indexed by level number minus one; Start loops over
    /// _pickAstar's length but also indexes _dropAstar, so _dropAstar needs at least as many
    /// entries.
    /// </summary>
    public GameObject[] _pickAstar;
    public GameObject[] _dropAstar;
    public GameObject[] _busPos;
    public GameObject outerTarget;
    public GameObject ramp;
    public int indexLevel;
    /// <summary>
    /// Counts entries into "Wals" triggers; Update fails the level when this exceeds 3, that is
    /// from the fourth hit, but checks it only on a frame where CivilianSit is set.
    /// </summary>
    [HideInInspector]
    public int colides = 0;
    public bool CivilianSit = false;
    public bool isReached = false;
    void Start()
    {
        ramp.SetActive(false);
        frontCam.enabled = false;
        _doorcontroller = FindObjectOfType(typeof(door)) as door;
        _civilControll = FindObjectOfType(typeof(CevillionControl)) as CevillionControl;
        _controller = FindObjectOfType(typeof(GameController)) as GameController;
        _target = FindObjectOfType(typeof(targetReached)) as targetReached;
        _dropChrecters = FindObjectOfType(typeof(DropChrecterController)) as DropChrecterController;
        for (int i = 0; i < _pickAstar.Length; i++)
        {
            _pickAstar[i].SetActive(false);
            _dropAstar[i].SetActive(false);
        }
        // Levels are stored 1-based, so a CurrentLevelNumber of 2 places the bus at _busPos[1]; a
        // missing key reads as 0 and gives index -1.
        indexLevel = PlayerPrefs.GetInt("CurrentLevelNumber");
        transform.gameObject.transform.position = _busPos[indexLevel - 1].transform.position;
    }


    void Update()
    {
 
        if (CivilianSit)
        {

            rccCam.enabled = true;
            frontCam.enabled = false;
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            Destroy(_pickAstar[indexLevel - 1]);
            // Cleared here so the camera switch, the Destroy and the wall check run once per
            // setting of the flag.
            CivilianSit = false;
            if (colides > 3)
            {
                _controller.LevelFailCanvas.gameObject.SetActive(true);
                // A tiny time scale rather than zero nearly halts physics and scaled timers while
                // the fail canvas is shown.
                Time.timeScale = 0.00001f;
            }
        }
    }
    void OnTriggerEnter(Collider col)
    {

        if (col.gameObject.tag == "parking")
        {
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            ramp.SetActive(true);
            rccCam.enabled = false;
            frontCam.enabled = true;
            _doorcontroller.openDoor = true;
            _civilControll.busReached = true;
            // Deactivating the parking object stops the bus from triggering the stop again when it
            // is the only one with that tag.
            GameObject.FindGameObjectWithTag("parking").SetActive(false);
            // Tag lookup finds only active objects, so only civilians active at this moment get
            // their pathfinding enabled.
            GameObject[] getCharecter = GameObject.FindGameObjectsWithTag("Civilian");
            foreach (GameObject civilian in getCharecter)
            {
                civilian.GetComponent<Pathfinding.MineBotAI>().enabled = true;
            }
            GameObject[] getLastCharecter = GameObject.FindGameObjectsWithTag("LastCivilian");
            foreach (GameObject civilian in getLastCharecter)
            {
                civilian.GetComponent<Pathfinding.MineBotAI>().enabled = true;
            }
            _pickAstar[indexLevel - 1].SetActive(true);
            GameObject.Find("OutsideTarget").transform.localScale = new Vector3(1, 0, 1);
        }
        if (col.gameObject.tag == "Drop")
        {

            // GameController.Update watches this flag to start the level-up sequence.
            isReached = true;
            _dropAstar[indexLevel - 1].SetActive(true);
            _dropAstar[indexLevel - 1].GetComponent<AstarPath>().enabled = true;
            rccCam.enabled = false;
            frontCam.enabled = true;
          
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            GameObject.FindGameObjectWithTag("Drop").SetActive(false);
            // WaitToIdle keeps DropChrecterController.dropCivilias true for 5 seconds, and that
            // controller's Update starts WaitToDrop on each frame it is true.
            StartCoroutine(WaitToIdle());
            _doorcontroller.openDoor = true;
            ramp.SetActive(true);
        }
        if (col.gameObject.tag == "Wals")
        {
            colides = colides + 1;
        }
    }

    IEnumerator WaitToIdle()
    {
        _dropChrecters.dropCivilias = true;
     
        yield return new WaitForSeconds(5);
        _dropChrecters.dropCivilias = false;
       
    }
}
