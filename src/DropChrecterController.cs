/*
 * Releases the drop-off civilians after the bus stops. Start hides them and turns off MineBotAI on
 * those tagged "DropCivilian". While BsController keeps dropCivilias true, Update starts
 * WaitToDrop, which shows the characters after 2 seconds and enables their pathfinding.
 */
using UnityEngine;
using System.Collections;

public class DropChrecterController : MonoBehaviour
{
    UnityEngine.NavMeshAgent agent;
    public GameObject[] dropChrecters;
    public GameObject[] dropTargts;
    public GameObject firstTarget;
    public Animator anim;
    public bool dropCivilias;
    public bool changePos;
    GameController _controller;
    void Start()
    {
        _controller = FindObjectOfType(typeof(GameController)) as GameController;
        anim.GetComponent<Animator>();
        GameObject[] getCharecter = GameObject.FindGameObjectsWithTag("DropCivilian");
        foreach (GameObject civilian in getCharecter)
        {
            civilian.GetComponent<Pathfinding.MineBotAI>().enabled = false;
        }
        for (int i = 0; i < dropChrecters.Length; i++)
        {
            dropChrecters[i].SetActive(false);

        }
    }

    void Update()
    {
        if (dropCivilias)
        {
            StartCoroutine(WaitToDrop());
        }
        if (changePos)
        {
            // While changePos is set, firstTarget is held at the current level's drop target,
            // using GameController's 1-based level number.
            firstTarget.transform.position = dropTargts[_controller.indexLevel - 1].transform.position;

        }
    }
    IEnumerator WaitToDrop()
    {
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < dropChrecters.Length; i++)
        {
            dropChrecters[i].SetActive(true);
            // Searched inside the loop because tag lookup finds only active objects, so each pass
            // also picks up the character just activated.
            GameObject[] DropCivil = GameObject.FindGameObjectsWithTag("DropCivilian");
            foreach (GameObject civilian in DropCivil)
            {
                civilian.GetComponent<Pathfinding.MineBotAI>().enabled = true;


            }
        }
        yield return new WaitForSeconds(1f);
        // One second after release, firstTarget is widened to 4 by 1 by 4.
        firstTarget.transform.localScale = new Vector3(4, 1, 4);
    }
}
