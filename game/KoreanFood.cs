using System;

[Serializable]
public class KoreanFood : IEatable
{
    public KoreanFood()
    {
    }

    public virtual bool Consume()
    {
        bool flag;
        if (PlayerController.GetPlayerRef().IsFinn())
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(-25);
            flag = true;
        }
        else if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            flag = false;
        }
        else
        {
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(25);
            flag = true;
        }
        return flag;
    }
}
