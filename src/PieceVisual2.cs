/*
 * Presentation side of a piece, driven by SendMessage calls. SetDecal swaps the decal material by
 * name, MoveTo places the object on the board plane, and Die and Thud play sounds through the one
 * sfx source. OnDestroy frees the decal material.
 */
using UnityEngine;

[System.Serializable]
public class PieceVisual2 : MonoBehaviour {
	public GameObject decal;
	public Material whitePawn;
	public Material whiteKnight;
	public Material whiteRook;
	public Material whiteBishop;
	public Material whiteKing;
	public Material whiteQueen;
	public Material blackPawn;
	public Material blackKnight;
	public Material blackRook;
	public Material blackBishop;
	public Material blackKing;
	public Material blackQueen;
	
	private float highlightWidth = 6.74f;
	private float baseHeight = 0.58f;
	private float glowHeight = 0.59f;
	private float decalHeight = 0.6f;
	
	public AudioClip capture1Sound;
	public AudioClip capture2Sound;
	public AudioClip capture3Sound;
	public AudioClip capture4Sound;
	public AudioClip capture5Sound;
	public AudioClip huntingSound;
	
	public AudioSource sfx;
	
	
	public virtual void Start() {
		
	}
	
	public virtual void Update () {
		
	}
	
	/// <summary>
	/// Any unknown name falls back to the white pawn material.
	/// </summary>
	public virtual void SetDecal(string pieceType) { 
		switch(pieceType) {
			case "whitePawn":
				decal.renderer.material = whitePawn;
				break;
			case "whiteKing":
				decal.renderer.material = whiteKing;
				break;
			case "whiteQueen":
				decal.renderer.material = whiteQueen;
				break;
			case "whiteKnight":
				decal.renderer.material = whiteKnight;
				break;
			case "whiteBishop":
				decal.renderer.material = whiteBishop;
				break;
			case "whiteRook":
				decal.renderer.material = whiteRook;
				break;
			
			case "blackPawn":
				decal.renderer.material = blackPawn;
				break;
			case "blackKing":
				decal.renderer.material = blackKing;
				break;
			case "blackQueen":
				decal.renderer.material = blackQueen;
				break;
			case "blackKnight":
				decal.renderer.material = blackKnight;
				break;
			case "blackBishop":
				decal.renderer.material = blackBishop;
				break;
			case "blackRook":
				decal.renderer.material = blackRook;
				break;
				
			default:
				decal.renderer.material = whitePawn;
				break;
		}
	}
	
	
	public virtual void Thud() {
		// Thud shares the sfx source with Die, so it cuts off a capture sound that is still
		// playing.
		sfx.clip = huntingSound;
		sfx.Play();
	}
	
	public virtual void SetVolume(float vol) {
		sfx.volume = vol;
	}
	
	public virtual void Die() {
		// Integer Random.Range excludes its upper bound, so r is 1 to 5 and one of the five
		// capture clips is always chosen.
		int r = Random.Range(1,6);
		switch(r) {
			case 1:
				sfx.clip = capture1Sound;
				break;
			case 2:
				sfx.clip = capture2Sound;
				break;
			case 3:
				sfx.clip = capture3Sound;
				break;
			case 4:
				sfx.clip = capture4Sound;
				break;
			case 5:
				sfx.clip = capture5Sound;
				break;
		}
		sfx.Play();
	}
	
	
	public virtual void Pulsate() {
		animation.Play();
	}
	
	/// <summary>
	/// The board's 2D x maps to world x and its 2D y to world z; world height is left as it is.
	/// </summary>
	public virtual void MoveTo(Vector2 vector) {
		Vector3 newPos = this.transform.position;
		newPos.x = vector.x;
		this.transform.position = newPos;
		
		newPos = this.transform.position;
		newPos.z = vector.y;
		this.transform.position = newPos;
	}
	
	//Clean up memory
	public virtual void OnDestroy() {
		// Reading renderer.material gives this object its own material copy, which is not freed
		// with the object, so it is destroyed here.
		DestroyImmediate(decal.renderer.material);
	}
}
