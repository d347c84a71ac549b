// Stand-in for the bought vehicle asset: the fields the game sets; driving and the camera's picture are the engine's part.
using UnityEngine;

public enum ControlMode { simple, touch }

public class BikeControl : MonoBehaviour
{
    public ControlMode controlMode;
    public bool activeControl;
}

public class BikeCamera : MonoBehaviour
{
    public Transform target;
    public Transform BikerMan;
}
