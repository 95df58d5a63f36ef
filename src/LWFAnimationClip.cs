/// <summary>
/// A clip as it was asked to play: which animation, how (once, looped or held on its first frame)
/// and, for a loop, how many times (0 loops until something else is played).
/// </summary>
public class LWFAnimationClip
{
	public LWFAnimationInfo animInfo;
	public LWFAnimationClipType clipType;
	public int loops;

	public LWFAnimationClip(LWFAnimationInfo animInfo, LWFAnimationClipType clipType, int loops)
	{
		this.animInfo = animInfo;
		this.clipType = clipType;
		this.loops = loops;
	}
}
