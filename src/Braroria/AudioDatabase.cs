using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Plays the game's sound effects where they happen.
	/// </summary>
	public class AudioDatabase : MonoBehaviour
	{
		public static AudioDatabase Instance;

		// One clip per sound, indexed by SoundEffectType.
		public AudioClip[] clips;

		void Start()
		{
			Instance = this;
		}

		public void PlayClip(SoundEffectType sound, Vector3 worldPosition)
		{
			if (sound == SoundEffectType.None)
			{
				return;
			}
			AudioSource.PlayClipAtPoint(clips[(int)sound], worldPosition);
		}
	}
}
