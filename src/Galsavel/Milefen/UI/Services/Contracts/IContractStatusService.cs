/*
 * WCF contract with one task-based operation that returns contract statuses as a GridResult,
 * taking no options and no AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IContractStatusService
    {
        [OperationContract]
        Task<GridResult<ContractStatus<Guid>>> GetList();
    }
}
