// Stand-in for the game engine's sound, particles and rendering: they keep the values the scripts
// give them; nothing sounds or draws.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip shot) { }
	}

	public class ParticleSystem : Component
	{
		public void Emit(int count) { }
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material own;

		/// <summary>Each renderer has a material of its own, as the engine makes one on first use.</summary>
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
	}
}
