/*
 * Loads a named clip from Resources under Sound/; null when no such clip exists.
 */
using UnityEngine;

namespace _table
{
	public class SoundData
	{
		public static AudioClip GetAudio ( string name )
		{
			return Resources.Load<AudioClip>("Sound/"+name);
		}
	}
}
