/*
 * Singleton holder with no behaviour of its own; Get returns the instance set in Awake, or null
 * before any Awake runs.
 */
using UnityEngine;

[System.Serializable]
public class LocalAssets : MonoBehaviour {

	// Singleton Instance
	[System.NonSerialized]
	private static LocalAssets self;
	
	public static LocalAssets Get() {
		return self;
	}

	public virtual void Awake () {
		self = this;
	}

	public virtual void Update () {
	
	}

	public virtual void Main () {
	}

}
