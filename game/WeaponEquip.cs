using UnityEngine;

[System.Serializable]
public class WeaponEquip : MonoBehaviour {
	
	public Weapon weapon;
}
