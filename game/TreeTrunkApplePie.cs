using System;

[Serializable]
public class TreeTrunkApplePie : IEatable
{
    public TreeTrunkApplePie()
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
            PlayerController.GetPlayerRef().components.AddOrSustractHPByPercentage(25);
            flag = true;
        }
        return flag;
    }
}
