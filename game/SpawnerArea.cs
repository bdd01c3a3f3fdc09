/*
 * Spawns a set of prefabs when the object starts, either at the centre of its AreaApparition child
 * or spread in a ring around it. Start measures the AreaApparition and AreaTrigger children and
 * takes the larger of each one's world x and z scale as its size. It then calls SpawnEntities with
 * entitiesAtStart, and the ring radius comes from the apparition size.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class SpawnerArea : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject[] entitiesAtStart;
    private UnityEngine.Transform areaApparition;
    private UnityEngine.Transform areaTrigger;
    private float areaApparitionSize;
    private float areaTriggerSize;

    public virtual void Start()
    {
        // Both children must exist, because Find returns null otherwise and the scale reads after
        // it would fail.
        areaApparition = this.transform.Find("AreaApparition");
        // Set spawn volume size. It can be a cube or sphere beacuse the entities are spawned in a circle
        if (!(areaApparition.lossyScale.x <= areaApparition.lossyScale.z))
            areaApparitionSize = areaApparition.lossyScale.x;
        else
            areaApparitionSize = areaApparition.lossyScale.z;
        UnityEngine.MonoBehaviour.print(RuntimeServices.op_Addition("areaApparitionSize: ", areaApparitionSize));
        // Sized the same way as the apparition: a world scale of x 4 and z 6 gives a size of 6.
        areaTrigger = this.transform.Find("AreaTrigger");
        if (!(areaTrigger.lossyScale.x <= areaTrigger.lossyScale.z))
            areaTriggerSize = areaTrigger.lossyScale.x;
        else
            areaTriggerSize = areaTrigger.lossyScale.z;
        UnityEngine.MonoBehaviour.print(RuntimeServices.op_Addition("areaTriggerSize: ", areaTriggerSize));

        SpawnEntities(entitiesAtStart);
    }

    public virtual void Update()
    {
    }

    public virtual void SpawnEntities(UnityEngine.GameObject[] entities)
    {
        // An empty array only logs a warning.
        if (UnityScript.Lang.Extensions.get_length(entities) <= 0)
            UnityEngine.MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("WARNING!!! Trying to spawn ", UnityScript.Lang.Extensions.get_length(entities)), " entities"));
        else
        {
            UnityEngine.GameObject go;
            // A single entity is placed exactly at the apparition centre, with its rotation.
            if (UnityScript.Lang.Extensions.get_length(entities) == 1)
                go = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(entities[0], areaApparition.position, areaApparition.rotation);
            else
            {
                UnityEngine.Vector3 spawnPos = default(UnityEngine.Vector3);
                float currAngle = 0;
                // The ring radius is a quarter of the apparition size, and entities sit 360/n
                // degrees apart starting toward +z: size 8 with four entities gives radius 2 at
                // +z, +x, −z and −x.
                float xyzFactor = areaApparitionSize * 0.25f;
                float angle = 360f / UnityScript.Lang.Extensions.get_length(entities);
                System.Collections.IEnumerator enumerator = entities.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object current = enumerator.Current;
                    if (!(current is UnityEngine.GameObject))
                        current = RuntimeServices.Coerce(current, typeof (UnityEngine.GameObject));
                    // go holds the prefab here; the instantiated copies are not kept.
                    go = (UnityEngine.GameObject) (current);
                    spawnPos = areaApparition.position;
                    spawnPos.x = spawnPos.x + UnityEngine.Mathf.Sin(currAngle * UnityEngine.Mathf.PI / 180) * xyzFactor;
                    spawnPos.z = spawnPos.z + UnityEngine.Mathf.Cos(currAngle * UnityEngine.Mathf.PI / 180) * xyzFactor;
                    UnityEngine.Object.Instantiate(go, spawnPos, areaApparition.rotation);
                    currAngle += angle;
                }
            }
        }
    }
}
