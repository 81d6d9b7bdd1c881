/*
 * WCF CRUD contract for countries, keyed by Guid. The reads skip the AuditLog, and the three
 * writes require one as their first argument.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ICountryService
    {
        [OperationContract]
        Task<Country<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<Country<Guid>>> GetList(GridOptions options);
        /// <summary>
        /// Add returns the country, while Update and Delete return a bare Task.
        /// </summary>
        [OperationContract]
        Task<Country<Guid>> Add(AuditLog auditLog, Country<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Country<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Country<Guid> entity);
    }
}
