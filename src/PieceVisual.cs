/*
 * A board piece's look and sound in a Unity scene: a coloured disc, a glow, a glow trail that
 * streaks after moves, four direction arrows and one shared AudioSource. SetColor picks the
 * materials and the arrow tint. MoveTo, enableArrow, orientArrow and stretchArrow drive movement
 * and aiming. Update eases the trail back under the glow each frame, while the alive, off and
 * replaying flags gate which visuals and behaviours still apply. DieAnim and MateAnim play a glow
 * animation and then destroy the object through Destroytimer, and OnDestroy frees the per-renderer
 * material copies made along the way.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PieceVisual : MonoBehaviour
{

	public GameObject disc;
	public GameObject glow;
	public GameObject glowTrail;
	public Material redBase;
	public Material orangeBase;
	public Material yellowBase;
	public Material greenBase;
	public Material blueBase;
	public Material indigoBase;
	public Material purpleBase;
	public Material pinkBase;
	public Material redGlow;
	public Material orangeGlow;
	public Material yellowGlow;
	public Material greenGlow;
	public Material blueGlow;
	public Material indigoGlow;
	public Material purpleGlow;
	public Material pinkGlow;
	public AudioClip moveSound;
	public AudioClip selectSound;
	public AudioClip queenSound;
	public AudioClip spinSound;
	public AudioSource sfx;

	private float highlightWidth;
	private float baseHeight;
	private float glowHeight;
	public Transform straightArrow;
	public Transform twinArrow;
	public Transform leftArrow;
	public Transform rightArrow;

	/// <summary>
	/// While true, Update eases the trail quickly; DieAnim, MateAnim and Die clear it.
	/// </summary>
	public bool alive;
	/// <summary>
	/// When true, enableArrow ignores every request, so no arrow can be shown.
	/// </summary>
	public bool off;
	/// <summary>
	/// Only read by Update once alive is false, so a dead piece's trail keeps easing at the slower
	/// rate.
	/// </summary>
	public bool replaying;

	public PieceVisual()
	{
		highlightWidth = 6.74f;
		baseHeight = 0.58f;
		glowHeight = 0.59f;
	}

	public virtual void Start()
	{
		replaying = false;
		alive = true;
		off = false;
	}

	/// <summary>
	/// Each frame the trail moves a fixed fraction of its remaining distance toward the glow in x,
	/// z and x scale. At 0.5 a trail at x = 4 with the glow at 0 goes 2, 1, 0.5, and at 0.2 it goes
	/// 3.2, 2.56. When neither alive nor replaying is set the trail stays where it is.
	/// </summary>
	public virtual void Update()
	{
		if(alive)
		{
			float xValue = Mathf.Lerp(glowTrail.transform.localPosition.x, glow.transform.localPosition.x, 0.5f);		 
			glowTrail.transform.localPosition = new Vector3(xValue, glowTrail.transform.localPosition.y, glowTrail.transform.localPosition.z);
			
			float zValue = Mathf.Lerp(glowTrail.transform.localPosition.z, glow.transform.localPosition.z, 0.5f);
			glowTrail.transform.localPosition = new Vector3(glowTrail.transform.localPosition.x, glowTrail.transform.localPosition.y, zValue);
			
			float scaleValue = Mathf.Lerp(glowTrail.transform.localScale.x, glow.transform.localScale.x, 0.5f);
			glowTrail.transform.localScale = new Vector3(scaleValue, glowTrail.transform.localScale.y, glowTrail.transform.localScale.z);
		}
		else if(replaying)
		{
			float xValue = Mathf.Lerp(glowTrail.transform.localPosition.x, glow.transform.localPosition.x, 0.2f);		 
			glowTrail.transform.localPosition = new Vector3(xValue, glowTrail.transform.localPosition.y, glowTrail.transform.localPosition.z);
			
			float zValue = Mathf.Lerp(glowTrail.transform.localPosition.z, glow.transform.localPosition.z, 0.2f);
			glowTrail.transform.localPosition = new Vector3(glowTrail.transform.localPosition.x, glowTrail.transform.localPosition.y, zValue);
			
			float scaleValue = Mathf.Lerp(glowTrail.transform.localScale.x, glow.transform.localScale.x, 0.2f);
			glowTrail.transform.localScale = new Vector3(scaleValue, glowTrail.transform.localScale.y, glowTrail.transform.localScale.z);
		}
	}

	/// <summary>
	/// Maps a colour name to the base and glow materials, with the trail sharing the glow material.
	/// It also sets a half-transparent tint on all four arrows and then hides every arrow.
	/// </summary>
	public virtual void SetColor(string color)
	{

		// Any name outside the eight cases keeps this fully transparent tint. It gets red disc and
		// glow materials and leaves the trail's material unchanged.
		Color32 tint = new Color32(0,0,0,0);

		switch(color)
		{
		case "red":
			{
				disc.renderer.material = redBase;
				glow.renderer.material = redGlow;
				glowTrail.renderer.material = redGlow;
				tint = new Color(0.9f, 0.0f, 0.0f, 0.5f);
			}break;
		case "orange":
			{
				disc.renderer.material = orangeBase;
				glow.renderer.material = orangeGlow;
				glowTrail.renderer.material = orangeGlow;
				tint = new Color(1.0f, 0.25f, 0.05f, 0.5f);
			}break;
		case "yellow":
			{
				disc.renderer.material = yellowBase;
				glow.renderer.material = yellowGlow;
				glowTrail.renderer.material = yellowGlow;
				tint = new Color(1.0f, 1.0f, 0.0f, 0.5f);
			}break;
		case "green":
			{
				disc.renderer.material = greenBase;
				glow.renderer.material = greenGlow;
				glowTrail.renderer.material = greenGlow;
				tint = new Color(0.0f, 1.0f, 0.0f, 0.5f);
			}break;
		case "blue":
			{
				disc.renderer.material = blueBase;
				glow.renderer.material = blueGlow;
				glowTrail.renderer.material = blueGlow;
				tint = new Color(0.0f, 1.0f, 1.0f, 0.5f);
			}break;
		case "indigo":
			{
				disc.renderer.material = indigoBase;
				glow.renderer.material = indigoGlow;
				glowTrail.renderer.material = indigoGlow;
				tint = new Color(0.0f, 0.0f, 1.0f, 0.5f);
			}break;
		case "purple":
			{
				disc.renderer.material = purpleBase;
				glow.renderer.material = purpleGlow;
				glowTrail.renderer.material = purpleGlow;
				tint = new Color(0.5f, 0.0f, 1.0f, 0.5f);
			}break;
		case "pink":
			{
				disc.renderer.material = pinkBase;
				glow.renderer.material = pinkGlow;
				glowTrail.renderer.material = pinkGlow;
				tint = new Color(1.0f, 0.2f, 0.4f, 0.5f);
			}break;
		default:
			{
				disc.renderer.material = redBase;
				glow.renderer.material = redGlow;
			}break;
				
		}

		// Reading renderer.material gives each arrow its own material instance, so the tint
		// affects only this piece. OnDestroy frees those copies.
		straightArrow.gameObject.renderer.material.SetColor("_TintColor", tint);
		leftArrow.gameObject.renderer.material.SetColor("_TintColor", tint);
		rightArrow.gameObject.renderer.material.SetColor("_TintColor", tint);
		twinArrow.gameObject.renderer.material.SetColor("_TintColor", tint);
	
		straightArrow.gameObject.SetActive(false);
		leftArrow.gameObject.SetActive(false);
		rightArrow.gameObject.SetActive(false);
		twinArrow.gameObject.SetActive(false);
	}

	public virtual void SetReplaying() => replaying = true;

	/// <summary>
	/// The Vector2 holds board x in .x and board z in .y. The offsets run from the target back to
	/// the current spot, so the trail starts on the side the piece came from. Update then shrinks
	/// it toward the glow.
	/// </summary>
	public virtual void MoveTo(Vector2 vector)
	{
		float xOffset = this.transform.position.x - vector.x;
		float yOffset = this.transform.position.z - vector.y;
	

		float xValue = xOffset/1.7f;
		glowTrail.transform.localPosition = new Vector3(xValue, glowTrail.transform.localPosition.y, glowTrail.transform.localPosition.z);
		float zValue = yOffset/1.7f;
		glowTrail.transform.localPosition = new Vector3(glowTrail.transform.localPosition.x, glowTrail.transform.localPosition.y, zValue);
	
		// The yaw points the trail along the move. For example, a piece at x = 5 moving to x = 2
		// has xOffset = 3 and yOffset = 0, which gives an angle of 0 and an x scale of 3 /
		// GameLogic.squareWidth.
		float eulerValue = Mathf.Atan2(-yOffset,xOffset)*180/Mathf.PI;
		glowTrail.transform.eulerAngles = new Vector3(glowTrail.transform.eulerAngles.x, eulerValue, glowTrail.transform.eulerAngles.z);

		float scaleValue = (new Vector2(xOffset, yOffset).magnitude)/GameLogic.squareWidth;
		glowTrail.transform.localScale = new Vector3(scaleValue, glowTrail.transform.localScale.y, glowTrail.transform.localScale.z);

		// The trail is placed before the piece moves. Its local offset then stays at the old
		// position as the parent jumps to the new one.
		this.transform.position = new Vector3(vector.x, this.transform.position.y, this.transform.position.z);

		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, vector.y);

		sfx.clip = moveSound;
		sfx.Play();
	}

	/// <summary>
	/// Only the first active arrow, checked in the order straight, left, right, twin, is scaled. X
	/// gets the negated value, so the arrow is mirrored while its length tracks relativeScale.
	/// </summary>
	public virtual void stretchArrow(float relativeScale)
	{
		if(straightArrow.gameObject.activeSelf)
		{
			straightArrow.localScale = new Vector3(-relativeScale, straightArrow.localScale.y, straightArrow.localScale.z);
			straightArrow.localScale = new Vector3(straightArrow.localScale.x, relativeScale, straightArrow.localScale.z);
		}
		else if(leftArrow.gameObject.activeSelf)
		{
			leftArrow.localScale = new Vector3(-relativeScale, leftArrow.localScale.y, leftArrow.localScale.z);
			leftArrow.localScale = new Vector3(leftArrow.localScale.x, relativeScale, leftArrow.localScale.z);
		}
		else if(rightArrow.gameObject.activeSelf)
		{
			rightArrow.localScale = new Vector3(-relativeScale, rightArrow.localScale.y, rightArrow.localScale.z);
			rightArrow.localScale = new Vector3(rightArrow.localScale.x, relativeScale, rightArrow.localScale.z);
		}
		else if(twinArrow.gameObject.activeSelf)
		{
			twinArrow.localScale = new Vector3(-relativeScale, twinArrow.localScale.y, twinArrow.localScale.z);
			twinArrow.localScale = new Vector3(twinArrow.localScale.x, relativeScale, twinArrow.localScale.z);
		}

		// The select sound only starts when the shared source is silent, so repeated calls while
		// dragging do not restart it every time.
		if(!sfx.isPlaying)
		{
			sfx.clip = selectSound;
			sfx.Play ();
		}
	}

	/// <summary>
	/// The glow is lifted by amount above baseHeight and the disc by amount above 0.56, which keeps
	/// their height gap constant at any elevation.
	/// </summary>
	public virtual void ElevatePiece(float amount)
	{
		float newHeightGlow = amount + baseHeight;
		glow.transform.localPosition = new Vector3(glow.transform.localPosition.x, newHeightGlow, glow.transform.localPosition.z);
		
		float newHeightBase = amount + 0.56f;
		disc.transform.localPosition = new Vector3(disc.transform.localPosition.x, newHeightBase, disc.transform.localPosition.z);
	}

	/// <summary>
	/// Turns a Ghost direction into a world yaw, with WEST as 0 and NORTH as 90. NOMOVE and any
	/// unmatched value also leave 0, and only the first active arrow is turned.
	/// </summary>
	public virtual void orientArrow(uint direction)
	{

		float eulerAngle = 0;

		if(direction == Ghost.NOMOVE)
		{

		}else if(direction == Ghost.NORTH)
		{
			eulerAngle = 90;
		}else if(direction == Ghost.NORTHWEST)
		{
			eulerAngle = 45;
		}else if(direction == Ghost.WEST)
		{
			eulerAngle = 0;
		}else if(direction == Ghost.SOUTHWEST)
		{
			eulerAngle = -45;
		}else if(direction == Ghost.SOUTH)
		{
			eulerAngle = -90;
		}else if(direction == Ghost.SOUTHEAST)
		{
			eulerAngle = -135;
		}else if(direction == Ghost.EAST)
		{
			eulerAngle = 180;
		}else if(direction == Ghost.NORTHEAST)
		{
			eulerAngle = 135;
		}

		if (straightArrow.gameObject.activeSelf)
		{
			straightArrow.eulerAngles = new Vector3(straightArrow.eulerAngles.x, eulerAngle, straightArrow.eulerAngles.z);
		}
		else if (leftArrow.gameObject.activeSelf)
		{
			leftArrow.eulerAngles = new Vector3(leftArrow.eulerAngles.x, eulerAngle, leftArrow.eulerAngles.z);
		}
		else if (rightArrow.gameObject.activeSelf)
		{
			rightArrow.eulerAngles = new Vector3(rightArrow.eulerAngles.x, eulerAngle, rightArrow.eulerAngles.z);
		}
		else if (twinArrow.gameObject.activeSelf)
		{
			twinArrow.eulerAngles = new Vector3(twinArrow.eulerAngles.x, eulerAngle, twinArrow.eulerAngles.z);
		}

		if(!sfx.isPlaying)
		{
			sfx.clip = selectSound;
			sfx.Play();
		}
	}

	/// <summary>
	/// Volume and pitch set here stay on the shared source for every later clip, since nothing in
	/// this class resets them.
	/// </summary>
	public virtual void Pulsate(float pitch)
	{
		glow.animation.Play("GlowPulse");

		sfx.clip = spinSound;
		sfx.volume = 0.5f;
		sfx.pitch = pitch;
		sfx.Play();
	}

	/// <summary>
	/// Hides everything but the glow and plays its death animation with StopAll so no other glow
	/// clip overlaps. Destroytimer then removes the object once that clip's length has passed.
	/// </summary>
	public virtual void DieAnim()
	{
		disc.SetActive(false);
		glowTrail.SetActive(false);
		
		leftArrow.gameObject.SetActive(false);
		rightArrow.gameObject.SetActive(false);
		twinArrow.gameObject.SetActive(false);
		straightArrow.gameObject.SetActive(false);
		
		glow.SetActive(true);
		glow.animation.Play("GlowDeath", PlayMode.StopAll);
		alive = false;
		
		StartCoroutine(Destroytimer(false));
	}

	/// <summary>
	/// The wait uses the length of the same clip its caller started, GlowMate or GlowDeath, so
	/// destruction lines up with the animation's end.
	/// </summary>
	public virtual IEnumerator Destroytimer(bool mate)
	{
		if(mate)
			yield return new WaitForSeconds(glow.animation["GlowMate"].length);
				else
			yield return new WaitForSeconds(glow.animation["GlowDeath"].length);
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Same as DieAnim, but plays the mate animation, and the timer waits on that clip.
	/// </summary>
	public virtual void MateAnim()
	{
		disc.SetActive(false);
		glowTrail.SetActive(false);
		
		leftArrow.gameObject.SetActive(false);
		rightArrow.gameObject.SetActive(false);
		twinArrow.gameObject.SetActive(false);
		straightArrow.gameObject.SetActive(false);
		
		glow.SetActive(true);
		glow.animation.Play("GlowMate", PlayMode.StopAll);
		alive = false;
		
		StartCoroutine(Destroytimer(true));
	}

	/// <summary>
	/// Unlike DieAnim, this hides the piece at once with no animation and does not destroy the
	/// GameObject.
	/// </summary>
	public virtual void Die()
	{
		alive = false;
		SwitchOff();
	}

	/// <summary>
	/// When flashing stops, the disc is set active again, whatever state the blink animation left
	/// it in.
	/// </summary>
	public virtual void Flash(bool flashing)
	{
		if(flashing)
			disc.animation.Play("DiscBlink");
		else{
			disc.animation.Stop();
			disc.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Setting off also blocks later enableArrow calls, so the arrows stay hidden along with the
	/// disc, glow and trail.
	/// </summary>
	public virtual void SwitchOff()
	{
		off = true;
		
		disc.SetActive(false);
		glow.SetActive(false);
		glowTrail.SetActive(false);

		leftArrow.gameObject.SetActive(false);
		rightArrow.gameObject.SetActive(false);
		twinArrow.gameObject.SetActive(false);
		straightArrow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Turns the disc and glow back on but leaves the trail and arrows hidden.
	/// </summary>
	public virtual void LightsOn()
	{
		off = true;
		
		disc.SetActive(true);
		glow.SetActive(true);
	}

	public virtual void Promote()
	{
		glow.animation.Play("GlowPromote", PlayMode.StopAll);

		sfx.clip = queenSound;
		sfx.Play();
	}


	/// <summary>
	/// Leaves at most one arrow active, which is the one stretchArrow and orientArrow then act on.
	/// ARROW_NONE and any unknown value hide all four.
	/// </summary>
	public virtual void enableArrow(uint arrow)
	{
		if(!off)
		{
			if(arrow == Ghost.ARROW_STRAIGHT)
			{
				straightArrow.gameObject.SetActive(true);
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(false);
				twinArrow.gameObject.SetActive(false);
			} else if(arrow == Ghost.ARROW_RIGHT)
			{
				straightArrow.gameObject.SetActive(false);
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(true);
				twinArrow.gameObject.SetActive(false);
			}else if(arrow == Ghost.ARROW_LEFT){
				straightArrow.gameObject.SetActive(false);
				leftArrow.gameObject.SetActive(true);
				rightArrow.gameObject.SetActive(false);
				twinArrow.gameObject.SetActive(false);
			} else if(arrow == Ghost.ARROW_TWIN)
			{
				straightArrow.gameObject.SetActive(false);
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(false);
				twinArrow.gameObject.SetActive(true);
			}else if(arrow == Ghost.ARROW_NONE){
				straightArrow.gameObject.SetActive(false);
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(false);
				twinArrow.gameObject.SetActive(false);
			}else{
				straightArrow.gameObject.SetActive(false);
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(false);
				twinArrow.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Destroys the material instances created through renderer.material so they do not outlive the
	/// piece. For the disc, glow and trail, this also covers the instances of whatever SetColor
	/// assigned.
	/// </summary>
	public virtual void OnDestroy()
	{
		DestroyImmediate(disc.renderer.material);
		DestroyImmediate(glow.renderer.material);
		DestroyImmediate(glowTrail.renderer.material);
		DestroyImmediate(straightArrow.gameObject.renderer.material);
		DestroyImmediate(leftArrow.gameObject.renderer.material);
		DestroyImmediate(rightArrow.gameObject.renderer.material);
		DestroyImmediate(twinArrow.gameObject.renderer.material);
	}
}
