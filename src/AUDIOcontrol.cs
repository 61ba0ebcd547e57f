using UnityEngine;

public class AUDIOcontrol : MonoBehaviour
{
    public AudioSource[] sounds;

    // Plays the n-th sound effect.
    public void sfx(int n)
    {
        sounds[n].Play();
    }
}
