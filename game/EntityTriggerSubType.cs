/*
 * A plain serializable pair of numbers, used as the entries of enemiesToAvoidOnWakeup.
 */
using UnityEngine;

[System.Serializable]
public class EntityTriggerSubType {
	public int subType;
	public int subSubType;
}
