/*
 * Fetches a directory user's thumbnail photo or display name over REST. Each method first gets an
 * app-only bearer token with the client credentials read from InfoUserAD, so
 * InfoUserAD.GetInfoUserAD must have run before either is called. It then sends a GET to Resource
 * + Domain + "/users/" + the user's Guid, with api-version 1.6. A failure while getting the token
 * is rethrown as ApplicationException, but HTTP failures are not.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.AspNetCore.Authentication;
using System.IO;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class ADUserInformation
    {


        public static async Task<byte[]> UserImage(Guid user)
        {
            var authContext = new AuthenticationContext(InfoUserAD.Auth, false);
            var credentials = new ClientCredential(InfoUserAD.ClientId, InfoUserAD.Key);

            AuthenticationResult result;
            try
            {
                result = await authContext.AcquireTokenAsync(InfoUserAD.Resource, credentials);
            }
            catch (Exception Ex)
            {
                // The new exception keeps the token error's message and takes that error's inner
                // exception as its own inner exception.
                throw new ApplicationException(Ex.Message, Ex.InnerException);
            }

            var client = new HttpClient();
            // Nothing is put between Resource and Domain, so one of them must supply the path
            // separator. The Guid is formatted with hyphens.
            var request = new HttpRequestMessage(HttpMethod.Get, InfoUserAD.Resource + InfoUserAD.Domain + "/users/" + user + "/thumbnailPhoto?api-version=1.6");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", result.AccessToken);


            var response = await client.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                byte[] fileArray = await response.Content.ReadAsByteArrayAsync();
                return fileArray;
            }
            else
            {
                string resultString = Path.Combine(Directory.GetCurrentDirectory(),
                               "wwwroot", "images", "Logo Milefen-02.png");

                // Any non-success status returns null, so callers must handle a missing image.
                return null;
            }
        }

       public static async Task<string> GetUserMeta(Guid UserIdentifier)
        {
            var authContext = new AuthenticationContext(InfoUserAD.Auth, false);
            var credentials = new ClientCredential(InfoUserAD.ClientId, InfoUserAD.Key);

            AuthenticationResult result;
            try
            {
                result = await authContext.AcquireTokenAsync(InfoUserAD.Resource, credentials);
            }
            catch (Exception Ex)
            {
                throw new ApplicationException(Ex.Message, Ex.InnerException);
            }

            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, InfoUserAD.Resource + InfoUserAD.Domain + "/users/" + UserIdentifier + "?api-version=1.6");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", result.AccessToken);


            // The status code is not checked. Whatever body comes back is parsed as JSON.
            var response = await client.SendAsync(request);


            var resultado = await response.Content.ReadAsStringAsync();
            dynamic item = JsonConvert.DeserializeObject(resultado);

            // displayName is read dynamically from the parsed object.
            return @item.displayName;
        }
    }
}
