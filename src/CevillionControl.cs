/*
 * Moves one pickup civilian from the stop into the bus. Start leaves both its NavMeshAgent and
 * MineBotAI off until BsController enables the MineBotAI at the stop. Reaching an "outTarget"
 * trigger then hands the walk to the NavMeshAgent, and reaching "InTarget" hides the civilian and
 * sets GameController.ChrecterSit so a seated copy appears.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

/// <summary>
/// Unity adds these components when the script is attached, so the GetComponent calls below find
/// them.
/// </summary>
[RequireComponent(typeof(MineBotAI))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class CevillionControl : MonoBehaviour
{
    public GameObject outSideTarget;
    public GameObject insideTarget;
    public Animator anim;
    UnityEngine.NavMeshAgent agent;
    public GameObject Astar;
    public Transform inertarget;
    public int counter;
    public bool busReached = false;
    public bool chreterReached = false;
     GameController _gamePlayController;
    Purchase _purchase;
    void Start()
    {
        _gamePlayController = FindObjectOfType(typeof(GameController)) as GameController;
        _purchase = FindObjectOfType(typeof(Purchase)) as Purchase;
        anim.GetComponent<Animator>();
        gameObject.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
        gameObject.GetComponent<MineBotAI>().enabled = false;
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "outTarget")
        {
            LookAtNow();
            // Enabled first because Start disabled it and SetDestination needs an active agent.
            gameObject.GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
            // This copies insideTarget's rotation, replacing the facing just set by LookAtNow.
            gameObject.transform.rotation = insideTarget.transform.rotation;
            anim.Play("Walk");
            gameObject.GetComponent<UnityEngine.NavMeshAgent>().SetDestination(GameObject.Find("InsideTarget").transform.position);
        }
        if (col.gameObject.tag == "InTarget")
        {
            gameObject.SetActive(false);
            // GameController.Update sees this flag on its next frame, shows the next seated
            // civilian and clears it.
            _gamePlayController.ChrecterSit = true;
        }
    }
    IEnumerator Wait()
    {

        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
    public void LookAtNow()
    {
        transform.LookAt(inertarget);
    }
}
