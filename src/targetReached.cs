using UnityEngine;

/// <summary>
/// Sits on the bus's InsideTarget. The passenger tagged "LastCivilian" entering it ends boarding:
/// BsController.Update then gives driving back.
/// </summary>
public class targetReached : MonoBehaviour
{
    BsController _bus;
    void Start()
    {
        _bus = FindObjectOfType(typeof(BsController)) as BsController;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "LastCivilian")
        {
            _bus.CivilianSit = true;
        }
    }
}
