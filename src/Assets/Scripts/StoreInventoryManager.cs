/*
 * Runs the store. It loads prices and six daily stock presets from a JSON asset, resets stock to
 * the day's preset on each DayStartEvent, and lays out one button per stocked unit. It also
 * handles purchases raised through AttemptBuyEvent. A purchase checks Money against GetPrice, then
 * moves one unit from CurrentStock into the player's GamePieces and refreshes the purse display.
 * Other code reads stock through GetCurrentStock, which returns a copy.
 */
using Assets.PrototypingKit.Patterns;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreInventoryManager : Singleton<StoreInventoryManager>
{
    public TextAsset Json;
    public StoreInfo  Info;
    public int[] CurrentStock;
    public int[][] _rotation;
    public bool DidBuy;
    public bool EnableCandy;
    public Button[] Buttons;
    public Text PurseText;
    public Animator StorePurseAnimator;
    private bool _canReorganizeInventory;
    private int _currentStockPresetDay;
    
    private void Awake()
    {
        Singleton<EventManager>.Instance.DayStartEvent.AddListener(UpdateStockToPreset);
        Info = PrototypingKit.UnityJSON.MonoJson<StoreInfo>.Load(Json);
        // The presets One to Six become _rotation[0] to _rotation[5], indexed by day minus one.
        _rotation = new int[6][];
        _rotation[0] = Info.One;
        _rotation[1] = Info.Two;
        _rotation[2] = Info.Three;
        _rotation[3] = Info.Four;
        _rotation[4] = Info.Five;
        _rotation[5] = Info.Six;
        
        // There is one slot per GamePieces value, indexed by the enum's integer value.
        CurrentStock = new int[Enum.GetNames(typeof(GamePieces)).Length];
        Singleton<EventManager>.Instance.AttemptBuyEvent.AddListener(TryBuyItem); 
    }
    
    public void UpdateStockToPreset(int whichDay)
    {
        // quick check to see if this is redundant.
        if (_currentStockPresetDay == whichDay)
        {
            Debug.LogWarningFormat("[StoreInventoryManager] Store already set to day {0}", whichDay);
            return;
        }
        
        _currentStockPresetDay = whichDay;
        CurrentStock = new int[Enum.GetNames(typeof(GamePieces)).Length];
        // Day 1 uses _rotation[0]; SetStock clones the preset so purchases leave it unchanged, and
        // it rebuilds the buttons.
        SetStock(_rotation[whichDay - 1]);
    }

    public void TryBuyItem(int which, BuyGamePieceButton pressedButton)
    {
        int price = GetPrice(which);
        // Money and prices are whole cents. Example: Money 120 buying a piece at 75 leaves 45,
        // which the purse shows as 0.45 in the current culture's currency format.
        if (Singleton<GameManager>.Instance.UserInfo.Money - price >= 0)
        {
            CurrentStock[which]--;
            Singleton<GameManager>.Instance.UserInfo.Money -= GetPrice(which);
            Singleton<GameManager>.Instance.UserInfo.GamePieces[which]++;
            DidBuy = true;
            
            // Change the state of the button.
            pressedButton.OnDidBuy();
            
            // Update the purse.
            StorePurseAnimator.SetTrigger("DidBuy");
            PurseText.text = string.Format("{0:C}", Singleton<GameManager>.Instance.UserInfo.Money / 100f);
        }
        
        else
            pressedButton.OnFailedBuy();
    }
    
    private void UpdateButtons()
    {
        int[] stock = GetCurrentStock();
        List<int> piecesToShow = new List<int>();
        
        // One button for every single item in stock.
        for (int i = 0; i < stock.Length; i++)
        {
            if (stock[i] <= 0)
                continue;
            
            // Example: stock [0, 2, 1] gives piecesToShow [1, 1, 2], so the first three buttons
            // show those pieces and the rest are hidden.
            for (int j = 0; j < stock[i]; j++)
                piecesToShow.Add(i);
        }
        
        if (piecesToShow.Count > Buttons.Length)
            Debug.LogWarning("Store inventory is larger than it can display!");
        
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (i > piecesToShow.Count - 1)
            {
                Buttons[i].gameObject.SetActive(false);
            }
            
            else
            {
                Buttons[i].gameObject.SetActive(true);
                Buttons[i].interactable = true;
                Buttons[i].GetComponent<BuyGamePieceButton>().SetToGamePiece(piecesToShow[i]);
                
                Text priceText = Buttons[i].GetComponentInChildren<Text>(true);
                priceText.gameObject.SetActive(true);
                priceText.text = string.Format("{0}¢", GetPrice(piecesToShow[i]));
            }
        }
        
        PurseText.text = string.Format("{0:C}", Singleton<GameManager>.Instance.UserInfo.Money / 100f);
    }

    public int[] GetCurrentStock()
    {
        //invisible thing
        int[] stock = (int[])CurrentStock.Clone();
        // The clone keeps callers from changing CurrentStock; with EnableCandy off, slot 20 reads
        // as zero in the copy only.
        if (!EnableCandy)
        {
            stock[20] = 0;
        }
        return stock;
    }
    
    public int GetPrice(int which)
    {
        // Example: Prices[which] 3 and MinimumPrice 25 give 75; with MaximumPrice 60, the result
        // is capped at 60.
        int price = Info.Prices[ which ] * Info.MinimumPrice;
        if (price > Info.MaximumPrice) price = Info.MaximumPrice;
        return price;
    }
    
    public void SetStock(int[] stock)
    {
        CurrentStock = (int[])stock.Clone();
        UpdateButtons();
    }
}
