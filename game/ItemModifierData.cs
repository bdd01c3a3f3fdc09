/*
 * Serializable plain data record: modifier type, two chances, min–max range, duration.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemModifierData
{
    public float chance;
    public float effectChance;

    public ModifierType type;

    public float min;
    public float max;

    public float duration;
}
