/*
 * Holds one object per achievement in serialized fields and exposes a static handle so that game
 * code can report events through GetInstance. Each Trigger method forwards its event, with any
 * value it carries, to the matching achievement. The methods for expansion achievements first
 * check ProjectManager's flag for the first or second expansion. Update forwards a per-frame tick
 * to the timed achievement. GetRecord and SetRecord copy every unlocked flag, plus the progress
 * fields listed there, to and from an AchievementsRecord, so saving and loading pass through this
 * component rather than through the achievement objects.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// Scene component that owns one instance of every achievement and routes game events to it; the
/// achievements themselves are plain serialized objects.
/// </summary>
[System.Serializable]
public class AchievementController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Each field below is one achievement object. The Trigger methods and both record methods use
    /// these fields directly, so a null field makes those calls throw a NullReferenceException.
    /// </summary>
    public AchievementClassAct classAct;
    public AchievementGenderNeutral genderNeutral;
    public AchievementGoldMiner goldMiner;
    public AchievementGoblinVanquisher goblinVanquisher;
    public AchievementPWn3d pWn3d;
    public AchievementCouchPotatoe couchPotatoe;
    public AchievementSpeedyMcSpeeder speedyMcSpeeder;
    public AchievementLevelUp levelUp;
    public AchievementPowerpuffGamer powerpuffGamer;
    public AchievementGenerous generous;
    public AchievementAndThenThereWereNone andThenThereWereNone;
    public AchievementBossman bossman;
    public AchievementTotallyWorthit totallyWorthit;
    public AchievementTheBiggerTheyAre theBiggerTheyAre;
    public AchievementDoWant doWant;
    public AchievementHarHar harHar;
    public AchievementJackOfAllTrades jackOfAllTrades;
    public AchievementThisWasATriumph thisWasATriumph;
    public AchievementItsLikeDonkeyKong itsLikeDonkeyKong;
    public AchievementBully bully;
    public AchievementSilentDungeon silentDungeon;
    public AchievementBurningMana burningMana;
    public AchievementFallOfTheElders fallOfTheElders;
    /// <summary>
    /// Shared handle written by CreateInstance and read by GetInstance. Because it is static, there
    /// is one value for all controllers, not one per component.
    /// </summary>
    [System.NonSerialized]
    private static AchievementController instance;
    /// <summary>
    /// Start runs once, before this component's first Update, and registers the component so that
    /// events reported through GetInstance reach it.
    /// </summary>
    public virtual void Start()
    {
        CreateInstance(this);
    }
    /// <summary>
    /// Only this achievement is driven by the frame loop; every other achievement changes only when
    /// its Trigger method is called.
    /// </summary>
    public virtual void Update()
    {
        UpdateSpeedyMcSpeeder();
    }
    /// <summary>
    /// Whichever controller ran Start last becomes the shared instance, so a second controller in a
    /// scene replaces the first.
    /// </summary>
    public static void CreateInstance(AchievementController newInstance)
    {
        instance = newInstance;
    }
    /// <summary>
    /// Returns null until some controller's Start has run, so callers during early Awake calls get
    /// nothing.
    /// </summary>
    public static AchievementController GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// Maps the player's class to the matching flag; any other value sets nothing. Always returns
    /// false, whatever happened.
    /// </summary>
    public virtual bool TriggerClassAct(int playerSubSubType)
    {
        if (playerSubSubType == EntityTypes.PLAYER_SUBSUBTYPE_KNIGHT)
        {
            classAct.TriggerFromClassKnight();
        }
        else if (playerSubSubType == EntityTypes.PLAYER_SUBSUBTYPE_ROGUE)
        {
            // The rogue subtype sets the flag that the achievement and the record call thug, and
            // PLAYER_SUBSUBTYPE_MAGUE sets the sorcerer flag, so the three saved flags do not
            // share the subtype constants' names.
            classAct.TriggerFromClassThug();
        }
        else if (playerSubSubType == EntityTypes.PLAYER_SUBSUBTYPE_MAGUE)
        {
            classAct.TriggerFromClassSorcerer();
        }
        return false;
    }
    /// <summary>
    /// Any value other than the male companion subtype counts as a female win, including unexpected
    /// ones.
    /// </summary>
    public virtual bool TriggerGenderNeutral(int playerSubType)
    {
        // The log is written on every call, before the subtype check, so each win report appears
        // in the Unity console whichever branch runs.
        Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("TriggerGenderNeutral ", playerSubType));
        if (playerSubType == EntityTypes.COMPANION_SUBTYPE_MALE)
        {
            genderNeutral.TriggerFromMaleWins();
        }
        else
        {
            genderNeutral.TriggerFromFemaleWins();
        }
        return false;
    }
    /// <summary>
    /// The gold value is forwarded unchanged. The record saves only goldMiner's unlocked flag, so
    /// no gold progress is stored by this controller.
    /// </summary>
    public virtual void TriggerGoldMiner(int currentGold)
    {
        goldMiner.Trigger(currentGold);
    }
    public virtual void TriggerGoblinVanquisher()
    {
        // Takes no count; goblinVanquisher's goblinsKilledCurrent is saved in the record, so its
        // progress survives a save and load.
        goblinVanquisher.Trigger();
    }
    public virtual void TriggerPWn3d()
    {
        pWn3d.Trigger();
    }
    public virtual void TriggerCouchPotatoe()
    {
        couchPotatoe.Trigger();
    }
    /// <summary>
    /// Counts down the kill window, so it must be called every frame for the window to expire.
    /// </summary>
    public virtual void UpdateSpeedyMcSpeeder()
    {
        speedyMcSpeeder.Update();
    }
    public virtual void TriggerSpeedyMcSpeeder()
    {
        // Only speedyMcSpeeder's unlocked flag is saved, so any state that its Update and Trigger
        // build up is not carried through GetRecord and SetRecord.
        speedyMcSpeeder.Trigger();
    }
    public virtual void TriggerLevelUp(int levelCurrent)
    {
        // Like gold, the level is passed through as given, and only the unlocked flag is saved.
        levelUp.Trigger(levelCurrent);
    }
    public virtual void TriggerPowerpuffGamer(Spell[] powers)
    {
        // The spell array is handed over as it is, with no null or length check at this level.
        powerpuffGamer.Trigger(powers);
    }
    public virtual void TriggerGenerous()
    {
        generous.Trigger();
    }
    public virtual void TriggerAndThenThereWereNone(int killsAtTheSameTime)
    {
        // The count is forwarded once per call. Only the unlocked flag is saved, so no count from
        // this achievement is carried through the record.
        andThenThereWereNone.Trigger(killsAtTheSameTime);
    }
    public virtual void TriggerBossman()
    {
        bossman.Trigger();
    }
    public virtual void TriggerTotallyWorthit(int newPointsAssigned)
    {
        // Unlike gold and level, this achievement's pointsAssignedCurrent is saved, so its
        // progress survives a reload.
        totallyWorthit.Trigger(newPointsAssigned);
    }
    /// <summary>
    /// Expansion achievements are ignored entirely when the content is not owned: no progress is
    /// counted, not just no unlock.
    /// </summary>
    public virtual void TriggerTheBiggerTheyAre()
    {
        // ProjectManager.Get() is read on every call rather than cached, so a change to the
        // ownership flag takes effect at the next event.
        if (ProjectManager.Get().expansionQuest1)
        {
            theBiggerTheyAre.Trigger();
        }
    }
    public virtual void TriggerDoWant()
    {
        if (ProjectManager.Get().expansionQuest1)
        {
            doWant.Trigger();
        }
    }
    public virtual void TriggerHarHar()
    {
        if (ProjectManager.Get().expansionQuest1)
        {
            harHar.Trigger();
        }
    }
    public virtual void TriggerJackOfAllTrades(int str, int mag, int ran)
    {
        // All three attribute values travel in one call, and the record keeps a separate current
        // value for each of them.
        if (ProjectManager.Get().expansionQuest1)
        {
            jackOfAllTrades.Trigger(str, mag, ran);
        }
    }
    public virtual void TriggerThisWasATriumph()
    {
        if (ProjectManager.Get().expansionQuest1)
        {
            thisWasATriumph.Trigger();
        }
    }
    /// <summary>
    /// Same gate as above, but on the second expansion.
    /// </summary>
    public virtual void TriggerItsLikeDonkeyKong()
    {
        if (ProjectManager.Get().expansionQuest2)
        {
            itsLikeDonkeyKong.Trigger();
        }
    }
    public virtual void TriggerBully()
    {
        if (ProjectManager.Get().expansionQuest2)
        {
            bully.Trigger();
        }
    }
    public virtual void TriggerSilentDungeon()
    {
        // For this achievement only the unlocked flag is saved; no progress field is copied for
        // it.
        if (ProjectManager.Get().expansionQuest2)
        {
            silentDungeon.Trigger();
        }
    }
    public virtual void TriggerBurningMana()
    {
        if (ProjectManager.Get().expansionQuest2)
        {
            burningMana.Trigger();
        }
    }
    /// <summary>
    /// Both flags may be passed in one call; each is remembered separately until both are set.
    /// </summary>
    public virtual void TriggerFallOfTheElders(bool serpent, bool dragon)
    {
        if (ProjectManager.Get().expansionQuest2)
        {
            // Both kill flags are saved as separate record fields, so a partial result survives a
            // reload.
            fallOfTheElders.Trigger(serpent, dragon);
        }
    }
    /// <summary>
    /// Snapshot for saving. Thresholds, ids and names are not saved, so they always come from the
    /// scene's serialized values.
    /// </summary>
    public virtual AchievementsRecord GetRecord()
    {
        // A new record is built on each call and filled one field at a time. Achievements with no
        // progress field here, such as speedyMcSpeeder, levelUp and powerpuffGamer, contribute
        // only their unlocked flag.
        AchievementsRecord record = new AchievementsRecord();
        record.classActUnlocked = classAct.unlocked;
        record.classActKnightPlayed = classAct.knightPlayed;
        record.classActThugPlayed = classAct.thugPlayed;
        record.classActSorcererPlayed = classAct.sorcererPlayed;
        record.genderNeutralUnlocked = genderNeutral.unlocked;
        record.genderNeutralMaleHaveWon = genderNeutral.maleHaveWon;
        record.genderNeutralFemaleHaveWon = genderNeutral.femaleHaveWon;
        record.goldMinerUnlocked = goldMiner.unlocked;
        record.goblinVanquisherunlocked = goblinVanquisher.unlocked;
        record.goblinVanquisherGoblinsKilledCurrent = goblinVanquisher.goblinsKilledCurrent;
        record.pWn3dUnlocked = pWn3d.unlocked;
        record.pWn3dDiedTimesCurrent = pWn3d.diedTimesCurrent;
        record.couchPotatoeUnlocked = couchPotatoe.unlocked;
        // The private pendingTime fraction of couchPotatoe is not copied, so less than one second
        // of play that has not yet been added is dropped when saving.
        record.couchPotatoeTimePlayingCurrent = couchPotatoe.timePlayingCurrent;
        record.speedyMcSpeederUnlocked = speedyMcSpeeder.unlocked;
        record.levelUpUnlocked = levelUp.unlocked;
        record.powerpuffGamerUnlocked = powerpuffGamer.unlocked;
        record.generousUnlocked = generous.unlocked;
        record.generousPotionsGivedCurrent = generous.potionsGivedCurrent;
        record.andThenThereWereNoneUnlocked = andThenThereWereNone.unlocked;
        record.bossmanUnlocked = bossman.unlocked;
        record.bossmanBossesKilledCurrent = bossman.bossesKilledCurrent;
        record.totallyWorthitUnlocked = totallyWorthit.unlocked;
        record.totallyWorthitCurrent = totallyWorthit.pointsAssignedCurrent;
        record.theBiggerTheyAreUnlocked = theBiggerTheyAre.unlocked;
        record.theBiggerTheyAreCurrent = theBiggerTheyAre.swampTrollsKilledCurrent;
        record.doWantUnlocked = doWant.unlocked;
        record.doWantCurrent = doWant.itemsBoughtCurrent;
        record.harHarUnlocked = harHar.unlocked;
        record.harHarCurrent = harHar.chestOpenedCurrent;
        record.jackOfAllTradesUnlocked = jackOfAllTrades.unlocked;
        record.jackOfAllTradesStrengthCurrent = jackOfAllTrades.attrStrengthCurrent;
        record.jackOfAllTradesMagicCurrent = jackOfAllTrades.attrMagicCurrent;
        record.jackOfAllTradesRangeCurrent = jackOfAllTrades.attrRangeCurrent;
        record.thisWasATriumphUnlocked = thisWasATriumph.unlocked;
        record.thisWasATriumphCurrent = thisWasATriumph.portalsTraveledCurrent;
        record.itsLikeDonkeyKongUnlocked = itsLikeDonkeyKong.unlocked;
        record.itsLikeDonkeyKongCurrent = itsLikeDonkeyKong.barrelsDestroyedCurrent;
        record.bullyUnlocked = bully.unlocked;
        record.bullyCurrent = bully.hitsCurrent;
        record.silentDungeonUnlocked = silentDungeon.unlocked;
        record.burningManaUnlocked = burningMana.unlocked;
        record.burningManaCurrent = burningMana.powersCastedCurrent;
        record.fallOfTheEldersUnlocked = fallOfTheElders.unlocked;
        record.fallOfTheEldersSerpent = fallOfTheElders.nightstalkingSerpentKilled;
        record.fallOfTheEldersDragon = fallOfTheElders.habaneroDragonKilled;
        return record;
    }
    /// <summary>
    /// Restoring overwrites progress directly and never calls Unlock, so no popup or stat is sent
    /// for achievements already earned.
    /// </summary>
    public virtual void SetRecord(AchievementsRecord record)
    {
        // Fields are assigned in the same order that GetRecord reads them. Adding an achievement
        // means extending both methods and AchievementsRecord; otherwise its progress will not
        // survive a save and load.
        classAct.unlocked = record.classActUnlocked;
        classAct.knightPlayed = record.classActKnightPlayed;
        classAct.thugPlayed = record.classActThugPlayed;
        classAct.sorcererPlayed = record.classActSorcererPlayed;
        genderNeutral.unlocked = record.genderNeutralUnlocked;
        genderNeutral.maleHaveWon = record.genderNeutralMaleHaveWon;
        genderNeutral.femaleHaveWon = record.genderNeutralFemaleHaveWon;
        goldMiner.unlocked = record.goldMinerUnlocked;
        goblinVanquisher.unlocked = record.goblinVanquisherunlocked;
        // No Trigger runs here. A saved counter that already meets its threshold, but whose
        // unlocked flag is false, stays locked at least until that achievement's next Trigger.
        goblinVanquisher.goblinsKilledCurrent = record.goblinVanquisherGoblinsKilledCurrent;
        pWn3d.unlocked = record.pWn3dUnlocked;
        pWn3d.diedTimesCurrent = record.pWn3dDiedTimesCurrent;
        couchPotatoe.unlocked = record.couchPotatoeUnlocked;
        // pendingTime is left untouched, so any fraction gathered before the load is added on top
        // of the restored total.
        couchPotatoe.timePlayingCurrent = record.couchPotatoeTimePlayingCurrent;
        speedyMcSpeeder.unlocked = record.speedyMcSpeederUnlocked;
        levelUp.unlocked = record.levelUpUnlocked;
        powerpuffGamer.unlocked = record.powerpuffGamerUnlocked;
        generous.unlocked = record.generousUnlocked;
        generous.potionsGivedCurrent = record.generousPotionsGivedCurrent;
        andThenThereWereNone.unlocked = record.andThenThereWereNoneUnlocked;
        bossman.unlocked = record.bossmanUnlocked;
        bossman.bossesKilledCurrent = record.bossmanBossesKilledCurrent;
        totallyWorthit.unlocked = record.totallyWorthitUnlocked;
        totallyWorthit.pointsAssignedCurrent = record.totallyWorthitCurrent;
        theBiggerTheyAre.unlocked = record.theBiggerTheyAreUnlocked;
        theBiggerTheyAre.swampTrollsKilledCurrent = record.theBiggerTheyAreCurrent;
        doWant.unlocked = record.doWantUnlocked;
        doWant.itemsBoughtCurrent = record.doWantCurrent;
        harHar.unlocked = record.harHarUnlocked;
        harHar.chestOpenedCurrent = record.harHarCurrent;
        jackOfAllTrades.unlocked = record.jackOfAllTradesUnlocked;
        jackOfAllTrades.attrStrengthCurrent = record.jackOfAllTradesStrengthCurrent;
        jackOfAllTrades.attrMagicCurrent = record.jackOfAllTradesMagicCurrent;
        jackOfAllTrades.attrRangeCurrent = record.jackOfAllTradesRangeCurrent;
        thisWasATriumph.unlocked = record.thisWasATriumphUnlocked;
        thisWasATriumph.portalsTraveledCurrent = record.thisWasATriumphCurrent;
        itsLikeDonkeyKong.unlocked = record.itsLikeDonkeyKongUnlocked;
        itsLikeDonkeyKong.barrelsDestroyedCurrent = record.itsLikeDonkeyKongCurrent;
        bully.unlocked = record.bullyUnlocked;
        bully.hitsCurrent = record.bullyCurrent;
        silentDungeon.unlocked = record.silentDungeonUnlocked;
        burningMana.unlocked = record.burningManaUnlocked;
        burningMana.powersCastedCurrent = record.burningManaCurrent;
        fallOfTheElders.unlocked = record.fallOfTheEldersUnlocked;
        // The two kill flags are restored independently of unlocked, so a record with one kill
        // brings back that partial progress.
        fallOfTheElders.nightstalkingSerpentKilled = record.fallOfTheEldersSerpent;
        fallOfTheElders.habaneroDragonKilled = record.fallOfTheEldersDragon;
    }
}
