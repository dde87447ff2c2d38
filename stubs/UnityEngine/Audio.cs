// Stand-in for the Unity engine: AudioClip (a blank, named placeholder) and AudioSource, which has no sound device and prints what it would play.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("Sound " + clip.name + " at " + position); }
	}
}
