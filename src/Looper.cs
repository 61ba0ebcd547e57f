/*
 * Keeps a looping music source alive across scene loads. While gv.introloop is set, playback
 * starts once and volume moves toward the saved level; otherwise it fades out and stops.
 */
using UnityEngine;

public class Looper : MonoBehaviour
{
    private bool loopison;
    public AudioSource loopy;

    void Start()
    {
        DontDestroyOnLoad(transform);
        loopison = false;
    }

    void Update()
    {
        if (gv.introloop)
        {
            if (!loopison)
            {
                gv.musicvol = PlayerPrefs.GetFloat("volume");
                loopison = true;
                loopy.Play();
            }
            // Moves 0.05 per frame; output is halved, so a saved volume of 1 plays at 0.5.
            if (gv.loopvol < gv.musicvol)
            {
                gv.loopvol += 0.05f;
            }
            if (gv.loopvol > gv.musicvol)
            {
                gv.loopvol -= 0.05f;
            }
            loopy.volume = gv.loopvol * 0.5f;
        }
        else
        {
            if (gv.loopvol > 0f)
            {
                // From volume 1, fading at 0.005 per frame takes 200 frames. Playback then stops
                // and loopison is cleared, so it can start again.
                gv.loopvol -= 0.005f;
                loopy.volume = gv.loopvol * 0.5f;
                if (gv.loopvol <= 0f)
                {
                    loopison = false;
                    loopy.Stop();
                }
            }
        }
    }
}
