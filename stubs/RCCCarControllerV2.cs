// Stand-in for the car controller asset: only the members that PepPlayer uses. It drives nothing.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float maxspeed = 140;
    public WheelCollider FrontLeftWheelCollider;
}
