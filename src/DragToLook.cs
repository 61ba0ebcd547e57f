/*
 * Rotates the object from one-finger drags with momentum. Each frame the first touch's movement
 * adds to tilt and turn speeds, the speeds are added to the angles and then decay, and the
 * rotation eases toward those angles.
 */
using UnityEngine;

public class DragToLook : MonoBehaviour
{
    private float tilt;
    private float turn;
    private Vector3 touchPosition;
    private Quaternion prevRotation;
    Vector3 prevTouchPosition = Vector3.zero;
    public float sensitivity = 0.1f;
    private float tiltSpeed;
    private float turnSpeed;
    /// <summary>
    /// Stays false until the first touch begins, so no rotation is applied before any drag; nothing
    /// sets it back.
    /// </summary>
    private bool startdrag;

    void Awake()
    {
        tiltSpeed = 0f;
        turnSpeed = 0f;
        startdrag = false;
    }

    void Update()
    {

        if (startdrag) {

            //add in the momentum
            tilt += tiltSpeed * sensitivity;
            // Horizontal speed is negated, so a rightward drag lowers turn.
            turn += -turnSpeed * sensitivity;

            //degrade the momentum
            tiltSpeed *= 0.9f;
            turnSpeed *= 0.9f;

            smoothRotate(transform.localRotation, Quaternion.Euler(tilt, turn, 0));
        }

        if (Input.touches.Length > 0) {

            //start drag
            if (Input.touches[0].phase == TouchPhase.Began) {
                startdrag = true;
                touchPosition = Input.touches[0].position;
                prevTouchPosition = touchPosition;
                prevRotation = transform.localRotation;
            }

            //ongoing
            if (Input.touches[0].phase == TouchPhase.Moved) {

                //calc momentum
                touchPosition = Input.touches[0].position;
                // Pixel deltas accumulate onto any leftover momentum rather than replacing it.
                tiltSpeed += touchPosition.y - prevTouchPosition.y;
                turnSpeed += touchPosition.x - prevTouchPosition.x;

                //prepare for next frame
                touchPosition = Input.touches[0].position;
                prevTouchPosition = touchPosition;
                prevRotation = transform.localRotation;
            }
        }
    }

    void smoothRotate(Quaternion prevRotation, Quaternion nextRotation)
    {
        // Covers 20% of the remaining angle each frame, so the object trails the target angles and
        // settles smoothly.
        transform.localRotation = Quaternion.Slerp(prevRotation, nextRotation, 0.2f);
    }
}
