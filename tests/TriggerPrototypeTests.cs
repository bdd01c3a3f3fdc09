/*
 * Each condition check and each fired event writes its tag to one shared list, so the expected
 * list shows how a level processes its triggers: in order, checking conditions until the first
 * false one, and firing events only when every condition passes.
 */
using System.Collections.Generic;
using Xunit;

// The trigger prototype (ScriptMe2punto0).
public class TriggerPrototypeTests
{
	/// <summary>
	/// Logs "c" plus its id on each check and returns its fixed result.
	/// </summary>
	class Cond : ScriptMe2punto0.nCondition
	{
		readonly bool result; readonly List<string> log; readonly string id;
		public Cond(string id, bool result, List<string> log) { this.id = id; this.result = result; this.log = log; }
		public override bool check() { log.Add("c" + id); return result; }
	}

	class Ev : ScriptMe2punto0.nEvent
	{
		readonly List<string> log; readonly string id;
		public Ev(string id, List<string> log) { this.id = id; this.log = log; }
		public override void justDoIt() { log.Add("e" + id); }
	}

	class Level : ScriptMe2punto0.nLevel
	{
		public Level(params ScriptMe2punto0.nTrigger[] t) { triggers = t; }
	}

	[Fact]
	public void ConditionsStopAtFirstFalseAndEventsFireOnlyWhenAllPass()
	{
		var log = new List<string>();
		var blocked = new ScriptMe2punto0.nTrigger(
			new ScriptMe2punto0.nCondition[] { new Cond("1", true, log), new Cond("2", false, log), new Cond("3", true, log) },
			new ScriptMe2punto0.nEvent[] { new Ev("x", log) });
		var open = new ScriptMe2punto0.nTrigger(
			new ScriptMe2punto0.nCondition[] { new Cond("4", true, log) },
			new ScriptMe2punto0.nEvent[] { new Ev("a", log), new Ev("b", log) });
		// With no conditions, this trigger's events fire: the expected log holds "ez".
		var always = new ScriptMe2punto0.nTrigger(new ScriptMe2punto0.nCondition[0], new ScriptMe2punto0.nEvent[] { new Ev("z", log) });
		// Writes nothing to the log; here it passes, after a trigger whose events fired.
		var afterLast = new ScriptMe2punto0.nTrigger(
			new ScriptMe2punto0.nCondition[] { new ScriptMe2punto0.nConditionLastTrigger() },
			new ScriptMe2punto0.nEvent[] { new Ev("l", log) });

		new Level(blocked, open, always, afterLast).process();

		// The missing "c3" and "ex" show that checking stops at the false condition and that the
		// blocked trigger fires nothing.
		Assert.Equal(new[] { "c1", "c2", "c4", "ea", "eb", "ez", "el" }, log);
	}

}
