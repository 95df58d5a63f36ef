/// <summary>
/// Options of a room of the real-time messaging backend.
/// </summary>
public class RoomOptions
{
	public int MaxUsers;
	public int Expiration;
	public bool TrackUsers;
	public bool NotifyFriends;
	public bool UseHost;
	public string Type;
}
