/*
 * Runs a player car's nitro boost and respawns by polling flags on the shared gv object each
 * frame. Update clears one-shot requests (respawn, nitro press) as it handles them, then calls
 * Nitro, which drains a capacity value, pushes the car forward while the front-left wheel is
 * grounded, raises the controller's top speed and sets gv.nitroactiv. Update then grows or shrinks
 * the flame renderers from that flag. Awake must run first to cache the normal top speed that
 * Nitro restores once the boost stops.
 */
using UnityEngine;

public class PepPlayer : MonoBehaviour
{
    private RCCCarControllerV2 controller;

    [Header("Nitro")]
    public TrailRenderer[] nitrotrails;
    public AudioSource nitroAudioSource;
    public AudioSource initnitro;
    private bool usingNitro;
    private float topSpeedCache;
    private float nitroTopSpeed = 200;
    private float nitroBoostAmount = 12500;
    private float nitroRegenerationRate = 0.5f;
    private float nitroDepletionRate = 0.5f;
    /// <summary>
    /// At a depletion rate of 0.5 per second, 1.5 lasts about 3 seconds of boost.
    /// </summary>
    private float nitroCapacity = 1.5f;
    private WheelHit FrontWheelHit;
    private bool wheelGrounded;
    private int n = 0;
    public Renderer[] nitros;
    private float nitroscale;
    private float jitter;
    private float flameScale;

    private bool shownitro;

    private void Awake()
    {
        controller = GetComponent<RCCCarControllerV2>();
        // Read before any boost so the non-boosting branch of Nitro can put the normal limit back.
        topSpeedCache = controller.maxspeed;
        n = 0;
        while(n < nitros.Length) {
            nitros[n].enabled = false;
            n++;
        }
    }

    /// <summary>
    /// Realtime timestamp; it starts at 0, so the first rebirth trigger always passes.
    /// </summary>
    float nextRebirth;
    public void Respawn()
    {
        if(RaceManager.instance.raceStarted)
        {
            RaceManager.instance.RespawnRacer(transform, GetComponent<Statistics>().lastPassedNode, 3);
        }
    }

    private void Update()
    {
        if (gv.respawn)
        {
            Debug.Log("RESPAW PLAYER");
            gv.respawn = false;
            Respawn();
        }

        if (gv.nitropressed)
        {
            // The press is cleared even when it is refused, so a press during a boost is dropped
            // rather than queued.
            gv.nitropressed = false;
            if (gv.isdriving && !usingNitro && gv.nitros > 0)
            {
                gv.nitros--;
                Debug.Log("NITRO: " + gv.nitros);
                initnitro.Play();
                usingNitro = true;
                shownitro = true;
            }
        }

        Nitro();

        if (shownitro && gv.nitroactiv)
        {
            jitter = Random.Range(0, 45);
            if (nitroscale < 1)
            {
                if (nitroscale < 0.1f)
                {
                    nitroscale = 0.1f;
                }

                // Starting from the 0.1 floor, 13 frames of growth pass 1 (0.1 × 1.2^13 ≈ 1.07).
                nitroscale *= 1.2f;
                n = 0;
                while (n < nitros.Length)
                {
                    nitros[n].enabled = true;
                    n++;
                }
            }
        }

        if (!gv.nitroactiv)
        {
            // From about 1.07, six frames at 0.75 bring it below 0.2, so the flames hide roughly
            // six frames after the boost ends.
            nitroscale *= 0.75f;
            if (shownitro && nitroscale < 0.2f)
            {
                shownitro = false;
                n = 0;
                while (n < nitros.Length)
                {
                    nitros[n].enabled = false;
                    n++;
                }
            }
        }

        // jitter is an integer from 0 to 44, adding up to 0.44 to the flame scale.
        flameScale = nitroscale + jitter * 0.01f;
        n = 0;
        while (n < nitros.Length)
        {
            // Flames are stretched twice as much across x and y as along z.
            nitros[n].transform.localScale = new Vector3(flameScale * 8, flameScale * 8, flameScale * 4);
            n++;
        }
    }

    private void Nitro()
    {
        if (usingNitro && nitroCapacity > 0)
        {
            nitroCapacity = Mathf.MoveTowards(nitroCapacity, 0, nitroDepletionRate * Time.deltaTime);

            wheelGrounded = controller.FrontLeftWheelCollider.GetGroundHit(out FrontWheelHit);
            if (wheelGrounded)
                GetComponent<Rigidbody>().AddForce(transform.forward * (nitroBoostAmount * Time.deltaTime / Time.fixedDeltaTime));

            controller.maxspeed = nitroTopSpeed;

            if (nitroAudioSource)
            {
                if (!nitroAudioSource.isPlaying)
                {
                    nitroAudioSource.Play();
                }
                nitroAudioSource.volume = Mathf.Lerp(nitroAudioSource.volume, 1, Time.deltaTime * 10);
            }
            // Expects at least two trail renderers.
            nitrotrails[0].enabled = true;
            nitrotrails[1].enabled = true;
            gv.nitroactiv = true;

            // An empty tank refills to 1.5 at once, and clearing nitroactiv starts the flame fade
            // in Update.
            if (nitroCapacity <= 0)
            {
                usingNitro = false;
                Debug.Log("OVER");
                nitroCapacity = 1.5f;
                gv.nitroactiv = false;
            }
        }
        else
        {
            if (nitroAudioSource)
            {
                nitroAudioSource.volume = Mathf.Lerp(nitroAudioSource.volume, 0, Time.deltaTime * 10);
            }
            nitrotrails[0].enabled = false;
            nitrotrails[1].enabled = false;
            controller.maxspeed = topSpeedCache;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (!RaceManager.instance)
        {
            return;
        }
        if (other.gameObject.tag == "rebirth")
        {
            Debug.Log("REBIRTH PLAYER");
            // Allows at most one trigger respawn per real-time second, even if the time scale
            // changes.
            if (Time.realtimeSinceStartup > nextRebirth) {
                nextRebirth = Time.realtimeSinceStartup + 1;
                RaceManager.instance.RespawnRacer(transform, GetComponent<Statistics>().lastPassedNode, 0.1f);
            }
        }
    }
}
