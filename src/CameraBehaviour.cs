/*
 * Keeps the camera at its start position until followBall is called, then every frame sets the
 * camera's z to 2.5 units past the followed transform's z, leaving x and y unchanged.
 */
using UnityEngine;
public class CameraBehaviour : MonoBehaviour {

	private bool moveCam = false;
	private Transform ballTransform;
	private BallMove ballScript;

	private Vector3 initialPosition;

	public float smoothTime = 0.3f;
	public float ballStop = -7f; 

	void Awake(){
		initialPosition = transform.position;
	}

	public void followBall(PlayerBase player){
		ballTransform = player.transform;
		moveCam = true;
	}

	public void setMoveCamFalse(){
		moveCam = false;
	}

	public void repositionCam(){
		transform.position = initialPosition;
	}

	void moveCamera(){
		// Once the ball's z drops below ballStop (default -7), the camera stops following and
		// holds its last position.
		if(ballTransform.position.z < ballStop) return;
		transform.position = new Vector3(transform.position.x, transform.position.y,
			            ballTransform.position.z + 2.5f);
	}


	void Update () {
		if(moveCam) moveCamera();
	}
}
