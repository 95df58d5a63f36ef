using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

/// <summary>
/// A game-server answer, a JSON object. "error_code" names what went wrong ("401": login expired, "0":
/// no answer at all).
/// </summary>
public class ServerResponse
{
	public const string NO_RESPONSE_ERROR_CODE = "0";

	private Dictionary<string, object> data;

	public bool IsSuccess { get; private set; }

	public string ErrorCode { get; private set; }

	public ServerResponse(bool requestSucceeded, string responseText)
	{
		data = null;
		if (!string.IsNullOrEmpty(responseText))
		{
			data = Json.Deserialize(responseText) as Dictionary<string, object>;
		}
		bool isObject = data != null;
		if (data == null)
		{
			data = new Dictionary<string, object>();
		}

		IsSuccess = requestSucceeded && isObject && GetBool("success", true);

		if (data.ContainsKey("error_code"))
		{
			ErrorCode = GetString("error_code");
		}
		else if (string.IsNullOrEmpty(responseText) && !requestSucceeded)
		{
			ErrorCode = NO_RESPONSE_ERROR_CODE;
		}
		else
		{
			ErrorCode = string.Empty;
		}
	}

	private ServerResponse(bool isSuccess, string errorCode, Dictionary<string, object> data)
	{
		IsSuccess = isSuccess;
		ErrorCode = errorCode;
		this.data = data ?? new Dictionary<string, object>();
	}

	/// <summary>
	/// The object under key, with this response's success and error code; an empty one when the
	/// key is missing or not an object.
	/// </summary>
	public ServerResponse GetServerResponse(string key)
	{
		object value;
		data.TryGetValue(key, out value);
		return new ServerResponse(IsSuccess, ErrorCode, value as Dictionary<string, object>);
	}

	public string GetString(string key)
	{
		object value;
		if (!data.TryGetValue(key, out value) || value == null)
		{
			return null;
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A JSON bool, or a number (non-zero is true) or the text "true"/"false"; otherwise
	/// defaultValue.
	/// </summary>
	public bool GetBool(string key, bool defaultValue)
	{
		object value;
		if (!data.TryGetValue(key, out value) || value == null)
		{
			return defaultValue;
		}
		if (value is bool)
		{
			return (bool)value;
		}
		if (value is long || value is double)
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
		}
		bool parsed;
		if (bool.TryParse(value as string, out parsed))
		{
			return parsed;
		}
		return defaultValue;
	}
}
