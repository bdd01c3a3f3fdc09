/*
 * Holds achievement progress as plain serializable fields, one group per achievement: an unlocked
 * flag plus whatever that achievement builds up across Trigger calls. It has no methods and only
 * carries values. Gold miner, level up, powerpuff gamer and the kills-at-once achievement keep
 * just their flag, because their Trigger methods judge values passed in rather than a stored
 * count.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class AchievementsRecord
{
    public bool classActUnlocked;
    public bool classActKnightPlayed;
    public bool classActThugPlayed;
    public bool classActSorcererPlayed;
    public bool genderNeutralUnlocked;
    public bool genderNeutralMaleHaveWon;
    public bool genderNeutralFemaleHaveWon;
    public bool goldMinerUnlocked;
    public bool goblinVanquisherunlocked;
    public int goblinVanquisherGoblinsKilledCurrent;
    public bool pWn3dUnlocked;
    public int pWn3dDiedTimesCurrent;
    public bool couchPotatoeUnlocked;
    public float couchPotatoeTimePlayingCurrent;
    /// <summary>
    /// Speedy McSpeeder stores only its unlocked flag. Its timer and kill count are private to the
    /// achievement, and Update resets them, so a partial run is not recorded.
    /// </summary>
    public bool speedyMcSpeederUnlocked;
    public bool levelUpUnlocked;
    public bool powerpuffGamerUnlocked;
    public bool generousUnlocked;
    public int generousPotionsGivedCurrent;
    public bool andThenThereWereNoneUnlocked;
    public bool bossmanUnlocked;
    public int bossmanBossesKilledCurrent;
    public int totallyWorthitCurrent;
    public bool totallyWorthitUnlocked;
    public int theBiggerTheyAreCurrent;
    public bool theBiggerTheyAreUnlocked;
    public int doWantCurrent;
    public bool doWantUnlocked;
    public int harHarCurrent;
    public bool harHarUnlocked;
    /// <summary>
    /// Jack of all trades needs three totals, one per attribute, because it unlocks only when each
    /// of them reaches the threshold.
    /// </summary>
    public int jackOfAllTradesStrengthCurrent;
    public int jackOfAllTradesMagicCurrent;
    public int jackOfAllTradesRangeCurrent;
    public bool jackOfAllTradesUnlocked;
    public int thisWasATriumphCurrent;
    public bool thisWasATriumphUnlocked;
    public int itsLikeDonkeyKongCurrent;
    public bool itsLikeDonkeyKongUnlocked;
    public int bullyCurrent;
    public bool bullyUnlocked;
    public bool silentDungeonUnlocked;
    public int burningManaCurrent;
    public bool burningManaUnlocked;
    public bool fallOfTheEldersSerpent;
    public bool fallOfTheEldersDragon;
    public bool fallOfTheEldersUnlocked;
}
