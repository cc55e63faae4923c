/*
 * Adapts MAUI's WebAuthenticator to the IWebAuthenticator and IWebAuthenticatorResult interfaces.
 * The wrapper asks the caller's builder for the start URL, passing it the configured RedirectUri.
 * It then runs MAUI's browser flow with an ephemeral session and wraps the callback result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PasswordServer.Client.Api.Authentication;

public class MauiWebAuthenticatorResult : IWebAuthenticatorResult
{
    private Microsoft.Maui.Authentication.WebAuthenticatorResult MauiResult { get; set; }

    public MauiWebAuthenticatorResult(Microsoft.Maui.Authentication.WebAuthenticatorResult result)
    {
        MauiResult = result;
    }

    public Dictionary<string, string> Properties { 
        // Reads and writes go straight to the wrapped MAUI result's dictionary.
        get => MauiResult.Properties; 
        set => MauiResult.Properties = value; 
    }
}

public class MauiWebAuthenticatorWrapper : IWebAuthenticator
{
    public MauiWebAuthenticatorWrapper(IApiSettings apiSettings)
    {
        ApiSettings = apiSettings;
    }

    IApiSettings ApiSettings { get; }
    
    public async Task<IWebAuthenticatorResult?> AuthenticateAsync(Func<string, Task<Uri>> urlBuilder, Uri callbackUrl, Action? externalBrowserOpenedEvent = null)
    {
        var webAuthenticatorOptions = new Microsoft.Maui.Authentication.WebAuthenticatorOptions()
        {
            Url = await urlBuilder(ApiSettings.RedirectUri),
            CallbackUrl = callbackUrl,
            PrefersEphemeralWebBrowserSession = true
        };

        return new MauiWebAuthenticatorResult(await Microsoft.Maui.Authentication.WebAuthenticator.AuthenticateAsync(webAuthenticatorOptions));
    }
}
