/*
 * Flashes a notification image for a given number of seconds, two by default, and plays its sound;
 * the image starts hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class JournalNotify : MonoBehaviour
{
    private Image img;
    private AudioSource sfx;
    // Use this for initialization
    void Start ()
    {
        img = gameObject.GetComponent<Image>();
        sfx = gameObject.GetComponent<AudioSource>();
        img.enabled = false;
    }

    // Update is called once per frame
    void Update () {
		
    }
    IEnumerator ShowForTime(float time)
    {
        img.enabled = true;
        yield return new WaitForSeconds(time);
        img.enabled = false;
		
    }
    public void Show(float time = 2)
    {
        // Each call starts its own coroutine, so an earlier call can hide the image before a later
        // call's time is up.
        StartCoroutine(ShowForTime(time));
        sfx.Play();
    }

    public void Hide()
    {
        img.enabled = false;
    }
}
