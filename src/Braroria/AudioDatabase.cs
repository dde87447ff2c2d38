using UnityEngine;

namespace Braroria
{
	/// <summary>
	/// Plays the game's sound effects. There is no sound device here, so a clip is reported on the
	/// console with where it would play.
	/// </summary>
	public class AudioDatabase : MonoBehaviour
	{
		public static AudioDatabase Instance;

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
			Debug.Log("Sound " + sound + " at " + worldPosition);
		}
	}
}
