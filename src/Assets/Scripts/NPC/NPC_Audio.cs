/*
 * Plays an NPC's acknowledge, injury or death clip through one AudioSource. Each play replaces the
 * source's current clip. Nothing plays while the component is disabled or when the source or clip
 * is unassigned.
 */
using UnityEngine;

public class NPC_Audio : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip acknowledge;
    public AudioClip injury;
    public AudioClip death;

    public void PlayAcknowledge()
    {
        Play(acknowledge);
    }

    public void PlayInjury()
    {
        Play(injury);
    }

    public void PlayDeath()
    {
        Play(death);
    }

    void Play(AudioClip clip)
    {
        if (!enabled || audioSource == null || clip == null)
            return;

        audioSource.clip = clip;
        audioSource.Play();
    }
}
