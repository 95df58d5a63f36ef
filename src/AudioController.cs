/*
 * Each request creates a child GameObject with an AudioSource, starts it and records it in
 * playingSounds. That list keeps start order, so the first match is always the oldest. Before each
 * play, LimitOneShots evicts the oldest non-looping sound once 32 are playing; weapon sounds also
 * evict the oldest copy of the same clip past three, and a UI sound already started this frame is
 * skipped. Update drops entries whose source is gone or whose non-looping clip has outlasted
 * endTime, destroying their holders. SoundEnum clips are loaded from Resources by name and cached.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds, each on an AudioSource of its own. One-shots are removed when their clip
/// has played; a source set to loop is the caller's to stop.
/// </summary>
public class AudioController : Singleton<AudioController>
{
	/// <summary>
	/// A SoundEnum's name is its clip's file name under this Resources folder.
	/// </summary>
	private const string SOUND_FOLDER = "Audio/Sound/";

	// Unity mixes 32 voices; the oldest one-shot gives way beyond that.
	private const int MAX_ONE_SHOTS = 32;

	// Rapid-fire weapons would otherwise stack dozens of the same shot.
	private const int MAX_SAME_WEAPON_SOUND = 3;

	/// <summary>
	/// UI and Weapon get their own rules in PlayUISound and PlayWeapon; Effect and Boss are played
	/// alike.
	/// </summary>
	private enum SoundChannel
	{
		Effect,
		UI,
		Weapon,
		Boss
	}

	private class PlayingSound
	{
		public GameObject holder;
		public AudioSource source;
		public AudioClip clip;
		public SoundChannel channel;
		/// <summary>
		/// Time.time when the clip, at its starting pitch, has played through; fixed when the sound
		/// starts.
		/// </summary>
		public float endTime;
		/// <summary>
		/// Compared with Time.frameCount for the UI once-per-frame rule.
		/// </summary>
		public int startFrame;
	}

	private Dictionary<int, AudioClip> loadedClips = new Dictionary<int, AudioClip>();
	private List<PlayingSound> playingSounds = new List<PlayingSound>();

	#region SoundEnum

	public AudioSource PlaySound(SoundEnum sound)
	{
		return Play(GetClip(sound), null, Vector3.zero, false, 1f, SoundChannel.Effect);
	}

	public AudioSource PlaySound(SoundEnum sound, float volume)
	{
		return Play(GetClip(sound), null, Vector3.zero, false, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(SoundEnum sound, GameObject attachTo, float volume = 1f)
	{
		return Play(GetClip(sound), attachTo, Vector3.zero, false, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(SoundEnum sound, Vector3 position, float volume = 1f)
	{
		return Play(GetClip(sound), null, position, true, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(SoundEnum[] sounds, GameObject attachTo, float volume = 1f)
	{
		return Play(PickClip(sounds), attachTo, Vector3.zero, false, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(SoundEnum[] sounds, Vector3 position, float volume = 1f)
	{
		return Play(PickClip(sounds), null, position, true, volume, SoundChannel.Effect);
	}

	/// <summary>
	/// A menu sound; the same one asked for twice in a frame plays once.
	/// </summary>
	public void PlayUISound(SoundEnum sound, float volume = 1f)
	{
		AudioClip clip = GetClip(sound);
		foreach (PlayingSound playing in playingSounds)
		{
			// For example, two buttons asking for soundButtonClick in the same frame play it once;
			// the next frame it can play again.
			if (playing.channel == SoundChannel.UI && playing.clip == clip && playing.startFrame == Time.frameCount)
			{
				return;
			}
		}
		Play(clip, null, Vector3.zero, false, volume, SoundChannel.UI);
	}

	#endregion

	#region Clips

	public AudioSource PlaySound(AudioClip clip)
	{
		return Play(clip, null, Vector3.zero, false, 1f, SoundChannel.Effect);
	}

	public AudioSource PlaySound(AudioClip clip, GameObject attachTo, float volume = 1f)
	{
		return Play(clip, attachTo, Vector3.zero, false, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(AudioClip clip, Vector3 position, float volume = 1f)
	{
		return Play(clip, null, position, true, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(AudioClip[] clips)
	{
		return Play(PickClip(clips), null, Vector3.zero, false, 1f, SoundChannel.Effect);
	}

	public AudioSource PlaySound(AudioClip[] clips, GameObject attachTo, float volume = 1f)
	{
		return Play(PickClip(clips), attachTo, Vector3.zero, false, volume, SoundChannel.Effect);
	}

	public AudioSource PlaySound(AudioClip[] clips, Vector3 position, float volume = 1f)
	{
		return Play(PickClip(clips), null, position, true, volume, SoundChannel.Effect);
	}

	public AudioSource PlayWeaponSound(AudioClip clip)
	{
		return PlayWeapon(clip, null, Vector3.zero, false, 1f);
	}

	public AudioSource PlayWeaponSound(AudioClip clip, GameObject attachTo, float volume = 1f)
	{
		return PlayWeapon(clip, attachTo, Vector3.zero, false, volume);
	}

	public AudioSource PlayWeaponSound(AudioClip clip, Vector3 position, float volume = 1f)
	{
		return PlayWeapon(clip, null, position, true, volume);
	}

	public AudioSource PlayWeaponSound(AudioClip[] clips, Vector3 position, float volume = 1f)
	{
		return PlayWeapon(PickClip(clips), null, position, true, volume);
	}

	/// <summary>
	/// A boss voice line at the boss's head; volume is the player's boss voice volume.
	/// </summary>
	public AudioSource PlayBossSound(AudioClip clip, Vector3 position, float volume)
	{
		return Play(clip, null, position, true, volume, SoundChannel.Boss);
	}

	#endregion

	private void Update()
	{
		// Backwards, so RemoveAt does not shift an unvisited entry into the index just passed.
		for (int i = playingSounds.Count - 1; i >= 0; i--)
		{
			PlayingSound playing = playingSounds[i];
			if (playing.source == null)
			{
				// The caller destroyed the source, or the object it followed went away.
				RemoveAt(i);
			}
			else if (!playing.source.loop && Time.time >= playing.endTime)
			{
				RemoveAt(i);
			}
		}
	}

	private AudioClip GetClip(SoundEnum sound)
	{
		AudioClip clip;
		// A miss caches null, which fails this test, so a missing sound is loaded and logged again
		// on every request.
		if (loadedClips.TryGetValue((int)sound, out clip) && clip != null)
		{
			return clip;
		}
		clip = Resources.Load(SOUND_FOLDER + sound.ToString(), typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogError("Sound " + sound + " not found in Resources/" + SOUND_FOLDER);
		}
		loadedClips[(int)sound] = clip;
		return clip;
	}

	private AudioClip PickClip(SoundEnum[] sounds)
	{
		if (sounds == null || sounds.Length == 0)
		{
			return null;
		}
		// The int overload of Random.Range excludes its upper bound, so every index is possible.
		return GetClip(sounds[Random.Range(0, sounds.Length)]);
	}

	private static AudioClip PickClip(AudioClip[] clips)
	{
		if (clips == null || clips.Length == 0)
		{
			return null;
		}
		return clips[Random.Range(0, clips.Length)];
	}

	private AudioSource PlayWeapon(AudioClip clip, GameObject attachTo, Vector3 position, bool atPosition, float volume)
	{
		// Counts live non-looping weapon sounds of this clip; oldest is the first of them, which
		// is the earliest started.
		int sameCount = 0;
		int oldest = -1;
		for (int i = 0; i < playingSounds.Count; i++)
		{
			PlayingSound playing = playingSounds[i];
			if (playing.channel == SoundChannel.Weapon && playing.clip == clip && playing.source != null && !playing.source.loop)
			{
				sameCount++;
				if (oldest < 0)
				{
					oldest = i;
				}
			}
		}
		// With three copies of a clip already playing, the fourth request stops the earliest
		// before starting; oldest is set whenever sameCount reaches 3.
		if (sameCount >= MAX_SAME_WEAPON_SOUND)
		{
			RemoveAt(oldest);
		}
		return Play(clip, attachTo, position, atPosition, volume, SoundChannel.Weapon);
	}

	/// <summary>
	/// A missing clip still gets a (silent) source, so what the caller does with it goes through.
	/// </summary>
	private AudioSource Play(AudioClip clip, GameObject attachTo, Vector3 position, bool atPosition, float volume, SoundChannel channel)
	{
		// Eviction happens before the add, so 32 live one-shots become 31 and the new one makes 32
		// again.
		LimitOneShots();

		GameObject holder = new GameObject("Sound " + (clip != null ? clip.name : "(none)"));
		if (attachTo != null)
		{
			holder.transform.parent = attachTo.transform;
			holder.transform.localPosition = Vector3.zero;
		}
		else
		{
			holder.transform.parent = transform;
			// With no parent and no position, the sound sits at the controller's own position.
			holder.transform.position = atPosition ? position : transform.position;
		}

		AudioSource source = holder.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		// Every source starts as a one-shot; a caller that sets loop on the returned source takes
		// it out of the time-out in Update and out of the count in LimitOneShots.
		source.loop = false;
		source.Play();

		PlayingSound playing = new PlayingSound();
		playing.holder = holder;
		playing.source = source;
		playing.clip = clip;
		playing.channel = channel;
		playing.startFrame = Time.frameCount;
		playing.endTime = Time.time + ClipLength(clip, source.pitch);
		playingSounds.Add(playing);
		return source;
	}

	private void LimitOneShots()
	{
		int oneShots = 0;
		int oldest = -1;
		for (int i = 0; i < playingSounds.Count; i++)
		{
			if (playingSounds[i].source != null && !playingSounds[i].source.loop)
			{
				oneShots++;
				if (oldest < 0)
				{
					oldest = i;
				}
			}
		}
		if (oneShots >= MAX_ONE_SHOTS)
		{
			RemoveAt(oldest);
		}
	}

	/// <summary>
	/// Stops the source and destroys its holder object; both checks let an entry whose object is
	/// already gone be dropped.
	/// </summary>
	private void RemoveAt(int index)
	{
		PlayingSound playing = playingSounds[index];
		playingSounds.RemoveAt(index);
		if (playing.source != null)
		{
			playing.source.Stop();
		}
		if (playing.holder != null)
		{
			Destroy(playing.holder);
		}
	}

	/// <summary>
	/// Length in seconds at the given speed: 44100 samples at 22050 Hz is 2 s, or 1 s at pitch 2.
	/// Pitch 0 leaves the plain length, and a missing clip gives 0, so that sound ends at the next
	/// Update.
	/// </summary>
	private static float ClipLength(AudioClip clip, float pitch)
	{
		if (clip == null || clip.frequency <= 0)
		{
			return 0f;
		}
		float seconds = (float)clip.samples / clip.frequency;
		float speed = Mathf.Abs(pitch);
		return speed > 0f ? seconds / speed : seconds;
	}
}
