/*
 * Selects which face, torso and legs variant and which weapon a character shows by switching child
 * objects on and off. init files the character's children into three hashtables keyed by the last
 * digit of their names. It files the weapon container's grandchildren into a fourth table keyed by
 * group prefix times 100 plus their own number, and deactivates each child it visits. It then
 * shows variant 0 of each part and replays any setter call that came before init, held in the
 * needSet fields, one per slot. getSkins and getHair read materials off the parts currently shown.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

[System.Serializable]
public class CharacterEquiper : MonoBehaviour{
	public int classID;
	
	/// <summary>
	/// Name substrings tested in order face, torso, legs, so a child whose name contains more than
	/// one key is filed under the first that matches.
	/// </summary>
	public string faceKey="face";
	public string torsoKey="torso";
	public string legsKey="legs";
	
	public GameObject weaponsContainer;
	
	/// <summary>
	/// Keys are boxed ints taken from a single trailing digit, so each part holds variants 0 to 9;
	/// a second child of the same kind with the same digit makes Hashtable.Add throw.
	/// </summary>
	private Hashtable faces=new Hashtable();
	private Hashtable torsos=new Hashtable();
	private Hashtable legs=new Hashtable();
	/// <summary>
	/// Keys are group*100+item: a container named "03-x" holding a child named "7" gives key 307.
	/// </summary>
	private Hashtable weapons=new Hashtable();
	
	private GameObject currentFace;
	private GameObject currentTorso;
	private GameObject currentLegs;
	private GameObject currentWeapon;
	
	private bool wasInit=false;
	/// <summary>
	/// Ids passed to the setters while wasInit is false; init applies each one that is 0 or more
	/// once the tables are filled.
	/// </summary>
	private int needSetFace=-1;
	private int needSetTorso;
	private int needSetLegs=-1;
	private int needSetWeapon=-1;
	
	
	public virtual void Start(){
		init();
	}
	
	public virtual void init(){
		if(!wasInit){
			int i;
			//recorro poniendo en hashtables los distintos elementos disponibles
			foreach(Transform child in transform){
				// Only the final character is parsed, so "face2" gives 2; a name that does not end
				// in a digit makes int.Parse throw.
				i=int.Parse(child.gameObject.name.Substring(child.gameObject.name.Length-1,1), CultureInfo.InvariantCulture);
				if((child.name).Contains(faceKey)){
					faces.Add(i, child.gameObject);
				}
				else if((child.name).Contains(torsoKey)){
					torsos.Add(i, child.gameObject);
				}
				else if((child.name).Contains(legsKey)){
					legs.Add(i, child.gameObject);
				}
				child.gameObject.active=false; //los desactivo porque si no activa los Awake de todos ellos
				//buscando armas
			}
			
			if(weaponsContainer==null)
				Debug.Log("ERROR: Weapons container reference not set.");
			else{
				
				foreach(Transform child in weaponsContainer.transform){
					// Only containers whose name has a dash count as weapon groups, and their
					// first two characters must be digits.
					if(!child.gameObject.name.Contains("-"))
						continue;
					int ii=(int.Parse(child.gameObject.name.Substring(0,2), CultureInfo.InvariantCulture)*100);
					
					foreach(Transform child2 in child.transform){
						// Grandchild names must be whole integers.
						i=int.Parse(child2.gameObject.name, CultureInfo.InvariantCulture);
						weapons.Add(ii+i, child2.gameObject);
						child2.gameObject.active=false; //los desactivo porque si no activa los Awake de todos ellos
					}
				}
			
			}
			
			// The Hashtable indexer returns null for a missing key, so a part with no variant 0
			// leaves its slot null and the checks below skip it.
			currentFace=faces[0] as GameObject;
			currentTorso=torsos[0] as GameObject;
			currentLegs=legs[0] as GameObject;
			
			// Every child was deactivated in the loop above, so the first branch is the one taken
			// here and variant 0 ends up shown.
			if((currentFace!=null)&&(!currentFace.active))
				currentFace.gameObject.active=true;
			else if((currentFace!=null)&&(currentFace.active))
				currentFace.gameObject.active=false;
			if((currentTorso!=null)&&(!currentTorso.active))
				currentTorso.gameObject.active=true;
			else if((currentTorso!=null)&&(currentTorso.active))
				currentTorso.gameObject.active=false;
			if((currentLegs!=null)&&(!currentLegs.active))
				currentLegs.gameObject.active=true;
			else if((currentLegs!=null)&&(currentLegs.active))
				currentLegs.gameObject.active=false;
			
			// Set before the pending calls are replayed so the setters take their normal path
			// instead of storing the id again.
			wasInit=true;
			
			
			if(needSetFace>=0)
				setFace(needSetFace);
			
			if(needSetTorso>=0)
				setTorso(needSetTorso);
			
			if(needSetLegs>=0)
				setLegs(needSetLegs);
			
			if(needSetWeapon>=0)
				setWeapon(needSetWeapon);
		}	
	}
	
	
	
	public virtual GameObject getWeapon(){
		return(currentWeapon);
	}
	
	/// <summary>
	/// Picks the first material named with "face" on the face part and the first named with "skin"
	/// on torso and legs; n counts the matches to size the result, which keeps the order face,
	/// torso, legs and leaves out parts that yielded nothing.
	/// </summary>
	public virtual Material[] getSkins(){
		int i;
		int n=0;
		Material mFace=null;
		Material mTorso=null;
		Material mLegs=null;
		Component[] aux=null;
		
		if(currentFace){
			aux=currentFace.GetComponents(typeof(SkinnedMeshRenderer));
			foreach(SkinnedMeshRenderer sicf in aux){
				for(i=0;i<sicf.materials.Length;++i){
					if(sicf.materials[i].name.Contains("face")){
						mFace=sicf.materials[i];
						++n;
						break;
					}
				}
			}
		}
		
		if(currentTorso){
			aux=currentTorso.GetComponents(typeof(SkinnedMeshRenderer));
			foreach(SkinnedMeshRenderer sict in aux){
				for(i=0;i<sict.materials.Length;++i){
					if(sict.materials[i].name.Contains("skin")){
						mTorso=sict.materials[i];
						++n;
						break;
					}
				}
			}
		}
		
		
		
		if(currentLegs){
			aux=currentLegs.GetComponents(typeof(SkinnedMeshRenderer));
			foreach(SkinnedMeshRenderer sicl in aux){
				for(i=0;i<sicl.materials.Length;++i){
					if(sicl.materials[i].name.Contains("skin")){
						mLegs=sicl.materials[i];
						++n;
						break;
					}
				}
			}
		}
		
		
		var arr=new Material[n];
		int j=0;
		if(mFace)
			arr[j++]=mFace;
		if(mTorso)
			arr[j++]=mTorso;
		if(mLegs)
			arr[j++]=mLegs;
		return(arr);
	}
	
	
	/// <summary>
	/// Returns the first material whose name contains "hair" on the shown face's skinned renderers,
	/// or null when there is no face or no match.
	/// </summary>
	public virtual Material getHair(){
		int i;
		Component[] aux=null;
		
		if(currentFace){
			aux=currentFace.GetComponents(typeof(SkinnedMeshRenderer));
			foreach(SkinnedMeshRenderer sicf in aux){
				for(i=0;i<sicf.materials.Length;++i){
					if(sicf.materials[i].name.Contains("hair")){
						return(sicf.materials[i]);
					}
				}
			}
		}
		
		return(null);
	}
	
	
	
	/// <summary>
	/// Hides keys 1 to Count-1 of each part and the whole weapon tree, then shows variant 0 of each
	/// part; any exception, such as a null entry in that range, is logged and the remaining steps
	/// are skipped.
	/// </summary>
	public virtual void setDefault(){
		try{
			for(int i=1;i<faces.Count;++i){
				(faces[i] as GameObject).gameObject.active=false;
			}
			for(int i=1;i<torsos.Count;++i){
				(torsos[i] as GameObject).gameObject.active=false;
			}
			for(int i=1;i<legs.Count;++i){
				(legs[i] as GameObject).gameObject.active=false;
			}
			if(weaponsContainer)
				weaponsContainer.SetActiveRecursively(false);
			
			currentFace=faces[0] as GameObject;
			currentTorso=torsos[0] as GameObject;
			currentLegs=legs[0] as GameObject;
			
			if(currentFace)
				currentFace.gameObject.active=true;
			if(currentTorso)
				currentTorso.gameObject.active=true;
			if(currentLegs)
				currentLegs.gameObject.active=true;
		}
		catch(System.Exception exc){
			Debug.LogError("exception: setDefault() : void\nError: "+exc.ToString());
		}
	}
	
	
	/// <summary>
	/// Before init the id is only stored; afterwards the previous face is hidden and faces[id] is
	/// shown. setTorso and setLegs follow the same pattern.
	/// </summary>
	public virtual void setFace(int id){
		if(!wasInit){
			needSetFace=id;
			return;
		}
		
		if(currentFace)
			currentFace.active=false;
		currentFace=faces[id] as GameObject;
		currentFace.active=true;
	}
	
	
	public virtual void setTorso(int id){
		if(!wasInit){
			needSetTorso=id;
			return;
		}
		
		if(currentTorso)
			currentTorso.active=false;
		currentTorso=torsos[id] as GameObject;
		currentTorso.active=true;
	}
	
	
	public virtual void setLegs(int id){
		if(!wasInit){
			needSetLegs=id;
			return;
		}
		
		if(currentLegs)
			currentLegs.active=false;
		currentLegs=legs[id] as GameObject;
		currentLegs.active=true;
	}
	
	
	/// <summary>
	/// An id of 0 unequips, a positive id shows weapons[id], and a negative id clears the slot; an
	/// id missing from the table is logged.
	/// </summary>
	public virtual void setWeapon(int id){
		if(!wasInit){
			needSetWeapon=id;
			return;
		}
		
		if(currentWeapon!=null)
			currentWeapon.active=false;
		if(id==0)
			currentWeapon=null;
		else{
			if(!weapons.ContainsKey(id))
				Debug.Log("ERROR: Weapon ID "+id);
			if(id>0){
				currentWeapon=weapons[id] as GameObject;
				currentWeapon.active=true;
			}
			else{
				currentWeapon=null;
			}
		}
	}




}
