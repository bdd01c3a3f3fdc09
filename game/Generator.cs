using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Binary-space-partition dungeon over a grid of cells laid out from this object's position (+x
/// right, +z up). The map is split in two along its longer side until the parts are too small,
/// each part gets a room, and every split joins its two halves by a pair of doors and a corridor
/// found by a path search (CellInfo, CellState). The first room is the start; the room the most
/// doors away is the last, with the exit portal. Generation is seeded by the map, so a map comes
/// back the same and the entities killed there (entityDies) stay dead.
/// </summary>
[Serializable]
public class Generator : MonoBehaviour
{
	public int width = 40;
	public int height = 40;
	public float cellSize = 2;
	public int minLeafSize = 10;
	public int minRoomSize = 4;
	public GameObject roomPrefab;
	public GameObject corridorPrefab;
	public GameObject[] enemyPrefabs = new GameObject[0];
	public int maxEnemiesPerRoom = 3;
	public GameObject exitPortalPrefab;
	public Vector3 gardenBossStart;
	public Vector3 fireBossStart;
	public Vector3 deathBossStart;

	[NonSerialized]
	public static bool generated;
	[NonSerialized]
	public static float mapLeft;
	[NonSerialized]
	public static float mapTop;
	[NonSerialized]
	public static float mapWidth;
	[NonSerialized]
	public static float mapHeight;
	[NonSerialized]
	public static Rect mapDimensions;
	[NonSerialized]
	private static Generator self;
	[NonSerialized]
	private static Hashtable deadEntities = new Hashtable();

	[NonSerialized]
	public System.Random random;
	private ArrayList rooms = new ArrayList();
	private Room lastRoom;
	private bool[] roomCells;

	public static Generator getGenerator()
	{
		return self;
	}

	public static bool Existe()
	{
		return self != null;
	}

	public static bool EstaTodoListo()
	{
		return generated;
	}

	/// <summary>
	/// Remembers, for the current map, that the generated entity with this id is gone; ids below 0
	/// are entities the generator did not place.
	/// </summary>
	public static void entityDies(int generationID)
	{
		if (generationID >= 0)
		{
			deadOnThisMap().Add(generationID);
		}
	}

	private static ArrayList deadOnThisMap()
	{
		int key = QuestSystem.mapType << 8 | QuestSystem.mapID;
		if (!deadEntities.ContainsKey(key))
		{
			deadEntities[key] = new ArrayList();
		}
		return deadEntities[key] as ArrayList;
	}

	public virtual void Awake()
	{
		self = this;
	}

	public virtual void Start()
	{
		generate();
	}

	public virtual void generate()
	{
		random = new System.Random(QuestSystem.mapType << 8 | QuestSystem.mapID);
		Vector3 origin = transform.position;
		mapWidth = width * cellSize;
		mapHeight = height * cellSize;
		mapLeft = origin.x;
		mapTop = origin.z + mapHeight;
		mapDimensions = new Rect(mapLeft, origin.z, mapWidth, mapHeight);
		rooms = new ArrayList();
		roomCells = new bool[width * height];
		if (RoomOptimizer.Get() != null)
		{
			RoomOptimizer.Get().ResetRooms();
		}
		split(0, 0, width, height);
		setDifficulties();
		placeEntities();
		generated = true;
		if (PlayerController.getPlayer() != null)
		{
			setPlayerInitPos();
			if (RoomOptimizer.Get() != null)
			{
				RoomOptimizer.Get().Initialize();
			}
		}
	}

	public virtual Vector3 cellToWorld(int x, int z)
	{
		return transform.position + new Vector3((x + 0.5f) * cellSize, 0, (z + 0.5f) * cellSize);
	}

	private ArrayList split(int x, int z, int w, int h)
	{
		bool canCutX = w >= 2 * minLeafSize;
		bool canCutZ = h >= 2 * minLeafSize;
		if (!canCutX && !canCutZ)
		{
			return makeRoom(x, z, w, h);
		}
		bool cutX = canCutX && (!canCutZ || w > h || (w == h && random.Next(2) == 0));
		ArrayList a;
		ArrayList b;
		if (cutX)
		{
			int cut = random.Next(minLeafSize, w - minLeafSize + 1);
			a = split(x, z, cut, h);
			b = split(x + cut, z, w - cut, h);
		}
		else
		{
			int cut = random.Next(minLeafSize, h - minLeafSize + 1);
			a = split(x, z, w, cut);
			b = split(x, z + cut, w, h - cut);
		}
		join(a, b, cutX);
		a.AddRange(b);
		return a;
	}

