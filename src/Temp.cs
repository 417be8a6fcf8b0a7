/*
 * At Start, plays the material's movie texture on a loop together with the sfx audio; StopMovie
 * halts both.
 */
using UnityEngine;

[System.Serializable]
public class Temp : MonoBehaviour {
	public AudioSource sfx;
	
	
	public virtual void Start () {
		PlayMovie();
	}
	
	public virtual void Update () {
		
	}
	
	public virtual void PlayMovie () {
  		MovieTexture movie = renderer.material.mainTexture as MovieTexture;
		movie.loop = true;
		sfx.Play();
  		movie.Play();
	}
	
	public virtual void StopMovie () {
  		MovieTexture movie = renderer.material.mainTexture as MovieTexture;
  		movie.Stop();
		sfx.Stop();
	}
}
