using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trail of player positions a companion follows, oldest first: it walks to GetPosition(0)
/// and pops it once there.
/// </summary>
[Serializable]
public class PlayerMovements
{
	private List<Vector3> positions = new List<Vector3>();

	public virtual void Add(Vector3 position)
	{
		positions.Add(position);
	}

	public virtual int Length()
	{
		return positions.Count;
	}

	public virtual Vector3 GetPosition(int index)
	{
		return positions[index];
	}

	public virtual void Pop()
	{
		positions.RemoveAt(0);
	}

	public virtual void Clear()
	{
		positions.Clear();
	}
}
