/*
 * Gives scene objects a parameterless method that pauses the music through the shared
 * AudioManager, so it can be wired to an event.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;

public class AudioTriggerFadeOut : MonoBehaviour
{

    public AudioTriggerFadeOut()
    {
        
    }

    public void FadeOut()
    {
        Singleton<AudioManager>.Instance.ChangeMusicState(AudioManager.MusicState.Paused, -1);
    }
}
