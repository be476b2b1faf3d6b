/*
 * Plays one-shot UI sounds through a single AudioSource for button click and pointer-enter events.
 */
using UnityEngine;

public class AudioBtnEvents : MonoBehaviour
{
    public AudioSource Audio;
    public AudioClip Click;
    public AudioClip Tick;
    public void Start()
    {
        if (Audio == null)
        {
            // If no AudioSource is assigned, Start reuses one already on this object and only adds
            // a new one when none exists.
            if (GetComponent<AudioSource>())
            {
                Audio = GetComponent<AudioSource>();
            }
            else
            {
                Audio = gameObject.AddComponent<AudioSource>();
            }
        }
    }
    public void OnClickAudio()
    {
        Audio.PlayOneShot(Click);
    }
    public void OnEnterBtnAudio()
    {
        Audio.PlayOneShot(Tick);
    }
}
