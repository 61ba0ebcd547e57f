/*
 * Spins a nitro pickup about Y with its glow facing the main camera. When the player comes within
 * 7 units, it plays sound 1, adds one to gv.nitros and moves the pickup far below.
 */
using UnityEngine;

public class NitroPick : MonoBehaviour
{
    private float roty;
    private Transform target;
    public Transform glow;
    public Transform player;
    private AUDIOcontrol ac;

    void Start()
    {
        target = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
        ac = GameObject.Find("AUDIOcontrol").GetComponent<AUDIOcontrol>();
    }

    void Update()
    {
        // Turns 50 degrees per second, wrapped to stay under 360.
        roty += Time.deltaTime * 50f;
        if (roty > 360) {
            roty = roty - 360;
        }
        transform.eulerAngles = new Vector3(0, roty, 0);
        glow.transform.LookAt(target);

        if (player)
        {

            if (Vector3.Distance(transform.position, player.transform.position) < 7f)
            {
                ac.sfx(1);
                // Moving the pickup away instead of destroying it keeps it out of range, so it is
                // not collected again.
                transform.position = new Vector3(0, -5000, 0);
                gv.nitros += 1;
            }

        }
        else
        {
            // Looked up by tag on any frame where no player is assigned.
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        }
    }
}
