/*
 * Runs a quest-giving NPC: when the player comes near, it offers a dialog, and accepting it starts
 * counting kills per enemy type or counts of other actions. Other code reports events through the
 * static Get() instance via ReportEnemy, DidEnemy and DidSomething, and the last two re-run
 * CheckObjective. When the objective is met, QuestCompleted marks the quest COMPLETE and re-enters
 * Interacting, which grants experience, spawns treasure at the player and launches reward pages
 * that Update glides outward until they can be picked up. The counter arrays are indexed by enum
 * values, so the enums' numeric layout must fit the array sizes.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class KeyPerNPC : Interactuable
{
    /// <summary>
    /// Position i maps to enemy subtype value i + 2; matching is by substring in this order, so an
    /// earlier name wins when several occur in one enemy name.
    /// </summary>
    private string[] enemiesNames = new string[] {"Brain", "Door", "Flamin", "Ghost", "Gnome", "Iron", "Mimic", "Ogre", "Penny", "Pig", "Squirrel", "Tree", "Wolf"};
    public QuestObjectiveType questObjective = 0;
    public QuestObjectiveSubType objectiveTypeOfEnemies = 0;
    public int objectiveAmmount = 0;
    public string questBeginDialog = string.Empty;
    public string questProgressText = string.Empty;
    public TreasureDrop[] treasureReward = null;
    public UnityEngine.GameObject[] pagesReward = null;
    public int experienceReward = 0;
    public bool MELLETIX_IGNORA_DE_ACA_PARA_ABAJO = true;
    /// <summary>
    /// Enemies of each subtype registered through ReportEnemy, indexed by subtype value; allocated
    /// with 15 slots in Start.
    /// </summary>
    public int[] enemiesTotalOf = null;
    /// <summary>
    /// Kills per subtype, with the same indexing as enemiesTotalOf; incremented by DidEnemy.
    /// </summary>
    public int[] enemiesKilledOf = null;
    /// <summary>
    /// Counts of non-enemy objectives, indexed by QuestObjectiveType value; allocated with 6 slots
    /// in Start.
    /// </summary>
    public int[] actions = null;
    public QuestState questState;
    /// <summary>
    /// Reward pages spawned by dropItems, paired by index with the targets Update moves them
    /// toward.
    /// </summary>
    private UnityEngine.GameObject[] scrollTraveling = null;
    private UnityEngine.Vector3[] scrollTravelingPosition = null;
    /// <summary>
    /// Last instance to run Start; returned by Get().
    /// </summary>
    [NonSerialized]
    private static KeyPerNPC self = null;
    private float autoInteractIn = 0.5f;
    public SoundLibrary soundOnQuestGive = SoundLibrary.None;
    public SoundLibrary soundOnQuestComplete = SoundLibrary.None;
    public SoundLibrary Finn_voiceOnQuestComplete = SoundLibrary.None;
    public SoundLibrary Jake_voiceOnQuestComplete = SoundLibrary.None;
    public bool shouldAssignQuest = true;
    /// <summary>
    /// Seconds that must pass after acceptance before Update auto-opens the offer; the current
    /// value starts equal, and the test is strictly greater, so the first offer waits only a frame.
    /// </summary>
    private float cooldownPopUp = 1f;
    private float cooldownPopUpCurrent = 1f;

    public static KeyPerNPC Get()
    {
        if (self == null)
            return null;
        // Unity's overloaded null comparison treats a destroyed object as null, so a leftover
        // reference to a destroyed NPC yields null.
        return self.gameObject != null ? KeyPerNPC.self : null;
    }

    public override void Start()
    {
        base.Start();
        // Sound settings are copied from the prototype PrefabSndSet associates with this object,
        // overriding this instance's own values.
        GameObject proto = PrefabSndSet.Get().GetProto(this.gameObject);
        if ((bool)proto)
        {
            KeyPerNPC protoNpc = (KeyPerNPC)proto.GetComponent(typeof(KeyPerNPC));
            this.soundOnQuestGive = protoNpc.soundOnQuestGive;
            this.soundOnQuestComplete = protoNpc.soundOnQuestComplete;
            this.Finn_voiceOnQuestComplete = protoNpc.Finn_voiceOnQuestComplete;
            this.Jake_voiceOnQuestComplete = protoNpc.Jake_voiceOnQuestComplete;
        }
        KeyPerNPC.self = this;
        // Counters are allocated, and the quest reset to NOT_STARTED, only when none exist yet;
        // otherwise preassigned progress is kept.
        if (Boo.Lang.Runtime.RuntimeServices.op_Equality(enemiesKilledOf, null) || this.enemiesTotalOf.Length == 0)
        {
            // 15 slots cover subtype values 0 to 14; the named enemies use 2 to 14.
            this.enemiesTotalOf = (int[])Array.CreateInstance(typeof(int), 0 + 15);
            this.enemiesKilledOf = (int[])Array.CreateInstance(typeof(int), 0 + 15);
            this.actions = (int[])Array.CreateInstance(typeof(int), 6);
            this.questState = QuestState.NOT_STARTED;
        }
        // A capsule collider is added on each Start, centred 0.46 units up.
        CapsuleCollider capsule = (CapsuleCollider)this.gameObject.AddComponent(typeof(CapsuleCollider));
        Vector3 center = capsule.center;
        center.y = 0.46f;
        capsule.center = center;
    }

    public override void Update()
    {
        base.Update();
        // Nothing runs while the loading screen is enabled or before the GUI refresher exists.
        if (ULoaderScreen.Get() != null && ULoaderScreen.Get().enabled || GUIRefresh.Get() == null)
            return;
        this.cooldownPopUpCurrent += Time.deltaTime;
        // Auto-offer needs all four: quest not started, player within 2 units, no popup open,
        // cooldown elapsed.
        if (this.questState == QuestState.NOT_STARTED && EntityManager.getManager().PlayerIsInRange3D(this.transform.position, 2f) && !UPopChoice.Get().IsActive() && this.cooldownPopUpCurrent > this.cooldownPopUp)
            this.Interacting();
        if (this.scrollTraveling == null)
            return;
        for (int index = 0; index < this.scrollTraveling.Length; ++index)
        {
            GameObject page = this.scrollTraveling[index];
            if (page != null)
            {
                // Exponential ease: each frame covers deltaTime × 6 of the remaining distance,
                // about 10% per frame at 60 fps.
                page.transform.position = UnityEngine.Vector3.Lerp(page.transform.position, this.scrollTravelingPosition[index], Time.deltaTime * 6f);
                // Only horizontal distance is tested; within 0.1 units the page becomes
                // collectable.
                if ((new Vector2(page.transform.position.x, page.transform.position.z) - new Vector2(this.scrollTravelingPosition[index].x, this.scrollTravelingPosition[index].z)).magnitude < 0.1f)
                    page.GetComponent<WorldItem>().pickUpDisabled = false;
            }
        }
    }

    public virtual string GetQuestText()
    {
        // Outside STARTED the text is a single space.
        return this.questState != QuestState.STARTED ? " " : this.questProgressText + this.GetQuestProgress();
    }

    public virtual string GetQuestProgress()
    {
        string str;
        if (this.questObjective == QuestObjectiveType.ENEMIES)
        {
            if (this.objectiveTypeOfEnemies == QuestObjectiveSubType.ALL)
            {
                int total = 0;
                int killed = 0;
                // ALL sums every named subtype, 2 to 14; e.g. 3 of 5 reported wolves and 1 of 2
                // ogres gives (4/7).
                for (int index = 2; index < 15; ++index)
                {
                    killed += this.enemiesKilledOf[index];
                    total += this.enemiesTotalOf[index];
                }
                str = "(" + killed + "/" + total + ")";
            }
            else
                str = "(" + this.enemiesKilledOf[0 + (int)this.objectiveTypeOfEnemies] + "/" + objectiveAmmount + ")";
        }
        else
            str = "(" + this.actions[0 + (int)this.questObjective] + "/" + objectiveAmmount + ")";
        return str;
    }

    public virtual void ResetStats()
    {
        // Zeroes every kill, total and action counter; questState is left unchanged.
        int index1 = 0;
        while (index1 < 15)
        {
            this.enemiesKilledOf[index1] = 0;
            this.enemiesTotalOf[index1] = 0;
            ++index1;
        }
        int index2 = 0;
        while (index2 < 6)
        {
            this.actions[index2] = 0;
            ++index2;
        }
    }

    public override void Interacting()
    {
        base.Interacting();
        // In these states a met objective completes the quest, which re-enters this method and
        // pays out; otherwise the offer dialog is shown again, and accepting calls QuestAccepted.
        if (this.questState == QuestState.NOT_STARTED || this.questState == QuestState.STARTED || this.questState == QuestState.DIALOG)
        {
            if (this.CheckObjective())
                return;
            UPopChoice.Get().Show(this.questBeginDialog, new CallableAction(this.QuestAccepted), true);
        }
        else
        {
            // Rewards are paid only from COMPLETE; switching to ENDED makes any later call return
            // here without paying again.
            if (this.questState != QuestState.COMPLETE)
                return;
            this.questState = QuestState.ENDED;
            this.interactionEnabled = false;
            GUIRefresh.Get().ShowScrollTitle("Quest complete!");
            PlayerController.GetPlayerEntity().DropLevelUpFeedback();
            PlayerController.GetPlayerEntity().AddExperience(this.experienceReward);
            this.dropItems();
            this.dropTreasure();
        }
    }

    public virtual void dropTreasure()
    {
        for (int index = 0; index < treasureReward.Length; ++index)
        {
            // UnityEngine.Random.Range with ints excludes the maximum, so a range of 2 to 4 spawns
            // 2 or 3 pieces.
            int count = UnityEngine.Random.Range(this.treasureReward[index].ammountMin, this.treasureReward[index].ammountMax);
            // The treasure type value indexes EntityManager.treasurePrefabs; each piece spawns at
            // the player's position.
            for (int i = 0; i < count; ++i)
                UnityEngine.Object.Instantiate(EntityManager.getManager().treasurePrefabs[0 + (int)this.treasureReward[index].treasureType], PlayerController.GetPlayerEntity().transform.position, Quaternion.identity);
        }
    }

    public virtual void dropItems()
    {
        this.scrollTraveling = (GameObject[])Array.CreateInstance(typeof(GameObject), pagesReward.Length);
        this.scrollTravelingPosition = (Vector3[])Array.CreateInstance(typeof(Vector3), pagesReward.Length);
        for (int index = 0; index < UnityScript.Lang.Extensions.get_length(pagesReward); ++index)
        {
            // Pages fan out 25 degrees apart on the XZ plane, offset by 130 degrees and turned
            // with the player's yaw, one unit from the player; e.g. index 0 at yaw 0 gives (cos
            // −130°, 0, sin −130°) ≈ (−0.64, 0, −0.77).
            Vector3 direction = new Vector3(Mathf.Cos((float)(index * 25.0 - 130.0 - PlayerController.GetPlayerEntity().transform.eulerAngles.y) * (Mathf.PI / 180f)), 0, Mathf.Sin((float)(index * 25.0 - 130.0 - PlayerController.GetPlayerEntity().transform.eulerAngles.y) * (Mathf.PI / 180f)));
            this.scrollTraveling[index] = (GameObject)UnityEngine.Object.Instantiate(this.pagesReward[index], PlayerController.GetPlayerEntity().transform.position, Quaternion.identity);
            // The spawned copy is given the prefab's item reference explicitly.
            this.scrollTraveling[index].GetComponent<WorldItem>().item = this.pagesReward[index].GetComponent<WorldItem>().item;
            Transform pageTransform = this.scrollTraveling[index].transform;
            Vector3 position = this.scrollTraveling[index].transform.position;
            // Pages start at height 1 while the target keeps the player's height, so Update also
            // moves them vertically.
            position.y = 1f;
            pageTransform.position = position;
            Vector3 target = PlayerController.GetPlayerEntity().transform.position + direction;
            this.scrollTravelingPosition[index] = target;
        }
    }

    public virtual void QuestAccepted()
    {
        AudioManager.Get().playSound3D(PlayerController.getPlayer(), this.soundOnQuestGive);
        // With shouldAssignQuest false nothing is tracked, since CheckObjective acts only in
        // STARTED.
        this.questState = !this.shouldAssignQuest ? QuestState.DIALOG : QuestState.STARTED;
        // Restarting the cooldown holds off the Update auto-offer for cooldownPopUp seconds.
        this.cooldownPopUpCurrent = 0.0f;
    }

    public virtual void QuestCompleted()
    {
        AudioManager.Get().playSound3D(PlayerController.getPlayer(), this.soundOnQuestComplete);
        // IsFinn() selects which of the two completion voices plays.
        AudioManager.Get().playSound3D(PlayerController.getPlayer(), !PlayerController.GetPlayerRef().IsFinn() ? this.Jake_voiceOnQuestComplete : this.Finn_voiceOnQuestComplete);
        this.questState = QuestState.COMPLETE;
        // Interaction is re-enabled before re-entering Interacting, which takes the COMPLETE
        // branch to hand out rewards.
        this.interactionEnabled = true;
        this.Interacting();
    }

    public virtual bool CheckObjective()
    {
        if (this.questState == QuestState.STARTED)
        {
            if (this.questObjective == QuestObjectiveType.ENEMIES)
            {
                if (this.objectiveTypeOfEnemies == QuestObjectiveSubType.ALL)
                {
                    bool allKilled = true;
                    // Every named subtype must reach its reported total; with nothing reported all
                    // totals are 0, so the check passes at once.
                    for (int index = 2; index < 15; ++index)
                    {
                        if (this.enemiesKilledOf[index] < this.enemiesTotalOf[index])
                        {
                            allKilled = false;
                            break;
                        }
                    }
                    if (allKilled)
                    {
                        this.QuestCompleted();
                        return true;
                    }
                }
                else if (this.enemiesKilledOf[0 + (int)this.objectiveTypeOfEnemies] >= this.objectiveAmmount)
                {
                    this.QuestCompleted();
                    return true;
                }
            }
            else if (this.actions[0 + (int)this.questObjective] >= this.objectiveAmmount)
            {
                this.QuestCompleted();
                return true;
            }
        }
        // True only when this call completed the quest.
        return false;
    }

    public virtual void DidSomething(QuestObjectiveType what)
    {
        // The objective's enum value is the actions index directly, so it must be below 6.
        this.actions[0 + (int)what] = this.actions[0 + (int)what] + 1;
        this.CheckObjective();
    }

    public virtual QuestObjectiveSubType GetEnemySubType(string enemyName)
    {
        // Case-sensitive substring test in array order; e.g. "Wolf_03" matches index 12, subtype
        // value 14.
        for (int index = 0; index < enemiesNames.Length; ++index)
        {
            if (enemyName.Contains(this.enemiesNames[index]))
                return (QuestObjectiveSubType)(index + 2);
        }
        return QuestObjectiveSubType.NONE;
    }

    public virtual void DidEnemy(string enemyName)
    {
        QuestObjectiveSubType subType = this.GetEnemySubType(enemyName);
        // Kills count even for enemies never registered through ReportEnemy.
        this.enemiesKilledOf[0 + (int)subType] = this.enemiesKilledOf[0 + (int)subType] + 1;
        this.CheckObjective();
    }

    public virtual void ReportEnemy(string enemyName)
    {
        QuestObjectiveSubType subType = this.GetEnemySubType(enemyName);
        // Unrecognised enemies are not added to any total.
        if (subType == QuestObjectiveSubType.NONE)
            return;
        int index = 0 + (int)subType;
        this.enemiesTotalOf[index] = this.enemiesTotalOf[index] + 1;
    }

    /// <summary>
    /// Adapts a plain Action to Boo's ICallable for UPopChoice.Show; Call ignores its arguments and
    /// returns null.
    /// </summary>
    private sealed class CallableAction : Boo.Lang.ICallable
    {
        private readonly Action action;

        public CallableAction(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            this.action();
            return null;
        }
    }
}
