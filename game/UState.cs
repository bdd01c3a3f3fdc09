// Static State class.
public	class	UState
{
	/// <summary>
	/// Distinct powers of two; shown code compares states only by equality.
	/// </summary>
	[System.NonSerialized] public static	int	IDLE				= 1;
	[System.NonSerialized] public static	int	HOVER				= 2;
	[System.NonSerialized] public static	int	CLICKED				= 4;
	[System.NonSerialized] public static	int	RIGHT_CLICKED		= 8;
	[System.NonSerialized] public static	int	DISABLED			= 16;
}
