/*
 * Defines a small scripting model in which a level holds triggers, and each trigger pairs a list
 * of conditions with a list of events. Processing a level evaluates every trigger in array order.
 * A trigger fires its events only when all of its conditions report true; they are checked in
 * order, stopping at the first false one. Concrete conditions and events subclass nCondition and
 * nEvent and override check or justDoIt, and a level subclass such as nQuest00 builds its trigger
 * table in its constructor. The state that triggers test or change is named by the integer ids and
 * map types passed to these constructors.
 */
using UnityEngine;

class ScriptMe2punto0
{
    /// <summary>
    /// Names the comparison nConditionCompareVariable is built with; nQuest00 uses only EQUAL and
    /// LESS_THAN.
    /// </summary>
    public enum eComparationType { EQUAL, NOT, LESS_THAN, MORE_THAN, };
    /// <summary>
    /// VILLAGE is pinned to 0 and the rest count up from it, so SWAMP is 4 and NEWPORT is 6 when
    /// cast to int.
    /// </summary>
    public enum ScriptMapType { VILLAGE = 0, CRYPT, LAVA, ICE, SWAMP, NOSE, NEWPORT, };

    /// <summary>
    /// Base condition whose check returns false, so a subclass that does not override it blocks any
    /// trigger it is placed in.
    /// </summary>
    public class nCondition
    {
        public virtual bool check()
        {
            return false;
        }
    };

    /// <summary>
    /// Base event whose justDoIt does nothing unless a subclass overrides it.
    /// </summary>
    public class nEvent
    {
        public virtual void justDoIt()
        {
        }
    };

    public class nTrigger
    {
        /// <summary>
        /// Both arrays are kept as the references passed in, so later changes the caller makes to
        /// their elements are seen by process.
        /// </summary>
        protected nCondition[] conditions;
        protected nEvent[] events;

        public nTrigger(nCondition[] conditions, nEvent[] events)
        {
            this.conditions = conditions;
            this.events = events;
        }

        public void process()
        {
            int i;
            // The empty loop body moves i past each condition whose check is true and stops at the
            // first false one, so later conditions are not called. For example, with three
            // conditions where the second returns false, i stops at 1 and the third check never
            // runs.
            for (i = 0; i < conditions.Length && conditions[i].check();i++) ;
            // i reaches conditions.Length only when every check passed. An empty conditions array
            // gives i == 0 == Length, so its events run on every call.
            if (i == conditions.Length)
            {
                // Events run in array order, which matters when one depends on another; in
                // nQuest00, nEventAddItemToLastEntity follows nEventSpawnEntityToDifficulty.
                for (i = 0; i < events.Length;i++ )
                {
                    events[i].justDoIt();
                }
            }
        }
    };

    public class nLevel
    {
        /// <summary>
        /// Not assigned by nLevel's own constructor; a subclass fills it in its constructor, as
        /// nQuest00 does, before process is used.
        /// </summary>
        protected nTrigger[] triggers;

        public nLevel()
        {
            
        }

        public void process()
        {
            // Triggers are processed one after another and independently, so a trigger whose
            // conditions fail does not stop the ones after it in the same call.
            for (int i = 0;i<triggers.Length;i++)
            {
                triggers[i].process();
            }
        }
    }

    /************************************************************************/
    /************************************************************************/
    /************************************************************************/
    /************************************************************************/

    public class nConditionCompareVariable : nCondition
    {
        public nConditionCompareVariable(int varId, eComparationType comparation, float value)
        {

        }

        /// <summary>
        /// Returns false for any variable id, comparison and value it was built with.
        /// </summary>
        public override bool check()
        {
            return (false);
        }
    };

    public class nConditionLastTrigger : nCondition
    {
        public nConditionLastTrigger()
        {

        }

        /// <summary>
        /// Returns true, so it never blocks a trigger.
        /// </summary>
        public override bool check()
        {
            return (true);
        }
    };

    public class nConditionItemUsed : nCondition
    {
        public nConditionItemUsed(int itemId)
        {

        }

        /// <summary>
        /// Returns false whatever item id was passed, so triggers that include this condition do
        /// not fire.
        /// </summary>
        public override bool check()
        {
            return (false);
        }
    };

    public class nConditionCurrentMap : nCondition
    {
        public nConditionCurrentMap(ScriptMapType mapType, int mapId)
        {

        }

        /// <summary>
        /// Returns false for every map type and id.
        /// </summary>
        public override bool check()
        {
            return (false);
        }
    };

    public class nConditionPlayerTalking : nCondition
    {
        public nConditionPlayerTalking()
        {

        }

        public override bool check()
        {
            return false;
        }
    };

