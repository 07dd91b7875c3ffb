// Stand-in for the game engine's camera, kept plain: it looks straight down at 100 pixels a metre.
// Screen x grows with world x, screen y (from the bottom) with the distance from the camera's z.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public const float pixelsPerMetre = 100f;

		public static Camera main {
			get {
				GameObject go = GameObject.Find("Main Camera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>The ray straight down from the camera's height over the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector3 eye = transform.position;
			var from = new Vector3(eye.x + (screen.x - Screen.width * 0.5f) / pixelsPerMetre, eye.y, eye.z - screen.y / pixelsPerMetre);
			return new Ray(from, new Vector3(0, -1, 0));
		}

		/// <summary>The screen point (from the bottom-left) over the world point; z is the depth below the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 eye = transform.position;
			return new Vector3((world.x - eye.x) * pixelsPerMetre + Screen.width * 0.5f, (eye.z - world.z) * pixelsPerMetre, eye.y - world.y);
		}
	}
}