	/// <summary>
	/// A room inside the part, at least one cell off its edges so corridors can pass around it.
	/// </summary>
	private ArrayList makeRoom(int x, int z, int w, int h)
	{
		int rw = random.Next(Mathf.Min(minRoomSize, w - 2), w - 1);
		int rh = random.Next(Mathf.Min(minRoomSize, h - 2), h - 1);
		Room room = new Room(this, x + 1 + random.Next(w - 1 - rw), z + 1 + random.Next(h - 1 - rh), rw, rh);
		for (int i = room.x; i < room.x + rw; i++)
		{
			for (int j = room.z; j < room.z + rh; j++)
			{
				roomCells[j * width + i] = true;
			}
		}
		if (roomPrefab != null)
		{
			GameObject go = (GameObject)Instantiate(roomPrefab, room.center(), Quaternion.identity);
			go.transform.parent = transform;
			go.transform.localScale = new Vector3(rw * cellSize, 1, rh * cellSize);
			if (RoomOptimizer.Get() != null)
			{
				RoomOptimizer.Get().ReportRoom(go.transform);
			}
		}
		rooms.Add(room);
		ArrayList list = new ArrayList();
		list.Add(room);
		return list;
	}

	/// <summary>
	/// Joins the two halves of a split through their closest pair of rooms: a door on each, facing
	/// each other (a is left of or below b), and a corridor between the cells outside them.
	/// </summary>
	private void join(ArrayList a, ArrayList b, bool cutX)
	{
		Room ra = null;
		Room rb = null;
		float best = float.MaxValue;
		foreach (Room i in a)
		{
			foreach (Room j in b)
			{
				float d = (i.center() - j.center()).sqrMagnitude;
				if (d < best)
				{
					best = d;
					ra = i;
					rb = j;
				}
			}
		}
		Door da;
		Door db;
		if (cutX)
		{
			da = new Door(ra, rb, Door.SIDE_RIGHT, ra.x + ra.width - 1, ra.z + ra.height / 2);
			db = new Door(rb, ra, Door.SIDE_LEFT, rb.x, rb.z + rb.height / 2);
		}
		else
		{
			da = new Door(ra, rb, Door.SIDE_TOP, ra.x + ra.width / 2, ra.z + ra.height - 1);
			db = new Door(rb, ra, Door.SIDE_BOTTOM, rb.x + rb.width / 2, rb.z);
		}
		ra.doors.Add(da);
		rb.doors.Add(db);
		DoorPosition from = new DoorPosition(da, da.x, da.z);
		DoorPosition to = new DoorPosition(db, db.x, db.z);
		ArrayList path = findPath(from.x, from.z, to.x, to.z);
		if (path != null && corridorPrefab != null)
		{
			foreach (CellInfo cell in path)
			{
				GameObject go = (GameObject)Instantiate(corridorPrefab, cellToWorld(cell.x, cell.z), Quaternion.identity);
				go.transform.parent = transform;
			}
		}
	}

