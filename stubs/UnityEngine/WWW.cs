// Stand-in for the game engine's web request, reading file:// addresses only: the text is there
// from the frame after the request was made. A coroutine may yield it.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW
	{
		readonly int madeInFrame;
		readonly string body;

		public string error { get; private set; }

		public WWW(string url)
		{
			madeInFrame = Engine.frameCount;
			try {
				body = File.ReadAllText(new Uri(url).LocalPath);
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public bool isDone { get { return Engine.frameCount > madeInFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string text { get { return isDone ? body : null; } }
	}
}
