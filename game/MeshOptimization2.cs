using UnityEngine;

/// <summary>
/// Update reads the MeshFilter and MeshRenderer on this object, so the attributes make Unity add
/// them if they are missing.
/// </summary>
[RequireComponent(typeof(MeshRenderer))] [RequireComponent(typeof(MeshFilter))]
public class MeshOptimization2 : MonoBehaviour
{
    private bool combined;

    // Update is called once per frame
    void Update()
    {
        if (combined)
        {
            return;
        }
        combined = true;

        //Pongo las mesh de los hijos que tengo en un array
        MeshFilter[] meshItem = GetComponentsInChildren<MeshFilter>();

        //el combine lo hago con un array de combine instances
        CombineInstance[] combine = new CombineInstance[meshItem.Length];

        //para cada mesh
        for (int i = 0; i < meshItem.Length; i++)
        {
            // The array also holds this object's own MeshFilter, because GetComponentsInChildren
            // includes the object itself. By default it skips inactive objects, so children
            // switched off in an earlier frame are not found again.
            MeshFilter childMeshItem = meshItem[i];
            childMeshItem.gameObject.active = false;

            //Guardamos los datos de cada una de las mesh hijas que hay en su lugar para combinarlos
            combine[i].mesh = childMeshItem.mesh;
            // Each part is placed relative to this object, so the combined vertices end up in
            // this object's local space.
            combine[i].transform = transform.worldToLocalMatrix * childMeshItem.transform.localToWorldMatrix;

        }

        //creamos una nueva mesh y le asignamos el combinado de las mesh hijas
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        // This runs only on the first Update, so the Mesh is created and combined once.
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);

        //activamos nuevamente la parte padre y llamamos a las funciones de optimizacion que ya vienen con Unity3D
        transform.gameObject.active = true;
        transform.GetComponent<MeshFilter>().mesh.RecalculateNormals();
        transform.GetComponent<MeshFilter>().mesh.RecalculateBounds();
        transform.GetComponent<MeshFilter>().mesh.Optimize();

    }
}
