// Stand-in for the Power BI REST API (v1.0/myorg): the reports of a workspace (group) and embed
// tokens for them, for callers holding an app token issued by the token endpoint. Every answer
// carries a RequestId header, as the real service's do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace AzureAd
{
    public static class PowerBI
    {
        public static void Map(IEndpointRouteBuilder app, Data data)
        {
            app.MapGet("/v1.0/myorg/groups/{groupId}/reports", (string groupId, HttpContext ctx) =>
            {
                var error = Check(data, groupId, ctx);
                if (error != null)
                    return error;
                var origin = Data.Origin(ctx.Request);
                var reports = data.Workspace.Reports.Select(r => new Dictionary<string, object>
                {
                    ["id"] = r.Id,
                    ["name"] = r.Name,
                    ["embedUrl"] = origin + "/reportEmbed?reportId=" + r.Id + "&groupId=" + groupId
                });
                return Results.Json(new Dictionary<string, object>
                {
                    ["@odata.context"] = origin + "/v1.0/myorg/groups/" + groupId + "/$metadata#reports",
                    ["value"] = reports
                });
            });

            // The request body is never read, whereas the real GenerateToken call takes its
            // settings, such as accessLevel, from that body.
            app.MapPost("/v1.0/myorg/groups/{groupId}/reports/{reportId}/GenerateToken", (string groupId, string reportId, HttpContext ctx) =>
            {
                var error = Check(data, groupId, ctx);
                if (error != null)
                    return error;
                if (!data.Workspace.Reports.Any(r => string.Equals(r.Id, reportId, StringComparison.OrdinalIgnoreCase)))
                    return Error(404, "PowerBIEntityNotFound");
                var expires = DateTime.UtcNow.AddHours(1);
                return Results.Json(new Dictionary<string, object>
                {
                    ["@odata.context"] = Data.Origin(ctx.Request) + "/v1.0/myorg/$metadata#Microsoft.PowerBI.ServiceContracts.Api.V1.GenerateTokenResponse",
                    ["token"] = Data.Base64Url(RandomNumberGenerator.GetBytes(48)),
                    ["tokenId"] = Guid.NewGuid().ToString(),
                    ["expiration"] = expires.ToString("yyyy-MM-ddTHH:mm:ssZ")
                });
            });
        }

        static IResult Check(Data data, string groupId, HttpContext ctx)
        {
            ctx.Response.Headers["RequestId"] = Guid.NewGuid().ToString();
            if (!data.HasValidToken(ctx.Request))
                return Error(401, "Unauthorized");
            if (!string.Equals(groupId, data.Workspace.WorkspaceId, StringComparison.OrdinalIgnoreCase))
                return Error(404, "PowerBIEntityNotFound");
            return null;
        }

        static IResult Error(int status, string code) =>
            Results.Json(new { error = new { code } }, statusCode: status);
    }
}
