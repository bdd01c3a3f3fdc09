/*
 * Eating it passes -30 to the player's percentage HP change and always returns true.
 */
using System;

[Serializable]
public class ChewedGnomeFood : IEatable
{
    public ChewedGnomeFood()
    {
    }

    public virtual bool Consume()
    {
        PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(-30);
        return true;
    }
}
