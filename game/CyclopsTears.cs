using System;

[Serializable]
public class CyclopsTears : IEatable
{
    public CyclopsTears()
    {
    }

    public virtual bool Consume()
    {
        bool flag;
        // Returning false means the item was not used.
        if (PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
        {
            flag = false;
        }
        else
        {
            PlayerController.GetPlayerRef().components.ReplenishLife();
            flag = true;
        }
        return flag;
    }
}
