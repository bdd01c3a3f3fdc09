using System;

[Serializable]
public class RoyalTart : IEatable
{
    public RoyalTart()
    {
    }

    public virtual bool Consume()
    {
        bool flag;
        if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            flag = false;
        }
        else
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(50);
            flag = true;
        }
        return flag;
    }
}
