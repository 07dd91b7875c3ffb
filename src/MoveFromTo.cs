/*
 * Moves a transform in a straight line at a set speed; it is a plain class, so its owner must call
 * Move once and then Update every frame, and onMoveDone fires when the end is reached.
 */
using UnityEngine;

public class MoveFromTo
{
	public Transform transform;

	private bool shouldMove;
	
	public delegate void MoveCompleteDelegate();
	
	public Vector3 end {get; private set;}
	private Vector3 start;
	
	public float minDistance = 0.01f;
	
	public event MoveCompleteDelegate onMoveDone;
	
	private float time;
	
	private float timeMult;

	public void Update ()
	{
		if (!shouldMove)
			return;
		
		time += Time.deltaTime * timeMult;
		
		// Lerp clamps t, so the last frame lands exactly on end.
		transform.position = Vector3.Lerp (start, end, time);

		if (time >= 1.0f) {
			shouldMove = false;
			if (onMoveDone != null)
			{
				onMoveDone();
			}
		}
	}
	
	public void Move(Transform transform, Vector3 start, Vector3 end, float speed)
	{
		this.transform = transform;
		
		this.start = start;
		this.end = end;
		
		Vector3 delta = start - end;
		
		float distance = delta.magnitude;
		
		if (distance < minDistance)
		{
			shouldMove = false;
			transform.position = end;
			
			if (onMoveDone != null)
			{
				onMoveDone();
			}
			
			return;
		}
		
		// The move lasts distance/speed seconds: distance 4 at speed 2 gives 0.5 per second, so
		// time reaches 1 after 2 seconds.
		timeMult = speed / distance;
		
		shouldMove = true;
		time = 0.0f;
	}
}
