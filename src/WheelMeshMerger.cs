using System.Linq;
using UnityEngine;

/// <summary>
/// Merges the meshes under each of the car's four wheels into one mesh on that wheel and switches off
/// the renderers of the merged parts, so that each wheel draws as one piece.
/// </summary>
public class WheelMeshMerger : MonoBehaviour {
    public void CombineWheelMeshes() {
        CarInfo ci = GetComponent<CarInfo>();

        CombineWheelMesh(ci.wheelFL);
        CombineWheelMesh(ci.wheelFR);
        CombineWheelMesh(ci.wheelRL);
        CombineWheelMesh(ci.wheelRR);
    }

    private void CombineWheelMesh(GameObject wheel) {
        MeshFilter[] parts = wheel.GetComponentsInChildren<MeshFilter>().Where(f => f.gameObject != wheel).ToArray();

        if (parts.Length == 0) return;

        CombineInstance[] combine = new CombineInstance[parts.Length];
        Matrix4x4 toWheel = wheel.transform.worldToLocalMatrix;

        for (int i = 0; i < parts.Length; i++) {
            combine[i].mesh      = parts[i].sharedMesh;
            combine[i].transform = toWheel * parts[i].transform.localToWorldMatrix;

            parts[i].GetComponent<MeshRenderer>().enabled = false;
        }

        MeshFilter mf = wheel.GetComponent<MeshFilter>();
        if (mf == null) mf = wheel.AddComponent<MeshFilter>();

        MeshRenderer mr = wheel.GetComponent<MeshRenderer>();
        if (mr == null) mr = wheel.AddComponent<MeshRenderer>();

        mf.sharedMesh = new Mesh();
        mf.sharedMesh.CombineMeshes(combine);

        mr.materials = new Material[] { parts[0].GetComponent<MeshRenderer>().sharedMaterial };
    }
}
