/*
 * Controls a bowling ball for a player: it is hidden on Awake, placed kinematically by
 * ballToStartPosition, and launched by throwBall, which tells the match and turns physics on.
 * While the throw is active, FixedUpdate sweeps a sphere along the last step to push pins the
 * physics step may have passed through. It then ends the throw when the ball drops below -2
 * without a pin collision, five seconds after the first pin collision, or once no upright active
 * pin is moving. hitPins holds the pins touched this throw so repeat contacts with a pin are
 * skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerBase : MonoBehaviour
{
	protected Transform myTransform;

	protected MatchController match;

	public AudioClip ballRollingSound;
	
	public AudioClip ballFallClip;

	private ParticleSystem sparks;
	
	public AudioSource myAudio;
	public AudioSource singleShotAudio;

	protected bool isBallThrown = false;

	protected bool isBallActive = false;

	protected bool ballHitPin = false;

	protected float maxTimeToWainTillPinsFall = 5.0f;
	protected float timeWaitingForPinsToFall = 0.0f;

	private List<GameObject> hitPins = new List<GameObject>();

	void Awake()
	{
		sparks = GameObject.Find ("Sparks").particleSystem;

		myTransform = transform;

		match = MatchController.instance;

		hideBall();
	}

	public virtual void StartTurn ()
	{

	}

	protected virtual void ballToStartPosition()
	{
		rigidbody.useGravity = false;

		rigidbody.isKinematic = true;
		
		myTransform.position = new Vector3 (0, 0.18f, 9.75f);

		isBallThrown = false;
	}

	protected void throwBall (Vector3 direction)
	{
		match.OnBallThrown(this);

		StartCoroutine (doTrowBall (direction));
	}
	
	private void HitPin(GameObject pin)
	{
		PinBehaviour behaviour = pin.GetComponent<PinBehaviour>();

		if (behaviour != null)
		{
			// The first pin struck in a throw plays the loud group clip; later pins play the quiet
			// hit clip.
			if (hitPins.Count == 0)
			{
				behaviour.PlayAllTogetherSound();
			}	
			else
			{
				behaviour.PlayHitSound();
			}
		}

		hitPins.Add(pin);
	}

	private IEnumerator doTrowBall (Vector3 velocity)
	{
		isBallThrown = true;

		rigidbody.isKinematic = false;

		rigidbody.useGravity = true;

		isBallActive = true;
		
		StartRolling();
		
		this.ballHitPin = false;

		hitPins.Clear();
		
		rigidbody.velocity = velocity;

		this.timeWaitingForPinsToFall = 0.0f;
		
		// Resetting the previous position stops the first sweep from spanning the gap to wherever
		// the ball was last throw.
		ballPreviousPosition = myTransform.position;

		yield return null;

		// The velocity is set again after a frame and a physics step, with the body now
		// non-kinematic.
		yield return new WaitForFixedUpdate();
		
		rigidbody.velocity = velocity;
	}
	
	public void hideBall()
	{
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		Vector3 pos = myTransform.position;
		pos.y = -4.0f;
		
		myTransform.position = pos;
	}
	
	public void SetColor(Color color)
	{
		foreach (Transform transform in this.transform)
		{
			if (transform.renderer == null)
			{
				continue;
			}
			
			transform.renderer.material.color = color;
		}
		
		renderer.material.color = color;
	}
	
	private void AddSparksAt(Vector3 pos)
	{
		sparks.transform.position = pos;
		
		sparks.Emit(5);
	}

	void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag != "Bowling Pin")
        {
            return;
        }

        if (isBallActive)
        {
            if (!hitPins.Contains(collision.gameObject))
            {
                // Sparks use the second contact point, so a collision with one contact adds none.
                if (collision.contacts.Length > 1)
                {
                    AddSparksAt(collision.contacts[1].point);
                }

                HitPin(collision.gameObject);
            }

            ballHitPin = true;
        }
    }
	
	private void onBallThrowOver()
	{
		match.OnBallThrowOver(this);

		isBallActive = false;

	    EndRolling();
	}
	
	private void StartRolling()
	{
		if (myAudio == null || ballRollingSound == null)
		{
			return;
		}
		
		myAudio.loop = true;
		
	
		
		myAudio.clip = ballRollingSound;
	
		myAudio.Play();
		
		if (singleShotAudio != null && this.ballFallClip != null)
		{
			singleShotAudio.PlayOneShot(ballFallClip);
		}
	}
	
	private void EndRolling()
	{
		if (myAudio == null)
		{
			return;
		}
		
		StartCoroutine(StopWithDelay(0.05f));
	}
	
	private IEnumerator StopWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		myAudio.Stop();
	}

	private void PreventTunneling ()
	{
		Vector3 velocity = myTransform.position - ballPreviousPosition;
		
		float distance = velocity.magnitude;
		
		if (distance == 0.0f)
			return;
		
		Ray ray = new Ray(ballPreviousPosition, velocity.normalized);
		
		RaycastHit[] hits;

		// The sweep radius is 0.8 of the ball's x scale, and its length is the distance moved
		// since the last fixed step.
		hits = Physics.SphereCastAll(ray, myTransform.localScale.x * 0.8f, distance);

		if (hits.Length == 0)
		{
			ballPreviousPosition = myTransform.position;
			return;
		}

		foreach (RaycastHit hit in hits)
		{
			GameObject hitObject = hit.collider.gameObject;

			if (hitObject.tag != "Bowling Pin" || hitPins.Contains(hitObject))
			{
				continue;
			}

			Vector3 point = ray.GetPoint(hit.distance);

			Vector3 dir = hitObject.transform.position - point;

			float mass = rigidbody.mass;

			float otherMass = hitObject.rigidbody.mass;

			// Impulse is the centre offset scaled by the ball's speed toward the pin per fixed
			// step, 0.0175 and the mass ratio: at 5 m/s, a 0.02 s step and equal masses the offset
			// is multiplied by 4.375; the ball gets the opposite push times otherMass/mass.
			dir *= Vector3.Dot(dir.normalized, rigidbody.velocity) / Time.fixedDeltaTime * 0.0175f * (mass / otherMass);

			hitObject.rigidbody.AddForceAtPosition(dir, point, ForceMode.Impulse);

			rigidbody.AddForceAtPosition(-dir * (otherMass / mass), point, ForceMode.Impulse);

			PinBehaviour behaviour = hitObject.GetComponent<PinBehaviour>();

			if (behaviour != null)
			{
				behaviour.PlayHitSound();
			}

			AddSparksAt(point);

			HitPin(hitObject);
		}

		ballPreviousPosition = myTransform.position;
	}

	private Vector3 ballPreviousPosition;

	void FixedUpdate()
	{
		if (!isBallActive)
		{
			return;
		}

		PreventTunneling ();

		// A ball that drops below -2 before any pin collision ends the throw at once.
		if (myTransform.position.y < -2.0f && !ballHitPin)
		{
			onBallThrowOver();

			return;
		}

		if (!ballHitPin)
			return;

		timeWaitingForPinsToFall += Time.fixedDeltaTime;

		if (timeWaitingForPinsToFall >= maxTimeToWainTillPinsFall)
		{
			onBallThrowOver();

			return;
		}

		PinPositioning pinScript = match.pinScript;

		List<GameObject> pinsList = pinScript.ActivePinsList();

		int numOfPinsMoving = 0;

		foreach (GameObject pinObj in pinsList)
		{
			// Pins at rest are skipped, and moving pins that are already at or below the fallen
			// height do not hold the throw open.
			if (pinObj.rigidbody.angularVelocity.sqrMagnitude == 0.0f && pinObj.rigidbody.velocity.sqrMagnitude == 0.0f)
			{
				continue;
			}

			if (pinScript.ShouldPinBeActive(pinObj))
			{
				numOfPinsMoving++;
			}
		}

		if (numOfPinsMoving == 0)
		{
			onBallThrowOver();
		}
	}
}
