using UnityEngine;

/// <summary>
/// Shows how torn a body part's clothes are. The rip LWF has a clip whose frames go from whole
/// (first frame) to fully ripped (last frame); the boss's lost HP picks the frame and holds it.
/// </summary>
public class RipHelperScriptLWF : MonoBehaviour
{
	public LWFSprite ripLWF;
	public string ripAnimation = "Rip";

	private float damage;

	private void Awake()
	{
		if (ripLWF == null)
		{
			ripLWF = GetComponent<LWFSprite>();
		}
	}

	private void Start()
	{
		// The LWF may only have loaded after the first SetDamage.
		ShowDamage();
	}

	/// <summary>
	/// damage is the fraction of HP lost.
	/// </summary>
	public void SetDamage(float damage)
	{
		this.damage = Mathf.Clamp(damage, 0f, 1f);
		ShowDamage();
	}

	private void ShowDamage()
	{
		if (ripLWF == null)
		{
			return;
		}
		LWFAnimationInfo info = ripLWF.GetLWFAnimationInfo(ripAnimation);
		if (info == null || info.frameCount <= 0)
		{
			return;
		}
		int frame = info.startFrame + Mathf.RoundToInt(damage * (info.frameCount - 1));
		ripLWF.Stop();
		ripLWF.SetAnimationFrame(frame);
	}
}
