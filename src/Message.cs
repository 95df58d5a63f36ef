using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// A message of the real-time messaging backend: who sent it to which room, its type and its data, which
/// is a dictionary or its JSON text.
/// </summary>
public class Message
{
	public string From;
	public string To;
	public string Room;
	public string Type;
	public object Data;

	public T GetData<T>() where T : class
	{
		if (Data is string)
		{
			return Json.Deserialize((string)Data) as T;
		}
		return Data as T;
	}

	public override string ToString()
	{
		return "Message " + Type + " from " + From + " to " + To + " in " + Room + ": " + (Data is string ? Data : Json.Serialize(Data));
	}
}
