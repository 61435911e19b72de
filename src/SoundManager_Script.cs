/*
 * Holds the most recently awakened instance in a static field and plays or stops a given clip on
 * its object's first AudioSource.
 */
using UnityEngine;

public class SoundManager_Script : MonoBehaviour
{
    public static SoundManager_Script _instance;
    public AudioClip miniGunFireSound;

    void Awake()
    {
        _instance = this;
    }

    public void otherSfx_Sounds(AudioClip clip, bool play)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clip;
        if (play)
            source.Play();
        else
            source.Stop();
    }
}
