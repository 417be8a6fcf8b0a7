/*
 * Turns the camera toward the average of the given piece positions, and plays one of three
 * animation clips on request. UpdatePositions closes only 5% of the rotation gap per call, so
 * calling it every frame gives a smooth pan.
 */
using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour
{
	public AnimationClip upAnim;
	public AnimationClip downAnim;
	public AnimationClip punchAnim;
	public CameraControl()
	{
	}
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
	}
	public virtual void UpdatePositions( UnityScript.Lang.Array piecePositions )
	{
		Vector3 average = new Vector3();
		foreach( Vector3 piece  in  piecePositions)
		{
			average += piece;
		}
		average /= piecePositions.Count;
		// Aims 5 units below the average point. For example, an average of (0, 5, 0) becomes the
		// target (0, 0, 0).
		average += new Vector3( 0, -5, 0);
		Quaternion targetRotation = new Quaternion();
		targetRotation.SetLookRotation(average - transform.position, new Vector3( 0, 0.2f, 1));
		transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 0.05f);
	}
	public virtual void Up()
	{
		animation.clip = upAnim;
		animation.Play();
	}
	public virtual void Down()
	{
		animation.clip = downAnim;
		animation.Play();
	}
	public virtual void Punch()
	{
		animation.clip = punchAnim;
		animation.Play();
	}
	public virtual void Main()
	{
	}
}
