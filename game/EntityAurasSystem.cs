/*
 * Reference-counts auras per AuraType so that overlapping sources share one visual. Each AuraType
 * value indexes a slot in aurasStates, and the array is sized from EntityMain.GetAurasTypes at
 * Start. Add and Decrease change the slot's count, then RecalculateAuraState asks EntityMain to
 * create the aura when the count is positive and none exists. When the count drops to zero or
 * below, it destroys the aura instead.
 */
using UnityEngine;

[System.Serializable]
public class AuraState{
	public GameObject aura;
	public int timesOn;
	
	public virtual void Initialize(){
		aura=null;
		timesOn=0;
	}
}

[System.Serializable]
[RequireComponent (typeof(EntityMain))]
public class EntityAurasSystem : MonoBehaviour{
	private EntityMain entityMain;
	private AuraState[] aurasStates; 
	
	
	public virtual void Start(){
		entityMain=GetComponent<EntityMain>();
		CreateAurasTypes();
	}
	
	
	private void CreateAurasTypes(){
		if(entityMain==null)
			return;
		if(entityMain.GetAurasTypes()==null)
			return;
			
		aurasStates=new AuraState[entityMain.GetAurasTypes().Length];
		for(int i=0;i<aurasStates.Length;++i){
			aurasStates[i]=new AuraState();
			aurasStates[i].Initialize();
		}
	}
	
	
	/// <summary>
	/// Builds the array lazily for callers that arrive before Start; if entityMain has not been
	/// fetched yet, the array stays null.
	/// </summary>
	private void CheckAndCreateAuraStates(){
		if(aurasStates==null || aurasStates.Length<=0)
			CreateAurasTypes();
	}
	
	
	
	public virtual void AddAuraState(AuraType auraType){
		CheckAndCreateAuraStates();
	
		aurasStates[(int)auraType].timesOn+=1;
		RecalculateAuraState(auraType);
	}
	
	
	public virtual void DecreaseAuraState(AuraType auraType){
		CheckAndCreateAuraStates();
		aurasStates[(int)auraType].timesOn-=1;
		RecalculateAuraState(auraType);
	}
	
	
	public virtual void RecalculateAuraState(AuraType auraType){
		CheckAndCreateAuraStates();
		
		if(aurasStates[(int)auraType].timesOn>0){
			if(aurasStates[(int)auraType].aura==null)
				aurasStates[(int)auraType].aura=entityMain.CreateAura(auraType);
		}
		else{
			RemoveAura(auraType);
		}
	}
	
	
	public virtual void RemoveAura(AuraType auraType){
		if(aurasStates[(int)auraType].aura==null)
			return;
		
		entityMain.DestroyAura(aurasStates[(int)auraType].aura);
		
		aurasStates[(int)auraType].aura=null;
	}
	
	
	public virtual void RemoveAllAura(){
		for(int i=0;i<aurasStates.Length;++i){
			RemoveAura((AuraType)i);
		}
	}
}
