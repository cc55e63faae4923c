/*
 * Receives browser redirects to the ppsredirect scheme and passes them to MAUI's web authenticator
 * callback handling, returning sign-in results to the app.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Microsoft.Maui.Authentication;

namespace PasswordServer.Client.Android;

/// <summary>
/// NoHistory keeps it off the back stack; Exported lets the browser start it.
/// </summary>
[global::Android.App.Activity(NoHistory = true, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, Exported = true)]
[IntentFilter(new[] { Intent.ActionView },
    DataScheme = "ppsredirect",
    Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
public class ActivityCustomUrlSchemeInterceptor : WebAuthenticatorCallbackActivity
{
}
