/*
 * Eating it passes -25 to the player's percentage HP change and always returns true.
 */
using System;

[Serializable]
public class CrystalApple : IEatable
{
    public CrystalApple()
    {
    }

    public virtual bool Consume()
    {
        PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(-25);
        return true;
    }
}
