/*
 * Counts entries into triggers tagged "OutDropTarget", setting changePos on the scene's
 * DropChrecterController each time; from the second entry on, each frame it disables MineBotAI and
 * loads the "Civilian" animator controller on every "DropCivilian" object, and hides one active
 * "OutDropTarget" object.
 */
using UnityEngine;
using Pathfinding;

public class dropCollusionTest : MonoBehaviour {

	DropChrecterController _dChrecterController;

	public Animator anim;
	public int counter;

	// Use this for initialization
	void Start () {
	
		anim = GetComponent<Animator> ();
		_dChrecterController = FindObjectOfType(typeof(DropChrecterController)) as DropChrecterController;

	}
	
	// Update is called once per frame
	void Update () {

		// Stays true every frame once reached, since counter is never reset.
		if (counter > 1) {

			GameObject[] civilians = GameObject.FindGameObjectsWithTag ("DropCivilian");
			foreach(GameObject civilian in civilians){
				civilian.GetComponent<MineBotAI> ().enabled = false;
				// Overwrites the anim field, so it ends up holding the last civilian's Animator
				// rather than this object's.
				anim = civilian.GetComponent<Animator> ();
				anim.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load ("Civilian", typeof(RuntimeAnimatorController));
					
				GameObject dropTarget = GameObject.FindGameObjectWithTag ("OutDropTarget");
				if (dropTarget != null) {
					dropTarget.SetActive (false);
				}
			}

		}

	}

	void OnTriggerEnter(Collider col){

		if(col.gameObject.tag == "OutDropTarget"){
			counter ++;
			_dChrecterController.changePos = true;
		}
	}
}
