/// <summary>
/// Adds only an empty Main to an object that must also carry an EntityMain.
/// </summary>
[System.Serializable]
[UnityEngine.RequireComponent(typeof(EntityMain))]
public class EntityKnockback : UnityEngine.MonoBehaviour
{
    public virtual void Main()
    {
    }
}
