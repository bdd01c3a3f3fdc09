/*
 * Runs scripted two-character animations through a small step interpreter. ExecuteAnimation picks
 * a text script by enum value, parses it into sequence and caches both CharacterControllers.
 * Update then executes the steps in order, several per frame, until one has to wait, and resumes
 * at currentStep on the next frame. Completing the last step resets currentAnimation to NONE, so
 * Update idles again.
 */
using UnityEngine;

[System.Serializable]
public class AnimationMachine : CharacterAnimator {

	public EntityMain ownerEntity;
	public EntityMain targetEntity;
	public  eComplexAnimation	currentAnimation = eComplexAnimation.NONE;
	public int currentStep;
	/// <summary>
	/// One row per step, with columns action, target and sub_target; missing words stay null, so
	/// "meet" gives the row {meet, null, null}.
	/// </summary>
	public string [,] sequence;

	/// <summary>
	/// Indexed by (int)eComplexAnimation, so the entry order must follow the enum. Each
	/// comma-separated step may hold at most three words, which is the column count of the parsed
	/// table.
	/// </summary>
	[System.NonSerialized]
	public static string[] animationSequences = new string[]{
		/*eComplexAnimation.NONE*/
		string.Empty,
		/*eComplexAnimation.HUG*/ 
		"control off, meet, play Hug_Start, gui on, wait anim both, play Hug_Loop, wait, play Hug_End, gui off, wait anim both, control on", 
		/*eComplexAnimation.FIST_BUMP*/
		"control off, meet, play FistBump, wait anim both, swap, control on", 
		/*eComplexAnimation.TREE_WITCH*/
		"control off, meet, play TreeWitch_Start, wait anim both, free on, gui on, play TreeWitch_Loop, wait, play TreeWitch_End, gui off, wait anim both, free off, control on"
		};

	private CharacterController ownerController;
	private CharacterController targetController;

	public virtual void ExecuteAnimation(eComplexAnimation animation, EntityMain target) {

		currentAnimation = animation;
		targetEntity = target;
		currentStep = 0;
		
		// Example: the step "wait anim both" becomes the row {wait, anim, both} after splitting
		// and trimming.
		string [] sp1 = animationSequences[(int)currentAnimation].Split(","[0]);
		sequence =  (string [,])System.Array.CreateInstance(typeof(string), new int[2]{sp1.Length, 3});
		
		for(int i = 0; i < sp1.Length; i++) {
			string [] sp2 = sp1[i].Trim().Split(" "[0]);
			for(int j = 0; j < sp2.Length; j++) {
				sequence[i, j] = sp2[j].Trim();
			}
		}

		ownerController = (CharacterController) ownerEntity.GetComponent(typeof(CharacterController));
		targetController = (CharacterController) targetEntity.GetComponent(typeof(CharacterController));
	}

	/// <summary>
	/// This is the only way past a bare "wait" step, which Update never advances by itself; the Hug
	/// and TreeWitch loops hold until it is called.
	/// </summary>
	public virtual void NextStep() {
		currentStep++;
	}
	
	public override void Start() {
		base.Start();

		ownerEntity 	= (EntityMain)GetComponent(typeof(EntityMain)); 
	}

