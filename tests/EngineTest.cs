using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time, each in a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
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
}
