/*
 * Drives a button that shows one game piece. Clicking raises the candy event for Candy and the
 * game-select event for any other piece. SetGamePiece swaps the sprite and makes the button
 * clickable only while the dialogue view is up.
 */
using System;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class GamePieceButton : MonoBehaviour
{
    public GamePieces WhichGamePiece;
    public Sprite[] GamePieceImages;
    private Button _button;
    public AudioSource Audio;
    public AudioClip MouseOverClip;
    
    public void Awake()
    {
        _button = GetComponent<Button>();
    }

    public void OnClick()
    {
        if (WhichGamePiece == GamePieces.Candy)
        {
            Singleton<EventManager>.Instance.PressCandyButtonEvent.Invoke();
        }
        else
        {
            Singleton<EventManager>.Instance.GameSelectEvent.Invoke(WhichGamePiece);
        }


    }

    /// <summary>
    /// An index outside the enum hides the image instead of showing a sprite, but the value is
    /// still stored in WhichGamePiece.
    /// </summary>
    public void SetGamePiece(int piece)
    {
        var img = GetComponent<Image>();
        img.enabled = true;

        // Awake may not have run yet, so the Button is fetched on demand.
        if (!_button)
        {
            _button = GetComponent<Button>();
        }
        _button.interactable = Singleton<InterfaceManager>.Instance.DialogueView.activeInHierarchy;

        if (piece < 0 || piece > Enum.GetNames(typeof(GamePieces)).Length - 1)
        {
            img.enabled = false;
        }
        else
            img.sprite = GamePieceImages[piece];

        img.SetNativeSize();

        WhichGamePiece = (GamePieces) piece;

    }

    public void OnMouseOver()
    {
        if (_button.interactable)
        {
            Audio.PlayOneShot(MouseOverClip);
        }
    }

    /// <summary>
    /// Logs values past the end of the enum and still passes them on; the int overload then hides
    /// the image.
    /// </summary>
    public void SetGamePiece(GamePieces whichPiece)
    {
        if((int)whichPiece > Enum.GetNames(typeof (GamePieces)).Length - 1)
            Debug.LogErrorFormat("[GamePieceButton] The game piece #{0} doesn't exist!", (int)whichPiece);

        SetGamePiece((int)whichPiece);
    } 

}
