/*
 * Food whose Consume heals the player by 50 percent, returning false and leaving it unused when
 * health is already full.
 */
using System;

[Serializable]
public class RoyalTart : IEatable
{
    public RoyalTart()
    {
    }

    public virtual bool Consume()
    {
        bool consumed;
        if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            consumed = false;
        }
        else
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(50);
            consumed = true;
        }
        return consumed;
    }
}
