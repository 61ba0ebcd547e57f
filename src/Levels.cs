/*
 * Publishes the inspector level number and tints the camera Player_Camera with a fixed background
 * color for levels 0 to 3; other values leave the color unchanged.
 */
using UnityEngine;

public class Levels : MonoBehaviour
{
    public int level;
    Camera cam;

    private void Awake()
    {
        cam = GameObject.Find("Player_Camera").GetComponent<Camera>();
        // Assigned in Awake so it is already set when scene objects run Start.
        gv.level = level;
    }

    void Start()
    {
        if (level == 0) {
            cam.backgroundColor = new Color(0.3f, 0.22f, 0.15f, 0.0f);
        }

        if (level == 1) {
            cam.backgroundColor = new Color(0.03f, 0.09f, 0.26f, 0.0f);
        }

        if (level == 2) {
            cam.backgroundColor = new Color(0.49f, 0.58f, 0.55f, 0.0f);
        }

        if (level == 3) {
            cam.backgroundColor = new Color(0.1f, 0.2f, 0.33f, 0.0f);
        }
    }
}
