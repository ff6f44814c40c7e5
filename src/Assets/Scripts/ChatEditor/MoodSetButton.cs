/*
 * Button hook that passes its configured ForMood value to ChatEditorMoodHelper.SetMood.
 */
using UnityEngine;

public class MoodSetButton : MonoBehaviour
{

    public int ForMood;
    public ChatEditorMoodHelper ChatHelper;

    public void SetMood()
    {
        ChatHelper.SetMood(ForMood);
    }


}
