/*
 * Food whose Consume heals the player by 25 percent, the same as KoreanFood for non-Finn players,
 * and refuses at full health.
 */
using System;

[Serializable]
public class TreeTrunkApplePie : IEatable
{
    public TreeTrunkApplePie()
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
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(25);
            consumed = true;
        }
        return consumed;
    }
}
