// Stand-in for the Azure AD Graph directory (api-version 1.6): a user's displayName and thumbnail
// photo, for callers holding an app token issued by the token endpoint.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace AzureAd
{
    public static class Graph
    {
        public static void Map(IEndpointRouteBuilder app, Data data)
        {
            app.MapGet("/{tenant}/users/{id}", (string tenant, string id, HttpRequest req) =>
            {
                var error = Check(data, tenant, req);
                if (error != null)
                    return error;
                // A user is matched only by Id, ignoring case, whereas the real Azure AD Graph API
                // also accepts a userPrincipalName in this place.
                var user = data.FindUser(id);
                if (user == null)
                    return Error(404, "Request_ResourceNotFound", "Resource '" + id + "' does not exist or one of its queried reference-property objects are not present.");
                // Only a few of the user's properties are returned, whereas the real directory
                // object carries many more, such as givenName, surname and accountEnabled.
                return Results.Json(new Dictionary<string, object>
                {
                    ["odata.metadata"] = Data.Origin(req) + "/" + tenant + "/$metadata#directoryObjects/@Element",
                    ["odata.type"] = "Microsoft.DirectoryServices.User",
                    ["objectType"] = "User",
                    ["objectId"] = user.Id,
                    ["displayName"] = user.Name,
                    ["mail"] = user.Email,
                    ["userPrincipalName"] = user.Email
                });
            });

            app.MapGet("/{tenant}/users/{id}/thumbnailPhoto", (string tenant, string id, HttpRequest req) =>
            {
                var error = Check(data, tenant, req);
                if (error != null)
                    return error;
                var user = data.FindUser(id);
                if (user == null)
                    return Error(404, "Request_ResourceNotFound", "Resource '" + id + "' does not exist or one of its queried reference-property objects are not present.");
                if (!user.Photo)
                    return Error(404, "Request_ResourceNotFound", "Resource 'thumbnailPhoto' does not exist or one of its queried reference-property objects are not present.");
                // The real Graph returns the stored photo as it was uploaded, whereas here each
                // user with Photo set gets a generated one-colour 48x48 PNG, the same for the same
                // id on every call.
                return Results.Bytes(Placeholder(user.Id), "image/png");
            });
        }

        static IResult Check(Data data, string tenant, HttpRequest req)
        {
            if (!data.IsTenant(tenant))
                return Error(404, "Request_BadRequest", "Invalid domain name in the request url.");
            if (!data.HasValidToken(req))
                return Error(401, "Authentication_MissingOrMalformed", "Access Token missing or malformed.");
            if (req.Query["api-version"] != "1.6")
                return Error(400, "Request_BadRequest", "The specified api-version is invalid. The value must be exactly 1.6.");
            return null;
        }

        static IResult Error(int status, string code, string message) =>
            Results.Json(new Dictionary<string, object>
            {
                ["odata.error"] = new { code, message = new { lang = "en", value = message } }
            }, statusCode: status);

        /// <summary>A 48x48 PNG in a colour taken from the user's id.</summary>
        static byte[] Placeholder(string id)
        {
            var rgb = SHA256.HashData(Encoding.UTF8.GetBytes(id));
            const int size = 48;
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (var y = 0; y < size; y++)
                {
                    z.WriteByte(0);
                    for (var x = 0; x < size; x++)
                        z.Write(rgb, 0, 3);
                }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, size);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), size);
            header[8] = 8; // bits per sample
            header[9] = 2; // RGB
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            var buffer = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(buffer, body.Length);
            png.Write(buffer);
            var typed = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            body.CopyTo(typed, 4);
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(buffer, ~crc);
            png.Write(buffer);
        }
    }
}
