/*
 * A WCF contract with one read that lists the customers of a contract by ContractID, sending an
 * AuditLog and optional GridOptions that default to null.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IContractCustomerService
    {
        [OperationContract]
        Task<GridResult<Customer<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null);
    }
}
