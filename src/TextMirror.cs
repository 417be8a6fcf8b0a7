/*
 * Each frame copies parentText's text into childText so both show the same string.
 */
using UnityEngine;

[System.Serializable]
public class TextMirror : MonoBehaviour {
	public TextMesh parentText;
	public TextMesh childText;
	
	
	public virtual void Start () {
		
	}
		
	public virtual void Update () {
		childText.text = parentText.text;
	}
}
