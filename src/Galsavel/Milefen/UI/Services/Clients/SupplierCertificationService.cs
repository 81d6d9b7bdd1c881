/*
 * Client for supplier certifications: every member hands its arguments unchanged to the same-named
 * ISupplierCertificationService operation inside a lambda for the inherited Call helper, adding no
 * logic.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class SupplierCertificationService : ServiceAgent<ISupplierCertificationService>, ISupplierCertificationService
    {
        public SupplierCertificationService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// GridOptions must be supplied here, and neither this listing nor Get passes an AuditLog;
        /// only the three writes do.
        /// </summary>
        public Task<GridResult<SupplierCertification<Guid>>> GetListPaginadoById(Guid Id, GridOptions options) => Call(c => c.GetListPaginadoById(Id, options));

        public Task<SupplierCertification<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        /// <summary>
        /// Add returns the entity produced by the contract operation.
        /// </summary>
        public Task<SupplierCertification<Guid>> Add(AuditLog auditLog, SupplierCertification<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, SupplierCertification<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, SupplierCertification<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
