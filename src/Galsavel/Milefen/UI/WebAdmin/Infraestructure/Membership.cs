/*
 * Process-wide single instance that hands Kendo lookup views the object-role data from the role
 * service. Instance creates the object lazily under a lock. GetMembershipInformation forwards a
 * role, module and view to that service and returns its grid result unchanged.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class Membership
    {
        private static Membership membership = null;
        private static readonly object padlock = new object();

        private IDomainObjectRoleService _serviceMemberShip;

        Membership()
        {

        }

        /// <summary>
        /// Every read takes the lock, so two threads asking at the same time still share one
        /// instance. The constructor has no access modifier and is therefore private, so this
        /// property is the only way to obtain one.
        /// </summary>
        public static Membership Instance
        {
            get
            {
                lock (padlock)
                {
                    if (membership == null)
                    {
                        membership = new Membership();
                    }
                    return membership;
                }
            }
        }

        /// <summary>
        /// Método que consulta la información de los object roles para server del Vlookup en Kendo
        /// </summary>
        public async Task<GridResult<DomainObjectRole<Guid>>> GetMembershipInformation(string Role, Modulos Entity, Vistas view)
        {

            AuditLog Audit = new AuditLog();

            // A fresh AuditLog and a null last argument are passed on every call, and the
            // service's result is returned as is.
            var GridResultMembership = await _serviceMemberShip.GetInformation( Audit, Role, Entity, view, null);

            return GridResultMembership;

        }
    }
}
