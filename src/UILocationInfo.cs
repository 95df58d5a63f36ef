/*
 * Inspector settings for sliding one UI element between an in and an out position, with separate
 * iPad positions, an anchor, a delay, easing types per direction and a duration; Start here only
 * marks the element as out.
 */
using UnityEngine;

public class UILocationInfo : MonoBehaviour {

    /// <summary>
    /// Values 1 to 9 run row by row across a 3x3 grid, top-left first.
    /// </summary>
    public enum Anchor
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        CenterLeft = 4,
        Center = 5,
        CenterRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9
    };

    public Vector3 Pos_IN = Vector3.zero;
    public Vector3 Pos_OUT = Vector3.zero;

	public Vector3 Pos_IN_IPAD = Vector3.zero;
    public Vector3 Pos_OUT_IPAD = Vector3.zero;

    [HideInInspector()]
    public bool isOut { get; set; }

    public Anchor anchor = Anchor.Center;

    public float delay;

    public EZAnimation.EASING_TYPE InAnimationType = EZAnimation.EASING_TYPE.Spring;
    public EZAnimation.EASING_TYPE OutAnimationType = EZAnimation.EASING_TYPE.Spring;
    public float animDuration = 0.5f;

    // Use this for initialization
    public void Start () {
        isOut = true;
    }

}
