/*
 * Opens a URL on Android by parsing it into a Uri, wrapping it in an ACTION_VIEW Intent, and
 * starting that intent from Unity's current activity, with every Java handle disposed at method
 * exit by the using declarations.
 */
using UnityEngine;
using System;

public static class URIOpener
{
    public static void OpenURI(string url)
    {
        using AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        using AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", url);
        using AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        using AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", 
            intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);
        using AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The Android system picks which installed app handles the intent.
        currentActivity.Call("startActivity", intent);
    }
}
