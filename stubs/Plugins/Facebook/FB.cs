// Stand-in for the Facebook SDK for Unity (6.x API): FB signs the local account in and out and answers the Graph calls about it.
using System;
using System.Collections.Generic;
using Facebook;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }
    public static string AccessToken { get; private set; }

    /// <summary>
    /// onHideUnity and authResponse are never used here, so onHideUnity is never called; the SDK
    /// calls it when one of its dialogs hides or shows the game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        StandInCallbacks.Post(() =>
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        });
    }

    public static void ActivateApp()
    {
        if (!IsInitialized) throw new InvalidOperationException("FB.Init has not been called");
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        // Before Init this throws InvalidOperationException, where the 6.x SDK throws
        // NullReferenceException for the same missing Init.
        if (!IsInitialized) throw new InvalidOperationException("FB.Init has not been called");
        // The scope asks for no permission here, and login always succeeds as the local account;
        // the SDK shows a Facebook login dialog that asks for those permissions.
        StandInCallbacks.Post(() =>
        {
            IsLoggedIn = true;
            UserId = StandInAccount.Id;
            AccessToken = StandInAccount.Token;
            Answer(callback, "{\"is_logged_in\":true,\"user_id\":" + Quote(UserId) + ",\"access_token\":" + Quote(AccessToken) + "}", null);
        });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = string.Empty;
        AccessToken = string.Empty;
    }

    // The Graph answers what it knows of the local account: its profile, and no friends.
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        // formData is never read, so nothing is sent, and any call other than GET gets an error
        // here, while the Graph API carries out POST and DELETE calls.
        string path = query.Split('?')[0].TrimEnd('/');
        string text = null, error = null;
        if (!IsLoggedIn) error = "{\"error\":{\"message\":\"An active access token must be used\",\"code\":2500}}";
        else if (method != HttpMethod.GET) error = "{\"error\":{\"message\":\"Unsupported method\",\"code\":100}}";
        else if (path == "/me" || path == "/" + UserId) text = "{\"id\":" + Quote(UserId) + ",\"name\":" + Quote(StandInAccount.Name) + "}";
        else if (path == "/me/friends" || path == "/me/taggable_friends" || path == "/me/invitable_friends") text = "{\"data\":[]}";
        else error = "{\"error\":{\"message\":\"Unknown path components: " + path.Replace("\"", "") + "\",\"code\":2500}}";
        StandInCallbacks.Post(() => Answer(callback, text ?? string.Empty, error));
    }

    // Dialogs have nobody to pick recipients or confirm a post here, so they come back cancelled.
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        StandInCallbacks.Post(() => Answer(callback, "{\"cancelled\":true}", null));
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        StandInCallbacks.Post(() => Answer(callback, "{\"cancelled\":true}", null));
    }

    static void Answer(FacebookDelegate callback, string text, string error)
    {
        if (callback != null) callback(new FBResult(text, error));
    }

    static string Quote(string value)
    {
        return "\"" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
