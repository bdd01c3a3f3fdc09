/*
 * Serializable record of saved quest progress: script and last quest IDs with their data arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveQuestData
{
    public int scriptId;
    public int lastQuestId;
    public int[] lastQuestData;
    public int[] lastQuestKillData;

    public SaveQuestData() { }
}
