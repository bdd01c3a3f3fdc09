using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running quest script. A script is a list of quests (levels); each quest is a list of
/// triggers, each trigger a list of conditions and a list of events, all plain int arrays. Codes 0
/// to 7 are the script's own (variables, chaining, quest change); higher codes go to
/// QuestSystem.onScriptCondition and onScriptEvent. Triggers run as in ScriptMe2punto0: in order,
/// conditions stop at the first false, then every event runs; a trigger fires once per quest unless
/// event 11 listed it to be re-armed on the next level change.
/// </summary>
[Serializable]
public class QuestScript
{
	/// <summary>
	/// The scripts, by id. One line per trigger: "quest: condition; condition &gt; event; event".
	/// Own codes: condition 0 var cmp value (cmp 0 equal, 1 not, 2 less, 3 more), condition 1 the
	/// trigger before this one has fired; event 0 var value sets a variable, event 1 quest goes to
	/// that quest. Script 0 is the main script: it shows the quest text (texts group 0), counts
	/// kills from zero and, after five kills, opens a portal by the player to the second level.
	/// </summary>
	[NonSerialized]
	public static string[][] SCRIPTS = new string[][] {
		new string[] {
			"0: 0 0 0 0 > 12 0 0; 17; 0 0 1",
			"0: 0 0 0 1; 13 5 > 12 0 1; 87; 84 0 1; 86; 0 0 2; 1 1",
		},
	};

	public int scriptNumer;
	public int startingQuest;
	public ScriptMe scriptMe;
	public int killCount;
	public Hashtable killCountSpecific = new Hashtable();
	public int lvlUpsCount;
	public int deadCount;
	public int waitingCounter;
	public Hashtable itemUsed = new Hashtable();
	public QuestLogData itemsLog;
	public GameObject lastSpawnEntity;
	public ArrayList dialogsToShow = new ArrayList();
	public ArrayList resetTriggerList = new ArrayList();
	public QuestPortal questSpawnPortals = new QuestPortal();
	private bool ended;
	private bool showingDialog;
	private float dialogTime;

	public QuestScript(int scriptId, int startingQuest)
	{
		this.scriptNumer = scriptId;
		this.scriptMe = new ScriptMe(this, scriptId < SCRIPTS.Length ? SCRIPTS[scriptId] : new string[0]);
		this.scriptMe.setLevel(startingQuest);
	}

	/// <summary>
	/// Runs once a frame from QuestSystem.Update: the queued dialogues, then, unless event 26 set a
	/// wait (in milliseconds), the triggers of the current quest.
	/// </summary>
	public virtual void update()
	{
		if (ended)
		{
			return;
		}
		updateDialogs();
		if (waitingCounter > 0)
		{
			waitingCounter -= (int)(Time.deltaTime * 1000);
			return;
		}
		scriptMe.process(QuestSystem.QS, ((IList)QuestSystem.QS.scripts).IndexOf(this));
	}

	private void updateDialogs()
	{
		UToolTip box = QuestSystem.QS.questDialog;
		if (box == null)
		{
			return;
		}
		if (showingDialog)
		{
			dialogTime -= Time.deltaTime;
			if (dialogTime <= 0 || Input.GetKeyDown(KeyCode.Mouse0))
			{
				box.gameObject.SetActive(false);
				dialogsToShow.RemoveAt(0);
				showingDialog = false;
			}
		}
		else if (dialogsToShow.Count > 0 && !box.gameObject.active)
		{
			DialogData d = dialogsToShow[0] as DialogData;
			string text = TextManager.Get().Text(QuestSystem.QS.texts[d.script].texts[d.group].texts[d.entry]);
			ULabel[] labels = box.GetComponentsInChildren<ULabel>(true);
			if (labels.Length > 0)
			{
				labels[0].setText(text);
			}
			box.gameObject.SetActive(true);
			if (d.soundId >= 0)
			{
				AudioManager.Get().playSound((SoundLibrary)d.soundId);
			}
			dialogTime = QuestSystem.QS.baseTextDelay + text.Length / QuestSystem.QS.charsPerSecond;
			showingDialog = true;
		}
	}

