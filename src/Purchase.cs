using UnityEngine;

/// <summary>
/// The in-app purchase screen of the "InAppPurchase" scene. CevillionControl looks it up but calls
/// nothing on it.
/// </summary>
public class Purchase : MonoBehaviour
{
}
