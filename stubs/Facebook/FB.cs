// Stand-in for the Facebook SDK's FB: nobody is signed in. Init succeeds at once and calls back; a login calls back
// with a failure and leaves IsLoggedIn false; a Graph call answers an error text. Only a test may set TestUserId:
// logins then succeed as that user, who is granted the permissions asked for (with no access token), and
// "/me/permissions" lists them.
using System;
using System.Collections.Generic;
using Facebook;

public static class FB
{
    // Test hook: nothing in the program sets it.
    public static string TestUserId;

    private static readonly List<string> grantedPermissions = new List<string>();

    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn { get; private set; }

    public static string UserId
    {
        get { return IsLoggedIn ? TestUserId : string.Empty; }
    }

    public static string AccessToken
    {
        get { return string.Empty; }
    }

    public static void Init(InitDelegate onInitComplete)
    {
        IsInitialized = true;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void ActivateApp()
    {
    }

    public static void LogInWithReadPermissions(string scope, FacebookDelegate callback)
    {
        LogIn(scope, callback);
    }

    public static void LogInWithPublishPermissions(string scope, FacebookDelegate callback)
    {
        LogIn(scope, callback);
    }

    public static void LogOut()
    {
        IsLoggedIn = false;
        grantedPermissions.Clear();
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        string text;
        if (!IsLoggedIn)
        {
            text = Error("not logged in");
        }
        else if (query == "/me/permissions")
        {
            var data = new List<object>();
            foreach (string permission in grantedPermissions)
            {
                data.Add(new Dictionary<string, object> { { "permission", permission }, { "status", "granted" } });
            }
            text = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", data } });
        }
        else
        {
            text = Error("no answer for " + query);
        }
        if (callback != null)
        {
            callback(new FBResult(text));
        }
    }

    private static void LogIn(string scope, FacebookDelegate callback)
    {
        string text;
        if (TestUserId != null)
        {
            IsLoggedIn = true;
            foreach (string permission in scope.Split(','))
            {
                string name = permission.Trim();
                if (name.Length > 0 && !grantedPermissions.Contains(name))
                {
                    grantedPermissions.Add(name);
                }
            }
            text = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "user_id", UserId }, { "access_token", AccessToken } });
        }
        else
        {
            text = Error("not signed in");
        }
        if (callback != null)
        {
            callback(new FBResult(text));
        }
    }

    private static string Error(string message)
    {
        return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", message } });
    }
}
