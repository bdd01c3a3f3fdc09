/*
 * Holds no data or behaviour, only a public parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class RichText {
	public RichText () {}
}
