using UnityEngine;

/// <summary>
/// Chooses the clip its AudioSource plays for a click in the chat: the default one or, in dog mode, the squeak.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ChatClickSoundSwitcher : MonoBehaviour
{
    public AudioClip DefaultClip;
    public AudioClip SqueakClip;

    public void SetDefault()
    {
        GetComponent<AudioSource>().clip = DefaultClip;
    }

    public void SetSqueak()
    {
        GetComponent<AudioSource>().clip = SqueakClip;
    }
}
