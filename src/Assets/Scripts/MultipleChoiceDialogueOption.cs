/*
 * Lets a dialogue option object refer to the choice set it belongs to.
 */
using UnityEngine;

public class MultipleChoiceDialogueOption : MonoBehaviour
{
    public MultipleChoiceSet Set;
}
