/// <summary>
/// Room states, and the type names of background messages in and out.
/// </summary>
public enum RoomState
{
	None,
	SinglePlayer,
	JoiningRandom,
	InRandom,
	JoiningFriendly,
	InFriendly
}

public enum BackgroundMessageInTypes
{
	message,
	createRoom,
	joinRoom,
	leaveRoom
}

public enum BackgroundMessageOutTypes
{
	sendRoomMessage
}
