/*
 * Plays one of four assigned clips as a one-shot through the AudioSource on the same GameObject;
 * without one, GetComponent yields null.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    public AudioClip trow;
    public AudioClip wood;
    public AudioClip body;
    public AudioClip crowd;

    public void PlayTrow()
    {
        Play(trow);
    }

    public void PlayWood()
    {
        Play(wood);
    }

    public void PlayBody()
    {
        Play(body);
    }

    public void PlayCrowd()
    {
        Play(crowd);
    }

    void Play(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
