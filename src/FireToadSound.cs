/*
 * Plays a fixed 3D run clip when sent Run3DSound, immediately for a negative delay or after a
 * positive delay counted down in Update.
 */
using UnityEngine;

public class FireToadSound : MonoBehaviour
{

    public AudioClip runAudioClip;

    private AudioSource audioSource;

    private float runDelay = -1f;

    void Run3DSound(float delay)
    {
        if( delay<0 )
        {
            PlayRun3DSound();
        }
        else
        {
            runDelay = delay;
        }
    }

    void PlayRun3DSound()
    {
        // Needs an AudioSource on this same object, found in Awake, and an assigned clip;
        // otherwise nothing plays.
        if( audioSource!=null && runAudioClip!=null)
        {
            audioSource.clip = runAudioClip;
            audioSource.volume = 0.4f;
            GameAudioManager.Instance.Play3DSound(audioSource);
        }
    }

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if( runDelay>0f )
        {
            runDelay -= Time.deltaTime;
            if( runDelay<=0f )
            {
                runDelay = -1f;
                PlayRun3DSound();
            }
        }
    }

}
