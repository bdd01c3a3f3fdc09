using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A room of the generated dungeon, in grid cells (x, z is its lowest corner); its difficulty is
/// how many doors away from the first room it is.
/// </summary>
[Serializable]
public class Room
{
	public int x;
	public int z;
	public int width;
	public int height;
	public int difficulty = -1;
	public ArrayList doors = new ArrayList();
	private Generator generator;
	private ArrayList usedCells = new ArrayList();

	public Room(Generator generator, int x, int z, int width, int height)
	{
		this.generator = generator;
		this.x = x;
		this.z = z;
		this.width = width;
		this.height = height;
	}

	public virtual Vector3 center()
	{
		return generator.cellToWorld(x + width / 2, z + height / 2);
	}

	/// <summary>
	/// A free cell off the room's walls, each used once; when all are taken, the centre.
	/// </summary>
	public virtual Vector3 nextFreePosition()
	{
		int cells = (width - 2) * (height - 2);
		int first = generator.random.Next(cells);
		for (int i = 0; i < cells; i++)
		{
			int cell = (first + i) % cells;
			if (!usedCells.Contains(cell))
			{
				usedCells.Add(cell);
				return generator.cellToWorld(x + 1 + cell % (width - 2), z + 1 + cell / (width - 2));
			}
		}
		return center();
	}

	public virtual void positionEntity(GameObject entity)
	{
		entity.transform.position = nextFreePosition();
	}

	/// <summary>
	/// Portals stand in the middle of the room.
	/// </summary>
	public virtual void positionTelep(GameObject telep)
	{
		telep.transform.position = center();
	}
}
