/// <summary>
/// Side of the page where an unlocked achievement pops up.
/// </summary>
public enum AchievementPopupSide
{
	RIGHT,
}
