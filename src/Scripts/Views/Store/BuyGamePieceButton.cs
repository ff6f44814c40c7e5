using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuyGamePieceButton : MonoBehaviour
{
    public GamePieces WhichPiece;
    public Sprite[] GamePieceImage;
    public AudioSource Audio;
    public AudioClip DidBuyAudioClip;
    public AudioClip FailedBuyAudioClip;
    
    public void Awake()
    {
        Button self = GetComponent<Button>();
        // Replacing onClick drops any listeners set in the Inspector, leaving OnClick as the only
        // handler.
        self.onClick = new Button.ButtonClickedEvent();
        self.onClick.AddListener(OnClick);
    }
    
    /// <summary>
    /// Sets the button to display a new game piece.
    /// </summary>
    public void SetToGamePiece(GamePieces gamePieces)
    {
        WhichPiece = gamePieces;
        Image image = GetComponent<Image>();
        // GamePieceImage needs one sprite per GamePieces value, in enum order.
        image.sprite = GamePieceImage[(int) gamePieces];
        image.SetNativeSize();
    }
    
    /// <summary>
    /// Sets the button to display a new game piece.
    /// </summary>
    public void SetToGamePiece(int gamePiece)
    {
        SetToGamePiece((GamePieces)gamePiece);
    }

    public void OnClick()
    {
        // Passes itself so StoreInventoryManager can answer with OnDidBuy or OnFailedBuy.
        Singleton<EventManager>.Instance.AttemptBuyEvent.Invoke((int)WhichPiece, this);
    }
    
    /// <summary>
    /// Called if the player purchases this item.
    /// </summary>
    public void OnDidBuy()
    {
        var self = GetComponent<Button>();
        self.interactable = false;
        // Hides the price. StoreInventoryManager.UpdateButtons shows it again and re-enables the
        // button.
        GetComponentInChildren<Text>().gameObject.SetActive(false);
        Audio.PlayOneShot(DidBuyAudioClip);
    }
    
    /// <summary>
    /// Called if the player does not purchase this item.
    /// </summary>
    public void OnFailedBuy()
    {
        Audio.PlayOneShot(FailedBuyAudioClip);
    }
}
