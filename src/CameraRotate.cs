using UnityEngine;

/// <summary>
/// While enabled, turns its camera around target about the vertical axis, speed degrees per
/// second. GameController enables it on the bus's front camera after drop-off.
/// </summary>
public class CameraRotate : MonoBehaviour
{
    public Transform target;
    public float speed = 20;

    void Update()
    {
        transform.RotateAround(target.position, Vector3.up, speed * Time.deltaTime);
    }
}
