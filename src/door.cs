using UnityEngine;

/// <summary>
/// The bus door. BsController sets openDoor and GameController closeDoor; each set flag plays its
/// Animator state once and is cleared.
/// </summary>
public class door : MonoBehaviour
{
    public bool openDoor;
    public bool closeDoor;
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (openDoor)
        {
            anim.Play("Open");
            openDoor = false;
        }
        if (closeDoor)
        {
            anim.Play("Close");
            closeDoor = false;
        }
    }
}
