// Stand-in for Azure AD's sign-in service: OpenID Connect discovery and keys, the authorize page
// (pick a user from users.json; an id_token goes back by form_post), end-session, and the OAuth2
// token endpoint that ADAL calls for app-only (client credentials) tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace AzureAd
{
    public static class SignIn
    {
        const string SessionCookie = "AzureAdStandIn.Session";
        static readonly string[] Passed = { "client_id", "redirect_uri", "response_type", "response_mode", "scope", "nonce", "state" };

        public static void Map(IEndpointRouteBuilder app, Data data)
        {
            app.MapGet("/{tenant}/.well-known/openid-configuration", (string tenant, HttpRequest req) =>
            {
                if (!data.IsTenant(tenant))
                    return Results.NotFound();
                var b = Data.Origin(req) + "/" + tenant;
                // Only id_token by form_post is advertised and served here, unlike Azure AD's own
                // discovery document, which also offers code and token response types.
                return Results.Json(new Dictionary<string, object>
                {
                    ["issuer"] = data.Issuer(req),
                    ["authorization_endpoint"] = b + "/oauth2/authorize",
                    ["token_endpoint"] = b + "/oauth2/token",
                    ["end_session_endpoint"] = b + "/oauth2/logout",
                    ["jwks_uri"] = b + "/discovery/keys",
                    ["response_types_supported"] = new[] { "id_token" },
                    ["response_modes_supported"] = new[] { "form_post" },
                    ["subject_types_supported"] = new[] { "pairwise" },
                    ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                    ["scopes_supported"] = new[] { "openid", "profile" },
                    ["grant_types_supported"] = new[] { "client_credentials" },
                    ["token_endpoint_auth_methods_supported"] = new[] { "client_secret_post" },
                    ["claims_supported"] = new[] { "iss", "aud", "exp", "iat", "nbf", "sub", "oid", "email", "name", "roles", "nonce" }
                });
            });

            app.MapGet("/{tenant}/discovery/keys", (string tenant) =>
            {
                if (!data.IsTenant(tenant))
                    return Results.NotFound();
                var p = data.Key.ExportParameters(false);
                var key = new Dictionary<string, object>
                {
                    ["kty"] = "RSA", ["use"] = "sig", ["alg"] = "RS256", ["kid"] = data.KeyId,
                    ["n"] = Data.Base64Url(p.Modulus), ["e"] = Data.Base64Url(p.Exponent)
                };
                return Results.Json(new { keys = new[] { key } });
            });

            // GET shows the user list (or signs the remembered user straight back in); POST is a pick.
            app.MapGet("/{tenant}/oauth2/authorize", (string tenant, HttpContext ctx) =>
            {
                var q = Passed.ToDictionary(n => n, n => (string)ctx.Request.Query[n]);
                var error = Check(data, tenant, q);
                if (error != null)
                    return Html(error, 400);
                var prompt = (string)ctx.Request.Query["prompt"];
                var remembered = data.FindUser(ctx.Request.Cookies[SessionCookie]);
                if (remembered != null && prompt != "login" && prompt != "select_account")
                    return Html(FormPost(data, ctx.Request, remembered, q), 200);
                return Html(Picker(data, ctx.Request.Path, q), 200);
            });

            app.MapPost("/{tenant}/oauth2/authorize", async (string tenant, HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                var q = Passed.ToDictionary(n => n, n => (string)form[n]);
                var error = Check(data, tenant, q);
                if (error != null)
                    return Html(error, 400);
                // Signing in here is a pick from the list with no password or other credential
                // check, unlike Azure AD, which authenticates the user before issuing an id_token.
                var user = data.FindUser(form["user"]);
                if (user == null)
                    return Html("Unknown user.", 400);
                ctx.Response.Cookies.Append(SessionCookie, user.Id, new CookieOptions { HttpOnly = true, Secure = true, SameSite = SameSiteMode.Lax });
                return Html(FormPost(data, ctx.Request, user, q), 200);
            });

            // Ends the stand-in's own session and sends the browser back to the app.
            app.MapGet("/{tenant}/oauth2/logout", (string tenant, HttpContext ctx) =>
            {
                if (!data.IsTenant(tenant))
                    return Results.NotFound();
                ctx.Response.Cookies.Delete(SessionCookie);
                var back = (string)ctx.Request.Query["post_logout_redirect_uri"];
                if (string.IsNullOrEmpty(back))
                    return Html("You have signed out.", 200);
                if (!IsLocal(back))
                    return Html("post_logout_redirect_uri must be an address on this machine.", 400);
                var state = (string)ctx.Request.Query["state"];
                if (!string.IsNullOrEmpty(state))
                    back += (back.Contains('?') ? "&" : "?") + "state=" + Uri.EscapeDataString(state);
                return Results.Redirect(back);
            });

            app.MapPost("/{tenant}/oauth2/token", async (string tenant, HttpContext ctx) =>
            {
                if (!data.IsTenant(tenant))
                    return Results.NotFound();
                if (!ctx.Request.HasFormContentType)
                    return TokenError(400, "invalid_request", "The request body must be form-encoded.");
                var form = await ctx.Request.ReadFormAsync();
                // Only client_credentials is accepted, while Azure AD's token endpoint also takes
                // grants such as authorization_code and refresh_token.
                if (form["grant_type"] != "client_credentials")
                    return TokenError(400, "unsupported_grant_type", "Only client_credentials is supported.");
                if (form["client_id"] != data.ClientId || form["client_secret"] != data.ClientSecret)
                    return TokenError(401, "invalid_client", "Invalid client id or secret.");
                var resource = (string)form["resource"];
                if (string.IsNullOrEmpty(resource))
                    return TokenError(400, "invalid_request", "The resource parameter is missing.");
                var now = Data.Now();
                var token = data.SignJwt(new Dictionary<string, object>
                {
                    ["iss"] = data.Issuer(ctx.Request), ["aud"] = resource, ["appid"] = data.ClientId, ["sub"] = data.ClientId,
                    ["iat"] = now, ["nbf"] = now, ["exp"] = now + 3599
                });
                return Results.Json(new Dictionary<string, object>
                {
                    ["token_type"] = "Bearer",
                    ["expires_in"] = "3599",
                    ["ext_expires_in"] = "3599",
                    ["expires_on"] = (now + 3599).ToString(),
                    ["not_before"] = now.ToString(),
                    ["resource"] = resource,
                    ["access_token"] = token
                });
            });
        }

        // Returns an error message, or null when the authorize request can be answered.
        static string Check(Data data, string tenant, Dictionary<string, string> q)
        {
            if (!data.IsTenant(tenant))
                return "Unknown tenant.";
            if (q["client_id"] != data.ClientId)
                return "Unknown client_id.";
            // Any loopback http or https address passes here. Azure AD instead checks redirect_uri
            // against the reply URLs registered for the application.
            if (string.IsNullOrEmpty(q["redirect_uri"]) || !IsLocal(q["redirect_uri"]))
                return "redirect_uri must be an address on this machine.";
            if (q["response_type"] != "id_token")
                return "Only response_type=id_token is supported.";
            if (q["response_mode"] != "form_post")
                return "Only response_mode=form_post is supported.";
            return null;
        }

        static bool IsLocal(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var u) && (u.Scheme == "http" || u.Scheme == "https") && u.IsLoopback;

        static string Picker(Data data, string path, Dictionary<string, string> q)
        {
            var hidden = string.Concat(q.Where(p => p.Value != null).Select(p => Hidden(p.Key, p.Value)));
            var sb = new StringBuilder("<h1>Sign in</h1><p>Pick an account:</p><ul>");
            foreach (var u in data.Users)
                sb.Append("<li><form method=\"post\" action=\"").Append(Enc(path)).Append("\">").Append(hidden).Append(Hidden("user", u.Id))
                  .Append("<button type=\"submit\">").Append(Enc(u.Name)).Append("</button> ").Append(Enc(u.Email)).Append(" (").Append(Enc(u.Role)).Append(")</form></li>");
            return sb.Append("</ul>").ToString();
        }

        // The id_token and state, posted to the app's redirect_uri by a form that submits itself.
        static string FormPost(Data data, HttpRequest req, User user, Dictionary<string, string> q)
        {
            var now = Data.Now();
            var claims = new Dictionary<string, object>
            {
                ["iss"] = data.Issuer(req), ["aud"] = data.ClientId,
                ["iat"] = now, ["nbf"] = now, ["exp"] = now + 3600,
                ["sub"] = user.Id, ["oid"] = user.Id, ["email"] = user.Email, ["name"] = user.Name,
                ["roles"] = new[] { user.Role }
            };
            if (q["nonce"] != null)
                claims["nonce"] = q["nonce"];
            var fields = Hidden("id_token", data.SignJwt(claims)) + (q["state"] != null ? Hidden("state", q["state"]) : "");
            return "<form method=\"post\" action=\"" + Enc(q["redirect_uri"]) + "\">" + fields +
                   "<noscript><button type=\"submit\">Continue</button></noscript></form><script>document.forms[0].submit();</script>";
        }

        static string Hidden(string name, string value) => "<input type=\"hidden\" name=\"" + Enc(name) + "\" value=\"" + Enc(value) + "\"/>";

        static string Enc(string s) => WebUtility.HtmlEncode(s);

        static IResult Html(string body, int status) =>
            Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Azure AD (stand-in)</title></head><body>" + body + "</body></html>",
                "text/html; charset=utf-8", Encoding.UTF8, status);

        static IResult TokenError(int status, string error, string description) =>
            Results.Json(new Dictionary<string, object> { ["error"] = error, ["error_description"] = description }, statusCode: status);
    }
}
