/*
 * Shows a frame rate on the text object tmp_fps, refreshed every updateInterval real seconds, as
 * the average of per-frame rates.
 */
using UnityEngine;
using TMPro;

public class FPS : MonoBehaviour
{
    public float updateInterval = 0.25f;

    private TextMeshPro fpsText;
    private float accum = 0.0f;
    private int frames = 0;
    private float timeleft;

    void Start()
    {
        timeleft = updateInterval;
        fpsText = GameObject.Find("tmp_fps").GetComponent<TextMeshPro>();
    }


    void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
        // At timeScale 1 and 60 frames a second, each frame adds 60, so the average reads 60.
        accum += Time.timeScale / Time.unscaledDeltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            fpsText.text = System.String.Format("{0:F0}", fps);

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