	/// <summary>
	/// A* over the cells outside rooms, four ways, one per step; null when there is no way.
	/// </summary>
	private ArrayList findPath(int sx, int sz, int tx, int tz)
	{
		CellState[] states = new CellState[width * height];
		ArrayList infos = new ArrayList();
		ArrayList open = new ArrayList();
		CellInfo start = new CellInfo();
		start.x = sx;
		start.z = sz;
		start.parent = -1;
		start.heuristic = Mathf.Abs(tx - sx) + Mathf.Abs(tz - sz);
		states[sz * width + sx] = new CellState();
		states[sz * width + sx].state = CellState.STATE_OPENED;
		infos.Add(start);
		open.Add(start);
		int[] dx = { 1, -1, 0, 0 };
		int[] dz = { 0, 0, 1, -1 };
		while (open.Count > 0)
		{
			CellInfo current = open[0] as CellInfo;
			foreach (CellInfo c in open)
			{
				if (c.cost + c.heuristic < current.cost + current.heuristic)
				{
					current = c;
				}
			}
			open.Remove(current);
			current.closed = true;
			states[current.z * width + current.x].state = CellState.STATE_CLOSED;
			if (current.x == tx && current.z == tz)
			{
				ArrayList path = new ArrayList();
				for (CellInfo c = current; c != null; c = c.parentCI)
				{
					path.Insert(0, c);
				}
				return path;
			}
			int currentIndex = states[current.z * width + current.x].index;
			for (int k = 0; k < 4; k++)
			{
				int nx = current.x + dx[k];
				int nz = current.z + dz[k];
				if (nx < 0 || nz < 0 || nx >= width || nz >= height || roomCells[nz * width + nx])
				{
					continue;
				}
				CellState state = states[nz * width + nx];
				if (state == null)
				{
					CellInfo next = new CellInfo();
					next.x = nx;
					next.z = nz;
					next.parent = currentIndex;
					next.parentCI = current;
					next.cost = current.cost + 1;
					next.heuristic = Mathf.Abs(tx - nx) + Mathf.Abs(tz - nz);
					state = new CellState();
					state.state = CellState.STATE_OPENED;
					state.index = infos.Count;
					states[nz * width + nx] = state;
					infos.Add(next);
					open.Add(next);
				}
				else if (state.state == CellState.STATE_OPENED && current.cost + 1 < (infos[state.index] as CellInfo).cost)
				{
					CellInfo known = infos[state.index] as CellInfo;
					known.cost = current.cost + 1;
					known.parent = currentIndex;
					known.parentCI = current;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Difficulty is the number of doors from the first room; the last room is the farthest.
	/// </summary>
	private void setDifficulties()
	{
		Room first = getFirstRoom();
		first.difficulty = 0;
		lastRoom = first;
		ArrayList queue = new ArrayList();
		queue.Add(first);
		while (queue.Count > 0)
		{
			Room room = queue[0] as Room;
			queue.RemoveAt(0);
			if (room.difficulty > lastRoom.difficulty)
			{
				lastRoom = room;
			}
			foreach (Door door in room.doors)
			{
				if (door.to.difficulty < 0)
				{
					door.to.difficulty = room.difficulty + 1;
					queue.Add(door.to);
				}
			}
		}
	}

	/// <summary>
	/// Every room but the first gets as many enemies as its difficulty, up to maxEnemiesPerRoom;
	/// each gets the next generation id, and the ones that died on this map are left out. The exit
	/// portal goes in the last room.
	/// </summary>
	private void placeEntities()
	{
		ArrayList dead = deadOnThisMap();
		int id = 0;
		foreach (Room room in rooms)
		{
			if (room == getFirstRoom() || enemyPrefabs.Length == 0)
			{
				continue;
			}
			for (int k = 0; k < Mathf.Min(room.difficulty, maxEnemiesPerRoom); k++, id++)
			{
				GameObject prefab = enemyPrefabs[random.Next(enemyPrefabs.Length)];
				Vector3 position = room.nextFreePosition();
				if (dead.Contains(id))
				{
					continue;
				}
				GameObject enemy = (GameObject)Instantiate(prefab, position, Quaternion.identity);
				enemy.transform.parent = transform;
				EntityMain entityMain = (EntityMain)enemy.GetComponent(typeof(EntityMain));
				if (entityMain != null)
				{
					entityMain.generationID = id;
				}
			}
		}
		if (exitPortalPrefab != null)
		{
			GameObject portal = (GameObject)Instantiate(exitPortalPrefab);
			portal.transform.parent = transform;
			lastRoom.positionTelep(portal);
		}
	}

	public virtual Room[] getRoomsByDifficulty(int difficulty)
	{
		ArrayList found = new ArrayList();
		foreach (Room room in rooms)
		{
			if (room.difficulty == difficulty)
			{
				found.Add(room);
			}
		}
		return (Room[])found.ToArray(typeof(Room));
	}

	public virtual Room getFirstRoom()
	{
		return rooms.Count > 0 ? rooms[0] as Room : null;
	}

	public virtual Room getLastRoom()
	{
		return lastRoom;
	}

	/// <summary>
	/// The player starts, and comes back after dying, in the middle of the first room.
	/// </summary>
	public virtual void setPlayerInitPos()
	{
		PlayerController.getPlayer().transform.position = getFirstRoom().center();
	}

	public virtual void setPlayerInitPosGardenBoss()
	{
		PlayerController.getPlayer().transform.position = gardenBossStart;
	}

	public virtual void setPlayerInitPosFireBoss()
	{
		PlayerController.getPlayer().transform.position = fireBossStart;
	}

	public virtual void setPlayerInitPosDeathBoss()
	{
		PlayerController.getPlayer().transform.position = deathBossStart;
	}
}
