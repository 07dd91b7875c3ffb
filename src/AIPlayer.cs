/*
 * Drives a computer opponent's throw. StartTurn picks a start point and an aim, then three chained
 * moves slide the ball to the start, pull it back and push it forward before it is thrown.
 * SetDifficulty must run first so the random ranges for start point and aim are set. Start links
 * the moves so each one's completion begins the next, and Update advances all three every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIPlayer : PlayerBase {
	public float moveSpeed = 2.0f;
	public float throwSpeed = 10.0f;

	/// <summary>
	/// Aim chosen in StartTurn and read only when the move chain ends, so its length does not
	/// matter; it is normalized at throw time.
	/// </summary>
	Vector3 ballThrowDirection = new Vector3();
	MoveFromTo move = new MoveFromTo();
	MoveFromTo moveBack = new MoveFromTo();
	MoveFromTo moveFwd = new MoveFromTo();

	Vector3Range startRange = new Vector3Range();
	Vector3Range precision = new Vector3Range();

	public void Start() {
		// Wind-up: after reaching the start point, the ball backs off 0.75 units against the aim
		// at twice moveSpeed, then returns to move.end at throwSpeed and is thrown.
		move.onMoveDone += () => {
			moveBack.Move( myTransform, myTransform.position, myTransform.position - ( ballThrowDirection.normalized * 0.75f ), ( this.moveSpeed * 2.0f ) );
		};

		moveFwd.onMoveDone += () => {
			throwBall( ballThrowDirection.normalized * throwSpeed );
		};

		moveBack.onMoveDone += () => {
			moveFwd.Move( myTransform, myTransform.position, move.end, this.throwSpeed );
		};
	}

	public void SetDifficulty( PlayerInventory.Item difficulty ) {
		float startRangeWidth = match.fieldWidth * 0.1f;
		float throwPrecisionWidth = match.fieldWidth * 0.3f;

		// Every case overwrites both widths, so the initial values are never used, and unknown
		// items fall to the easy settings. With fieldWidth 10, hard gives start bounds of -4 to 4
		// and aim bounds of -1.2 to 1.2.
		switch( difficulty ) {
			case PlayerInventory.Item.EasyModeItem:
			default:
				throwSpeed = 18.5f;
				startRangeWidth = match.fieldWidth * 0.2f;
				throwPrecisionWidth = match.fieldWidth * 0.25f;
				break;
			case PlayerInventory.Item.MediumModeItem:
				throwSpeed = 19.0f;
				startRangeWidth = match.fieldWidth * 0.35f;
				throwPrecisionWidth = match.fieldWidth * 0.18f;
				break;
			case PlayerInventory.Item.HardModeItem:
				throwSpeed = 20.0f;
				startRangeWidth = match.fieldWidth * 0.4f;
				throwPrecisionWidth = match.fieldWidth * 0.12f;
				break;
		}

		startRange.min = new Vector3( -startRangeWidth, 0.0f, 0.0f );
		startRange.max = new Vector3( startRangeWidth, 0.0f, 0.0f );

		precision.min = new Vector3( -throwPrecisionWidth, 0.0f, 0.0f );
		precision.max = new Vector3( throwPrecisionWidth, 0.0f, 0.0f );
	}

	IEnumerator ThrowWithDelay( float delay ) {
		yield return null;
		yield return new WaitForSeconds( delay );
		throwBall( ballThrowDirection.normalized * throwSpeed );
	}

	protected override void ballToStartPosition() {
		base.ballToStartPosition();

		Vector3 pos = myTransform.position;
		pos.z = match.releaseZ;
		myTransform.position = pos;
	}

	public override void StartTurn() {
		ballToStartPosition();

		Vector3 startPosition = myTransform.position + startRange.RandomInRange();
		startPosition.z = match.releaseZ;

		List<GameObject> activePins = match.pinScript.ActivePinsList();
		Vector3 direction = new Vector3( 0.0f, 0.0f, 1.0f );
		// Aims at the active pin with the largest z, taking the first in list order on ties, plus
		// a random x offset. With no active pins the ball goes straight along +z. y is zeroed so
		// the throw stays flat.
		if ( activePins.Count > 0 ) {
			float maxZ = activePins.Max( element => element.transform.position.z );
			GameObject pin = activePins.First( element => element.transform.position.z == maxZ );

			direction = precision.RandomInRange() + pin.transform.position - startPosition;
			direction.y = 0.0f;
		}

		ballThrowDirection = direction;
		move.Move( myTransform, myTransform.position, startPosition, moveSpeed );
	}

	void Update() {
		move.Update();
		moveBack.Update();
		moveFwd.Update();
	}
}