	public override void Update() {
		base.Update();

		// No hay Complex Animation
		if(currentAnimation == eComplexAnimation.NONE) return;

		// Only meet and wait steps return early, leaving currentStep on that step so it is retried
		// next frame. An unknown action matches no case and is skipped.
		while(true) {
			 
			string action = sequence[currentStep, 0];
			string target = sequence[currentStep, 1];
			string sub_target = sequence[currentStep, 2];

			switch(action) {
			case "control":
				// Objeto que se controla
				ownerEntity.animationMachineHasControl = target == "off";

				// Target a quien se controla
				targetEntity.animationMachineHasControl = target == "off";

				// "off" gives the machine control of both entities and lifts both controller
				// centers to y 10. "on" hands control back, restores 0.85, and sets the player to
				// Idle and visible.
				if(target == "on") {

					// Estado estandar del player es Idle
					PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_IDLE); // Standard State after a CrossAnim is always Idle
					// Resetear invisibilidad
					PlayerController.GetPlayerRef().invisible = false;
				}

				// Revertir propiedades
				float centerY = target == "off" ? 10.0f : 0.85f;
				if(targetController) {
					Vector3 targetCenter = targetController.center;
					targetCenter.y = centerY;
					targetController.center = targetCenter;
				}
				if(ownerController) {
					Vector3 ownerCenter = ownerController.center;
					ownerCenter.y = centerY;
					ownerController.center = ownerCenter;
				}
				break;
				
				
			case "meet":
				// Encaminarse a la posicion
				if(!Meet()) return;
				break;


			case "swap":
				// Intercambiar player
				PlayerController.GetPlayerRef().SwapPlayer();
				break;


			case "play":
				// Reproducir el key correspondiente
				ownerEntity.PlayAnim(target, false);
				targetEntity.PlayAnim(target, false);
				break;
			
			
			// A dead target ends the wait at once. Otherwise "wait anim X" returns until
			// CurrentAnimEnded holds for the target, the owner or both.
			case "wait":
				// Esperar a terminar alguna secuencia
				if(targetEntity.IsDead()) break;

				if(target != "anim") return;
				if(target == "anim" && sub_target == "target" && !targetEntity.CurrentAnimEnded()) return;
				if(target == "anim" && sub_target == "owner" && !ownerEntity.CurrentAnimEnded()) return;
				if(target == "anim" && sub_target == "both" && (!ownerEntity.CurrentAnimEnded() || !targetEntity.CurrentAnimEnded())) return;
				break;
				
				
			case "free":
				// Soltar o no al companion
				((PlayerController)targetEntity.GetComponent(typeof(PlayerController))).directCompanion.freedomMode = (target == "on");

				// En caso de soltarlo que comienze a atacar al player principal
				if(target == "on") {
					((PlayerController)targetEntity.GetComponent(typeof(PlayerController))).directCompanion.SetTargetEnemy(ownerEntity.gameObject);

					// Detectar invisibilidad en caso de que el companion atrape al player principal
					((PlayerController)targetEntity.GetComponent(typeof(PlayerController))).invisible = true;
				}

				// En caso de recuperarlo regresar a su state original de seguimiento
				if(target == "off") { 
					((PlayerController)targetEntity.GetComponent(typeof(PlayerController))).directCompanion.SetState(CompanionState.FOLLOW_PLAYER);
					((PlayerController)targetEntity.GetComponent(typeof(PlayerController))).invisible = false;
				}
				break;

			case "gui":
				GUIRefresh.Get().MustShowPushBar(target == "on");
				break;
			} 
			
			// Avanzar al siguiente paso
			currentStep++;
			
			// Vaciar estado de la animacion y escapar del loop
			if(currentStep >= sequence.GetLength(0)) {
				currentAnimation = eComplexAnimation.NONE;
				break;
			}
			
		} 
	}
	
	/// <summary>
	/// Returns true only while the pair is between 0.75 and 1.25 apart, and then stops both.
	/// Example: at 2.0 both walk toward each other and it returns false. At 0.5 sign becomes -1 and
	/// they back apart. At 1.0 it returns true.
	/// </summary>
	public virtual bool Meet() {
		
		Vector3 dir = WayFinder.WayTo(ownerEntity.gameObject, targetEntity.gameObject);

		int sign = 1;
		float dist = (ownerEntity.transform.position - targetEntity.transform.position).magnitude;
		float approved = 0.75f;
		float meeting = 1.25f;

		if(dist < approved) sign = -1;
		
		// Atan2(x, z) is the yaw of dir from +z in radians, converted here to degrees. The target
		// takes the opposite heading so it faces the owner.
		ownerEntity.Turn(  Mathf.Atan2(dir.x,  dir.z) * 180.0f / 3.14159f, false);
		ownerEntity.GotoPlace(ownerEntity.transform.position.x + dir.x * sign, ownerEntity.transform.position.z + dir.z * sign);
		targetEntity.Turn(Mathf.Atan2(-dir.x,  -dir.z) * 180.0f / 3.14159f, false);
		targetEntity.GotoPlace(ownerEntity.transform.position.x - dir.x * sign, ownerEntity.transform.position.z - dir.z * sign);

		if(dist < meeting && dist > approved) {
			

			ownerEntity.ResetGoto();
			ownerEntity.StopGoto();
			targetEntity.ResetGoto();
			targetEntity.StopGoto();
			
			return true;
		}

		return false;
	}
}
