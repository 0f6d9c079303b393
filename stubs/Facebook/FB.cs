// Stand-in for the Facebook SDK (a sign-in service): FB signs in the user of the JSON file named by FACEBOOK_PROFILE and answers from that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Facebook;
using UnityEngine;

public static class FB
{
    private static string profileText;
    private static string userId = string.Empty;
    private static List<string> friendIds = new List<string>();
    private static long lastRequestId = 1000000000000000;

    public static bool IsLoggedIn {
        get { return profileText != null; }
    }

    public static string UserId {
        get { return userId; }
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        // onHideUnity is ignored here and onInitComplete runs before Init returns, whereas the SDK
        // calls onHideUnity whenever its dialogs cover the game.
        Debug.Log("Facebook: initialized");
        if (onInitComplete != null) {
            onInitComplete();
        }
    }

    // Reads the profile file at each login; without a readable file holding an "id" the login is refused.
    public static void Login(string scope, FacebookDelegate callback)
    {
        profileText = null;
        userId = string.Empty;
        friendIds = new List<string>();
        string path = Environment.GetEnvironmentVariable("FACEBOOK_PROFILE");
        FBResult result;
        try {
            if (String.IsNullOrEmpty(path)) {
                throw new InvalidOperationException("FACEBOOK_PROFILE is not set");
            }
            string text = File.ReadAllText(path);
            List<string> ids = new List<string>();
            string id;
            using (JsonDocument document = JsonDocument.Parse(text)) {
                JsonElement root = document.RootElement;
                id = root.GetProperty("id").GetString();
                JsonElement friendsElement, data, friendId;
                if (root.TryGetProperty("friends", out friendsElement) && friendsElement.TryGetProperty("data", out data)) {
                    foreach (JsonElement friend in data.EnumerateArray()) {
                        if (friend.TryGetProperty("id", out friendId)) {
                            ids.Add(friendId.GetString());
                        }
                    }
                }
            }
            if (String.IsNullOrEmpty(id)) {
                throw new InvalidOperationException("no id in " + path);
            }
            profileText = text;
            userId = id;
            friendIds = ids;
            // The scope grants nothing here and only reaches the log, whereas the SDK asks the
            // user for these permissions.
            Debug.Log("Facebook: logged in as " + userId + " (" + scope + ")");
            result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", userId } }), null);
        } catch (Exception e) {
            Debug.Log("Facebook: login refused: " + e.Message);
            result = new FBResult(string.Empty, "login refused: " + e.Message);
        }
        if (callback != null) {
            callback(result);
        }
    }

    public static void Logout()
    {
        profileText = null;
        userId = string.Empty;
        friendIds = new List<string>();
        Debug.Log("Facebook: logged out");
    }

    // "/me..." is answered with the profile file's JSON, any other path with an empty object.
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        // The method and formData only reach the log here, whereas the SDK sends the request to
        // the Graph API with that method and those form fields.
        FBResult result;
        if (!IsLoggedIn) {
            result = new FBResult(string.Empty, "not logged in");
            Debug.Log("Facebook: API " + method + " " + query + ": error, not logged in");
        } else if (query.StartsWith("/me", StringComparison.Ordinal)) {
            result = new FBResult(profileText, null);
            Debug.Log("Facebook: API " + method + " " + query + ": the profile of " + userId);
        } else {
            result = new FBResult("{}", null);
            Debug.Log("Facebook: API " + method + " " + query + ": {}");
        }
        if (callback != null) {
            callback(result);
        }
    }

    // The request goes to every friend of the profile.
    public static void AppRequest(string message, FacebookDelegate callback = null)
    {
        FBResult result;
        if (!IsLoggedIn) {
            result = new FBResult(string.Empty, "not logged in");
            Debug.Log("Facebook: app request \"" + message + "\": error, not logged in");
        } else {
            List<string> recipients = friendIds;
            string requestId = (++lastRequestId).ToString();
            result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "request", requestId }, { "to", recipients } }), null);
            Debug.Log("Facebook: app request " + requestId + " \"" + message + "\" to " + recipients.Count + " friends");
        }
        if (callback != null) {
            callback(result);
        }
    }
}
