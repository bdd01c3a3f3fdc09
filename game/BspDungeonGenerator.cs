/*
 * Per-cell bookkeeping for a grid search: coordinates, a parent link, cost and heuristic values, a
 * closed flag, and state codes.
 */
using System;

[Serializable]
public class CellInfo
{
	public int x;

	public int z;

	public int parent;

	public CellInfo parentCI;

	public float cost;

	public float heuristic;

	public bool closed;
}

[Serializable]
public class CellState
{
	/// <summary>
	/// Left at its default, so the unprocessed state is 0.
	/// </summary>
	[NonSerialized]
	public static int STATE_UNPROCESSED;

	[NonSerialized]
	public static int STATE_OPENED = 1;

	[NonSerialized]
	public static int STATE_CLOSED = 2;

	public int state;

	public int index;
}
