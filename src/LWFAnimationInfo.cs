/// <summary>
/// One named clip (a label) of an LWF movie: the frame it starts on and how many frames it runs.
/// The name is the label, which the game also uses as the enum member name of the clip.
/// </summary>
public class LWFAnimationInfo
{
	public string animation { get; private set; }
	public int startFrame { get; private set; }
	public int frameCount { get; private set; }

	public LWFAnimationInfo(string animation, int startFrame, int frameCount)
	{
		this.animation = animation;
		this.startFrame = startFrame;
		this.frameCount = frameCount;
	}
}
