/*
 * Holds store data loaded through MonoJson: six int arrays, a price list and a price range.
 */
using PrototypingKit.UnityJSON;

[System.Serializable]
public class StoreInfo : MonoJson<StoreInfo>
{
    public int[] One, Two, Three, Four, Five, Six;
    public int[] Prices;
    public int MinimumPrice, MaximumPrice;

}
