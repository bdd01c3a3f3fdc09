using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The quest log: entries by id, and the portals that quests open, which it registers in
/// QuestSystem.activePortals under the map where they appear.
/// </summary>
[Serializable]
public class QuestLoguer
{
	private ArrayList logs = new ArrayList();

	public virtual QuestLogData[] getQuestLogs()
	{
		return (QuestLogData[])logs.ToArray(typeof(QuestLogData));
	}

	/// <summary>
	/// Returns the entry with this id, creating it when it is not in the log yet.
	/// </summary>
	public virtual QuestLogData getQuestLog(int id)
	{
		foreach (QuestLogData log in logs)
		{
			if (log.id == id)
			{
				return log;
			}
		}
		QuestLogData created = new QuestLogData(id);
		logs.Add(created);
		return created;
	}

	public virtual void endQuest(int id)
	{
		logs.Remove(getQuestLog(id));
	}

	public virtual void spawnPortal(int questId)
	{
		spawnPortal(getQuestLog(questId));
	}

	/// <summary>
	/// Opens, on the current map, a portal to the log's destination: at the spot fixed by quest
	/// event 71 when set, else next to the player.
	/// </summary>
	public virtual void spawnPortal(QuestLogData log)
	{
		float x = 0;
		float z = 0;
		if (QuestSystem.SpawnQuestPortal_FixNextPosition)
		{
			QuestSystem.SpawnQuestPortal_FixNextPosition = false;
			x = QuestSystem.SpawnQuestPortal_X;
			z = QuestSystem.SpawnQuestPortal_Z;
		}
		else if (PlayerController.getPlayer() != null)
		{
			x = PlayerController.getPlayer().transform.position.x - 0.7f;
			z = PlayerController.getPlayer().transform.position.z + 0.7f;
		}
		PortalData p = new PortalData(QuestSystem.EID_PORTAL2, QuestSystem.mapType, QuestSystem.mapID, eRoomType.NONE_ROOM, x, z, false);
		p.setDest(log.portal.world, log.portal.level, (eRoomType)log.portal.toRoomId, log.portal.toX, log.portal.toZ, log.portal.toTag);
		addPortal(p);
	}

	public virtual void spawnPortalSPECIFIC(int mapType)
	{
		QuestLogData log = new QuestLogData(-1);
		log.portal.world = mapType;
		log.portal.toRoomId = (int)eRoomType.NONE_ROOM;
		spawnPortal(log);
	}

	/// <summary>
	/// Map types as the trigger prototype numbers them: the village is 0, Newport 6.
	/// </summary>
	public virtual void spawnTownPortal(bool newport)
	{
		spawnPortalSPECIFIC(newport ? 6 : 0);
	}

	/// <summary>
	/// A script's quest portal: it appears where questSpawnPortals.at says and leads to .to.
	/// </summary>
	public virtual void spawnQuestPortal(QuestScript.QuestPortal qp)
	{
		PortalData p = new PortalData(QuestSystem.EID_PORTAL2, qp.at.world, qp.at.level, (eRoomType)qp.at.toRoomId, qp.at.toX, qp.at.toZ, false);
		p.setDest(qp.to.world, qp.to.level, (eRoomType)qp.to.toRoomId, qp.to.toX, qp.to.toZ, qp.to.toTag);
		addPortal(p);
	}

	private void addPortal(PortalData p)
	{
		Hashtable portals = QuestSystem.QS.activePortals;
		if (!portals.ContainsKey(p.inMapType))
		{
			portals[p.inMapType] = new Hashtable();
		}
		Hashtable maps = portals[p.inMapType] as Hashtable;
		if (!maps.ContainsKey(p.inMapId))
		{
			maps[p.inMapId] = new UnityScript.Lang.Array();
		}
		(maps[p.inMapId] as UnityScript.Lang.Array).Add(p);
	}
}
