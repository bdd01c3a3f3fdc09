using UnityEngine;

public class Utils {
	/// <summary>
	/// Both bounds included: randomInt(0, 2) gives 0, 1 or 2.
	/// </summary>
	public static int randomInt(int min, int max){
		return Random.Range(min, max + 1);
	}
}
