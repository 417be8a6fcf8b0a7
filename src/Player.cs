/*
 * An empty component: construction, Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Player : MonoBehaviour {
	
	public Player() {
	
	}
		
	public virtual void Start () {
		
	}
	
	public virtual void Update () {
		
	}
}
