/*
 * Gets an app-only access token for Exchange Online through the MSAL client-credentials flow,
 * building a new confidential client application on every call.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

public class OAuth2Helper
{
    public static async Task<string> GetAccessTokenAsync(string clientId, string clientSecret, string tenantId)
    {
        // Build the confidential client application
        var app = ConfidentialClientApplicationBuilder
            .Create(clientId)
            .WithClientSecret(clientSecret)
            .WithAuthority(new Uri($"https://login.microsoftonline.com/{tenantId}"))
            .Build();

        // Define the required scopes for Exchange Online
        string[] scopes = new[] { "https://outlook.office365.com/.default" };

        // Acquire the token using client credentials flow
        var result = await app.AcquireTokenForClient(scopes).ExecuteAsync();

        // Only the token string is returned; the expiry time carried by the result is not passed
        // on to the caller.
        return result.AccessToken;
    }
}
