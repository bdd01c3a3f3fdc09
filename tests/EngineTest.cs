using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time, each in a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
	// Each test starts as a fresh page load would: the engine's world is cleared and every static
	// field of the game and the stand-ins is back at the value it had before the first test.
	static List<KeyValuePair<FieldInfo, object>> initialStatics;

	protected EngineTest()
	{
		if (initialStatics == null) initialStatics = TakeStatics();
		else RestoreStatics();
		EngineHost.Reset();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
	}

	/// A new active GameObject holding a component of type T, as a scene would hold it.
	protected static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static List<KeyValuePair<FieldInfo, object>> TakeStatics()
	{
		var taken = new List<KeyValuePair<FieldInfo, object>>();
		foreach (Assembly asm in new[] { typeof(GameController).Assembly, typeof(EngineHost).Assembly })
			foreach (Type t in asm.GetTypes())
			{
				if (t.IsGenericTypeDefinition) continue;
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral) continue;
					object v = f.GetValue(null);
					taken.Add(new KeyValuePair<FieldInfo, object>(f, Copy(v)));
				}
			}
		return taken;
	}

	static void RestoreStatics()
	{
		foreach (var pair in initialStatics)
		{
			FieldInfo f = pair.Key;
			object current = f.GetValue(null);
			if (current is Array arr && pair.Value is Array was && arr.Length == was.Length && f.IsInitOnly) Array.Copy(was, arr, was.Length);
			else if (current is IList list && pair.Value is object[] items && !(current is Array))
			{
				list.Clear();
				foreach (object o in items) list.Add(o);
			}
			else if (current is IDictionary dict && pair.Value is DictionaryEntry[] entries)
			{
				dict.Clear();
				foreach (DictionaryEntry e in entries) dict.Add(e.Key, e.Value);
			}
			else if (!f.IsInitOnly) f.SetValue(null, pair.Value is Array a ? a.Clone() : pair.Value);
		}
	}

	// Keeps the contents of a collection as it was, since the same collection object is reused.
	static object Copy(object v)
	{
		if (v is Array arr) return arr.Clone();
		if (v is IList list) { var items = new object[list.Count]; list.CopyTo(items, 0); return items; }
		if (v is IDictionary dict) { var entries = new DictionaryEntry[dict.Count]; dict.CopyTo(entries, 0); return entries; }
		return v;
	}
}
