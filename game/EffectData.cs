using System;

/// <summary>
/// One effect row of the item database, its columns in the order of eEffectData. targetType is
/// read as Effect.targetSpecificType.
/// </summary>
[Serializable]
public class EffectData {
	public int targetType;
	public int entsQuant;
	public float entsQuantChances;
	public int style;
	public float arcSize;
	public int collidedType;
	public float collidedSpeed;
	public float areaRange;
	public bool areaUseCone;
	public float collidedDuration;
	public int localicedType;
	public float localicedDuration;
}
