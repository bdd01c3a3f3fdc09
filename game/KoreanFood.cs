/*
 * Food that costs Finn 25 percent HP and heals others 25 percent, refusing them at full health.
 */
using System;

[Serializable]
public class KoreanFood : IEatable
{
    public KoreanFood()
    {
    }

    public virtual bool Consume()
    {
        bool consumed;
        // The Finn check comes first, so the full-health refusal never applies to Finn.
        if (PlayerController.GetPlayerRef().IsFinn())
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(-25);
            consumed = true;
        }
        else if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            consumed = false;
        }
        else
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(25);
            consumed = true;
        }
        return consumed;
    }
}
