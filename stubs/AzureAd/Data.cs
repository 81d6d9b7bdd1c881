// Stand-in for the Azure AD tenant's data: its settings, users (users.json), the Power BI workspace
// (powerbi-reports.json) and the key that signs its tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace AzureAd
{
    public class User
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Role { get; set; }
        public bool Photo { get; set; }
    }

    public class ReportInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class Workspace
    {
        public string WorkspaceId { get; set; }
        public List<ReportInfo> Reports { get; set; }
    }

    public class Data
    {
        static readonly JsonSerializerOptions Web = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        public string TenantId { get; }
        public string Domain { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }
        public List<User> Users { get; }
        public Workspace Workspace { get; }
        public RSA Key { get; }
        public string KeyId { get; }

        /// <summary>Tokens are signed with the given key (the HTTPS certificate's, so that they stay
        /// valid across restarts), or with a key made here.</summary>
        public Data(IConfiguration config, string folder, RSA key)
        {
            Key = key ?? RSA.Create(2048);
            TenantId = config["TenantId"];
            Domain = config["Domain"];
            ClientId = config["ClientId"];
            ClientSecret = config["ClientSecret"];
            Users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(folder, "users.json")), Web);
            Workspace = JsonSerializer.Deserialize<Workspace>(File.ReadAllText(Path.Combine(folder, "powerbi-reports.json")), Web);
            KeyId = Base64Url(SHA256.HashData(Key.ExportParameters(false).Modulus)).Substring(0, 16);
        }

        /// <summary>The tenant in a path may be named by its id or its domain.</summary>
        public bool IsTenant(string tenant) =>
            string.Equals(tenant, TenantId, StringComparison.OrdinalIgnoreCase) || string.Equals(tenant, Domain, StringComparison.OrdinalIgnoreCase);

        public User FindUser(string id) => Users.FirstOrDefault(u => string.Equals(u.Id, id, StringComparison.OrdinalIgnoreCase));

        public static string Origin(HttpRequest request) => request.Scheme + "://" + request.Host;

        public string Issuer(HttpRequest request) => Origin(request) + "/" + TenantId + "/";

        /// <summary>An RS256-signed JWT over the given claims.</summary>
        public string SignJwt(Dictionary<string, object> claims)
        {
            var header = new Dictionary<string, object> { ["typ"] = "JWT", ["alg"] = "RS256", ["kid"] = KeyId };
            var input = Base64Url(JsonSerializer.SerializeToUtf8Bytes(header)) + "." + Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims));
            var signature = Key.SignData(Encoding.ASCII.GetBytes(input), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return input + "." + Base64Url(signature);
        }

        /// <summary>True when the request carries "Authorization: Bearer t" for an unexpired app token
        /// (one with "appid", not an id_token) signed here.</summary>
        public bool HasValidToken(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return false;
            var parts = header.Substring(7).Trim().Split('.');
            try
            {
                if (parts.Length != 3 || !Key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), FromBase64Url(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    return false;
                // Only the signature, an appid claim and exp are checked here, with no check of
                // audience, issuer or nbf, whereas the real Graph and Power BI services reject a
                // token that was issued for another resource.
                using (var payload = JsonDocument.Parse(FromBase64Url(parts[1])))
                    return payload.RootElement.TryGetProperty("appid", out _) && payload.RootElement.GetProperty("exp").GetInt64() > Now();
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                return false;
            }
        }

        public static string Base64Url(byte[] bytes) =>
            Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        static byte[] FromBase64Url(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }

        public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
