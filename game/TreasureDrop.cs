/// <summary>
/// A serializable record pairing a treasure type with a minimum and maximum amount.
/// </summary>
[System.Serializable]
public class TreasureDrop
{
    public TreasureType treasureType;
    public int ammountMin;
    public int ammountMax;
}
