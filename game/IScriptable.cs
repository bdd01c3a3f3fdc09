using UnityEngine;

/// <summary>
/// The host that quest scripts run against: a QuestScript hands it each condition and event code
/// it does not handle itself, and the level and portal machinery hang off it. QuestSystem is the
/// one implementation.
/// </summary>
[System.Serializable]
public abstract class IScriptable : MonoBehaviour
{
	public abstract void Awake();
	public abstract void Start();
	public abstract void Update();
	public abstract void Main();
	public abstract string GetMapName();
	public abstract void HackCompanionAT();
	public abstract bool onScriptCondition(int[] @params, int scriptNumber);
	public abstract void onScriptEvent(int[] @params, int scriptNumber);
	public abstract bool tutorialTodo(int tutoId);
	public abstract PortalData getPortalDataByTag(int tag);
	public abstract void setPlayerSpawn(int toRoomId, float toX, float toZ, int toTag, bool fromSky);
	public abstract void resetSpawnedPortals();
	public abstract void spawnPortals(QuestScript script);
	public abstract EntityMain getEntityByTag(int tag);
	public abstract void reportEntityTag(EntityMain e);
	public abstract void changeLevel();
	public abstract void resetLevel();
	public abstract void setEntityProperty(EntityMain entity, int[] @params);
	public abstract GameObject spawnEntityOnRoom(QuestScript script, GameObject e, eRoomType rType);
	public abstract bool checkEntityState(EntityMain e, eEntityState sType);
	public abstract void countKill(int type, int subtype, int subsubtype);
	public abstract void countLevelUp();
	public abstract void countDead();
	public abstract void useItem(int UId);
}
