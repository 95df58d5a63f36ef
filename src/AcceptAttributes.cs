using System;

/// <summary>
/// Mark the handlers of a MessagingMonoBehavior: AcceptMessage for room messages, AcceptCallback for the
/// answers to room requests, AcceptType for the message types the handler takes.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class AcceptMessageAttribute : Attribute
{
	public BackgroundMessageInTypes[] types;

	public AcceptMessageAttribute(params BackgroundMessageInTypes[] types)
	{
		this.types = types;
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class AcceptCallbackAttribute : Attribute
{
	public BackgroundMessageInTypes[] types;

	public AcceptCallbackAttribute(params BackgroundMessageInTypes[] types)
	{
		this.types = types;
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class AcceptTypeAttribute : Attribute
{
	public string[] types;

	public AcceptTypeAttribute(params string[] types)
	{
		this.types = types;
	}
}
