/*
 * Marker: WebBasedCharacter skips starting its object download when this is present.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebBelayer : MonoBehaviour {
	public void Start() {
		Debug.Log("ESTO JAMAS DEBIO PASAR");
	}
}