	/// <summary>
	/// Ends this script: it leaves QuestSystem's list, so it is neither run nor saved any more.
	/// </summary>
	public virtual void end()
	{
		ended = true;
		QuestSystem.QS.scripts.Remove(this);
	}

	/// <summary>
	/// On a level change: re-arms the triggers listed by event 11 and forgets the old level's
	/// entity.
	/// </summary>
	public virtual void reset()
	{
		foreach (int key in resetTriggerList)
		{
			scriptMe.rearm(key >> 8, key & 255);
		}
		resetTriggerList.Clear();
		lastSpawnEntity = null;
	}

	public virtual void countKill(int type, int subtype, int subsubtype)
	{
		killCount++;
		if (!killCountSpecific.ContainsKey(type))
		{
			killCountSpecific[type] = new Hashtable();
		}
		Hashtable subtypes = killCountSpecific[type] as Hashtable;
		if (!subtypes.ContainsKey(subtype))
		{
			subtypes[subtype] = new Hashtable();
		}
		Hashtable subsubtypes = subtypes[subtype] as Hashtable;
		subsubtypes[subsubtype] = (subsubtypes.ContainsKey(subsubtype) ? (int)subsubtypes[subsubtype] : 0) + 1;
	}

	public virtual void countLevelUp()
	{
		lvlUpsCount++;
	}

	public virtual void countDead()
	{
		deadCount++;
	}

	public virtual void useItem(int UId)
	{
		itemUsed[UId] = true;
	}

	/// <summary>
	/// Kills of a type, subtype and sub-subtype; -1 matches any subtype or sub-subtype, and a
	/// negative type gives the total.
	/// </summary>
	public virtual int getKillCount(int type, int subtype, int subsubtype)
	{
		if (type < 0)
		{
			return killCount;
		}
		int total = 0;
		Hashtable subtypes = killCountSpecific[type] as Hashtable;
		if (subtypes != null)
		{
			foreach (DictionaryEntry s in subtypes)
			{
				if (subtype >= 0 && (int)s.Key != subtype)
				{
					continue;
				}
				foreach (DictionaryEntry ss in s.Value as Hashtable)
				{
					if (subsubtype < 0 || (int)ss.Key == subsubtype)
					{
						total += (int)ss.Value;
					}
				}
			}
		}
		return total;
	}

	/// <summary>
	/// The total kills, then type, subtype, sub-subtype and count for each kind killed.
	/// </summary>
	public virtual int[] getKillsSaveData()
	{
		ArrayList data = new ArrayList();
		data.Add(killCount);
		foreach (DictionaryEntry t in killCountSpecific)
		{
			foreach (DictionaryEntry s in t.Value as Hashtable)
			{
				foreach (DictionaryEntry ss in s.Value as Hashtable)
				{
					data.Add(t.Key);
					data.Add(s.Key);
					data.Add(ss.Key);
					data.Add(ss.Value);
				}
			}
		}
		return (int[])data.ToArray(typeof(int));
	}

	public virtual void setKillsSaveData(int[] data)
	{
		killCountSpecific = new Hashtable();
		killCount = 0;
		if (data == null || data.Length == 0)
		{
			return;
		}
		for (int i = 1; i + 3 < data.Length; i += 4)
		{
			for (int k = 0; k < data[i + 3]; k++)
			{
				countKill(data[i], data[i + 1], data[i + 2]);
			}
		}
		killCount = data[0];
	}

	/// <summary>
	/// Where this script's quest portal appears (at) and where it leads (to); events 83 to 87.
	/// </summary>
	[Serializable]
	public class QuestPortal
	{
		public GotoPlace at = new GotoPlace();
		public GotoPlace to = new GotoPlace();
	}

