// Stand-in for the audio toolkit's static AudioController: plays nothing, but keeps which sound keys
// are playing and the volume set for each category.
using System.Collections.Generic;

public static class AudioController
{
	static readonly HashSet<string> playing = new HashSet<string>();
	static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

	public static void Play(string key)
	{
		playing.Add(key);
	}

	public static void Stop(string key)
	{
		playing.Remove(key);
	}

	public static bool IsPlaying(string key)
	{
		return playing.Contains(key);
	}

	public static void SetCategoryVolume(string category, float volume)
	{
		categoryVolumes[category] = volume;
	}

	// Read by tests of the volume the sound settings choose; a category never set is at full volume.
	public static float GetCategoryVolume(string category)
	{
		float volume;
		return categoryVolumes.TryGetValue(category, out volume) ? volume : 1f;
	}
}
