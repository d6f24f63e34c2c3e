/*
 * In the editor, labels each vertex of the attached mesh with its index and logs the vertex count.
 * Each label is offset slightly by its index so vertices at the same point stay readable.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ShowVerts : MonoBehaviour {

	protected void OnDrawGizmos () {
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		if (mesh != null) {
			Debug.Log("vert count : " + mesh.vertexCount);
			for (int i = 0; i < mesh.vertexCount; i++) {
				Gizmos.DrawIcon(transform.position + mesh.vertices[i] + (new Vector3(0.001f * i, 0.001f * i, 0f)), i.ToString("00"), false);
			}
		}
	}
}
