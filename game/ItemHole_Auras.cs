/*
 * Manages weapon aura effects. WeaponAuras keeps four sets of particle GameObjects (fire, ice,
 * acid and lightning) and starts with all of them off. It turns a set on by copying the weapon's
 * mesh into each particle object and attaching that object to the weapon. Update also works
 * through queued ParticleActivator pairs and attaches each one once its weapon's WebBasedCharacter
 * mesh reports alreadyDownloaded. SuicideGameObject deactivates its own GameObject as soon as it
 * starts.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class SuicideGameObject : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
        gameObject.active = false;
    }
}

/// <summary>
/// Pairs a particle object with the weapon it waits to be attached to.
/// </summary>
[Serializable]
public class ParticleActivator
{
    public UnityEngine.GameObject particleSys;
    public UnityEngine.GameObject weapon;
}

[Serializable]
public class WeaponAuras : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject[] fireParticleSystems;
    public UnityEngine.GameObject[] iceParticleSystems;
    public UnityEngine.GameObject[] acidParticleSystems;
    public UnityEngine.GameObject[] lightningParticleSystems;
    /// <summary>
    /// Pending ParticleActivator entries; Update removes each one after attaching it.
    /// </summary>
    private UnityScript.Lang.Array particActivators = new UnityScript.Lang.Array();

    public virtual void Start()
    {
        TurnOffAllParticleSystems();
    }

    public virtual void TurnOnFireParticleSystems(UnityEngine.GameObject weapon)
    {
        // A missing weapon leaves the set untouched, and the same check guards each of the four
        // methods.
        if ((bool) weapon)
            TurnOnParticleSystems(fireParticleSystems, weapon);
    }

    public virtual void TurnOnIceParticleSystems(UnityEngine.GameObject weapon)
    {
        if ((bool) weapon)
            TurnOnParticleSystems(iceParticleSystems, weapon);
    }

    public virtual void TurnOnAcidParticleSystems(UnityEngine.GameObject weapon)
    {
        if ((bool) weapon)
            TurnOnParticleSystems(acidParticleSystems, weapon);
    }

    public virtual void TurnOnLightningParticleSystems(UnityEngine.GameObject weapon)
    {
        if ((bool) weapon)
            TurnOnParticleSystems(lightningParticleSystems, weapon);
    }

    public virtual void TurnOnParticleSystems(UnityEngine.GameObject[] particleSystems, UnityEngine.GameObject weapon)
    {
        WeaponAuras self_ = this;
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length(particleSystems); i++)
            self_.AssignMeshAndActivateEmitter(particleSystems[i], weapon);
    }

    /// <summary>
    /// Puts the weapon's mesh into the particle object's MeshFilter and turns on its emitter. Both
    /// objects need a MeshFilter, and the particle object also needs a ParticleEmitter.
    /// </summary>
    private void AssignMeshAndActivateEmitter(UnityEngine.GameObject particle, UnityEngine.GameObject weapon)
    {
        ((UnityEngine.MeshFilter) particle.GetComponent(typeof (UnityEngine.MeshFilter))).mesh = ((UnityEngine.MeshFilter) weapon.GetComponent(typeof (UnityEngine.MeshFilter))).mesh;
        particle.active = true;
        ((UnityEngine.ParticleEmitter) particle.GetComponent(typeof (UnityEngine.ParticleEmitter))).enabled = true;
        ((UnityEngine.ParticleEmitter) particle.GetComponent(typeof (UnityEngine.ParticleEmitter))).emit = true;
        // Parenting happens before the pose is copied: position and rotation match the weapon, and
        // a local scale of 1 makes the effect take on the weapon's scale.
        particle.transform.parent = weapon.transform;
        particle.transform.position = weapon.transform.position;
        particle.transform.localScale = UnityEngine.Vector3.one;
        particle.transform.rotation = weapon.transform.rotation;
    }

    public virtual void Update()
    {
        WeaponAuras self_ = this;
        for (int i = 0; i < particActivators.length; i++)
        {
            if (RuntimeServices.EqualityOperator(particActivators[i], null))
                continue;
            object item = particActivators[i];
            if (!(item is ParticleActivator))
                item = RuntimeServices.Coerce(item, typeof (ParticleActivator));
            ParticleActivator acti = (ParticleActivator) item;
            object webCharacter = (WebBasedCharacter) acti.weapon.GetComponent(typeof (WebBasedCharacter));
            // The mesh is read through dynamic property access, and only its alreadyDownloaded
            // flag is checked; until that flag is true, the entry stays queued and is checked
            // again next frame.
            if (RuntimeServices.ToBool(webCharacter) && RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(webCharacter, "mesh"), "alreadyDownloaded")))
            {
                self_.AssignMeshAndActivateEmitter(acti.particleSys, acti.weapon);
                particActivators.remove(acti);
            }
        }
    }

    /// <summary>
    /// Stops emission before deactivating each object; every entry must have a ParticleEmitter.
    /// </summary>
    public virtual void TurnOffParticleSystems(UnityEngine.GameObject[] particleSystems)
    {
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length(particleSystems); i++)
        {
            ((UnityEngine.ParticleEmitter) particleSystems[i].GetComponent(typeof (UnityEngine.ParticleEmitter))).emit = false;
            particleSystems[i].active = false;
        }
    }

    /// <summary>
    /// Called from Start so that every aura begins hidden.
    /// </summary>
    public virtual void TurnOffAllParticleSystems()
    {
        TurnOffParticleSystems(fireParticleSystems);
        TurnOffParticleSystems(iceParticleSystems);
        TurnOffParticleSystems(acidParticleSystems);
        TurnOffParticleSystems(lightningParticleSystems);
    }
}
