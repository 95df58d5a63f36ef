using UnityEngine;

/// <summary>
/// Waypoint for a map boss. It sets which way the boss faces and, optionally, the next waypoint and
/// how long to stay here.
/// </summary>
public class MapBossPositionScript : MonoBehaviour
{
	public enum FaceDirection
	{
		Left,
		Right,
		Either,
		/// <summary>
		/// Space bosses bob up and down in place and use the space loop animations instead of
		/// walking idles.
		/// </summary>
		Space
	}
	
	public MapBossPositionScript walkTo;	// The place where the boss will walk to after he is finished at his current location
	public FaceDirection direction;
	
	public float holdTime = -1f;	// How long the boss will wait here before walking away (negative means indefinitely)
}
