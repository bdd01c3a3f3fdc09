using UnityEngine;

/// <summary>
/// A value rolled between half of a maximum and the maximum itself, e.g. 10 gives 5 to 10.
/// </summary>
public class RangeHalf {
	public static float GetRandomVal(int max){
		return Random.Range(max * 0.5f, max);
	}
}
