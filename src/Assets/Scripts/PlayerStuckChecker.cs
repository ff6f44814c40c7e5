/*
 * Decides whether the player has run out of ways to get a game piece for a game that some kid
 * doesn't know yet, and caches the answer in PlayerIsStuck. The answer is computed once at Start,
 * after the game manager and user info are fetched, and again after every TurnEndEvent and
 * DayStartEvent. PlayerStuck checks these in order: a useful owned piece, turns left, an
 * affordable useful piece in stock, whether TheMoms is active, and, on the last turn, any
 * affordable piece at all. Store stock and prices come from StoreInventoryManager.
 */
using UnityEngine;
using UnityEngine.Events;
using KidDictionary;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using System.Collections.Generic;
using System;

public class PlayerStuckChecker : Singleton<PlayerStuckChecker>
{
    private GameManager _gm;
    private UserInfo _player;
    public GameObject TheMoms;
    public bool PlayerIsStuck;
    
    private void Start()
    {
	    // _gm and _player are cached here, so PlayerStuck and both event handlers depend on Start
	    // having run first.
	    _gm = Singleton<GameManager>.Instance;
	    _player = _gm.UserInfo;
        
        // Re-check whenever a turn ends or a new day starts.
	    Singleton<EventManager>.Instance.TurnEndEvent.AddListener(OnTurnEndEvent);
        Singleton<EventManager>.Instance.DayStartEvent.AddListener(UpdateStuck);

        PlayerIsStuck = PlayerStuck();
    }

    public bool PlayerStuck()
    {
        if (PlayerHasUsefulGamePiece())
            return false;
            
        // Zero turns left counts as not stuck; the check runs again once DayStartEvent fires.
        if (_player.TurnsRemaining == 0)
            return false;
                
            // Example: with 3 turns, no useful piece owned, and a useful piece in stock costing no
            // more than Money, the result is false.
            if (_player.TurnsRemaining > 1)
            {
                if (PlayerCanBuyUsefulGamePiece())
                    return false;
                    
                if (TheMoms.activeSelf)  // The Moms can help out!
                    return false;
            }
            
            else if (_player.TurnsRemaining == 1)
            {
                // On the last turn the purchase test widens to any stocked piece, useful or not.
                if (TheMoms.activeSelf || PlayerCanBuyAnyPiece()) // The Moms can help out, or the player can buy anything
                    return false;
            }
        
        // Player can't teach anyone and has no way left to get a useful piece.
        return true;
    }

    private List<GamePieces> GetUsefulGamePieces()
    {
        List<GamePieces> usefulPieces = new List<GamePieces>();
        var teachableGames = GetTeachableGames();
        
        // A game is added once for each kid who doesn't know it, so this list can repeat pieces;
        // callers only use Contains, so repeats don't change the result.
        teachableGames.ForEach(availableGame => 
        {
             // Convert this game to a game piece, and add to the list of usefuls.
             usefulPieces.Add(Games.GameByPiece.FirstOrDefault(piece => piece.Value == availableGame).Key);
        });
        
        return usefulPieces;
    }
    
    private List<Games.Game> GetTeachableGames()
    {
        List<Kid> kids = _gm.Kids;
        List<Games.Game> availableGames = new List<Games.Game>();
        
        kids.ForEach(kid => 
        {
            bool[] gamesKnown = kid.GamesKnown;
            // Index i of GamesKnown is read as Games.Game value i, so the array order must match
            // that enum.
            for (int i = 0; i < gamesKnown.Length; i++)
            {
                if (!gamesKnown[i])
                    availableGames.Add((Games.Game)i);
            }
        });
        
        return availableGames;
    }
    
    private bool PlayerHasUsefulGamePiece()
    {
        // A game piece is represented by a value greater than 0 in the player inventory.
        List<GamePieces> playerGamePieceList = new List<GamePieces>();
        
        // Index i of the inventory is read as GamePieces value i; a count above zero means at
        // least one is owned.
        for (int i = 0; i < _player.GamePieces.Length; ++i)
        {
            if (_player.GamePieces[i] > 0)
                playerGamePieceList.Add((GamePieces)i);
        }
        
        // An empty inventory returns before the kid scan is done.
        if (playerGamePieceList.Count == 0)
            return false;
        
        List<GamePieces> usefulPieces = GetUsefulGamePieces();
        return playerGamePieceList.Any(gamePiece => usefulPieces.Contains(gamePiece)); ;
    }
    
    private bool PlayerCanBuyUsefulGamePiece()
    {
        List<GamePieces> usefulPieces = GetUsefulGamePieces();
        int[] stock = Singleton<StoreInventoryManager>.Instance.GetCurrentStock();
        List<GamePieces> usefulPiecesInStock = new List<GamePieces>();

        usefulPieces.ForEach(usefulPiece =>
        {
            // stock comes from GetCurrentStock, so a slot that it hides reads as zero here too.
            if (stock[(int)usefulPiece] > 0)
            {
                usefulPiecesInStock.Add(usefulPiece);
            }
        });
        
        // Get the lowest price of all valuable game pieces in stock.
        long lowestPrice = 99999999999;
        // If no useful piece is in stock, the huge starting value stays and the result is false
        // for any ordinary Money. Example: useful pieces at 50 and 30 with Money 40 gives lowest
        // 30 and true.
        usefulPiecesInStock.ForEach(piece => 
        {
            int price = Singleton<StoreInventoryManager>.Instance.GetPrice((int)piece);
            if (price < lowestPrice)
                lowestPrice = Convert.ToInt64(Mathf.FloorToInt(price)); 
        });

        return (_player.Money >= lowestPrice);
    }
    
    private bool PlayerCanBuyAnyPiece()
    {
        int[] stock = Singleton<StoreInventoryManager>.Instance.GetCurrentStock();
        
        long lowestPrice = 99999999999;
        // This applies the same lowest-price rule to every stocked index, and passes the index
        // straight to GetPrice.
        Enumerable.Range(0, stock.Length).Where(piece => stock[piece] > 0).ToList().ForEach(piece => 
        {
            int price = Singleton<StoreInventoryManager>.Instance.GetPrice(piece);
            if (price < lowestPrice)
                lowestPrice = Convert.ToInt64(Mathf.FloorToInt(price));
        });

        return (_player.Money >= lowestPrice);
    }

    /* EVENTS */
    
    private void OnTurnEndEvent()
    {
	    // The day argument only matches UpdateStuck's signature, and UpdateStuck doesn't use it.
	    UpdateStuck(_player.CurrentDay);
    }
    
    private void UpdateStuck(int whichDay)
    {
        // Called from EventManager.DayStartEvent.
        PlayerIsStuck = PlayerStuck();
    }
}
