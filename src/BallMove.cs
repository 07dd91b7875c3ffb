/*
 * Lets the player throw by dragging the ball. A press must hit the ball; the ball then follows the
 * pointer on a horizontal plane, and crossing below releaseZ throws it along the recent drag
 * direction. Releasing early, or crossing with fewer than two recorded samples, puts the ball back
 * at the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BallMove : PlayerBase {
	public class Movement {
		public Vector3 position;
		public float deltaTime;

		public Movement( Vector3 pos, float time ) {
			position = pos;
			deltaTime = time;
		}
	}

	public float releaseZ = 9.37f;
	public float directionScale = 0.6f;
	public float speed = 10.0f;

	Vector3 previousPosition = new Vector3();

	/// <summary>
	/// Horizontal plane at height 0.2 that the pointer ray is projected onto while dragging.
	/// </summary>
	Plane floorPlane = new Plane( Vector3.up, new Vector3( 0.0f, 0.2f, 0.0f ) );

	public LinkedList<Movement> movementQueue = new LinkedList<Movement>();
	public int maxMovementQueueSize = 3;

	CameraBehaviour cameraScript = null;
	bool isMouseDown = false;

	public override void StartTurn() {
		ballToStartPosition();
	}

	protected override void ballToStartPosition() {
		base.ballToStartPosition();

		movementQueue.Clear();
		isMouseDown = false;
	}

	void Update() {
		if ( isBallThrown ) {
			return;
		}

		if ( Input.GetMouseButtonDown( 0 ) ) {
			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

			RaycastHit hitInfo;
			if ( Physics.Raycast( ray, out hitInfo ) && hitInfo.transform == myTransform ) {
				isMouseDown = true;
			}
		}

		if ( Input.GetMouseButtonUp( 0 )) {
			if (isMouseDown) {
				ballToStartPosition();
			}
			isMouseDown = false;
		}

		if ( isMouseDown ) {
			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

			float distance = 0.0f;
			if ( floorPlane.Raycast( ray, out distance ) == false ) {
				return;
			}

			Vector3 intersection = ray.GetPoint( distance );
			myTransform.position = intersection;

			AddPositionToMovementQueue( intersection );

			if ( myTransform.position.z < releaseZ ) {
				if ( movementQueue.Count < 2 ) {
					ballToStartPosition();
					isMouseDown = false;
					return;
				}

				// Example: a drag along (0.6, 0, -0.8) scales x to 0.36, clamps it to 0.3, and
				// after normalizing gives about (0.35, 0, -0.94), which is then multiplied by
				// speed.
				Vector3 direction = DirectionFromMovement();
				direction.Normalize();
				direction.x *= directionScale;
				direction.x = Mathf.Clamp( direction.x, -0.3f, 0.3f );

				Vector3 pos = myTransform.position;
				pos.z = releaseZ;
				myTransform.position = pos;

				throwBall( direction.normalized * speed );
			}

			previousPosition = myTransform.position;
		}
	}

	private void AddPositionToMovementQueue( Vector3 position ) {
		movementQueue.AddLast( new Movement( position, 0.0f ) );

		// Drops the oldest samples so only the last maxMovementQueueSize positions (3 by default)
		// shape the throw direction.
		int numberToRemove = Mathf.Max( 0, movementQueue.Count - maxMovementQueueSize );
		for ( int index = 0; index < numberToRemove; ++index ) {
			movementQueue.RemoveFirst();
		}
	}

	private Vector3 DirectionFromMovement() {
		Vector3 direction = new Vector3();

		if ( movementQueue.Count < 2 ) {
			return myTransform.position - previousPosition;
		}

		Vector3 first = movementQueue.First.Value.position;
		Vector3 last = movementQueue.Last.Value.position;

		direction = last - first;
		// Forces the z component negative so the throw always heads toward -z, even if the drag
		// briefly moved the other way.
		direction.z = -Mathf.Abs( direction.z );

		return direction;
	}
}
