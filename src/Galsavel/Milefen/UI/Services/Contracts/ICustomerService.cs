using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ICustomerService
    {
        [OperationContract(Name = "GetAudit")]
        Task<Customer<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<GridResult<Customer<Guid>>> GetList();
    }
}
