/*
 * Lays out the player's game pieces as pages of six inventory buttons with previous and next
 * navigation. RefreshInventoryPages expands the per-kind counts in UserInfo.GamePieces into one
 * slot per piece, each holding the kind's index. ShowInventoryPage then pushes one page's slots
 * into the buttons through GamePieceButton.SetGamePiece. Empty slots hold -1, and an empty
 * inventory sends 99 to every button. Pages must be rebuilt before they are shown, which Start
 * does.
 */
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class InventoryView : MonoBehaviour
{
    private const int InventoryPageSize = 6;

    public Button NextPageButton;
    public Button PreviousPageButton;
    public Button[] InventoryButtons;
    public InventoryPage[] _pages;

    private int _currentPage;

    // Use this for initialization
    void Start () {
        RefreshInventoryPages();
        ShowInventoryPage(0);
    }

    /// <summary>
    /// Assumes all GamePieces &lt; 99 add up to Userinfo.CommonGamePieces. Generates Pages enough to show Userinfo.CommonGamePieces
    /// </summary>
    /// <param name="userInfo"></param>
    public void RefreshInventoryPages(UserInfo userInfo)
    {

        var gamePieces = userInfo.GamePieces;
        var itemCount = 0;
        gamePieces.ToList().ForEach(item =>itemCount += item);

        // E.g. counts {2, 0, 5} give 7 pieces and CeilToInt(7 / 6.0) = 2 pages: page 0 holds
        // 0,0,2,2,2,2 and page 1 holds 2,-1,-1,-1,-1,-1.
        var numberOfPages = Mathf.CeilToInt(itemCount / (float) InventoryPageSize);
        _pages = new InventoryPage[numberOfPages];

        // With no pieces the array is left empty, which ShowInventoryPage treats as the empty
        // inventory case.
        if (numberOfPages == 0)
            return;
            
        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].Items = new int[InventoryPageSize];
            for (int j = 0; j < _pages[i].Items.Length; j++)
            {
                // Pre-fills with -1 so slots after the last piece on the final page read as empty.
                _pages[i].Items[j] = -1;
            }
        }

        int actualPage = 0;
        int p = 0;
        var trackin = 0;

        for (int i = 0; i < gamePieces.Length; i++)
        {
            var amount = gamePieces[i];
            if (amount == 0)
                continue;

            for (int j = 0; j < amount; j++)
            {
                _pages[actualPage].Items[p] = i;
                p++;
                trackin++;
                // After the sixth slot, moves on to the next page and restarts at slot 0.
                if (p < InventoryPageSize) continue;
                   actualPage++;
                p = 0;
            }
        }
    }

    public void ShowInventoryPage(int pageNumber)
    {
        if (_pages == null || _pages.Length == 0)
        {
            // Both arrows are disabled since there is nothing to page through.
            PreviousPageButton.interactable = false;
            NextPageButton.interactable = false;

            InventoryButtons.ToList().ForEach(button =>button.GetComponent<GamePieceButton>().SetGamePiece(99));
            return;
        }

        // Needs at least six InventoryButtons, one per slot; pageNumber is not range-checked here.
        for (int i = 0; i < _pages[pageNumber].Items.Length; i++)
        {
            var item = _pages[pageNumber].Items[i];        
            InventoryButtons[i].GetComponent<GamePieceButton>().SetGamePiece(item);
        }

        _currentPage = pageNumber;

        // Enables both arrows, then disables whichever points past an end; a single page leaves
        // both disabled.
        PreviousPageButton.interactable = true;
        NextPageButton.interactable = true;

        if(_currentPage <= 0)
            PreviousPageButton.interactable = false;

        if (_currentPage >= _pages.Length - 1 || _pages.Length <= 0)
            NextPageButton.interactable = false;
    }

    /// <summary>
    /// Just uses GameManager.Instance.UserInfo
    /// </summary>
    public void RefreshInventoryPages()
    {
        RefreshInventoryPages(Singleton<GameManager>.Instance.UserInfo);
    }

    public void PreviousPage()
    {
        if (_currentPage <= 0)
            return;

        ShowInventoryPage(_currentPage - 1);
    }

    public void NextPage()
    {
        // Stops at the last page, so the index passed on is always a built page.
        if (_currentPage >= _pages.Length - 1)
            return;

        ShowInventoryPage(_currentPage + 1);
    }

    [System.Serializable]
    public struct InventoryPage
    {
        public int Page;
        public int[] Items;
    }
}
