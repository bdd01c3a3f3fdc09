/*
 * Food whose Consume heals the player by 75 percent through AddOrSustractHPByPercentage, refusing
 * when health is already full.
 */
using System;

[Serializable]
public class EverythingBurrito : IEatable
{
    public EverythingBurrito()
    {
    }

    public virtual bool Consume()
    {
        bool consumed;
        if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            // Returning false leaves the item unused.
            consumed = false;
        }
        else
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(75);
            consumed = true;
        }
        return consumed;
    }
}
