/*
 * Highlights an entity for as long as TurnOn keeps being called, in one of two modes chosen by
 * selectionShader. With a shader name, TurnOn swaps every renderer under the animator to that NSL
 * shader, and TurnOff puts the saved shaders back in the same order. With an empty name, a halo's
 * tint alpha fades in and out over shineDuration instead. LateUpdate lets one frame pass through
 * isOnTwoTimes and then calls TurnOff, so TurnOn has to be repeated every frame.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof (EntityMain))]
public class EntitySelection : MonoBehaviour {
	
	public bool showPortalTip = false;
	public string selectionShader = "EnemySelectionShader";
	/// <summary>
	/// Runs parallel to shaders: the saved shader at index i belongs to the renderer at index i.
	/// </summary>
	private Array lastShaders;

	private const float shineDuration = 0.2f; //en segundos
	private bool selected = false;
	private EntityMain entityMain;
	private bool isOn;
	private bool isOnTwoTimes;
	private float shineTime;
	private Color color;
	private GameObject halo;
	private Array shaders;
	private Array materiales;

	public virtual void Start () {
		// Halo mode is used only when the name is empty, and the halo is enabled for every entity
		// type except the player.
		if(selectionShader == ""){
			halo = transform.Find ("EntityCommonAtts/Selection/Halo").gameObject;
			
			if (((EntityMain)GetComponent(typeof(EntityMain))).entityType != EntityTypes.TYPE_PLAYER)
				(halo.GetComponent(typeof(MeshRenderer)) as MeshRenderer).enabled = true;
		}
		
		lastShaders = new Array();
		color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		setColor (0.0f);
		shaders = new Array ();
		materiales = new Array ();
		selected = false;
		shineTime = 0;
		TurnOff ();
	}
		
	public virtual void LateUpdate () {
			
		if (isOn) {
			// For example, shineTime 0.15 plus a deltaTime of 0.1 gives 0.25, which is clamped to
			// 0.2, so the alpha passed to setColor never exceeds 1.
			if (shineTime < shineDuration) { //para evitar la mala interpolacion
				shineTime += Time.deltaTime;
				if (shineTime > shineDuration)
					shineTime = shineDuration;
			}
			
			if (isOnTwoTimes)
				isOnTwoTimes = false;
			else 
				TurnOff ();
		}
		else {
			if (shineTime > 0) { //para evitar la mala interpolacion
				shineTime -= Time.deltaTime;
				if (shineTime < 0)
					shineTime = 0;
			}
		}
		
		if(selectionShader == "")
			setColor(shineTime/shineDuration);
	}

	public virtual void TurnOn () {	
		
		// The selected flag keeps repeated TurnOn calls from saving an already swapped shader as
		// the one to restore.
		if (!selected && selectionShader != ""){
			selected = true;
			
			Transform animator = ((CharacterAnimator)(GetComponent(typeof(CharacterAnimator)))).GetAnimator();
			
			Component[] smr = animator.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
			foreach (SkinnedMeshRenderer r in smr) {
				lastShaders.Push(r.material.shader);
				r.material.shader = Shader.Find("NSL/" + selectionShader);
				shaders.Push(r);
			}
		
			Component[] mr = animator.GetComponentsInChildren(typeof(MeshRenderer));
			foreach (MeshRenderer r in mr) {
				lastShaders.Push(r.material.shader);
				r.material.shader = Shader.Find("NSL/" + selectionShader);
				shaders.Push(r);
			}
		}
		
		isOn = true;
		isOnTwoTimes = true;
				
		if(showPortalTip)
		{
			NeutralPortalBehaviour myPortal = (NeutralPortalBehaviour) GetComponent(typeof(NeutralPortalBehaviour));
			if(myPortal)
				UPortalTag.Show(gameObject, myPortal.goToPlace.world, myPortal.goToPlace.level);
		}
	}
	
	public virtual void TurnOff () {
		if (selectionShader != "" && shaders.length != 0) {
			int i = 0;
			foreach (Renderer r in shaders) {
				r.material.shader = (Shader)lastShaders[i++];
			}
			
			shaders.Clear ();		
			lastShaders.Clear();
			selected = false;
		}
		
		isOn = false;
		
		if(showPortalTip)
		{
			NeutralPortalBehaviour myPortal = (NeutralPortalBehaviour) GetComponent(typeof(NeutralPortalBehaviour));
			if(myPortal)
				UPortalTag.Hide();
		}
		
	}
	
	public virtual void setColor (float alpha) {
		color.a = alpha;
		
		if (halo != null) {
			// The player's halo tint is left unchanged.
			if(gameObject != PlayerController.getPlayer()){
				halo.renderer.material.SetColor ("_TintColor", color);	
			}
		}
	}
}
