// Stand-in for the game engine's coroutine handle and the yield instructions the scripts use.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object wait;
		internal int yieldFrame;
		internal int yieldFixedStep;
		internal float resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool ownerGone { get { return owner.destroyed || owner.gameObject.destroyed; } }
	}

	/// <summary>Resumes once this many seconds of scaled time have passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Resumes after the next fixed step.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
