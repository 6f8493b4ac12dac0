// Stand-ins for the bought assets that src/ calls, with their called members only: the
// pathfinding bot and graph, the car controller and its camera, the minimap and the follow camera.
// Each is a component that the scripts switch on and off or point at a target; none drives,
// paths or renders.
using UnityEngine;

namespace Pathfinding
{
    public class MineBotAI : MonoBehaviour { }
}

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour { }
}

public class AstarPath : MonoBehaviour { }

public class RCC_CarControllerV3 : MonoBehaviour { }

public class RCC_Camera : MonoBehaviour
{
    public enum CameraMode { TPS }
    public CameraMode cameraMode;
    public Transform playerCar;
    public void SetPlayerCar(GameObject car) => playerCar = car.transform;
}

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}
