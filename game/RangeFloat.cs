using UnityEngine;

/// <summary>
/// A min/max pair set in the inspector; GetRandomVal picks a value between them.
/// </summary>
[System.Serializable]
public class RangeFloat {
	public float min;
	public float max;

	public virtual float GetRandomVal(){
		return Random.Range(min, max);
	}
}