	/// <summary>
	/// The trigger runner: the script's quests, its variables, the current quest (script_current)
	/// and the trigger being run (currentTrigger).
	/// </summary>
	[Serializable]
	public class ScriptMe
	{
		public int script_current;
		public int currentTrigger;
		private int[] vars = new int[16];
		private int[][][][][] quests;
		private bool[] fired = new bool[0];
		private QuestScript owner;

		public ScriptMe(QuestScript owner, string[] lines)
		{
			this.owner = owner;
			ArrayList byQuest = new ArrayList();
			foreach (string line in lines)
			{
				int colon = line.IndexOf(':');
				int quest = int.Parse(line.Substring(0, colon));
				string[] parts = line.Substring(colon + 1).Split('>');
				while (byQuest.Count <= quest)
				{
					byQuest.Add(new ArrayList());
				}
				(byQuest[quest] as ArrayList).Add(new int[][][] { parse(parts[0]), parse(parts[1]) });
			}
			quests = new int[byQuest.Count][][][][];
			for (int i = 0; i < quests.Length; i++)
			{
				quests[i] = (int[][][][])(byQuest[i] as ArrayList).ToArray(typeof(int[][][]));
			}
		}

		private static int[][] parse(string list)
		{
			ArrayList arrays = new ArrayList();
			foreach (string item in list.Split(';'))
			{
				string[] numbers = item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (numbers.Length > 0)
				{
					arrays.Add(Array.ConvertAll(numbers, int.Parse));
				}
			}
			return (int[][])arrays.ToArray(typeof(int[]));
		}

		public virtual int getLevel()
		{
			return script_current;
		}

		/// <summary>
		/// Moves to another quest: its triggers start unfired, and startingQuest follows it so
		/// quest checks and saves see the quest reached.
		/// </summary>
		public virtual void setLevel(int quest)
		{
			script_current = quest;
			owner.startingQuest = quest;
			fired = new bool[quest >= 0 && quest < quests.Length ? quests[quest].Length : 0];
		}

		public virtual int[] getVars()
		{
			return (int[])vars.Clone();
		}

		public virtual void setVars(int[] values)
		{
			if (values != null)
			{
				Array.Copy(values, vars, Mathf.Min(values.Length, vars.Length));
			}
		}

		public virtual void rearm(int quest, int trigger)
		{
			if (quest == script_current && trigger < fired.Length)
			{
				fired[trigger] = false;
			}
		}

		public virtual void process(IScriptable host, int scriptNumber)
		{
			int quest = script_current;
			for (currentTrigger = 0; currentTrigger < fired.Length; currentTrigger++)
			{
				if (fired[currentTrigger])
				{
					continue;
				}
				int[][][] trigger = quests[quest][currentTrigger];
				bool met = true;
				for (int c = 0; c < trigger[0].Length && met; c++)
				{
					met = check(host, trigger[0][c], scriptNumber);
				}
				if (!met)
				{
					continue;
				}
				fired[currentTrigger] = true;
				for (int e = 0; e < trigger[1].Length; e++)
				{
					run(host, trigger[1][e], scriptNumber);
				}
				if (quest != script_current || owner.ended || owner.waitingCounter > 0)
				{
					return;
				}
			}
		}

		private bool check(IScriptable host, int[] condition, int scriptNumber)
		{
			switch (condition[0])
			{
				case 0:
				{
					int value = vars[condition[1]];
					switch (condition[2])
					{
						case 0: return value == condition[3];
						case 1: return value != condition[3];
						case 2: return value < condition[3];
						case 3: return value > condition[3];
					}
					return false;
				}
				case 1:
				{
					return currentTrigger > 0 && fired[currentTrigger - 1];
				}
			}
			return condition[0] >= 8 && host.onScriptCondition(condition, scriptNumber);
		}

		private void run(IScriptable host, int[] ev, int scriptNumber)
		{
			switch (ev[0])
			{
				case 0:
				{
					vars[ev[1]] = ev[2];
					return;
				}
				case 1:
				{
					setLevel(ev[1]);
					return;
				}
			}
			if (ev[0] >= 8)
			{
				host.onScriptEvent(ev, scriptNumber);
			}
		}
	}
}
