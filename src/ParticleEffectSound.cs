/*
 * Plays the WinBang sound once the attached particle system's start delay has passed, either from
 * Start when _playOnStart is set or whenever PlaySound is called.
 */
using System.Collections;
using DRARITEC.Audio;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleEffectSound : MonoBehaviour
{
    [SerializeField]    
    private bool _playOnStart = true;

    private Sound _sound = Sound.WinBang;

    void Start()
    {
        if (_playOnStart)
        {
            PlaySound();
        }
    }

    public void PlaySound()
    {
        StartCoroutine(PlaySound(GetComponent<ParticleSystem>().startDelay));
    }

    private IEnumerator PlaySound(float delay)
    {
        yield return new WaitForSeconds(delay);
        _sound.Play();
    }
}
