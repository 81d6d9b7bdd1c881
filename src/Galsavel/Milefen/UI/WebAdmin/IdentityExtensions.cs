/*
 * Extension methods that read the signed-in user's directory claims and look up further user data
 * through ADUserInformation. Each claim getter takes the first claim of a fixed type.
 * GetADIdentifier parses the object-identifier claim into a Guid, and GetADUserImage uses that
 * Guid as a session key to cache the fetched photo. The lookups by ID block on ADUserInformation
 * tasks and wrap failures in ApplicationException.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Security.Claims;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class IdentityExtensions
    {
        public static Guid GetADIdentifier(this ClaimsPrincipal identity)
        {
            try
            {
                // A missing claim makes FirstOrDefault return null so that .Value throws, and a
                // malformed value makes Guid.Parse throw. Both surface as the wrapped
                // ApplicationException.
                return Guid.Parse(identity.Claims
                .Where(C => C.Type == "http://schemas.microsoft.com/identity/claims/objectidentifier")
                .FirstOrDefault().Value);
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error in get Claims",e);
            }
        }
        public static string GetADUserEmail(this ClaimsPrincipal identity)
        {
             // A missing email claim is not null-checked here, so the dereference throws
             // NullReferenceException unwrapped.
             return identity.Claims
                .Where(C => C.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")
                .FirstOrDefault().Value;
           
        }

        public static string GetADUserName(this ClaimsPrincipal identity)
        {
            return identity.Claims
                .Where(C => C.Type == "name")
                .FirstOrDefault().Value;

        }
        public static string GetADUserRole(this ClaimsPrincipal identity)
        {
            // The null-conditional makes a user without a role claim yield null instead of
            // throwing.
            return identity.Claims
               .Where(C => C.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role")
               .FirstOrDefault()?.Value;

        }
        /// <summary>
        /// Busca el codigo de la imagen  con el objetivo de servirla en la vista
        /// </summary>
        public static string GetADUserImage(this ClaimsPrincipal identity, ISession session)
        {
            try
            { 
            var identifier= identity.GetADIdentifier().ToString();
                // The session is checked first so the directory is queried at most once per
                // session for a user who has a photo. A null photo is not cached, so a user
                // without one triggers a lookup on each call.
                var photo = session.Get(identifier);
                
                if (photo == null)
                {
                    var task = ADUserInformation.UserImage(new Guid(identifier));
                    task.Wait();
                    photo = task.Result;
                    if (photo != null)
                    {
                        session.Set(identifier, photo);
                    }
                }

                if (photo == null)
                {
                    return null;
                }


                string imageBase64Data = Convert.ToBase64String(photo, 0, photo.Length);
                // Builds a data URL that a view can place directly in an img src.
                string imageDataURL = string.Format("data:image/jpge;base64, {0}", imageBase64Data);

                return imageDataURL;
                
            }
            catch (Exception e)
            {

                throw new ApplicationException("Error when try geting image", e);
            }
            
        }

        public static string GetADUserNameByID(this ClaimsPrincipal identity, Guid UserADID)
        {
            try
            {
                // Blocks on the directory lookup for UserADID and returns its result as the name.
                var task = ADUserInformation.GetUserMeta(UserADID);
                task.Wait();
                return task.Result;
            }
            catch (Exception e)
            {

                throw new ApplicationException("Error when try geting name", e);
            }

        }
        /// <summary>
        /// Obtiene las iniciales del nombre segun el identificador activedirectory
        /// de la persona.
        /// </summary>
        public static string GetADUserNameInitials(this ClaimsPrincipal identity, Guid UserADID)
        {
            try
            {
                var task = ADUserInformation.GetUserMeta(UserADID);
                task.Wait();
                var name=task.Result;
                string initials=string.Empty;
                // Null, empty and single-space names give an empty string.
                if (name !=null && name != string.Empty && name != " ")
                {
                    // Takes the first letter of at most the first two non-empty words, skipping
                    // the empty entries that repeated spaces produce. For example, "Ana  María
                    // López" gives "AM".
                    string[] strings = name.Split(' ');
                    int iteration = 0;
                    foreach (string naming in strings)
                    {
                        if (!string.IsNullOrEmpty(naming) && iteration < 2)
                        {
                            initials += naming[0];
                            iteration++;
                        }

                    }
                }
                
                return initials;
            }
            catch (Exception e)
            {

                throw new ApplicationException("Error when try geting name", e);
            }

        }
    }
}
