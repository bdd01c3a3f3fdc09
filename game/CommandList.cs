/// <summary>
/// Commands a quickbar slot (UssableLink.cmd) can hold; the numbers are the codes Persistenciator
/// saves for a slot (0 the attack, 1 a spell).
/// </summary>
public static class CommandList
{
	public const int CMD_GUARD_DELIMITER = 0;
	public const int CMD_SPELL = 1;
}
