// Stands in for the password server the client talks to: version, browser sign-in (authorization code
// with PKCE), tokens, and the REST API under /api/v7/rest, answering from what it keeps in memory.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

namespace PasswordServer.Replacement;

/// <summary>
/// Build reads users, allowed and refused clients and an optional seed file from configuration,
/// then maps endpoints that share its in-memory dictionaries and Store. Signing in through the form
/// keeps a one-use code for five minutes and redirects it to the client's redirect URI.
/// /connect/token removes that code and checks its client, expiry, redirect and the SHA-256 of the
/// code verifier, or removes a refresh token, then issues a new access and refresh token pair.
/// Every route in the /api/v7/rest group passes a filter that needs an unexpired bearer token, puts
/// the user name in Items and runs the handler while holding the store's Lock.
/// </summary>
public record User(string UserName, string Password);

public class OfflinePolicy
{
    public int PasswordMinLength { get; set; }
    public int? PasswordMaxLength { get; set; }
    public int PasswordMinLower { get; set; }
    public int PasswordMinUpper { get; set; }
    public int PasswordMinDigits { get; set; }
    public int PasswordMinSpecial { get; set; }
    public int PasswordMinVariety { get; set; }
}

public record UsageComment(string? Comment);

public record SearchArguments(string Search);

/// <summary>The feedback that has arrived, newest last.</summary>
public class FeedbackInbox : ConcurrentQueue<string>;

public static class ServerProgram
{
    private record Grant(string ClientId, string Challenge, string RedirectUri, string UserName, DateTimeOffset Expiry);

