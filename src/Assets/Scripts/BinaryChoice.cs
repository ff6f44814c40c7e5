/*
 * Records a yes/no answer from two button handlers. Interacted tells a reader that an answer
 * arrived, and Reset clears both flags for the next question.
 */
using UnityEngine;

public class BinaryChoice : MonoBehaviour {

    public bool Result, Interacted;

    public void Yes()
    {
        Result = true;
        Interacted = true;
    }
    public void No()
    {
        Result = false;
        Interacted = true;
    }

    public void Reset()
    {
        Result = false;
        Interacted = false;
    }
}
