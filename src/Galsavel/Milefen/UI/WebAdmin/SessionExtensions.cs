/*
 * Returns the user photo cached in session under key. On a miss it fetches the photo by key parsed
 * as a Guid and caches only non-null results.
 */
using Microsoft.AspNetCore.Http;
using System;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;

namespace Galsavel.Milefen.UI.WebAdmin
{
    public static class SessionExtensions
    {
        public static Byte[] GetImageUser(this ISession session, string key)
        {
            var photo = session.Get(key);

            if (photo == null)
            {
                // A key that is not a Guid makes new Guid throw before any lookup.
                var task = ADUserInformation.UserImage(new Guid(key));
                task.Wait();
                photo = task.Result;
                if (photo != null)
                {
                    session.Set(key, photo);
                }
            }
            return photo;
        }
    }
}
