using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;

/// <summary>
/// The game server's calls. Each hands the callback a ServerResponse, a failed one when nothing answers.
/// </summary>
public static class ServerAPI
{
	private const string SERVER_URL_VARIABLE = "GAME_SERVER_URL";
	private const string DEFAULT_SERVER_URL = "http://localhost:8080/";

	/// <summary>
	/// For each sheet in GHConst.SERVER_INFO_FILES: its "hash" (MD5 of the plain text) and the "url"
	/// to download it from.
	/// </summary>
	public static void InfoFilesVersion(Action<ServerResponse> callback)
	{
		Send("infofiles/version", null, callback);
	}

	/// <summary>
	/// Uploads the save (base64 of the gzipped save file) with the player's trophy count. An
	/// expired login is answered with error code "401".
	/// </summary>
	public static void Save(string data, int score, Action<ServerResponse> callback)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields["data"] = data;
		fields["score"] = score.ToString();
		Send("save", fields, callback);
	}

	/// <summary>
	/// Downloads the save uploaded under loginName: "data" in the answer, in the form Save sends.
	/// </summary>
	public static void Load(string loginName, Action<ServerResponse> callback)
	{
		Send("load", loginName, null, callback);
	}

	/// <summary>
	/// Asks whether the crown boss just beaten counts: "valid" in the answer.
	/// </summary>
	public static void VerifyCrownBoss(Action<ServerResponse> callback)
	{
		Send("crownboss/verify", null, callback);
	}

	/// <summary>
	/// The server's current UTC time in "time", for SecurityModel's clock.
	/// </summary>
	public static void ServerTime(Action<ServerResponse> callback)
	{
		Send("time", null, callback);
	}

	private static string GetServerURL()
	{
		string url = Environment.GetEnvironmentVariable(SERVER_URL_VARIABLE);
		if (string.IsNullOrEmpty(url))
		{
			url = DEFAULT_SERVER_URL;
		}
		if (!url.EndsWith("/"))
		{
			url += "/";
		}
		return url;
	}

	private static void Send(string path, Dictionary<string, string> fields, Action<ServerResponse> callback)
	{
		Send(path, GetLoginName(), fields, callback);
	}

	private static void Send(string path, string loginName, Dictionary<string, string> fields, Action<ServerResponse> callback)
	{
		StringBuilder url = new StringBuilder(GetServerURL());
		url.Append(path);
		url.Append("?login_name=");
		url.Append(Uri.EscapeDataString(loginName));
		if (fields != null)
		{
			foreach (KeyValuePair<string, string> field in fields)
			{
				url.Append('&');
				url.Append(Uri.EscapeDataString(field.Key));
				url.Append('=');
				url.Append(Uri.EscapeDataString(field.Value ?? string.Empty));
			}
		}

		HTTPRequest request = new HTTPRequest(new Uri(url.ToString()), (HTTPRequest finishedRequest, HTTPResponse response) =>
		{
			if (callback == null)
			{
				return;
			}
			if (response == null)
			{
				callback(new ServerResponse(false, null));
			}
			else
			{
				callback(new ServerResponse(response.IsSuccess, response.DataAsText));
			}
		});
		request.Send();
	}

	private static string GetLoginName()
	{
		AccountModel account = AccountModel.instance;
		if (account == null || account.loginName == null)
		{
			return string.Empty;
		}
		return account.loginName;
	}
}
