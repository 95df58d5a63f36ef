// Stand-in for EZ GUI's EZAnimation: only its easing types are used (the game's own tween helpers
// take them).
public abstract class EZAnimation
{
    public enum EASING_TYPE
    {
        Linear,
        QuadraticIn,
        QuadraticOut,
        QuarticIn,
        QuarticOut,
        SinusoidalOut,
        BackIn,
        BackOut,
        ElasticOut,
        BounceInOut,
        Spring
    }
}
