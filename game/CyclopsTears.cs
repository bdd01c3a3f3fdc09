/*
 * Food that restores the player's life via ReplenishLife, refusing when health is already full.
 */
using System;

[Serializable]
public class CyclopsTears : IEatable
{
    public CyclopsTears()
    {
    }

    public virtual bool Consume()
    {
        bool consumed;
        // Returning false means the item was not used.
        if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            consumed = false;
        }
        else
        {
            // A full refill, not a percentage like the other foods.
            PlayerController.GetPlayerRef().components.ReplenishLife();
            consumed = true;
        }
        return consumed;
    }
}
