using System;

/// <summary>
/// A floating text box of the GUI (the quest dialogue box is one); its look comes from its prefab.
/// </summary>
[Serializable]
public class UToolTip : USprite
{
}
