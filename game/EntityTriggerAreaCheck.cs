using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (EntityMain))]
public class EntityTriggerAreaCheck : MonoBehaviour {
	/// <summary>
	/// Trigger type codes; LateUpdate matches on the literal values 1 and 2.
	/// </summary>
	public static int TRIGGER_AREA_TYPE_NONE = 0, TRIGGER_AREA_TYPE_WAIT_FOR_PLAYER = 1,
					  TRIGGER_AREA_TYPE_WAIT_FOR_GOOD_GUYS = 2;

	public float radius;
	/// <summary>
	/// If this is true, when a trigger is enabled, itself is enabled too; Also if this is false,
	/// and itself is the only enemy enabled, itself enables the other enemies in the area.
	/// </summary>
	public bool selfWakeUp = true;
	public EntityTriggerSubType[] enemiesToAvoidOnWakeup;
	public bool showArea = false;


	private GameObject areaDisplay = null;
	private EntityMain entityMain;
	private float radiusDouble;
	private Transform trigger;
	private int triggerType = 0;
	private bool triggerIsActive = false;
	
	public virtual void Start () {
		entityMain = (EntityMain) GetComponent(typeof(EntityMain));
		
		Vector3 scale = transform.lossyScale;
		// Only the larger horizontal scale is used, so a scale of 2 x 1 x 3 turns radius 4 into
		// 12.
		if (scale.x > scale.z)
			radius *= scale.x;
		else
			radius *= scale.z;
		
		// Worked out once at Start; later changes to radius do not update it.
		radiusDouble = radius * 2;
		
		Activate();
	}


	public virtual void LateUpdate () {

		// Once woken, the trigger stays off until Activate is called again.
		if (!triggerIsActive)
			return;

		// Type 0 and any unknown value never wake anything.
		switch (triggerType) {
		case 1:
			if (entityMain.PlayerIsInArea (radius))
				entityMain.WakeUpEnemiesInArea (transform.position, radius, selfWakeUp, enemiesToAvoidOnWakeup);
			
			break;
		case 2:
			// Type 2 also counts companions within radius, not only the player.
			if (entityMain.PlayerIsInArea (radius) || entityMain.ACompanionIsInRange3D (radius))
				entityMain.WakeUpEnemiesInArea (transform.position, radius, selfWakeUp, enemiesToAvoidOnWakeup);
			break;
		}
		
		
	}

	

	//zonas dl trigger, activación pasiva
	public virtual void  SetTriggerType (int tType) {
		triggerType = tType;
	}
	
	//zonas dl trigger, activación pasiva
	public virtual int  GetTriggerType () {
		return triggerType;
	}
	
	/// <summary>
	/// Waking the trigger just switches it off, so it fires at most once until reactivated.
	/// </summary>
	public virtual void  WakeUpTrigger () {
		Desactivate();
	}

	public virtual void  Activate () {
		triggerIsActive = true;
	}
	
	public virtual void  Desactivate () {
		triggerIsActive = false;
	}
	
	public virtual bool  IsOn () {
		return triggerIsActive;
	}

	public virtual bool  IsOff () {
		return !IsOn ();
	}
	
	public virtual float GetRadius () {
		return radius; 
	}
	
	public virtual float GetRadiusDouble () {
		return radiusDouble; 
	}


	public virtual void SetAreaDisplay(GameObject obj) {
		areaDisplay = obj;
	}

	public virtual GameObject GetAreaDisplay () {
		return areaDisplay;
	}

}
