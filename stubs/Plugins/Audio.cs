// Stand-in for the audio toolkit (AudioController, AudioObject): no sound device; it keeps the current music, the
// sounds played and the volume of each category.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One playing sound or music.</summary>
public class AudioObject
{
	public readonly string audioID;
	public AudioObject(string audioID) { this.audioID = audioID; }
}

public class AudioController : MonoBehaviour
{
	/// <summary>The sound bank, as the scene sets it up: the audio IDs that can be played.</summary>
	public List<string> audioIDs = new List<string>();
	/// <summary>Every sound played with Play, in order.</summary>
	public readonly List<string> playedSounds = new List<string>();
	public AudioObject currentMusic;
	readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

	static AudioController _instance;

	public static AudioController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<AudioController>();
				if (_instance == null) _instance = new GameObject("AudioController").AddComponent<AudioController>();
			}
			return _instance;
		}
	}

	public static bool IsValidAudioID(string audioID) => Instance.audioIDs.Contains(audioID);

	public static AudioObject Play(string audioID)
	{
		if (!IsValidAudioID(audioID))
		{
			Debug.LogWarning("Audio item not found: " + audioID);
			return null;
		}
		Instance.playedSounds.Add(audioID);
		return new AudioObject(audioID);
	}

	/// <summary>Replaces the current music.</summary>
	public static AudioObject PlayMusic(string audioID)
	{
		if (!IsValidAudioID(audioID))
		{
			Debug.LogWarning("Audio item not found: " + audioID);
			return null;
		}
		return Instance.currentMusic = new AudioObject(audioID);
	}

	public static AudioObject GetCurrentMusic() => Instance.currentMusic;

	public static void SetCategoryVolume(string category, float volume) => Instance.categoryVolumes[category] = volume;

	/// <summary>A category's volume; 1 until set.</summary>
	public static float GetCategoryVolume(string category) =>
		Instance.categoryVolumes.TryGetValue(category, out var v) ? v : 1f;
}
