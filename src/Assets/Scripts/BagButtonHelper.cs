/*
 * Hides the map and journal buttons once when the object starts, so something else has to turn
 * them on later.
 */
using UnityEngine;

public class BagButtonHelper : MonoBehaviour
{
    public GameObject MapButton;
    public GameObject JournalButton;

    void Start () {
        if(MapButton.activeSelf)
            MapButton.SetActive(false);
        if(JournalButton.activeSelf)
            JournalButton.SetActive(false);
        
    }

}
