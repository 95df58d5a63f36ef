/*
 * Wraps the Facebook SDK for the game. It keeps the SDK initialized and the app activated on start
 * and on resume, logs the user in with read or publish permissions, hands out the access token and
 * user ID, and verifies granted permissions. Most public calls go through Login, which runs
 * InitFacebook first when the SDK isn't ready and then re-enters itself, so callers get the
 * outcome through success and fail callbacks whatever state the SDK is in. Profile pictures are
 * looked up in an in-memory dictionary, then in a PNG file under the persistent data path, and
 * only then downloaded from the Graph picture endpoint, with each download written back to both
 * caches.
 */
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class FacebookController : Singleton<FacebookController>
{
    /// <summary>
    /// Permission requested when no other permissions are given, and the one
    /// CheckFacebookPermissions verifies when called without a list.
    /// </summary>
    private const string DEFAULT_PERMISSIONS = "email";

    /// <summary>
    /// Set while CheckFacebookPermissions waits on a re-login for a missing permission. If that
    /// permission is still missing on the next pass, the check fails instead of requesting login
    /// again, and the flag is cleared on every way out of the check.
    /// </summary>
    private bool permissionUpdated;

    // Dictionary of profile images (key = player Facebook ID)
    private Dictionary<string, Texture2D> playerProfilePictures;

    /// <summary>
    /// Activates the app with Facebook at startup, initializing the SDK first when needed;
    /// ActivateApp runs only once Init reports success, and nothing happens if init fails.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // GetFBPic reads this dictionary directly, so it has to exist before any picture request
        // is made.
        playerProfilePictures = new Dictionary<string, Texture2D>();

        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            InitFacebook(() =>
                {
                    FB.ActivateApp();
                });
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Acts only on resume (pauseStatus false) and only after the first 10 seconds of play
        // time, leaving early resumes to the activation Awake already made.
        if (!pauseStatus && Time.time > 10f)
        {
            // check the pauseStatus to see if we are in the foreground
            // or background
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                InitFacebook(() =>
                    {
                        FB.ActivateApp();
                    });
            }
        }
    }

    /// <summary>
    /// Reports whether the SDK is ready. When already initialized it calls successAction at once,
    /// synchronously; otherwise it waits for FB.Init's callback and picks success or failure by
    /// re-reading FB.IsInitialized. Null actions are skipped.
    /// </summary>
    private void InitFacebook(Action successAction = null, Action failAction = null)
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(delegate()
            {
                if (FB.IsInitialized)
                {
                    if (successAction != null)
                        successAction();
                }
                else
                {
                    if (failAction != null)
                        failAction();
                }
            });
        }
        else
        {
            if (successAction != null)
                successAction();
        }
    }

    public static bool IsLoggedIn()
    {
        return FB.IsLoggedIn; 
    }

    /// <summary>
    /// Ensures a session with the requested permissions, then calls successAction or failAction.
    /// With no extra permissions and an existing session it succeeds at once without contacting
    /// Facebook; passing additionalPermissions forces a new login request even when already logged
    /// in.
    /// </summary>
    public void Login(Action successAction = null, Action failAction = null, string additionalPermissions = null)
    {
        if (!FB.IsInitialized)
        {
            // Initializes first and re-enters Login on success; an init failure goes straight to
            // failAction.
            InitFacebook(() =>
                {
                    Login(successAction, failAction);
                }, 
                failAction);

            return;
        }

        if (!FB.IsLoggedIn || additionalPermissions != null)
        {
            // A null or empty list falls back to email. Example: "publish_actions" takes the
            // publish branch below, while "email,user_friends" takes the read branch.
            string permissions = String.IsNullOrEmpty(additionalPermissions) ? DEFAULT_PERMISSIONS : additionalPermissions;

            // The whole string is tested, so a mixed list such as "email,publish_actions" is sent
            // in full to the publish login.
            if (permissions.Contains("publish"))
            {
                // Both branches judge the outcome by FB.IsLoggedIn once the login call returns;
                // the FBResult itself isn't inspected.
                FB.LogInWithPublishPermissions(permissions,
                    delegate(FBResult response)
                    {
                        if (FB.IsLoggedIn)
                        {
                            if (successAction != null)
                                successAction();
                        }
                        else
                        {
                            if (failAction != null)
                                failAction();
                        }
                    });
            }
            else
            {
                FB.LogInWithReadPermissions(permissions,
                    delegate(FBResult response)
                    {
                        if (FB.IsLoggedIn)
                        {
                            if (successAction != null)
                                successAction();
                        }
                        else
                        {
                            if (failAction != null)
                                failAction();
                        }
                    });
            }
        }
        else
        {
            if (successAction != null)
                successAction();
        }
    }

    public void Logout()
    {
        FB.LogOut();
    }

    /// <summary>
    /// Returns an empty string rather than null when nobody is logged in.
    /// </summary>
    public static string GetUserID()
    {
        if (FB.IsLoggedIn) 
            return FB.UserId;
        else
            return String.Empty;
    }

    /*
     *  Gets players Facebook Access token
     */
    public void GetAccessToken(Action<string> successAction = null, Action failAction = null)
    {
        // Going through Login means the token is read only after a session exists; FB.AccessToken
        // is read at the moment the login succeeds.
        Login(() => 
            {
                if (successAction != null)
                    successAction(FB.AccessToken);
            }, 
            failAction);
    }

    /*
     *  Checks that the requested permissions are granted, requesting them again if missing
     */
    public void CheckFacebookPermissions(string permissionsToCheck = null, Action successAction = null, Action failAction = null)
    {
        // Logs in first and restarts the whole check once a session exists.
        if (!FB.IsLoggedIn)
        {
            Login(() => 
            {
                CheckFacebookPermissions(permissionsToCheck, successAction, failAction);
            }, failAction);
            return;
        }

        // The check runs when the /me/permissions response arrives, so its result is always
        // reported asynchronously, after this method has returned.
        GetAllPermissions((Dictionary<string, string> permissionDict) =>
            {
                permissionsToCheck = String.IsNullOrEmpty(permissionsToCheck) ? DEFAULT_PERMISSIONS : permissionsToCheck;
               
                // Remove all spaces from the call parameters.
                permissionsToCheck = Regex.Replace(permissionsToCheck, @"\s+", String.Empty);
                // Example: " email, user_friends" becomes "email,user_friends" and splits into the
                // two names "email" and "user_friends".
                string[] checkPermissions = permissionsToCheck.Split(new char[] { ',' });

                foreach (string permission in checkPermissions)
                {
                    // A permission counts only when the response lists it with status "granted";
                    // declined and absent entries both take the re-login path.
                    if (permissionDict.ContainsKey(permission) && permissionDict[permission] == "granted")
                    {
                        // Permission already granted.
                    }
                    else
                    {
                        // Prevent infinite loop.
                        if (permissionUpdated)
                        {
                            permissionUpdated = false;

                            if (failAction != null)
                                failAction();
                            // Permission wasn't added - either user has declined it or issue with his Facebook
                            return;
                        }

                        if (GameModel.isTestMode)
                            Debug.LogError("Missing " + permission + " permission. Requesting login again.");

                        // Marks the retry before asking for login with the whole list, so the
                        // re-entered check fails at the first permission still missing instead of
                        // asking again.
                        permissionUpdated = true;
                        Login(() =>
                            {
                                CheckFacebookPermissions(permissionsToCheck, successAction, failAction);
                            }, () =>
                            {
                                // Clearing the flag on a failed login lets a later call start the
                                // check afresh.
                                permissionUpdated = false;
                                if (failAction != null)
                                    failAction();
                            }, permissionsToCheck);
                        return;
                    }
                }

                // Found all Facebook permissions - action was a success
                permissionUpdated = false;
                if (successAction != null)
                    successAction();
                return;
            });
            
    }

    /// <summary>
    /// Fetches the current user's permissions from the Graph API and passes the handler a
    /// name-to-status map. A response that isn't a JSON object or has no "data" key yields an empty
    /// map, which makes every checked permission count as missing; list entries that aren't objects
    /// are skipped.
    /// </summary>
    private void GetAllPermissions(Action<Dictionary<string, string>> resultHandler)
    {
        FB.API("/me/permissions", Facebook.HttpMethod.GET, delegate(FBResult response)
        {
            if (GameModel.isTestMode)
                Debug.LogError("Response: " + response.Text);

            Dictionary<string, object> dict = Json.Deserialize(response.Text) as Dictionary<string, object>;
            Dictionary<string, string> permissionDict = new Dictionary<string, string>();

            if (dict != null && dict.ContainsKey("data"))
            {
                List<object> perms = dict["data"] as List<object>;

                foreach (object perm in perms)
                {
                    var permDictionary = perm as Dictionary<string, object>;

                    // A later entry with the same permission name overwrites an earlier one.
                    if (permDictionary != null)
                        permissionDict[permDictionary["permission"].ToString()] = permDictionary["status"].ToString();
                }
            }

            if (resultHandler != null)
                resultHandler(permissionDict);
        });
    }

    /*
     *  Displaying Facebook profile picture on GameObject
     */
    public IEnumerator GetFBPic(string playerFacebookID, GameObject facebookTexture, bool reloadImage = false)
    {
        // Stays true unless a cached texture was actually applied to a renderer.
        bool loadImage = true;
        // Memory cache hit; an entry holding null is treated as a miss.
        if (playerProfilePictures.ContainsKey(playerFacebookID) && playerProfilePictures[playerFacebookID] != null)
        {
            facebookTexture.SetActive(true);
            Renderer fbTexturRenderer = facebookTexture.GetComponent<Renderer>();

            if (fbTexturRenderer != null)
            {
                fbTexturRenderer.material.mainTexture = playerProfilePictures[playerFacebookID];
                loadImage = false;
            }
        }

        // With reloadImage set, a cached picture is shown first and then replaced by a fresh
        // download.
        if (loadImage || reloadImage)
        {
            Texture2D facebookPic = GetPlayerSavedImage(playerFacebookID);

            if (facebookPic == null || reloadImage)
            {
                WWW url = new WWW("http://graph.facebook.com/" + playerFacebookID + "/picture?width=120&height=120");
                yield return url;

                // On a download error the coroutine stops without touching the object or either
                // cache.
                if (!String.IsNullOrEmpty(url.error))
                    yield break;

                facebookPic = url.texture;

                // Written to disk before being shown, so later sessions can load it without a
                // network request.
                SavePlayerImage(playerFacebookID, facebookPic);
            }

            facebookTexture.SetActive(true);
            Renderer fbTexturRenderer = facebookTexture.GetComponent<Renderer>();

            if (fbTexturRenderer != null)
            {
                fbTexturRenderer.material.mainTexture = facebookPic;
            }

            // Adding or replacing the entry lets the next request for this ID be served from
            // memory.
            if (playerProfilePictures.ContainsKey(playerFacebookID))
            {
                playerProfilePictures[playerFacebookID] = facebookPic;
            }
            else
            {
                playerProfilePictures.Add(playerFacebookID, facebookPic);
            }
        }
    }

    /// <summary>
    /// Loads a saved picture from disk, or returns null when no file exists. The 120x120 size given
    /// to the constructor is replaced by the image's own dimensions when LoadImage decodes the
    /// bytes.
    /// </summary>
    public Texture2D GetPlayerSavedImage(string playerFacebookID)
    {
        string imagePath = GetPlayerImagePath(playerFacebookID);

        if (File.Exists(imagePath))
        {
            byte[] bytes = File.ReadAllBytes(imagePath);

            Texture2D imgTexture = new Texture2D(120, 120, TextureFormat.ARGB32, false);
            imgTexture.LoadImage(bytes);
            imgTexture.filterMode = FilterMode.Bilinear;
            imgTexture.anisoLevel = 1;
            imgTexture.Apply();

            return imgTexture;
        }

        return null;
    }

    public void SavePlayerImage(string playerFacebookID, Texture2D iTexture)
    {
        string imagePath = GetPlayerImagePath(playerFacebookID);
        // Stored as PNG, which GetPlayerSavedImage decodes back with LoadImage.
        byte[] bytes = iTexture.EncodeToPNG();

        // FileMode.Create replaces any earlier picture saved for the same ID.
        FileStream file = File.Open(imagePath, FileMode.Create);
        BinaryWriter binary = new BinaryWriter(file);

        binary.Write(bytes);

        file.Close();
    }

    /// <summary>
    /// Persistent data folder plus a fixed prefix and the lower-cased ID, so IDs differing only in
    /// letter case share one file.
    /// </summary>
    private string GetPlayerImagePath(string playerFacebookID)
    {
        string imagePath = string.Empty;
        string fileName = "/evtazo.beattheboss4.playerimage_" + playerFacebookID.ToLower();

        imagePath = Application.persistentDataPath + fileName;
        return imagePath;
    }
}