    private record Session(string UserName, string ClientId, DateTimeOffset Expiry);

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
        });
        builder.Services.AddSingleton<FeedbackInbox>();
        // HTTPS on request (an https:// address in --urls) with a self-signed certificate made at start.
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = SelfSignedCertificate()));

        var app = builder.Build();
        var config = app.Configuration;
        var users = config.GetSection("Users").Get<List<User>>() ?? [];
        var clients = config.GetSection("Clients").Get<List<string>>() ?? [];
        var refusedClients = config.GetSection("RefusedClients").Get<List<string>>() ?? [];
        var seedFile = config["SeedFile"];
        var store = new Store(string.IsNullOrEmpty(seedFile) ? null
            : JsonSerializer.Deserialize<CredentialGroup>(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, seedFile))));
        var codes = new ConcurrentDictionary<string, Grant>();
        var accessTokens = new ConcurrentDictionary<string, Session>();
        var refreshTokens = new ConcurrentDictionary<string, Session>();
        var feedback = app.Services.GetRequiredService<FeedbackInbox>();

        app.MapPost("/api/server/version", () => $"Version: {config["ServerVersion"]}");

        // Browser sign-in.
        app.MapGet("/Account/QuerySignoutEmbedded", (string returnUrl) =>
            returnUrl.StartsWith('/') && !returnUrl.StartsWith("//") ? Results.Redirect(returnUrl) : Results.BadRequest());

        app.MapGet("/oauth2/authorize", (HttpRequest request) =>
        {
            var clientId = request.Query["client_id"].ToString();
            if (refusedClients.Contains(clientId))
            {
                return Results.Redirect(QueryHelpersAppend(request.Query["redirect_uri"]!, new()
                {
                    ["error"] = "unauthorized_client",
                    ["error_description"] = "This app may not sign in to this server.",
                    ["error_uri"] = $"{request.Scheme}://{request.Host}/",
                    ["state"] = request.Query["state"]!
                }));
            }
            return clients.Contains(clientId) ? SignInPage(null) : Results.BadRequest($"Unknown client {clientId}");
        });

        app.MapPost("/oauth2/authorize", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var query = request.Query;
            var user = users.FirstOrDefault(u => u.UserName == form["username"] && u.Password == form["password"]);
            if (!clients.Contains(query["client_id"].ToString()) || refusedClients.Contains(query["client_id"].ToString()))
            {
                return Results.BadRequest();
            }
            if (user == null)
            {
                return SignInPage("The user name or password is wrong.");
            }
            var code = NewToken();
            codes[code] = new Grant(query["client_id"]!, query["code_challenge"]!, query["redirect_uri"]!, user.UserName, DateTimeOffset.Now.AddMinutes(5));
            app.Logger.LogInformation("{User} signed in from {Device}", user.UserName, query["device_name"].ToString());
            return Results.Redirect(QueryHelpersAppend(query["redirect_uri"]!, new() { ["code"] = code, ["state"] = query["state"]! }));
        });

        app.MapPost("/connect/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var clientId = form["client_id"].ToString();
            Session? session = null;
            if (form["grant_type"] == "authorization_code" && codes.TryRemove(form["code"].ToString(), out var grant)
                && grant.ClientId == clientId && grant.Expiry > DateTimeOffset.Now
                && SameRedirect(grant.RedirectUri, form["redirect_uri"].ToString())
                && grant.Challenge == System.Buffers.Text.Base64Url.EncodeToString(SHA256.HashData(Encoding.UTF8.GetBytes(form["code_verifier"].ToString()))))
            {
                session = new Session(grant.UserName, clientId, DateTimeOffset.Now);
            }
            else if (form["grant_type"] == "refresh_token" && refreshTokens.TryRemove(form["refresh_token"].ToString(), out var refresh)
                && refresh.ClientId == clientId)
            {
                session = refresh;
            }
            if (session == null)
            {
                return Results.Json(new Dictionary<string, string> { ["error"] = "invalid_grant" }, statusCode: 400);
            }
            var lifetime = config.GetValue("AccessTokenLifetimeSeconds", 3600);
            var (accessToken, refreshToken) = (NewToken(), NewToken());
            accessTokens[accessToken] = session with { Expiry = DateTimeOffset.Now.AddSeconds(lifetime) };
            refreshTokens[refreshToken] = session;
            return Results.Json(new Dictionary<string, object>
            {
                ["access_token"] = accessToken, ["expires_in"] = lifetime, ["refresh_token"] = refreshToken, ["token_type"] = "Bearer"
            });
        });

        // The REST API: the client check is open, everything else needs a bearer token.
        app.MapGet("/api/v7/rest/api/client/{identifier}", (string identifier) =>
            clients.Contains(identifier) ? Results.Ok(new { }) : Results.NotFound());

        var api = app.MapGroup("/api/v7/rest").AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ") || !accessTokens.TryGetValue(header["Bearer ".Length..], out var session)
                || session.Expiry < DateTimeOffset.Now)
            {
                return Results.Unauthorized();
            }
            context.HttpContext.Items["user"] = session.UserName;
            lock (store.Lock)
            {
                return next(context).AsTask().Result;
            }
        });

        api.MapGet("/api/account", (HttpContext context) => new { Username = (string)context.Items["user"]! });

        api.MapGet("/sapi/credentialGroup/traversal/root", () => store.Tree(store.RootId, 1, false));

        api.MapGet("/sapi/credentialGroup/{id:guid}/traversal", (Guid id) =>
            store.Group(id) == null ? Results.NotFound() : Results.Json(store.Tree(id, 1, false)));

        api.MapPost("/sapi/credential/{id:guid}/pathinfocache", (Guid id) =>
            store.Path(id).Select(g => new { g.Id, g.Name }));

        api.MapGet("/sapi/credential/{id:guid}", (Guid id) => store.Credential(id) is not { } c ? Results.NotFound() : Results.Json(new
        {
            HasPasswordError = false,
            CredentialDetail = new
            {
                c.Id, c.Name, c.Password, c.Notes, c.Username, c.Url, Tags = string.Join(",", c.Tags.Select(t => t.Name)),
                c.CustomUserFields, c.CustomApplicationFields, c.HasModifyEntriesAccess, c.TOTPIssuer, c.TOTPSecret,
                c.TOTPDigits, c.TOTPPeriod, CredentialGroupId = c.GroupId, Expires = c.Expires?.LocalDateTime
            }
        }));

        api.MapGet("/sapi/credential/{id:guid}/totp", (Guid id) => store.Credential(id) is not { } c ? Results.NotFound()
            : Results.Json(new { Secret = c.TOTPSecret, Digits = c.TOTPDigits, Period = c.TOTPPeriod }));

        api.MapGet("/sapi/attachment/{id:guid}/traversal", (Guid id) => new
        {
            Attachments = store.Attachments.Where(a => a.CredentialObjectId == id)
                .Select(a => new { Id = a.AttachmentId, a.FileName, a.FileSize, a.CredentialObjectId })
        });

        api.MapGet("/api/credential/favourites", () =>
            store.Credentials.Where(c => c.Favourite).OrderBy(c => c.Name).Select(c => store.View(c, false)).ToList());

        api.MapGet("/api/credentialGroup/{id:guid}/canUserAddGroup", (Guid id) => store.Group(id) != null);

        api.MapGet("/api/credentialGroup/{id:guid}/canUserAddEntry", (Guid id) => store.Group(id) != null);

        api.MapPost("/api/credentialGroup", (CredentialGroup group) =>
            string.IsNullOrWhiteSpace(group.Name) ? NameRequired()
            : store.Group(group.ParentId) == null ? Results.NotFound() : Results.Json(store.AddGroup(group, group.ParentId)));

        api.MapPut("/api/credentialGroup/{id:guid}", (Guid id, CredentialGroup group) =>
        {
            if (store.Group(id) is not { } stored)
            {
                return Results.NotFound();
            }
            if (string.IsNullOrWhiteSpace(group.Name))
            {
                return NameRequired();
            }
            store.UpdateGroup(stored, group);
            return Results.Ok();
        });

        api.MapDelete("/api/credentialGroup/{id:guid}", (Guid id, [Microsoft.AspNetCore.Mvc.FromBody] UsageComment? comment) =>
        {
            if (id == store.RootId || store.Group(id) == null)
            {
                return Results.BadRequest();
            }
            store.DeleteGroup(id);
            app.Logger.LogInformation("Folder {Id} deleted, comment: {Comment}", id, comment?.Comment);
            return Results.Ok();
        });

        api.MapPost("/api/credential/{id:guid}/password", (Guid id, [Microsoft.AspNetCore.Mvc.FromBody] UsageComment? comment) =>
            store.Credential(id) is { } c ? Results.Json(c.Password ?? string.Empty) : Results.NotFound());

        api.MapPost("/api/credential", (Credential credential) =>
            string.IsNullOrWhiteSpace(credential.Name) ? NameRequired()
            : store.Group(credential.GroupId) == null ? Results.NotFound() : Results.Json(store.AddCredential(credential, credential.GroupId)));

        api.MapPut("/api/credential/{id:guid}", (Guid id, Credential credential) =>
        {
            if (store.Credential(id) is not { } stored)
            {
                return Results.NotFound();
            }
            if (string.IsNullOrWhiteSpace(credential.Name))
            {
                return NameRequired();
            }
            store.UpdateCredential(stored, credential);
            return Results.Ok();
        });

        api.MapDelete("/api/credential/{id:guid}", (Guid id, [Microsoft.AspNetCore.Mvc.FromBody] UsageComment? comment) =>
        {
            if (store.Credential(id) == null)
            {
                return Results.NotFound();
            }
            store.DeleteCredential(id);
            app.Logger.LogInformation("Credential {Id} deleted, comment: {Comment}", id, comment?.Comment);
            return Results.Ok();
        });

        api.MapPost("/api/search", (SearchArguments search) =>
        {
            bool Matches(string? text) => text?.Contains(search.Search, StringComparison.OrdinalIgnoreCase) == true;
            return new
            {
                // Folders match on their name; credentials also on notes, user name, URL, custom field values and tags.
                Credentials = store.Credentials.Where(c => Matches(c.Name) || Matches(c.Notes) || Matches(c.Username) || Matches(c.Url)
                        || c.CustomUserFields.Values.Any(Matches) || c.Tags.Any(t => Matches(t.Name))).OrderBy(c => c.Name)
                    .Select(c => new { c.Id, c.Name, Path = store.PathText(c.GroupId) + "/", c.GroupId }),
                Groups = store.Groups.Where(g => g.Id != store.RootId && Matches(g.Name)).OrderBy(g => g.Name)
                    .Select(g => new { g.Id, FullPath = store.PathText(g.Id) + "/", GroupId = g.ParentId, g.Name })
            };
        });

        api.MapGet("/api/credential/{credentialId:guid}/attachment/{attachmentId:guid}", (Guid credentialId, Guid attachmentId, HttpResponse response) =>
        {
            if (store.Attachment(attachmentId) is not { } attachment || attachment.CredentialObjectId != credentialId)
            {
                return Results.NotFound();
            }
            var manifest = Store.Copy(attachment);
            manifest.FileData = [];
            return Zip(response, JsonSerializer.SerializeToUtf8Bytes(manifest), [(attachment.FileName, attachment.FileData)]);
        });

        api.MapPost("/api/credential/{credentialId:guid}/attachment", (Guid credentialId, Attachment attachment) =>
            store.Credential(credentialId) == null ? Results.NotFound() : Results.Json(store.AddAttachment(attachment, credentialId)));

        api.MapDelete("/api/attachment/{id:guid}", (Guid id) =>
        {
            return store.DeleteAttachment(id) ? Results.Ok() : Results.NotFound();
        });

        // Offline use.
        var offline = config.GetSection("Offline");
        api.MapGet("/api/credential/isOfflineAvailable", () => offline.GetValue<bool>("Allowed"));

        api.MapGet("/api/serverSettings/offlinepolicy", () => offline.GetSection("PasswordPolicy").Get<OfflinePolicy>());

        api.MapPost("/api/offlineServices/offlinePackageMetadata", () => new
        {
            NumberOfCredentials = store.Credentials.Count(),
            AttachmentsSize = store.Attachments.Sum(a => a.FileSize),
            DecryptCredentialEstimate = TimeSpan.FromMilliseconds(20 * store.Credentials.Count())
        });

        api.MapGet("/api/credential/offlinepackage/{includeAttachments:bool}", (bool includeAttachments, HttpResponse response) =>
        {
            if (!offline.GetValue<bool>("Allowed"))
            {
                return Results.StatusCode(403);
            }
            var package = new { Root = store.Tree(store.RootId, int.MaxValue, true), Expiry = DateTimeOffset.Now.AddDays(offline.GetValue("ExpiryDays", 30)) };
            var files = includeAttachments ? store.Attachments.Select(a => (a.AttachmentId.ToString("D"), a.FileData)).ToList() : [];
            return Zip(response, JsonSerializer.SerializeToUtf8Bytes(package), files);
        });

        // Feedback, as the client's feedback service receives it.
        app.MapPost("/api/feedback", async (HttpRequest request) =>
        {
            var body = await new StreamReader(request.Body).ReadToEndAsync();
            feedback.Enqueue(body);
            app.Logger.LogInformation("Feedback received: {Feedback}", body);
            return "OK";
        });

        app.MapPost("/api/AttachmentFeedback", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var data = form.Files.FirstOrDefault(f => f.Name == "feedback");
            var body = data == null ? string.Empty : await new StreamReader(data.OpenReadStream()).ReadToEndAsync();
            feedback.Enqueue(body);
            app.Logger.LogInformation("Feedback received with {Count} attachments: {Feedback}", form.Files.Count - 1, body);
            return "OK";
        });

        return app;
    }

    private static IResult NameRequired() => Results.BadRequest("A name is required.");

    private static IResult Zip(HttpResponse response, byte[] manifest, IEnumerable<(string Name, byte[] Data)> files)
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            foreach (var (name, data) in files.Prepend(("manifest.json", manifest)))
            {
                using var entry = zip.CreateEntry(name).Open();
                entry.Write(data);
            }
        }
        response.Headers["Manifest-Name"] = "manifest.json";
        return Results.File(stream.ToArray(), "application/zip");
    }

    private static IResult SignInPage(string? message) => Results.Content($"""
        <!DOCTYPE html>
        <html><head><title>Password Server sign-in</title></head>
        <body><h1>Password Server</h1>
        <p style="color:red">{WebUtility.HtmlEncode(message)}</p>
        <form method="post">
        <p><label>User name <input name="username" autofocus></label></p>
        <p><label>Password <input name="password" type="password"></label></p>
        <p><button type="submit">Sign in</button></p>
        </form></body></html>
        """, "text/html");

    private static string QueryHelpersAppend(string uri, Dictionary<string, string> values) =>
        uri + (uri.Contains('?') ? "&" : "?") + string.Join("&", values.Select(v => $"{v.Key}={Uri.EscapeDataString(v.Value)}"));

    // Loopback redirects match whatever their port (the client sends the token request without one).
    private static bool SameRedirect(string authorized, string sent) =>
        Uri.TryCreate(authorized, UriKind.Absolute, out var a) && Uri.TryCreate(sent, UriKind.Absolute, out var s)
        && (a.IsLoopback ? a.Scheme == s.Scheme && s.IsLoopback : a == s);

    private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

    private static X509Certificate2 SelfSignedCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        names.AddDnsName("localhost");
        request.CertificateExtensions.Add(names.Build());
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }
}
