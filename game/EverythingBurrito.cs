using System;

[Serializable]
public class EverythingBurrito : IEatable
{
    public EverythingBurrito()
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
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(75);
            flag = true;
        }
        return flag;
    }
}
