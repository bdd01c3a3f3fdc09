/*
 * Fades out renderers that sit between the player and the camera. Each FixedUpdate sphere-casts
 * from above the player toward the DumbCamera. Hit swaps each struck renderer's materials for
 * copies that use shaderToUse and lowers its alpha. CheckNodes then raises every tracked alpha
 * and, once it passes 1, writes the stored materials back and forgets the renderer.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TransparencyNode {

	public Renderer renderer;
	public Material[] originalMaterials;
	public Shader originalShader;
	public Shader[] originalShaders;
	public Color color = new Color(1.0f,1.0f,1.0f,1.0f);

}
	
[System.Serializable]
public class AutoTransparency : MonoBehaviour {
	
	// Singleton Instance
	[System.NonSerialized]
	private static AutoTransparency self;
	
	private Hashtable nodes;
	private CharacterController playerCC;
	private Camera cam;
	
	public float fadeRate = 0.05f;
	public float fadeLimit = 0.3f;
	public Shader shaderToUse;
	public float rayRadius = 0.4f;
	
	public static AutoTransparency Get() {
		return self;
	}
	
	public virtual void Start () {
		
	}
	
	public virtual void FixedUpdate () {
		
		// Setup waits until DumbCamera exists, then registers the singleton and builds the table,
		// so Get returns null before that.
		if(AutoTransparency.self == null) {
			if(DumbCamera.Get() == null) return;

			cam = (Camera) DumbCamera.Get().GetComponent(typeof(Camera));
			AutoTransparency.self = this;
			nodes = new Hashtable();

			playerCC = (CharacterController)GetComponent(typeof(CharacterController));
		}
		
		ShootRays();
		CheckNodes();
	}
	
	public virtual void ShootRays() {
		
		Vector3 origin = playerCC.transform.position + new Vector3(0.0f,1.0f,0.0f);
		Vector3 end = cam.transform.position;
		
		RaycastHit[] hits = null;
			
		hits = Physics.SphereCastAll(origin,rayRadius, end-origin,1000.0f);
			
		// A collider without a renderer falls back to its parent's renderer; if that is missing
		// too, the hit is ignored.
		foreach(RaycastHit hit in hits) {
			Renderer renderer = hit.collider.renderer;
			if(renderer) Hit(renderer);
			else {
				if(hit.collider.transform.parent)
					renderer = hit.collider.transform.parent.renderer;
				if(renderer) Hit (renderer);
			}
		}
		
	}
	
	public virtual void CheckNodes() {
		
		int i;
		TransparencyNode node = null;
		
		foreach(TransparencyNode node_ in nodes.Values) {
			node = node_;
			// With the defaults, a renderer hit every step nets -0.025 per step (Hit -0.05, here
			// +0.025) and then hovers between 0.3 and 0.325. Once it is no longer hit, its alpha
			// climbs by 0.025 per step.
			if(node.color.a < 1.0f) {
				node.color.a += fadeRate / 2.0f;
				if(node.color.a > 1.0f) {
					node.color.a = 1.0f;
					
					for(i = 0; i < node.originalMaterials.Length; i++) {
						node.renderer.materials[i] = node.originalMaterials[i];
						node.renderer.materials[i].shader = node.originalShaders[i];
					}
					
					nodes.Remove(node.renderer);
					
					// Removing an entry during the foreach breaks the enumeration, so this pass
					// stops and a fresh pass starts over.
					CheckNodes();
					break;
				} else {
					for(i = 0; i < node.renderer.materials.Length; i++)
						node.renderer.materials[i].SetColor("_Alpha", node.color);
				}
			}
			
		}
		
	}
	
	public virtual void Hit(Renderer r) {
		
		TransparencyNode node;

		if(nodes.Contains(r)) {
			node = (TransparencyNode) nodes[r];

		} else {
			node = new TransparencyNode();
			node.renderer = r;
			node.originalMaterials = new Material[r.materials.Length];
			node.originalShaders = new Shader[r.materials.Length];
			
			for(int i = 0; i < node.originalMaterials.Length; i++) {
				node.originalMaterials[i] = r.materials[i];
				node.originalShader = r.materials[i].shader;
				node.originalShaders[i] = node.originalShader;
				r.materials[i] = new Material(node.originalMaterials[i]);
				r.materials[i].shader = shaderToUse;
			}

			nodes.Add(r,node);
		}

		
		if(node.color.a > fadeLimit) {
			node.color.a -= fadeRate;
			if(node.color.a <= fadeLimit) node.color.a = fadeLimit;
		}
	}
	
	public virtual void Main () {
	}
}
