/*
 * Serializable per-level record of quest state, objects, kill and action counters, and scroll
 * flags.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LevelData
{
    public QuestState questState;
    public Hashtable objects;
    public int[] enemiesKilledOf;
    public int[] actions;
    public bool[] scrolls;
}
