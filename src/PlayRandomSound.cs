/*
 * Init plays one uniformly chosen clip on the AudioSource; empty clips throws.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
    public AudioClip[] clips;

    public void Init()
    {
        var source = GetComponent<AudioSource>();
        source.clip = clips[Random.Range(0, clips.Length)];
        source.Play();
    }
}
