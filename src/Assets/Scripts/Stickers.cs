/*
 * Shows a kid's earned stickers by enabling Image components that start hidden. Init runs once,
 * from Awake or from whichever update call comes first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stickers : MonoBehaviour
{

    public GameObject[] KidStickers;
    private Image[] _images;
    public KidDictionary.KidByName.CharacterName ForKid;
	
    void Awake ()
    {
        Init();
    }
	
    private void Start()
    {
        
    }

	void Init () {
        if (_images != null) return;
	    _images = new Image[6];
	    for (int i = 0; i < KidStickers.Length; i++)
	    {
	        _images[i] = KidStickers[i].GetComponent<Image>();
	        _images[i].enabled = false;
	    }
	    
	}

    public void UpdateStickers(int[] values)
    {
        if(_images == null)
            Init();
        // Only the number of values matters: three entries turn on stickers 0 through 2, whatever
        // the values hold.
        for (int i = 0; i < values.Length; i++)
            _images[i].enabled = true;
    }

    public void SetStickerForDay(int day)
    {
        if (_images == null)
            Init();
        // day is used as a zero-based slot in the six-entry image array.
        _images[day].enabled = true;
    }
}
