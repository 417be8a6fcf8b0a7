/*
 * Ripples this object's mesh while animating is set; Start clears the flag and Wave sets it.
 */
using UnityEngine;

[System.Serializable]
public class WaveAnimator : MonoBehaviour {
	public bool animating;

	public virtual void Start () {
		animating = false;
	}

	public virtual void Update () {
		if (animating) {
			Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
			Vector3[] vertices = mesh.vertices;

			for (var i =0; i < vertices.Length; i++){
				// Height is rebuilt from scratch each frame as two summed sine waves, so y stays
				// within -0.2 to 0.2.
				vertices[i].y = 0.1f * Mathf.Sin (Time.time * 5 + vertices[i].x + vertices[i].z);
				vertices[i].y += 0.1f * Mathf.Sin (Time.time * 3 - vertices[i].x * 0.5f - vertices[i].z * 0.3f);
			}
		
			mesh.vertices = vertices;
			mesh.RecalculateBounds();
		}
	}
	
	public virtual void Wave( bool shouldWave) {
		if (shouldWave) {
			animating = true;	
		} else {
			animating = false;
		}
	}
}
