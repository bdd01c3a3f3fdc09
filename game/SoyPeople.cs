/*
 * Eating it passes -10 to the player's percentage HP change and always returns true.
 */
using System;

[Serializable]
public class SoyPeople : IEatable
{
    public SoyPeople()
    {
    }

    public virtual bool Consume()
    {
        PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(-10);
        return true;
    }
}