    public class nConditionPlayerTalkingTo : nCondition
    {
        public nConditionPlayerTalkingTo(int entityId)
        {

        }

        public override bool check()
        {
            return false;
        }
    };

    public class nConditionDialogFinish : nCondition
    {
        public nConditionDialogFinish()
        {

        }

        public override bool check()
        {
            return false;
        }
    };

    /************************************************************************/

    //Events
    public class nEventItemUsed : nCondition
    {
        public nEventItemUsed(int itemId)
        {

        }

        /// <summary>
        /// Overrides check, not justDoIt, because this class derives from nCondition; it returns
        /// false.
        /// </summary>
        public override bool check()
        {
            return (false);
        }
    };
    
    public class nEventSetVar : nEvent
    {
        public nEventSetVar(int varId, float value)
        {

        }

        public override void justDoIt()
        {

        }
    }

    public class nEventDissapearEntity : nEvent
    {
        public nEventDissapearEntity(int entityId)
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventSignOnToEntity : nEvent
    {
        public nEventSignOnToEntity(int entityId, int signId)
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventSignOffToEntity : nEvent
    {
        public nEventSignOffToEntity(int entityId, int signId)
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventSetDialog : nEvent
    {
        public nEventSetDialog(int entityId, int questId, int textId)
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventLockPlayer : nEvent
    {
        public nEventLockPlayer()
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventUnlockPlayer : nEvent
    {
        public nEventUnlockPlayer()
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventSpawnEntityToDifficulty : nEvent
    {
        public nEventSpawnEntityToDifficulty(int entityId, int difficulty)
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventAddItemToLastEntity : nEvent
    {
        public nEventAddItemToLastEntity(int itemId)
        {

        }

        public override void justDoIt()
        {
        }
    };

    public class nEventResetTriggerOnExit : nEvent
    {
        public nEventResetTriggerOnExit()
        {

        }

        public override void justDoIt()
        {
        }
    };

    /************************************************************************/
    /************************************************************************/
    /************************************************************************/
    /************************************************************************/

    public class nQuest00 : nLevel
    {
        public nQuest00()
        {
            // Six triggers are evaluated top to bottom on each process call. Variable 0 works as
            // the quest stage. The first trigger needs it below 2 on SWAMP map 1, and the NEWPORT
            // trigger and the spawn trigger need it equal to 0. The events set it to 161, 1 or 2.
            // Ids link the triggers: item 1201 added to the spawned entity 90 is the item the last
            // trigger waits on, and entity 68 is signed on, talked to and then signed off with its
            // dialog set.
            triggers = new nTrigger[]
                {
                    new nTrigger(
                        new nCondition[] { 
                            new nConditionCompareVariable ( 0, eComparationType.LESS_THAN, 2.0f ), 
                            new nConditionCurrentMap ( ScriptMapType.SWAMP, 1)
                        }, 
                        new nEvent[] { 
                            new nEventSetVar ( 0, 161 ),
                            new nEventResetTriggerOnExit()
                        } ),
                    new nTrigger(
                        new nCondition[]{
                            new nConditionCurrentMap( ScriptMapType.NEWPORT, 0),
                            new nConditionCompareVariable( 0, eComparationType.EQUAL, 0 )
                        },
                        new nEvent[]{
                            new nEventSignOnToEntity (68,0)
                        } ),
                    new nTrigger( 
                        new nCondition[] { 
                            new nConditionLastTrigger(), 
                            new nConditionPlayerTalking(), 
                            new nConditionPlayerTalkingTo( 68 ) 
                        }, 
                        new nEvent[]{
                            new nEventSignOffToEntity( 68, 0 ),
                            new nEventSetDialog( 68, 0, 0 ),
                            new nEventLockPlayer()
                        }),
                    new nTrigger(
                        new nCondition[] {
                            new nConditionLastTrigger(),
                            new nConditionDialogFinish()
                        },
                        new nEvent[]{
                            new nEventSetVar ( 0, 1 ),
                            new nEventUnlockPlayer()
                        } ),
                    new nTrigger(
                        new nCondition[] {
                            new nConditionCompareVariable ( 0, eComparationType.EQUAL, 0 ), 
                            new nConditionCurrentMap ( ScriptMapType.SWAMP, 1) 
                        },
                        new nEvent[]{
                            new nEventSpawnEntityToDifficulty ( 90, 2 ),
                            new nEventAddItemToLastEntity( 1201 )
                        } ),
                    new nTrigger(
                        new nCondition[]{
                            new nConditionLastTrigger(),
                            new nConditionItemUsed( 1201 )
                        },
                        new nEvent[]{
                            new nEventSetVar ( 0, 2 )
                        }),
                };
        }
    };
};
