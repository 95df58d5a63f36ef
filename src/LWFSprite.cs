using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The game's component around an LWF movie: plays its labelled clips by name, now or queued. The clips
/// come from a JSON table at animationFlagsPath (or "AnimationFlags" beside the movie).
/// </summary>
public class LWFSprite : MonoBehaviour
{
	private const string FLAGS_FILE_NAME = "AnimationFlags";

	public string animationBytesPath;
	public string animationTextureFolder;
	public string animationFlagsPath;
	/// <summary>
	/// Frames per second, unless the clip table gives its own.
	/// </summary>
	public float frameRate = 30f;

	public Action<string> animationStartDelegate;
	public Action<string> animationCompleteDelegate;

	protected Queue<LWFAnimationClip> animationQueue = new Queue<LWFAnimationClip>();

	private LWF.LWF lwfMovie;
	private LWF.UnityFactory lwfFactory;
	private Dictionary<string, LWFAnimationInfo> animationInfos = new Dictionary<string, LWFAnimationInfo>();
	private Dictionary<int, Vector3> trackedItemPositions = new Dictionary<int, Vector3>();
	private Dictionary<int, Vector3> trackedItemRotations = new Dictionary<int, Vector3>();
	private int totalFrames;

	private LWFAnimationClip clip;
	private string currentAnimationName = string.Empty;
	private string defaultAnimationName = string.Empty;
	private bool playing;
	private int currentFrame;
	private int clipFrame;
	private int loopsPlayed;
	private float frameTime;
	/// <summary>
	/// Counts the clips started, so code running inside a completion callback can tell that a
	/// listener has already started another clip.
	/// </summary>
	private int clipSerial;
	private float alpha = 1f;

	public LWF.LWF lwf
	{
		get { return lwfMovie; }
	}

	public LWF.UnityFactory factory
	{
		get { return lwfFactory; }
	}

	public bool isPlaying
	{
		get { return playing; }
	}

	/// <summary>
	/// The clip playing or held now; null once the last clip has finished with nothing queued.
	/// </summary>
	public LWFAnimationClip currentAnimationClip
	{
		get { return clip; }
	}

	public string currentAnimation
	{
		get { return currentAnimationName; }
	}

	public string defaultAnimation
	{
		get { return defaultAnimationName; }
	}

	protected virtual void Awake()
	{
		// Movies set up in the inspector load at once; the others wait for Initialize.
		if (!string.IsNullOrEmpty(animationBytesPath))
		{
			LoadMovie();
		}
	}

	/// <summary>
	/// A clip asked for before the movie was there starts over once it is loaded.
	/// </summary>
	public virtual void Initialize()
	{
		LoadMovie();
	}

	public void Activate()
	{
		gameObject.SetActive(true);
		Play();
	}

	public void Deactivate()
	{
		Stop();
		gameObject.SetActive(false);
	}

	#region Playing

	public void PlayAnimation(Enum anim, LWFAnimationClipType clipType = LWFAnimationClipType.PlayOnce, int loops = 0)
	{
		PlayAnimation(anim.ToString(), clipType, loops);
	}

	/// <summary>
	/// Plays the clip now, dropping whatever was queued. A Loop with loops 0 repeats until
	/// another clip is played; Stop shows the clip's first frame and holds it.
	/// </summary>
	public void PlayAnimation(string anim, LWFAnimationClipType clipType, int loops = 0)
	{
		animationQueue.Clear();
		StartClip(new LWFAnimationClip(GetClipInfo(anim), clipType, loops));
	}

	public void QueueAnimation(Enum anim, LWFAnimationClipType clipType = LWFAnimationClipType.PlayOnce, int loops = 0)
	{
		QueueAnimation(anim.ToString(), clipType, loops);
	}

	/// <summary>
	/// Plays the clip once the clips before it have finished, or now when nothing is playing.
	/// An endless loop never finishes by itself, so a clip queued behind it waits for PlayAnimation.
	/// </summary>
	public void QueueAnimation(string anim, LWFAnimationClipType clipType, int loops = 0)
	{
		LWFAnimationClip queuedClip = new LWFAnimationClip(GetClipInfo(anim), clipType, loops);
		if (!playing)
		{
			StartClip(queuedClip);
		}
		else
		{
			animationQueue.Enqueue(queuedClip);
		}
	}

	public void PlayLoopedClip(int startFrame, int frameCount, int loops)
	{
		animationQueue.Clear();
		StartClip(new LWFAnimationClip(new LWFAnimationInfo(string.Empty, startFrame, frameCount), LWFAnimationClipType.Loop, loops));
	}

	public void SetDefaultAnimation(Enum anim)
	{
		defaultAnimationName = anim.ToString();
	}

	public void ClearQueue()
	{
		animationQueue.Clear();
	}

	/// <summary>
	/// Resumes the current clip; with none, loops the default clip, or else the whole movie.
	/// </summary>
	public void Play()
	{
		if (clip != null)
		{
			playing = true;
			return;
		}
		if (!string.IsNullOrEmpty(defaultAnimationName))
		{
			PlayAnimation(defaultAnimationName, LWFAnimationClipType.Loop);
			return;
		}
		PlayLoopedClip(0, totalFrames, 0);
	}

