/// <summary>
/// Describes one map: its id, the trophy count unlocking it, a live lock check against the player's
/// trophies, and a viewed flag.
/// </summary>
public class MapInfo {

	public MapInfo(MapID mapID, int badgesRequired) {
		this.mapID = mapID;
		this.badgesRequired = badgesRequired;
	}

	public MapID mapID {get; private set;}
	public int badgesRequired {get; private set;}
	public bool hasBeenViewed;

	public bool isLocked {
		get {
			return ((Singleton<PlayerModel>.instance.bossTrophies) < badgesRequired);
		}
	}
	
	public void SetViewed() {
		hasBeenViewed = true;
	}
}