	public void Stop()
	{
		playing = false;
		frameTime = 0f;
	}

	public void SetAnimationFrame(int frame)
	{
		ShowFrame(frame);
		frameTime = 0f;
		if (clip != null)
		{
			int offset = frame - clip.animInfo.startFrame;
			if (offset >= 0 && offset < clip.animInfo.frameCount)
			{
				clipFrame = offset;
			}
		}
	}

	private void StartClip(LWFAnimationClip newClip)
	{
		clipSerial++;
		clip = newClip;
		currentAnimationName = newClip.animInfo.animation;
		clipFrame = 0;
		loopsPlayed = 0;
		frameTime = 0f;
		playing = newClip.clipType != LWFAnimationClipType.Stop;
		if (newClip.animInfo.frameCount > 0)
		{
			ShowFrame(newClip.animInfo.startFrame);
		}

		if (animationStartDelegate != null)
		{
			animationStartDelegate(currentAnimationName);
		}
	}

	private void Update()
	{
		if (lwfMovie == null || clip == null || !playing)
		{
			return;
		}

		frameTime += Time.deltaTime * frameRate;
		int serial = clipSerial;
		while (frameTime >= 1f && playing && serial == clipSerial)
		{
			frameTime -= 1f;
			StepFrame();
		}
	}

	private void StepFrame()
	{
		LWFAnimationInfo info = clip.animInfo;
		clipFrame++;
		if (clipFrame < info.frameCount)
		{
			ShowFrame(info.startFrame + clipFrame);
			return;
		}

		if (clip.clipType == LWFAnimationClipType.Loop)
		{
			loopsPlayed++;
			if (clip.loops <= 0 || loopsPlayed < clip.loops)
			{
				clipFrame = 0;
				if (info.frameCount > 0)
				{
					ShowFrame(info.startFrame);
				}
				return;
			}
		}

		FinishClip();
	}

	/// <summary>
	/// The clip stays on its last frame. Listeners hear of the end before the queue moves on, so
	/// they can see what is still queued and may start a clip of their own instead.
	/// </summary>
	private void FinishClip()
	{
		playing = false;
		clipFrame = Mathf.Max(clip.animInfo.frameCount - 1, 0);
		int serial = clipSerial;

		if (animationCompleteDelegate != null)
		{
			animationCompleteDelegate(currentAnimationName);
		}

		if (serial != clipSerial)
		{
			return;
		}
		if (animationQueue.Count > 0)
		{
			StartClip(animationQueue.Dequeue());
		}
		else
		{
			clip = null;
		}
	}

	private void ShowFrame(int frame)
	{
		currentFrame = frame;
		if (lwfMovie != null)
		{
			lwfMovie.rootMovie.GotoFrame(frame);
		}
	}

	#endregion

	#region Clip table

	public bool AnimationInfoExists(Enum anim)
	{
		return animationInfos.ContainsKey(anim.ToString());
	}

	public LWFAnimationInfo GetLWFAnimationInfo(Enum anim)
	{
		return GetLWFAnimationInfo(anim.ToString());
	}

	public LWFAnimationInfo GetLWFAnimationInfo(string anim)
	{
		LWFAnimationInfo info;
		if (animationInfos.TryGetValue(anim, out info))
		{
			return info;
		}
		return null;
	}

	/// <summary>
	/// A clip the movie lacks (or one asked for before the movie is loaded) gets no frames: it
	/// ends on the next frame step, or waits for the movie to load.
	/// </summary>
	private LWFAnimationInfo GetClipInfo(string anim)
	{
		LWFAnimationInfo info = GetLWFAnimationInfo(anim);
		if (info != null)
		{
			return info;
		}
		if (lwfMovie != null)
		{
			Debug.LogError(gameObject.name + " has no animation \"" + anim + "\" in " + animationBytesPath);
		}
		return new LWFAnimationInfo(anim, 0, 0);
	}

	#endregion

	#region Look

	public void SetAlpha(float alpha)
	{
		this.alpha = alpha;
		ApplyAlpha();
	}

	private void ApplyAlpha()
	{
		if (lwfMovie != null)
		{
			lwfMovie.rootMovie.SetColorTransform(new LWF.ColorTransform(1f, 1f, 1f, alpha, 0f, 0f, 0f, 0f));
		}
	}

	/// <summary>
	/// Where the movie's tracked item (e.g. a held prop) is on the frame shown, in movie units;
	/// zero when the item is not on this frame.
	/// </summary>
	public Vector3 GetTrackedItemPosition()
	{
		Vector3 position;
		if (trackedItemPositions.TryGetValue(currentFrame, out position))
		{
			return position;
		}
		return Vector3.zero;
	}

	public Vector3 GetTrackeItemRotation()
	{
		Vector3 rotation;
		if (trackedItemRotations.TryGetValue(currentFrame, out rotation))
		{
			return rotation;
		}
		return Vector3.zero;
	}

	#endregion

	#region Loading

	private bool LoadMovie()
	{
		lwfMovie = null;
		lwfFactory = null;
		animationInfos.Clear();
		trackedItemPositions.Clear();
		trackedItemRotations.Clear();
		totalFrames = 0;

		if (string.IsNullOrEmpty(animationBytesPath))
		{
			Debug.LogError(gameObject.name + " has no animation to load");
			return false;
		}

		TextAsset movieData = Resources.Load<TextAsset>(animationBytesPath);
		if (movieData == null)
		{
			Debug.LogError("Could not load LWF data " + animationBytesPath + " for " + gameObject.name);
			return false;
		}

		LoadClipTable();
		lwfFactory = new LWF.UnityFactory();
		lwfMovie = new LWF.LWF();
		SetUpRenderer();
		if (alpha < 1f)
		{
			ApplyAlpha();
		}

		// A clip started before the movie was loaded now gets its frames and starts over.
		if (clip != null)
		{
			LWFAnimationInfo info = GetLWFAnimationInfo(clip.animInfo.animation);
			if (info != null)
			{
				clip.animInfo = info;
			}
			clipFrame = 0;
			loopsPlayed = 0;
			frameTime = 0f;
			if (clip.animInfo.frameCount > 0)
			{
				ShowFrame(clip.animInfo.startFrame);
			}
		}
		return true;
	}

	/// <summary>
	/// The atlas is named like the movie file, in animationTextureFolder.
	/// </summary>
	private void SetUpRenderer()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			if (GetComponent<MeshFilter>() == null)
			{
				gameObject.AddComponent<MeshFilter>();
			}
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		Material material = meshRenderer.material;
		Shader shader = GameModel.GetLWFShader();
		if (shader != null)
		{
			material.shader = shader;
		}

		string atlasPath = animationTextureFolder + FileName(animationBytesPath);
		Texture2D atlas = Resources.Load<Texture2D>(atlasPath);
		if (atlas == null)
		{
			Debug.LogError("Could not load texture " + atlasPath + " for " + gameObject.name);
			return;
		}
		material.mainTexture = atlas;
	}

	private void LoadClipTable()
	{
		string path = animationFlagsPath;
		if (string.IsNullOrEmpty(path))
		{
			path = animationBytesPath.Substring(0, animationBytesPath.LastIndexOf('/') + 1) + FLAGS_FILE_NAME;
		}

		TextAsset flags = Resources.Load<TextAsset>(path);
		if (flags == null)
		{
			Debug.LogError("No animation table at " + path + " for " + gameObject.name);
			return;
		}

		Dictionary<string, object> table = Json.Deserialize(flags.text) as Dictionary<string, object>;
		if (table == null)
		{
			Debug.LogError("Animation table " + path + " is not a JSON object");
			return;
		}

		if (table.ContainsKey("frameRate"))
		{
			frameRate = Convert.ToSingle(table["frameRate"]);
		}

		List<object> animations = table.ContainsKey("animations") ? table["animations"] as List<object> : null;
		if (animations != null)
		{
			foreach (object entry in animations)
			{
				Dictionary<string, object> row = entry as Dictionary<string, object>;
				if (row == null || !row.ContainsKey("animation") || !row.ContainsKey("startFrame") || !row.ContainsKey("frameCount"))
				{
					Debug.LogError("Bad animation entry in " + path);
					continue;
				}
				string anim = Convert.ToString(row["animation"]);
				int startFrame = Convert.ToInt32(row["startFrame"]);
				int frameCount = Convert.ToInt32(row["frameCount"]);
				animationInfos[anim] = new LWFAnimationInfo(anim, startFrame, frameCount);
				totalFrames = Mathf.Max(totalFrames, startFrame + frameCount);
			}
		}

		if (table.ContainsKey("totalFrames"))
		{
			totalFrames = Convert.ToInt32(table["totalFrames"]);
		}

		List<object> trackedItem = table.ContainsKey("trackedItem") ? table["trackedItem"] as List<object> : null;
		if (trackedItem != null)
		{
			foreach (object entry in trackedItem)
			{
				Dictionary<string, object> row = entry as Dictionary<string, object>;
				if (row == null || !row.ContainsKey("frame"))
				{
					continue;
				}
				int frame = Convert.ToInt32(row["frame"]);
				trackedItemPositions[frame] = new Vector3(ReadFloat(row, "x"), ReadFloat(row, "y"), ReadFloat(row, "z"));
				trackedItemRotations[frame] = new Vector3(0f, 0f, ReadFloat(row, "rotation"));
			}
		}
	}

	private static float ReadFloat(Dictionary<string, object> row, string key)
	{
		return row.ContainsKey(key) ? Convert.ToSingle(row[key]) : 0f;
	}

	private static string FileName(string path)
	{
		return path.Substring(path.LastIndexOf('/') + 1);
	}

	#endregion
}
